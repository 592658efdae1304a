/*
 * Renders 3D previews for UI panels by placing player, pet, wing, weapon, monster, cart and
 * treasure-box models on hidden stage nodes and switching on the cameras that draw them. Models
 * come from ResourcesManager, EnemyManager or an instantiated boss, and are released through their
 * Recycle method, GamePool or child clearing. Each stage remembers its current model, or per-slot
 * arrays of models and ids, so a repeated request can be skipped and a later Destroy or Clear call
 * can release it. StageCamera is switched by EnableCamera and ServerArenaCamera by
 * EnaleServerArenaCamera, so a stage's show and hide calls must use the same camera. Poses are set
 * either by methods that reschedule themselves with Invoke every 10 seconds or once, a frame after
 * placement, and several of them share _animationState. Start must run before the slot-based show
 * calls because it sizes their arrays from the inspector node arrays.
 */
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Boss;
using Assets.Scripts.UI.PopUp.Recharge;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.ModelStage
{
    /// <summary>
    ///     模型制造机
    /// </summary>
    public class ModelMaker : MonoBehaviourSingleton<ModelMaker>
    {
        /// <summary>
        /// Toggled by EnableCamera for the main showcase, wing, pet, weapon, suit, monster,
        /// defence, rank, mystery-detail and treasure-box stages, and passed to pets so their level
        /// and name label is drawn for this view.
        /// </summary>
        public Camera StageCamera;

        /// <summary>
        /// Root of the single-model showcase; ShowModel activates it, and the wing, pet, weapon and
        /// monster stages deactivate it when they take over.
        /// </summary>
        public Transform ModelStageTransform;
        /// <summary>
        /// Holds the model placed by ShowModel; it stays inactive until ShowAnim runs one frame
        /// later.
        /// </summary>
        public Transform ModelParentTransform;

        public Transform WingStageTransform;

        public Transform WeaponStageTransform;

        public Transform SuitStageTransform;

        public Transform SuitParentTransform;

        /// <summary>
        /// Parent for the monster placed by ShowEnemyModel; its children are recycled and cleared
        /// before each new monster.
        /// </summary>
        public Transform MonsterTransfrom;

        public Transform PetStageTransfrom;

        public Transform MysteryItemTransform;

        [SerializeField]
        private GameObject _modelStageGameObject;

        [SerializeField]
        private GameObject _suitStageGameObject;

        #region CacheVar

        /// <summary>
        /// Model on the suit stage, created by the private ShowSuit and returned by RecycleSuit.
        /// </summary>
        private PlayerModel _suitModel;

        /// <summary>
        /// Ids of the model and weapon on the suit stage, with -1 meaning none; ShowSuit returns
        /// early when both match, and DestorySuit sets them back to -1 so the same pair is rebuilt
        /// next time.
        /// </summary>
        private int _lastModelId = -1, _lastWeaponId = -1;

        /// <summary>
        /// The two pose pairs GetShowAnimationState chooses between; it copies one into
        /// _randAnimationStates, from which ShowAnim picks the next pose at random.
        /// </summary>
        private readonly DarkAnimationState[] _randAnimationStates1 = { DarkAnimationState.ShowPose, DarkAnimationState.ShowPose2 };
        private readonly DarkAnimationState[] _randAnimationStates2 = { DarkAnimationState.SpecialShowPose, DarkAnimationState.SpecialShowPose2 };
        private DarkAnimationState[] _randAnimationStates = { DarkAnimationState.ShowPose, DarkAnimationState.ShowPose2 };

        private Transform _wingTransform;
        private Transform _weaponTransform;
        private BaseEnemy _baseEnemy;
        
        /// <summary>
        /// Current pose shared by ShowModel and ShowAnim, the suit stage and ShowSuitAnim,
        /// ShowRankModel, and ShowMysteryDetailAnim; whichever stage set it last decides what the
        /// others read.
        /// </summary>
        private DarkAnimationState _animationState;
        /// <summary>
        /// Next trigger for the pet on the pet stage, alternated at random by ShowPetAnim.
        /// </summary>
        private DarkAnimationState _petAnimationState;
        private RotateObject _modelRotateObject;
        private RotateObject _suitRotateObject;

        #endregion

        [Space(10)]

        public Transform ModelArenaTransform;

        /// <summary>
        /// One parent node per server-arena slot; its length sets the size of _serverArenaModels in
        /// Start, so slot index i always maps to node i.
        /// </summary>
        public Transform[] ModelArenaParenTransform;

        /// <summary>
        /// Optional second camera, null-checked in EnaleServerArenaCamera, used by the arena,
        /// tower, pet list, mystery shop, king battle and guild battle stages.
        /// </summary>
        public Camera ServerArenaCamera;

        [Space(10)]
        public Transform ModelRankTransform;

        /// <summary>
        /// One node per rank slot; its length sets the size of _rankModels.
        /// </summary>
        public Transform[] RankTopTransforms;

        /// <summary>
        /// Parent used by ShowPetInModelShow when its type argument is not 0.
        /// </summary>
        public Transform RankPetTransform;

        [Space(10), SerializeField, Header("TowerMonster")]
        private Transform[] _towerMonsterTransforms;
        private BaseEnemy[] _towerBossEnemies;

        [Space(10), SerializeField, Header("DefenceMonster")]
        private Transform[] _defenceMonsterTransforms;

        [Space(10), SerializeField, Header("PetList")]
        private Transform[] _PetListTransforms;

        [Space(10), SerializeField, Header("MysteryShopList")]
        private Transform[] _MysteryShopTransforms;
        [Space(10), SerializeField]
        private Transform _mysteryShopRootTrans;

        /// <summary>
        /// Model shown in the mystery detail view; a null value makes ShowMysteryDetailAnim cancel
        /// its loop.
        /// </summary>
        private Transform _mysteryDetailModel;

        /// <summary>
        /// Camera handed to each cart through Init and toggled by EnableTransportCamera.
        /// </summary>
        [SerializeField]
        private Camera _transportCamera;
        /// <summary>
        /// Stage under which ShowTransportCar parents the active carts.
        /// </summary>
        [SerializeField]
        private TransportClick _transportStage;
        /// <summary>
        /// Camera for the single preview cart shown by ShowChoiceTransportCar.
        /// </summary>
        [SerializeField]
        private Camera _transportShowCamera;
        /// <summary>
        /// Parent of the preview carts kept in _transportShowCars.
        /// </summary>
        [SerializeField]
        private Transform _transportCarNode;

        #region Pets
        /// <summary>
        /// Pet id last placed by ShowPetInModelShow, with 0 meaning none; IsPetShowingInModelShow
        /// compares against it.
        /// </summary>
        private int _oldPetIdInModelShow;
        #endregion

        #region DataCache
        /// <summary>
        /// Model on the main showcase; HasModel tests it, and ShowAnim animates it.
        /// </summary>
        private PlayerModel _showingModel;

        /// <summary>
        /// The one pet instance shared by the model-view pet, the pet stage and the mystery pet
        /// detail, so showing one replaces the other.
        /// </summary>
        private BasePet _showingPet;
        /// <summary>
        /// GamePool key for _wingTransform; 0 means no wing is tracked.
        /// </summary>
        private int _wingId;

        /// <summary>
        /// GamePool key for _weaponTransform; 0 means no weapon is tracked.
        /// </summary>
        private int _weaponId;

        /// <summary>
        /// Per-slot monster or pet ids, with 0 marking an empty slot so any real id triggers a
        /// load.
        /// </summary>
        private int[] _towerBossIds;
        private int[] _defenceMonsterIds;
        private int[] _petListIds;

        private BasePet[] _petArr;

        /// <summary>
        /// Per-slot arena models, null where the slot is empty.
        /// </summary>
        private PlayerModel[] _serverArenaModels;

        private PlayerModel[] _rankModels;
        #endregion

        #region KingBattle
        [SerializeField]
        private GameObject _kingBattleStage;
        [SerializeField]
        private Transform[] _kingBattleNodes;

        [SerializeField]
        private GameObject _kingWeaponStage;
        [SerializeField]
        private Transform[] _kingWeaponNodes;

        /// <summary>
        /// Fixed at five king-battle slots and three king weapons; an index outside these sizes
        /// throws IndexOutOfRangeException.
        /// </summary>
        private PlayerModel[] _kingBattleMembers = new PlayerModel[5];
        /// <summary>
        /// Stand pose per king-battle slot, keyed by slot index and read by
        /// ShowKingBattleAnimation.
        /// </summary>
        private Dictionary<int, DarkAnimationState> _kingBattleAnimationStates = new Dictionary<int, DarkAnimationState>(5);
        private Transform[] _kingWeapons = new Transform[3];
        private int[] _kingWeaponIds = new int[3];
        #endregion

        #region TreasureBox
        /// <summary>
        /// Box placed by ShowTreasureBox; TreasureBoxOnClick forwards clicks to it.
        /// </summary>
        private TreasureBox _treasureBox;
        [SerializeField]
        private Transform _treasureBoxStage;
        #endregion
        #region GuildBattle
        [SerializeField]
        private GameObject _guildBattleStage;
        [SerializeField]
        private Transform[] _guildBattleNodes;

        /// <summary>
        /// Ten guild-battle slots, with stand poses per slot index kept in
        /// _guildBattleAnimationStates.
        /// </summary>
        private PlayerModel[] _guildBattleMembers = new PlayerModel[10];
        private Dictionary<int, DarkAnimationState> _guildBattleAnimationStates = new Dictionary<int, DarkAnimationState>();
        #endregion

        /// <summary>
        /// Hides every stage and both cameras, caches the RotateObject components used for the
        /// showcase and suit turntables, and allocates each per-slot array with the same length as
        /// its inspector node array.
        /// </summary>
        private void Start()
        {
            EnableCamera(false);

            ModelStageTransform.gameObject.SetActive(false);
            if (WingStageTransform)
            {
                WingStageTransform.gameObject.SetActive(false);
            }
            if (PetStageTransfrom)
            {
                PetStageTransfrom.gameObject.SetActive(false);
                // Pet list arrays are allocated only when PetStageTransfrom is assigned; otherwise
                // _petListIds and _petArr stay null.
                _petListIds = new int[_PetListTransforms.Length];
                _petArr = new BasePet[_PetListTransforms.Length];
            }
            if (MysteryItemTransform)
            {
                MysteryItemTransform.gameObject.SetActive(false);
            }

            if (ModelStageTransform != null)
            {
                _modelRotateObject = ModelStageTransform.GetComponent<RotateObject>();
            }
            if (SuitStageTransform != null)
            {
                _suitRotateObject = SuitStageTransform.GetComponent<RotateObject>();
            }

            EnaleServerArenaCamera(false);
            if (ModelArenaTransform != null)
            {
                ModelArenaTransform.gameObject.SetActive(false);
            }
            if (ModelRankTransform != null)
            {
                ModelRankTransform.gameObject.SetActive(false);
            }

            // Arrays of ints start at 0, which the show methods read as an empty slot.
            _towerBossIds = new int[_towerMonsterTransforms.Length];
            _towerBossEnemies = new BaseEnemy[_towerMonsterTransforms.Length];

            _serverArenaModels = new PlayerModel[ModelArenaParenTransform.Length];
            _rankModels = new PlayerModel[RankTopTransforms.Length];

            _defenceMonsterIds = new int[_defenceMonsterTransforms.Length];
        }

        #region 战士武器特效时的展示动画

        /// <summary>
        /// Decides the first showcase pose and stores the matching pose pair for ShowAnim. Any
        /// ExcaliburConfig entry whose Model element for this occupation equals weaponId wins;
        /// otherwise the first GodSuitConfig entry with this SuitModel decides, and only Action 1
        /// selects the special pair. For example, a non-listed weapon and a suit whose entry has
        /// Action 1 return SpecialShowPose2 and set the SpecialShowPose/SpecialShowPose2 pair.
        /// </summary>
        private DarkAnimationState GetShowAnimationState(Occupation occ, int modelId, int weaponId)
        {
            var dic = ExcaliburConfig.GetDictionary();

            foreach (KeyValuePair<int, ExcaliburConfig> kvp in dic)
            {
                // Model is indexed by occupation minus one, so occupation value 1 reads element 0.
                if (kvp.Value.Model[(int)occ - 1] == weaponId)
                {
                    _randAnimationStates = _randAnimationStates2;
                    return DarkAnimationState.SpecialShowPose2;
                }
            }

            var dic2 = GodSuitConfig.GetDictionary();

            foreach (KeyValuePair<int, GodSuitConfig> kvp in dic2)
            {
                if (kvp.Value.SuitModel == modelId)
                {
                    if (kvp.Value.Action == 1)
                    {
                        _randAnimationStates = _randAnimationStates2;
                        return DarkAnimationState.SpecialShowPose2;
                    }
                    // Only the first suit entry with a matching model is consulted; a later entry
                    // with the same model is never checked.
                    break;
                }
            }
            _randAnimationStates = _randAnimationStates1;
            return DarkAnimationState.ShowPose2;
        }
        #endregion

        #region 展示人物模型
        public bool HasModel()
        {
            return _showingModel != null;
        }

        /// <summary>
        /// Replaces the showcase model: the old one is recycled, the node cleared, the new one
        /// parented at the origin, and the first pose played a frame later through YieldFunction.
        /// showStage controls both the stage object and whether the turntable rotates.
        /// </summary>
        public void ShowModel(PlayerModel playerModel, DarkAnimationState animationState = DarkAnimationState.ShowPose2, bool showStage = true)
        {
            _modelStageGameObject.SetActive(showStage);
            _modelRotateObject.enabled = showStage;

            RecycleModel();
            Util.ClearChild(ModelParentTransform);
            _showingModel = playerModel;
            // Kept inactive so the new model is not drawn before ShowAnim activates it and sets
            // its pose.
            ModelParentTransform.gameObject.SetActive(false);
            playerModel.CacheTransform.SetParent(ModelParentTransform, false);
            // The chained assignment zeroes both local position and local rotation.
            playerModel.CacheTransform.localPosition = playerModel.CacheTransform.localEulerAngles = GameConst.Vector3Zero;

            _animationState = animationState;
            EnableCamera(true);

            WingStageTransform.gameObject.SetActive(false);
            ModelStageTransform.gameObject.SetActive(true);
            ModelStageTransform.localEulerAngles = GameConst.Vector3Zero;
            if (PetStageTransfrom != null)
            {
                PetStageTransfrom.gameObject.SetActive(false);
            }
            //播动作
            CancelInvoke("ShowAnim");
            StartCoroutine(YieldFunction(ShowAnim));
        }

        /// <summary>
        /// Waits one frame, then calls func; used for the showcase and for the arena, rank, king
        /// and guild pose methods.
        /// </summary>
        private IEnumerator YieldFunction(Action func)
        {
            yield return null;//这一帧不显示
            func();
        }

        /// <summary>
        /// Activates the model's parent, switches the animator instantly (duration 0, layer 0) to
        /// _animationState once it is initialised, then either stops for ChoosePose or picks the
        /// next pose from _randAnimationStates and calls itself again 10 seconds later.
        /// </summary>
        private void ShowAnim()
        {
            if (!ModelParentTransform.gameObject.activeSelf)
            {
                ModelParentTransform.gameObject.SetActive(true);
            }
            if (_showingModel != null && _showingModel.ModelAnimator && _showingModel.ModelAnimator.isInitialized)
            {
                _showingModel.ModelAnimator.CrossFade(PlayerAnimationController.AnimStateStr[(int)_animationState], 0, 0);
            }

            if (_animationState == DarkAnimationState.ChoosePose) return;

            // The integer form of Random.Range excludes its maximum, so id is 0 or 1, each picking
            // one half of the current pose pair.
            var id = UnityEngine.Random.Range(0, 2);
            _animationState = id == 0 ? _randAnimationStates[0] : _randAnimationStates[1];
            Invoke("ShowAnim", 10f);
        }

        public void ShowModel(RoleData roleData, DarkAnimationState animationState = DarkAnimationState.ShowPose, bool showStage = true)
        {
            ShowModel(roleData.RoleOccupation, roleData.GetSuitModelId(), roleData.GetWeaponModelId(), roleData.GetWingModelId(), animationState, showStage);
        }

        /// <summary>
        /// Fetches a model for the occupation, adds weapon and wing only for ids above 0, and shows
        /// it. Unless ChoosePose is requested, the animationState argument is replaced by the pose
        /// from GetShowAnimationState, so the ShowPose default has no effect; ChoosePose also adds
        /// the role particle.
        /// </summary>
        public void ShowModel(Occupation occupation, int modelId, int weaponId, int wingId, DarkAnimationState animationState = DarkAnimationState.ShowPose, bool showStage = true)
        {
            var model = ResourcesManager.Instance.GetPlayerModel(occupation, modelId);
            if (weaponId > 0)
            {
                model.SetWeapon(occupation, weaponId);
            }
            if (wingId > 0)
            {
                model.SetWing(wingId);
            }

            ShowModel(model, animationState == DarkAnimationState.ChoosePose ? animationState : GetShowAnimationState(occupation, modelId, weaponId), showStage);
            if (animationState == DarkAnimationState.ChoosePose)
            {
                model.ShowRoleParticle(occupation);
            }
        }

        /// <summary>
        /// Hides stage and camera but keeps _showingModel, so ReShowModel can bring the same model
        /// back.
        /// </summary>
        public void HideModel()
        {
            EnableCamera(false);
            ModelStageTransform.gameObject.SetActive(false);
            _modelStageGameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the stage and, if a model is held, restarts its pose loop after one second.
        /// </summary>
        public void ReShowModel()
        {
            ModelStageTransform.gameObject.SetActive(true);
            _modelStageGameObject.SetActive(true);
            ModelStageTransform.localEulerAngles = GameConst.Vector3Zero;
            if (_showingModel != null)
            {
                CancelInvoke("ShowAnim");
                Invoke("ShowAnim", 1f);
            }
            EnableCamera(true);
        }

        /// <summary>
        /// Fully releases the showcase, including any pet placed by ShowPetInModelShow.
        /// </summary>
        public void DestroyModel()
        {
            CancelInvoke("ShowAnim");
            RecycleModel();
            EnableCamera(false);
            ModelStageTransform.localEulerAngles = GameConst.Vector3Zero;
            ModelStageTransform.gameObject.SetActive(false);
            DestoryPetInModelShow();
        }

        public void RotateModel(bool rotate)
        {
            _modelRotateObject.enabled = rotate;
        }

        /// <summary>
        /// Returns the model through Recycle and clears the reference, so HasModel reports false
        /// afterwards.
        /// </summary>
        private void RecycleModel()
        {
            if (_showingModel != null)
            {
                _showingModel.Recycle();
                _showingModel = null;
            }
        }

        #region 展示模型里的宠物
        /// <summary>
        /// Places a pet beside the showcase model: type 0 parents it to the model stage object, any
        /// other value to RankPetTransform. It is scaled to 0.8, placed at pos, and given a label
        /// only when petSubStr is not empty.
        /// </summary>
        public void ShowPetInModelShow(int petId, Vector3 pos, int type = 0, string petSubStr = "")
        {
            RecyclePet();

            _showingPet = ResourcesManager.Instance.GetPetModel(petId);
            _oldPetIdInModelShow = petId;
            _showingPet.CacheTransform.SetParent(type == 0 ? _modelStageGameObject.transform : RankPetTransform, false);
            _showingPet.CacheTransform.localScale = GameConst.Vector3One * 0.8f;
            _showingPet.CacheTransform.localPosition = pos;
            // eulerAngles sets world rotation, so the pet faces the same way whatever its parent's
            // rotation.
            _showingPet.CacheTransform.eulerAngles = GameConst.Vector3Zero;
            if(!string.IsNullOrEmpty(petSubStr))
            _showingPet.ShowPetLevelAndName(petSubStr, StageCamera);
        }

        /// <summary>
        /// Acts as both a check and a reset: the same pet id with a live pet re-activates it and
        /// returns true so the caller can skip reloading, while any other id destroys the current
        /// pet and returns false.
        /// </summary>
        public bool IsPetShowingInModelShow(int petId)
        {
            if (petId == _oldPetIdInModelShow && _showingPet != null)
            {
                _showingPet.CacheGameObject.SetActive(true);
                return true;
            }
            DestoryPetInModelShow();
            return false;
        }

        public void DestoryPetInModelShow()
        {
            RecyclePet();
            _oldPetIdInModelShow = 0;
        }

        /// <summary>
        /// Shared by the model-view pet, the pet stage and the mystery pet detail, since all three
        /// use _showingPet.
        /// </summary>
        private void RecyclePet()
        {
            if (_showingPet != null)
            {
                _showingPet.Recycle();
                _showingPet = null;
            }
        }
        #endregion
        #endregion

        #region 展示翅膀
        /// <summary>
        /// Replaces the wing with one from ResourcesManager, records its id for pooling, and hides
        /// the model and pet stages so only the wing is shown.
        /// </summary>
        public void ShowWing(int modelId)
        {
            RecycleWing();
            Util.ClearChild(WingStageTransform);
            _wingTransform = ResourcesManager.Instance.GetWingModel(modelId);
            _wingId = modelId;
            _wingTransform.SetParent(WingStageTransform, false);
            _wingTransform.localEulerAngles = _wingTransform.localPosition = GameConst.Vector3Zero;
            EnableCamera(true);
            ModelStageTransform.gameObject.SetActive(false);
            WingStageTransform.gameObject.SetActive(true);
            PetStageTransfrom.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the wing without releasing it; ReShowWing shows the same instance again.
        /// </summary>
        public void HideWing()
        {
            EnableCamera(false);
            if (_wingTransform != null)
            {
                _wingTransform.gameObject.SetActive(false);
            }
        }

        public void ReShowWing()
        {
            EnableCamera(true);
            if (_wingTransform != null)
            {
                _wingTransform.gameObject.SetActive(true);
            }
        }

        public void DestroyWing()
        {
            RecycleWing();
            EnableCamera(false);
        }

        /// <summary>
        /// Returns the wing to GamePool under _wingId. A wing held with id 0 cannot be pooled, so
        /// it is logged and the reference is kept.
        /// </summary>
        private void RecycleWing()
        {
            if (_wingTransform != null)
            {
                if (_wingId != 0)
                {
                    GamePool.Instance.AddWingModel(_wingId, _wingTransform);
                    _wingTransform = null;
                    _wingId = 0;
                }
                else
                {
                    Debug.LogError("wrong wing");
                }
            }
        }
        #endregion

        #region 宠物
        /// <summary>
        /// Shows a pet alone on the pet stage, hiding the model and wing stages, and starts the pet
        /// pose loop at once rather than a frame later.
        /// </summary>
        public void ShowPet(int petId, string subStr = "")
        {
            RecyclePet();

            _showingPet = ResourcesManager.Instance.GetPetModel(petId);
            Util.ClearChild(PetStageTransfrom);
            PetStageTransfrom.localEulerAngles = GameConst.Vector3Zero;
            // Parenting with worldPositionStays true keeps the pet's world rotation; only its
            // local position and scale are reset afterwards.
            _showingPet.CacheTransform.SetParent(PetStageTransfrom, true);
            _showingPet.CacheTransform.localPosition = GameConst.Vector3Zero;
            _showingPet.CacheTransform.localScale = GameConst.Vector3One;
            EnableCamera(true);
            ModelStageTransform.gameObject.SetActive(false);
            WingStageTransform.gameObject.SetActive(false);
            PetStageTransfrom.gameObject.SetActive(true);

            _petAnimationState = DarkAnimationState.ShowPose;
            CancelInvoke("ShowPetAnim");
            ShowPetAnim();


            if (!string.IsNullOrEmpty(subStr))
                _showingPet.ShowPetLevelAndName(subStr, StageCamera);
        }

        /// <summary>
        /// Hides the pet and stops its pose loop but keeps it, so ReShowPet can show it again.
        /// </summary>
        public void HidePet()
        {
            EnableCamera(false);

            if (_showingPet != null)
            {
                _showingPet.CacheGameObject.SetActive(false);
                CancelInvoke("ShowPetAnim");
            }
        }

        public void ReShowPet()
        {
            EnableCamera(true);
            if (_showingPet != null)
            {
                _showingPet.CacheGameObject.SetActive(true);
            }
        }

        public void DestroyPet()
        {
            CancelInvoke("ShowPetAnim");
            RecyclePet();
            EnableCamera(false);
        }

        /// <summary>
        /// Fires the stored trigger when the animator is initialised, then picks the next trigger
        /// and reschedules itself every 10 seconds whether or not a pet is present; HidePet,
        /// DestroyPet, ShowPet or a bare CancelInvoke stop it.
        /// </summary>
        private void ShowPetAnim()
        {
            if (_showingPet != null && _showingPet.PetAnimator != null && _showingPet.PetAnimator.isInitialized)
            {
                _showingPet.PetAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)_petAnimationState]);
            }

            var id = UnityEngine.Random.Range(0, 2);
            // default(DarkAnimationState) is the enum's zero value, so the pet alternates between
            // that state and ShowPose2.
            _petAnimationState = id == 0 ? default(DarkAnimationState) : DarkAnimationState.ShowPose2;
            Invoke("ShowPetAnim", 10f);
        }

        #endregion

        #region 展示武器

        /// <summary>
        /// 展示武器模型
        /// </summary>
        /// <param name="modelId">MODEL表中的ID</param>
        /// <param name="pos">位置</param>
        /// <param name="rotate">旋转</param>
        /// <param name="scale">缩放</param>
        public void ShowWeapon(bool formActive, Occupation occupation, int modelId, Vector3 pos, Vector3 rotate, Vector3 scale)
        {
            // The previous weapon goes back to GamePool first, so the new one can be tracked under
            // its own id.
            RecycleWeapon();
            var trans = ResourcesManager.Instance.GetWeaponModel(occupation, modelId);
            _weaponId = modelId;
            Util.ClearChild(WeaponStageTransform);
            trans.SetParent(WeaponStageTransform, false);
            trans.localPosition = pos;
            trans.localEulerAngles = rotate;
            trans.localScale = scale;
            _weaponTransform = trans;

            // formActive decides both stage visibility and the camera; the model stage is hidden
            // in either case.
            SetWeaponVisiable(formActive);
            ModelStageTransform.gameObject.SetActive(false);
        }

        public void SetWeaponVisiable(bool show)
        {
            EnableCamera(show);
            WeaponStageTransform.gameObject.SetActive(show);
        }

        public void DestroyWeapon()
        {
            EnableCamera(false);
            RecycleWeapon();
        }

        /// <summary>
        /// Returns the weapon to GamePool under _weaponId; with id 0 it is logged and kept, as in
        /// RecycleWing.
        /// </summary>
        private void RecycleWeapon()
        {
            if (_weaponTransform != null)
            {
                if (_weaponId != 0)
                {
                    GamePool.Instance.AddWeaponModel(_weaponId, _weaponTransform);
                    _weaponTransform = null;
                    _weaponId = 0;
                }
                else
                {
                    Debug.LogError("wrong Weapon");
                }
            }
        }
        #endregion

        #region 时装

        /// <summary>
        /// Sets the stage object and turntable from hasStage on every call, even when the private
        /// overload then returns early for an unchanged model and weapon.
        /// </summary>
        public void ShowSuit(bool formActive, Occupation occupation, int modelId, int weaponId, Vector3 pos, Vector3 rotate, Vector3 scale, bool hasStage = false)
        {
            _suitStageGameObject.SetActive(hasStage);
            _suitRotateObject.enabled = hasStage;

            ShowSuit(formActive, occupation, modelId, weaponId, pos, rotate, scale, DarkAnimationState.ShowPose2);
        }

        /// <summary>
        /// A repeat call with the same model and weapon ids returns before SetSuitVisiable, so it
        /// changes neither the model nor its visibility. SetWeapon is always called here, even for
        /// weapon id 0, unlike ShowModel.
        /// </summary>
        private void ShowSuit(bool formActive, Occupation occupation, int modelId, int weaponId, Vector3 pos, Vector3 rotate, Vector3 scale, DarkAnimationState animationState)
        {
            if (_lastModelId == modelId && _lastWeaponId == weaponId) return;
            RecycleSuit();
            Util.ClearChild(SuitParentTransform);
            _suitModel = ResourcesManager.Instance.GetPlayerModel(occupation, modelId);
            _suitModel.SetWeapon(occupation, weaponId);

            _lastModelId = modelId;
            _lastWeaponId = weaponId;

            _suitModel.CacheTransform.SetParent(SuitParentTransform, false);
            _suitModel.CacheTransform.localPosition = pos;
            _suitModel.CacheTransform.localEulerAngles = rotate;
            _suitModel.CacheTransform.localScale = scale;

            _animationState = animationState;
            SetSuitVisiable(formActive);

            CancelInvoke("ShowSuitAnim");
            // The first pose plays after one second, then ShowSuitAnim repeats every 10 seconds.
            Invoke("ShowSuitAnim", 1);
        }

        /// <summary>
        /// Fires the current trigger without waiting for the animator to be initialised, then picks
        /// ShowPose or ShowPose2 at random for the next call 10 seconds later.
        /// </summary>
        private void ShowSuitAnim()
        {
            if (_suitModel != null && _suitModel.ModelAnimator != null)
            {
                _suitModel.ModelAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)_animationState]);
            }

            var id = UnityEngine.Random.Range(0, 2);
            _animationState = id == 0 ? DarkAnimationState.ShowPose : DarkAnimationState.ShowPose2;
            Invoke("ShowSuitAnim", 10f);
        }

        public void SetSuitVisiable(bool show)
        {
            SuitStageTransform.gameObject.SetActive(show);
            EnableCamera(show);
        }

        /// <summary>
        /// Resetting the ids to -1 lets the next ShowSuit rebuild the suit even for the same model
        /// and weapon.
        /// </summary>
        public void DestorySuit()
        {
            RecycleSuit();
            CancelInvoke("ShowSuitAnim");
            SuitStageTransform.gameObject.SetActive(false);
            _lastModelId = _lastWeaponId = -1;
        }

        private void RecycleSuit()
        {
            if (_suitModel != null)
            {
                _suitModel.Recycle();
                _suitModel = null;
            }
        }

        #endregion

        #region 查看宝典
        /// <summary>
        /// Same as ShowBossModel but fetches a world boss model and adds BossPreviewAnimController
        /// after the model is staged.
        /// </summary>
        public void ShowWorldBossModel(int monsterId, float[] transArr = null)
        {
            var mc = MonsterConfig.Get(monsterId);
            var enemy = MonoBehaviourSingleton<EnemyManager>.Instance.GetWorldBossModel(mc.MonsterSrc, GameConst.Vector3Zero);
            ShowEnemyModel(mc, enemy, transArr);
            enemy.CacheGameObject.AddComponent<BossPreviewAnimController>();
        }

        public void ShowBossModel(int monsterId, float[] transArr = null)
        {
            var mc = MonsterConfig.Get(monsterId);
            var enemy = MonoBehaviourSingleton<EnemyManager>.Instance.GetBossModel(mc.MonsterSrc, GameConst.Vector3Zero);
            ShowEnemyModel(mc, enemy, transArr);
        }

        public void ShowMonster(int monsterId, float[] transArr = null)
        {
            var mc = MonsterConfig.Get(monsterId);
            var enemy = MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemyModel(mc.MonsterSrc, GameConst.Vector3Zero);
            ShowEnemyModel(mc, enemy, transArr);
        }

        /// <summary>
        /// Clears the monster node, then stages enemy with either config scale or an explicit
        /// transform. transArr holds nine floats: position x, y, z, rotation x, y, z and scale x,
        /// y, z. Without it the enemy sits at the origin with uniform scale ModelScale, so
        /// ModelScale 1.5 gives (1.5, 1.5, 1.5).
        /// </summary>
        private void ShowEnemyModel(MonsterConfig mc, BaseEnemy enemy, float[] transArr)
        {
            if (MonsterTransfrom.childCount > 0)
            {
                // Walks the children from the last down to index 1, recycling each enemy before
                // Util.ClearChild empties the node.
                for (int i = MonsterTransfrom.childCount - 1; i > 0; i--)
                {
                    MonsterTransfrom.GetChild(i).GetComponent<BaseEnemy>().Recycle();
                }
            }
            Util.ClearChild(MonsterTransfrom);
            _baseEnemy = enemy;
            // OnStage runs before parenting, so the enemy is in its staged state when attached.
            enemy.OnStage();
            enemy.CacheTransform.SetParent(MonsterTransfrom, false);
            if (transArr == null)
            {
                enemy.CacheTransform.localScale = GameConst.Vector3One * mc.ModelScale;
                enemy.CacheTransform.localPosition = enemy.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
            }
            else
            {
                enemy.CacheTransform.localPosition = new Vector3(transArr[0], transArr[1], transArr[2]);
                enemy.CacheTransform.localEulerAngles = new Vector3(transArr[3], transArr[4], transArr[5]);
                enemy.CacheTransform.localScale = new Vector3(transArr[6], transArr[7], transArr[8]);
            }
            EnableCamera(true);
            ModelStageTransform.gameObject.SetActive(false);
            MonsterTransfrom.gameObject.SetActive(true);
        }

        /// <summary>
        /// Releases only the tracked monster and turns off the camera; the monster node's active
        /// state is left as it is.
        /// </summary>
        public void DestoryMonster()
        {
            if (_baseEnemy != null)
            {
                _baseEnemy.Recycle();
                _baseEnemy = null;
            }
            EnableCamera(false);
        }
        #endregion

        #region Raid

        /// <summary>
        /// Fills one tower slot with a boss at half its config scale, so ModelScale 2 gives 1; the
        /// same id already in the slot returns at once. Drawn by ServerArenaCamera rather than
        /// StageCamera.
        /// </summary>
        public void ShowTowerMonster(int index, int monsterId)
        {
            if (_towerBossIds[index] == monsterId)
            {
                return;
            }

            // Any child in the node is taken to mean an enemy is stored in the same slot, which is
            // recycled before the node is cleared.
            if (_towerMonsterTransforms[index].childCount > 0)
            {
                _towerBossEnemies[index].Recycle();
                _towerBossEnemies[index] = null;
                Util.ClearChild(_towerMonsterTransforms[index]);
            }

            var mc = MonsterConfig.Get(monsterId);
            _towerBossEnemies[index] = MonoBehaviourSingleton<EnemyManager>.Instance.GetBossModel(mc.MonsterSrc, _towerMonsterTransforms[index].position);
            _towerBossEnemies[index].OnStage();
            _towerBossIds[index] = monsterId;
            
            _towerBossEnemies[index].CacheTransform.SetParent(_towerMonsterTransforms[index], false);
            _towerBossEnemies[index].CacheTransform.localScale = GameConst.Vector3One * (mc.ModelScale * 0.5f);
            _towerBossEnemies[index].CacheTransform.localPosition = _towerBossEnemies[index].CacheTransform.localEulerAngles = GameConst.Vector3Zero;

            EnaleServerArenaCamera(true);
        }

        /// <summary>
        /// Recycles every tower boss and resets each id to 0, so the next ShowTowerMonster reloads
        /// even the same monster.
        /// </summary>
        public void ClearTowerMonsters()
        {
            for (int i = 0; i < _towerBossEnemies.Length; i++)
            {
                if (_towerBossEnemies[i] != null)
                {
                    _towerBossEnemies[i].Recycle();
                    _towerBossEnemies[i] = null;
                }
                _towerBossIds[i] = 0;
            }

            for (int i = 0; i < _towerMonsterTransforms.Length; i++)
            {
                Util.ClearChild(_towerMonsterTransforms[i]);
            }
            EnaleServerArenaCamera(false);
        }


        /// <summary>
        /// Fills defence slots pairwise from monsterIds, so a longer array than the node array
        /// throws. A slot is skipped when its id matches or when its node holds exactly one child;
        /// with more than one child the node is cleared and rebuilt.
        /// </summary>
        public void ShowDefenceMonster(int[] monsterIds)
        {
            for (int i = 0; i < monsterIds.Length; i++)
            {
                if (_defenceMonsterIds[i] == monsterIds[i])
                {
                    continue;
                }
                else if (_defenceMonsterTransforms[i].childCount == 1)
                {
                    //一个模型一个光效
                    continue;
                }
                else if (_defenceMonsterTransforms[i].childCount > 1)
                {
                    Util.ClearChild(_defenceMonsterTransforms[i]);
                }

                // Prefers EnemyManager's boss object and falls back to loading the prefab from the
                // Boss folder by the monster's MonsterSrc.
                var boss = MonoBehaviourSingleton<EnemyManager>.Instance.GetBossGameObject(monsterIds[i]);
                if (boss == null)
                {
                    boss = MonoBehaviourSingleton<ResourcesManager>.Instance.Load<BaseEnemy>("Boss/" + MonsterConfig.Get(monsterIds[i]).MonsterSrc, false);
                    if (boss == null)
                    {
                        // A failed load leaves this method entirely, so later slots keep their
                        // previous contents.
                        return;
                    }
                }

                _defenceMonsterIds[i] = monsterIds[i];

                // A fresh instance is created, and its BaseEnemy component is disabled so the
                // enemy's own per-frame callbacks do not run on the stage.
                var go = Instantiate(boss).transform;
                go.gameObject.SetActive(true);

                go.GetComponent<BaseEnemy>().enabled = false;

                go.SetParent(_defenceMonsterTransforms[i], false);

                go.localScale = Vector3.one;
                go.localPosition = Vector3.zero;

                EnableCamera(true);
                _defenceMonsterTransforms[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clears every defence node, turns off StageCamera and resets all ids to 0 so the next
        /// call reloads each slot.
        /// </summary>
        public void ClearDefenceMonsters()
        {
            for (int i = 0; i < _defenceMonsterTransforms.Length; i++)
            {
                Util.ClearChild(_defenceMonsterTransforms[i]);
            }
            EnableCamera(false);

            for (int i = 0; i < _defenceMonsterIds.Length; i++)
            {
                _defenceMonsterIds[i] = 0;
            }
        }

        #endregion

        #region Pet List

        /// <summary>
        /// Hides the slot nodes without releasing the pets, so IsListPetLoaded can re-activate a
        /// slot that still holds the right pet.
        /// </summary>
        public void DisablePetListNodes()
        {
            for (int i = 0; i < _PetListTransforms.Length; i++)
            {
                _PetListTransforms[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true only for an index within range whose stored id matches, re-activating that
        /// slot node as a side effect.
        /// </summary>
        public bool IsListPetLoaded(int id, int index)
        {
            if (_petListIds.Length > index)
            {
                if (_petListIds[index] == id)
                {
                    _PetListTransforms[index].gameObject.SetActive(true);
                }
                return _petListIds[index] == id;
            }
            return false;
        }

        /// <summary>
        /// Activates the slot, then returns if it already holds this model; otherwise it recycles
        /// the old pet and places the new one using nine floats in prs (position, rotation, scale,
        /// three each). The id is stored only when a pet model was obtained.
        /// </summary>
        public void ShowPetListModels(int modelId, int index, float[] prs)
        {
            _PetListTransforms[index].gameObject.SetActive(true);
            if (_petListIds[index] == modelId)
            {
                return;
            }
            RecyclePetArr(index);
            if (_PetListTransforms[index].childCount > 0)
            {
                Util.ClearChild(_PetListTransforms[index]);
            }
            _petArr[index] = ResourcesManager.Instance.GetPetModel(modelId);
            if (_petArr[index] != null)
            {
                _petArr[index].CacheTransform.SetParent(_PetListTransforms[index], false);
                _petArr[index].CacheTransform.localPosition = new Vector3(prs[0], prs[1], prs[2]);
                _petArr[index].CacheTransform.localEulerAngles = new Vector3(prs[3], prs[4], prs[5]);
                _petArr[index].CacheTransform.localScale = new Vector3(prs[6], prs[7], prs[8]);

                SetPetListPetsVisible(true);
                _petListIds[index] = modelId;
            }
        }

        /// <summary>
        /// Turns the camera off, recycles every pet and sets each slot id back to 0.
        /// </summary>
        public void ClearPetListPets()
        {
            SetPetListPetsVisible(false);
            for (int i = 0; i < _PetListTransforms.Length; i++)
            {
                RecyclePetArr(i);
            }
            for (int i = 0; i < _petListIds.Length; i++)
            {
                _petListIds[i] = 0;
            }
        }

        /// <summary>
        /// Only the arena camera is switched; the slot nodes keep their active state.
        /// </summary>
        public void SetPetListPetsVisible(bool visible)
        {
            EnaleServerArenaCamera(visible);
        }

        /// <summary>
        /// Clears the slot id only when a pet was held, alongside the recycle.
        /// </summary>
        private void RecyclePetArr(int index)
        {
            if (_petArr[index] != null)
            {
                _petArr[index].Recycle();
                _petArr[index] = null;
                _petListIds[index] = 0;
            }
        }
        #endregion

        #region 神秘商店
        /// <summary>
        /// Clears one shop slot and asks LoadMystery for the item; placement happens in the
        /// callback after the asynchronous preload, using nine floats from
        /// MysteryStoreData.Transform. A null item leaves the slot empty and the camera unchanged.
        /// </summary>
        public void ShowMysteryModels(MysteryData data, int index, BaseForm form)
        {
            if (_mysteryShopRootTrans)
            {
                _mysteryShopRootTrans.gameObject.SetActive(true);
            }
            if (_MysteryShopTransforms[index].childCount != 0)
            {
                Util.ClearChild(_MysteryShopTransforms[index]);
            }            
            LoadMystery(data, form, item =>
            {
                if (item != null)
                {
                    item.SetParent(_MysteryShopTransforms[index], false);
                    item.localPosition = new Vector3(data.MysteryStoreData.Transform[0], data.MysteryStoreData.Transform[1], data.MysteryStoreData.Transform[2]);
                    item.localEulerAngles = new Vector3(data.MysteryStoreData.Transform[3], data.MysteryStoreData.Transform[4], data.MysteryStoreData.Transform[5]);
                    item.localScale = new Vector3(data.MysteryStoreData.Transform[6], data.MysteryStoreData.Transform[7], data.MysteryStoreData.Transform[8]);
                    _MysteryShopTransforms[index].gameObject.SetActive(true);
                    EnaleServerArenaCamera(true);
                }
            });
        }
               
        /// <summary>
        /// Empties every shop slot and turns off the arena camera; the root's active state is left
        /// to HideMysteryModel.
        /// </summary>
        public void ClearMysteryModel()
        {
            for (var i = 0; i < _MysteryShopTransforms.Length; i++)
            {
                Util.ClearChild(_MysteryShopTransforms[i]);
            }

            EnaleServerArenaCamera(false);
        }

        public void HideMysteryModel()
        {
            if (_mysteryShopRootTrans)
            {
                _mysteryShopRootTrans.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 预加载完成后把模型交给 onLoad（资源包的加载是异步的）
        /// </summary>
        public void LoadMystery(MysteryData data, BaseForm form, Action<Transform> onLoad)
        {
            switch (data.Type)
            {
                case MysteryType.Suit:
                    var suitConfig = GodSuitConfig.Get(data.MysteryStoreData.TypeId);
                    var suitModelId = suitConfig.SuitModel;
                    ResourcesManager.Instance.PreloadPlayerModel(suitModelId, modelId =>
                    {
                        // Checked inside the callback because loading finishes later: if the
                        // form's canvas was closed meanwhile, no model is built and onLoad is not
                        // called.
                        if (form.FormCanvas.isActiveAndEnabled)
                        {
                            var model = ResourcesManager.Instance.GetPlayerModel((Occupation)suitConfig.Class, modelId);
                            model.SetWeapon((Occupation)suitConfig.Class, suitConfig.WeaponModel);
                            onLoad(model.CacheTransform);               
                        }
                    });
                    break;
                case MysteryType.Weapon:
                    var artifactConfig = GodWeaponConfig.Get(data.MysteryStoreData.TypeId);
                    var weaponModelId = artifactConfig.Model;
                    ResourcesManager.Instance.PreloadWeaponModel(weaponModelId, modelId =>
                    {
                        if (form.FormCanvas.isActiveAndEnabled)
                        {
                            var weaponModel = ResourcesManager.Instance.GetWeaponModel((Occupation)artifactConfig.Class, modelId);                  
                            onLoad(weaponModel);                 
                        }
                    });
                    break;
                case MysteryType.Pet:
                    var petConfig = PetConfig.Get(data.MysteryStoreData.TypeId);
                    var petModelId = petConfig.Model;
                    ResourcesManager.Instance.PreloadPetModel(petModelId, modelid =>
                    {
                        if (form.FormCanvas.isActiveAndEnabled)
                        {
                            var petModel = ResourcesManager.Instance.GetPetModel(modelid);
                            onLoad(petModel.transform);
                        }
                    });
                    break;
                case MysteryType.Trump:
                    break;
            }
        }

        /// <summary>
        /// Sets the renderer's sprite from the cache; on a cache miss the sprite becomes null until
        /// LoadSprite finishes and calls this again.
        /// </summary>
        private void RefreshSprite(int spriteId, SpriteRenderer sprite)
        {
            sprite.sprite = GetSprite(spriteId, sprite);
        }

        /// <summary>
        /// Returns the cached sprite, or null after starting LoadSprite, which refreshes
        /// spriteRenderer when the load completes.
        /// </summary>
        private Sprite GetSprite(int spriteId, SpriteRenderer spriteRenderer)
        {
            var sprite = SpriteManager.Instance.GetSprite(spriteId);

            if (sprite == null)
            {
                StartCoroutine(LoadSprite(spriteId, spriteRenderer));
            }
            return sprite;
        }

        /// <summary>
        /// Waits for the asynchronous load, adds the sprite to SpriteManager and refreshes the
        /// renderer, which now finds it in the cache. A missing sprite is logged with its bundle
        /// path.
        /// </summary>
        private IEnumerator LoadSprite(int spriteId, SpriteRenderer spriteRenderer)
        {
            var asset = ResourcesManager.Instance.LoadSpriteAsync(spriteId);
            if (asset == null)
            {
                yield break;
            }
            yield return StartCoroutine(asset);

            if (asset.IsDone())
            {
                var sp = asset.GetAsset<Sprite>();
                if (sp != null)
                {
                    SpriteManager.Instance.AddSprite(spriteId, sp);
                    RefreshSprite(spriteId, spriteRenderer);
                }
                else
                {
                    Debug.LogError("AssetError: " + asset.Error() + " url:" + AssetBundleManager.BaseDownloadingURL + "icon/" + spriteId + ".data");
                }
                // The icon bundle is unloaded after every finished attempt, whether or not a
                // sprite was found.
                AssetBundleManager.UnloadAssetBundle("icon/" + spriteId + ".data", false);
            }
        }

        /// <summary>
        /// Rebuilds the detail view: the pet stage is released, the detail node cleared and the old
        /// reference dropped before the asynchronous preload. Suits and weapons are placed by
        /// ShowDetailModel; a pet is shown on the pet stage through ShowPet. Unlike LoadMystery,
        /// the callbacks here check no form.
        /// </summary>
        public void ShowMysteryDetail(MysteryData data)
        {           
            DestroyPet();
            Util.ClearChild(MysteryItemTransform);
            // Nulling first also makes any pending ShowMysteryDetailAnim call cancel itself before
            // the new model arrives.
            _mysteryDetailModel = null;
            switch (data.Type)
            {
                case MysteryType.Suit:
                    var suitConfig = GodSuitConfig.Get(data.MysteryStoreData.TypeId);
                    var suitModelId = suitConfig.SuitModel;
                    ResourcesManager.Instance.PreloadPlayerModel(suitModelId, modelId =>
                    {
                        var model = ResourcesManager.Instance.GetPlayerModel((Occupation)suitConfig.Class, modelId);
                        model.SetWeapon((Occupation)suitConfig.Class, suitConfig.WeaponModel);
                        _mysteryDetailModel = model.CacheTransform;
                        ShowDetailModel();
                    });
                    break;
                case MysteryType.Weapon:
                    var artifactConfig = GodWeaponConfig.Get(data.MysteryStoreData.TypeId);
                    var weaponModelId = artifactConfig.Model;
                    ResourcesManager.Instance.PreloadWeaponModel(weaponModelId, modelId =>
                    {
                        var weaponModel = ResourcesManager.Instance.GetWeaponModel((Occupation)artifactConfig.Class, modelId);
                        _mysteryDetailModel = weaponModel;
                        ShowDetailModel();
                    });
                    break;
                case MysteryType.Pet:
                    var petConfig = PetConfig.Get(data.MysteryStoreData.TypeId);
                    var petModelId = petConfig.Model;
                    ResourcesManager.Instance.PreloadPetModel(petModelId, modelid =>
                    {
                        ShowPet(modelid);
                    });
                    break;
                case MysteryType.Trump:
                    break;
            }

            // 模型预加载完成（资源包的加载是异步的）后再摆放
            void ShowDetailModel()
            {
                if (_mysteryDetailModel != null)
                {
                    ShowMysteryDetailAnim();
                    _mysteryDetailModel.SetParent(MysteryItemTransform, false);
                    _mysteryDetailModel.localPosition = new Vector3(data.MysteryStoreData.Transform[0], data.MysteryStoreData.Transform[1], data.MysteryStoreData.Transform[2]);
                    _mysteryDetailModel.localEulerAngles = new Vector3(data.MysteryStoreData.Transform[3], data.MysteryStoreData.Transform[4], data.MysteryStoreData.Transform[5]);
                    _mysteryDetailModel.localScale = new Vector3(data.MysteryStoreData.Transform[6], data.MysteryStoreData.Transform[7], data.MysteryStoreData.Transform[8]);
                    MysteryItemTransform.gameObject.SetActive(true);
                    EnableCamera(true);
                }
            }
        }

        /// <summary>
        /// Loops only while a detail model exists and has an Animator on its root. Each call fires
        /// the shared _animationState on the first Animator found in the model, picks ShowPose or
        /// ShowPose2 for the next call, and replaces any pending call with a new one 10 seconds
        /// later.
        /// </summary>
        private void ShowMysteryDetailAnim()
        {
            if (_mysteryDetailModel == null)
            {
                CancelInvoke("ShowMysteryDetailAnim");
                return;
            }

            if (_mysteryDetailModel.GetComponent<Animator>())
            {
                var id = UnityEngine.Random.Range(0, 2);

                _mysteryDetailModel.GetComponentInChildren<Animator>().SetTrigger(PlayerAnimationController.AnimStateStr[(int)_animationState]); ;
                _animationState = id == 0 ? DarkAnimationState.ShowPose : DarkAnimationState.ShowPose2;
                CancelInvoke("ShowMysteryDetailAnim");
                Invoke("ShowMysteryDetailAnim", 10f);
            }
        }

        /// <summary>
        /// Clears the detail node and turns off StageCamera; a pet shown for a pet item stays in
        /// _showingPet.
        /// </summary>
        public void ClearMysteryDetail()
        {
            Util.ClearChild(MysteryItemTransform);
            EnableCamera(false);
        }
        #endregion

        /// <summary>
        /// Unlike EnaleServerArenaCamera, this does not check for null, so StageCamera must be
        /// assigned.
        /// </summary>
        private void EnableCamera(bool enable)
        {
            StageCamera.enabled = enable;
        }

        /// <summary>
        /// 获得站立姿势
        /// </summary>
        private DarkAnimationState GetStandAnimationState(Occupation occ, int modelId, int weaponId)
        {
            // Same lookup as GetShowAnimationState but returns the stand poses SpecialShowPose or
            // ShowPose and leaves _randAnimationStates alone; the arena, rank, king and guild
            // stages use it.
            var dic = ExcaliburConfig.GetDictionary();

            foreach (KeyValuePair<int, ExcaliburConfig> kvp in dic)
            {
                if (kvp.Value.Model[(int)occ - 1] == weaponId)
                {
                    return DarkAnimationState.SpecialShowPose;
                }
            }

            var dic2 = GodSuitConfig.GetDictionary();

            foreach (KeyValuePair<int, GodSuitConfig> kvp in dic2)
            {
                if (kvp.Value.SuitModel == modelId)
                {
                    if (kvp.Value.Action == 1)
                    {
                        return DarkAnimationState.SpecialShowPose;
                    }
                    break;
                }
            }
            return DarkAnimationState.ShowPose;
        }

        #region 显示排行榜或者服务器竞技排行榜人物模型

        /// <summary>
        /// Null-safe so scenes without an arena camera can still call the stages that use it.
        /// </summary>
        private void EnaleServerArenaCamera(bool enable)
        {
            if (ServerArenaCamera != null)
            {
                ServerArenaCamera.enabled = enable;
            }
        }

        /// <summary>
        /// Stand pose per arena slot, keyed by slot index.
        /// </summary>
        private Dictionary<int, DarkAnimationState> _serverAnimationStates = new Dictionary<int, DarkAnimationState>();

        /// <summary>
        /// Rebuilds one arena slot, stores its stand pose and shows the arena; a frame later
        /// ShowServerArenaAnim triggers the poses of every slot.
        /// </summary>
        public void ShowServerArenaModel(Occupation occupation, int indexId, int modelId, int weaponId, int wingId)
        {
            RecycleSeverAranaModel(indexId);
            Util.ClearChild(ModelArenaParenTransform[indexId]);

            _serverArenaModels[indexId] = ResourcesManager.Instance.GetPlayerModel(occupation, modelId);

            if (weaponId > 0)
            {
                _serverArenaModels[indexId].SetWeapon(occupation, weaponId);
            }
            if (wingId > 0)
            {
                _serverArenaModels[indexId].SetWing(wingId);
            }
            _serverArenaModels[indexId].CacheTransform.SetParent(ModelArenaParenTransform[indexId], false);
            _serverArenaModels[indexId].CacheTransform.localPosition = GameConst.Vector3Zero;
            _serverArenaModels[indexId].CacheTransform.localEulerAngles = GameConst.Vector3Zero;

            if (!_serverAnimationStates.ContainsKey(indexId))
                _serverAnimationStates.Add(indexId, GetStandAnimationState(occupation, modelId, weaponId));
            else
                _serverAnimationStates[indexId] = GetStandAnimationState(occupation, modelId, weaponId);

            SetServerArenaModelVisiable(true);

            // A bare CancelInvoke cancels every pending Invoke on this component, which also stops
            // the ShowAnim, ShowPetAnim, ShowSuitAnim and ShowMysteryDetailAnim loops.
            CancelInvoke();
            StartCoroutine(YieldFunction(ShowServerArenaAnim));
        }

        /// <summary>
        /// Runs once per call, with no repeat; a filled slot without a stored pose falls back to
        /// ShowPose2.
        /// </summary>
        private void ShowServerArenaAnim()
        {
            for (int i = 0; i < _serverArenaModels.Length; i++)
            {
                if (_serverArenaModels[i] != null && _serverArenaModels[i].ModelAnimator != null)
                {
                    if (_serverAnimationStates.ContainsKey(i))
                    {
                        _serverArenaModels[i].ModelAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)_serverAnimationStates[i]]);
                    }
                    else
                    {
                        _serverArenaModels[i].ModelAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)DarkAnimationState.ShowPose2]);
                    }
                }
            }
        }

        public void SetServerArenaModelVisiable(bool show)
        {
            EnaleServerArenaCamera(show);
            ModelArenaTransform.gameObject.SetActive(show);
        }

        /// <summary>
        /// Clears the stored poses, recycles every slot, then hides the arena and its camera.
        /// </summary>
        public void DestoryServerArenaModel()
        {
            _serverAnimationStates.Clear();
            for (int i = 0; i < _serverArenaModels.Length; i++)
            {
                RecycleSeverAranaModel(i);
            }
            SetServerArenaModelVisiable(false);
        }

        private void RecycleSeverAranaModel(int index)
        {
            if (_serverArenaModels[index] != null)
            {
                _serverArenaModels[index].Recycle();
                _serverArenaModels[index] = null;
            }
        }

        #endregion

        #region 排行榜模型展示

        private Dictionary<int, DarkAnimationState> _rankAnimationStates = new Dictionary<int, DarkAnimationState>();

        /// <summary>
        /// Rebuilds one rank slot like ShowServerArenaModel but under StageCamera, hides the wing
        /// and pet stages, and stops every pending Invoke. The animationState argument only
        /// overwrites the shared _animationState; ShowNormalPoseAnim uses the per-slot stand poses.
        /// </summary>
        public void ShowRankModel(Occupation occupation, int indexId, int modelId, int weaponId, int wingId,
                                  DarkAnimationState animationState = DarkAnimationState.ShowPose)
        {
            RecycleRankModel(indexId);
            Util.ClearChild(RankTopTransforms[indexId]);

            _rankModels[indexId] = ResourcesManager.Instance.GetPlayerModel(occupation, modelId);
            if (weaponId > 0)
            {
                _rankModels[indexId].SetWeapon(occupation, weaponId);
            }
            if (wingId > 0)
            {
                _rankModels[indexId].SetWing(wingId);
            }
            if (!_rankAnimationStates.ContainsKey(indexId))
                _rankAnimationStates.Add(indexId, GetStandAnimationState(occupation, modelId, weaponId));
            else
                _rankAnimationStates[indexId] = GetStandAnimationState(occupation, modelId, weaponId);

            _rankModels[indexId].CacheTransform.SetParent(RankTopTransforms[indexId], false);
            _rankModels[indexId].CacheTransform.localPosition = GameConst.Vector3Zero;
            _rankModels[indexId].CacheTransform.localEulerAngles = GameConst.Vector3Zero;

            _animationState = animationState;
            SetRankModelVisiable(true);
            WingStageTransform.gameObject.SetActive(false);
            PetStageTransfrom.gameObject.SetActive(false);
            CancelInvoke();
            StartCoroutine(YieldFunction(ShowNormalPoseAnim));
        }

        /// <summary>
        /// Triggers each filled rank slot once with its stored stand pose, or ShowPose2 when none
        /// is stored.
        /// </summary>
        private void ShowNormalPoseAnim()
        {
            for (int i = 0; i < _rankModels.Length; i++)
            {
                if (_rankModels[i] != null && _rankModels[i].ModelAnimator != null)
                {
                    if (_rankAnimationStates.ContainsKey(i))
                    {
                        _rankModels[i].ModelAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)_rankAnimationStates[i]]);
                    }
                    else
                    {
                        _rankModels[i].ModelAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)DarkAnimationState.ShowPose2]);
                    }
                }

            }
        }

        public void SetRankModelVisiable(bool show)
        {
            EnableCamera(show);
            ModelRankTransform.gameObject.SetActive(show);
        }

        /// <summary>
        /// Also removes the pet placed by ShowPetInModelShow, which this view parents to
        /// RankPetTransform.
        /// </summary>
        public void DestoryRankModel()
        {
            for (int i = 0; i < _rankModels.Length; i++)
            {
                RecycleRankModel(i);
            }
            _rankAnimationStates.Clear();
            DestoryPetInModelShow();
            SetRankModelVisiable(false);
        }

        private void RecycleRankModel(int index)
        {
            if (_rankModels[index] != null)
            {
                _rankModels[index].Recycle();
                _rankModels[index] = null;
            }
        }

        #endregion

        #region 押镖
        // 切换场景使用的摄像机
        public void EnableTransportCamera(bool enable)
        {
            // Turning the stage on also sends the Run trigger to every Animator under each active
            // cart.
            _transportStage.gameObject.SetActive(enable);
            if (_transportCamera != null)
            {
                _transportCamera.gameObject.SetActive(enable);
                _transportCamera.enabled = enable;
            }

            if (enable)
            {
                for (int i = 0; i < _transportCars.Count; i++)
                {
                    var car = _transportCars[i];
                    var animators = car.GetComponentsInChildren<Animator>();
                    for (int j = 0; j < animators.Length; j++)
                    {
                        animators[j].SetTrigger("Run");
                    }
                }
            }
        }

        /// <summary>
        /// Parallel lists: the car and model id at the same index describe one slot, kept in step
        /// by paired Insert and RemoveAt calls.
        /// </summary>
        private List<TransportCar> _transportCars = new List<TransportCar>(6);
        private List<int> _transportCarsModelIds = new List<int>(6);

        /// <summary>
        /// True only when the slot exists and holds a cart with this model id.
        /// </summary>
        public bool IsTransportCarLoaded(int modelId, int index)
        {
            if (_transportCarsModelIds.Count > index)
            {
                return _transportCarsModelIds[index] == modelId;
            }
            return false;
        }

        /// <summary>
        /// Replaces the cart at index: an existing one is recycled and removed, then the new cart
        /// is inserted at the smaller of index and Count, so with 2 carts and index 5 it lands at
        /// position 2. InitTransportCarInfo then sets it up only if index is within the list.
        /// </summary>
        public void ShowTransportCar(int modelId, int index, Vector3 pos, long playerId, string playerName)
        {
            if (_transportCars.Count > index)
            {
                _transportCars[index].Recycle();
                _transportCars.RemoveAt(index);
                _transportCarsModelIds.RemoveAt(index);
            }

            var carTran = ResourcesManager.Instance.GetTransportCarModel(modelId);
            if (carTran != null)
            {
                carTran.CacheTransform.SetParent(_transportStage.transform, false);
                carTran.CacheTransform.localScale = GameConst.Vector3One;
                _transportCars.Insert(Math.Min(index, _transportCars.Count), carTran);
                _transportCarsModelIds.Insert(Math.Min(index, _transportCarsModelIds.Count), modelId);
                var animators = carTran.GetComponentsInChildren<Animator>();
                for (int i = 0; i < animators.Length; i++)
                {
                    animators[i].SetTrigger("Run");
                }
            }
            InitTransportCarInfo(modelId, index, pos, playerId, playerName);
        }

        /// <summary>
        /// Passes the transport camera to the cart along with its position and owner.
        /// </summary>
        public void InitTransportCarInfo(int modelId, int index, Vector3 pos, long playerId, string playerName)
        {
            if (_transportCars.Count > index)
            {
                var car = _transportCars[index];
                car.Init(modelId, pos, _transportCamera, playerId, playerName);
            }
        }

        public void HideTransportCars()
        {
            for (int i = 0; i < _transportCars.Count; i++)
            {
                _transportCars[i].Hide();
            }
        }

        public void ShowTransportCars()
        {
            for (int i = 0; i < _transportCars.Count; i++)
            {
                _transportCars[i].Show();
            }
        }

        /// <summary>
        /// Preview carts keyed by model id, kept apart from the active carts and shown one at a
        /// time by ShowChoiceTransportCar.
        /// </summary>
        private Dictionary<int, TransportCar> _transportShowCars = new Dictionary<int, TransportCar>();

        /// <summary>
        /// Builds one hidden preview cart per escort entry, reading config ids 1 through Count;
        /// colliders are disabled so preview carts do not take clicks, and only the first cart per
        /// model id is stored.
        /// </summary>
        public void PreLoadTransportCars()
        {
            for (int i = 0; i < EscortConfig.GetDictionary().Count; i++)
            {
                var carTran = ResourcesManager.Instance.GetTransportCarModel(EscortConfig.Get(i + 1).Model);
                if (carTran != null)
                {
                    carTran.CacheTransform.SetParent(_transportCarNode, false);
                    carTran.CacheTransform.localScale = GameConst.Vector3One;
                    carTran.CacheTransform.GetComponent<BoxCollider>().enabled = false;
                    carTran.CacheTransform.gameObject.SetActive(false);
                    if (!_transportShowCars.ContainsKey(EscortConfig.Get(i + 1).Model))
                    {
                        _transportShowCars.Add(EscortConfig.Get(i + 1).Model, carTran);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the preview camera on or off and hides every preview cart. On enable it shows the
        /// cart for modelId, loading and caching it on a miss, and sends Stand to its animators; on
        /// disable it destroys all preview carts.
        /// </summary>
        public void ShowChoiceTransportCar(int modelId, bool enable)
        {
            _transportShowCamera.gameObject.SetActive(enable);
            _transportShowCamera.enabled = enable;
            foreach (KeyValuePair<int, TransportCar> change in _transportShowCars)
            {
                change.Value.gameObject.SetActive(false);
            }

            if (enable)
            {
                TransportCar carTran;
                if (_transportShowCars.TryGetValue(modelId, out carTran))
                {
                    carTran.gameObject.SetActive(true);
                    carTran.CacheTransform.localPosition = GameConst.Vector3Zero;
                    carTran.CacheTransform.localScale = GameConst.Vector3One;
                }
                else
                {
                    carTran = ResourcesManager.Instance.GetTransportCarModel(modelId);
                    if (carTran != null)
                    {
                        carTran.CacheTransform.SetParent(_transportCarNode, false);
                        carTran.CacheTransform.localPosition = GameConst.Vector3Zero;
                        carTran.CacheTransform.localScale = GameConst.Vector3One;
                        carTran.CacheTransform.GetComponent<BoxCollider>().enabled = false;
                        if (!_transportShowCars.ContainsKey(modelId))
                        {
                            _transportShowCars.Add(modelId, carTran);
                        }
                    }
                }

                // Unity's object conversion is false for a failed load, so no trigger is sent
                // then.
                if (carTran)
                {
                    var animators = carTran.GetComponentsInChildren<Animator>();
                    for (int i = 0; i < animators.Length; i++)
                    {
                        animators[i].SetTrigger("Stand");
                    }
                }
            }
            else
            {
                RecyleTransportCar();
            }
        }

        /// <summary>
        /// Iterates a copy of the keys because entries are removed inside the loop; the final Clear
        /// also drops entries whose cart is null.
        /// </summary>
        public void RecyleTransportCar()
        {
            List<int> keys = new List<int>(_transportShowCars.Keys);
            foreach (int eve in keys)
            {
                TransportCar carTran;
                _transportShowCars.TryGetValue(eve, out carTran);
                if (carTran)
                {
                    carTran.Recycle();
                    Destroy(carTran.gameObject);
                    _transportShowCars.Remove(eve);
                }
            }
            _transportShowCars.Clear();
        }

        /// <summary>
        /// Recycles every active cart and empties both parallel lists together.
        /// </summary>
        public void ClearTransportCars()
        {
            for (int i = 0; i < _transportCars.Count; i++)
            {
                _transportCars[i].Recycle();
            }
            _transportCars.Clear();
            _transportCarsModelIds.Clear();
        }

        #endregion

        #region 国王战展示模型，武器

        public void SetKingBattleStageVisible(bool visible)
        {
            _kingBattleStage.SetActive(visible);
            EnaleServerArenaCamera(visible);
        }

        /// <summary>
        /// Rebuilds one of the five king-battle slots and stores its stand pose; a frame later
        /// ShowKingBattleAnimation triggers every filled slot.
        /// </summary>
        public void ShowKingBattleMember(Occupation occupation, int indexId, int modelId, int weaponId, int wingId)
        {
            RecycleKingBattleMember(indexId);
            Util.ClearChild(_kingBattleNodes[indexId]);

            var member = _kingBattleMembers[indexId] = ResourcesManager.Instance.GetPlayerModel(occupation, modelId);

            if (weaponId > 0)
            {
                member.SetWeapon(occupation, weaponId);
            }
            if (wingId > 0)
            {
                member.SetWing(wingId);
            }

            if (!_kingBattleAnimationStates.ContainsKey(indexId))
                _kingBattleAnimationStates.Add(indexId,
                    GetStandAnimationState(occupation, modelId, weaponId));
            else
                _kingBattleAnimationStates[indexId] = GetStandAnimationState(occupation, modelId, weaponId);
            member.CacheTransform.SetParent(_kingBattleNodes[indexId], false);
            member.CacheTransform.localScale = GameConst.Vector3One;
            _kingBattleMembers[indexId].CacheTransform.localPosition = _kingBattleMembers[indexId].CacheTransform.localEulerAngles = GameConst.Vector3Zero;
            StartCoroutine(YieldFunction(ShowKingBattleAnimation));
        }

        /// <summary>
        /// Fires each filled slot once; a slot without a stored pose gets ShowPose2.
        /// </summary>
        private void ShowKingBattleAnimation()
        {
            for (int i = 0; i < _kingBattleMembers.Length; i++)
            {
                if (_kingBattleMembers[i] != null && _kingBattleMembers[i].ModelAnimator != null)
                {
                    if (_kingBattleAnimationStates.ContainsKey(i))
                    {
                        _kingBattleMembers[i].ModelAnimator.SetTrigger(
                            PlayerAnimationController.AnimStateStr[(int)_kingBattleAnimationStates[i]]);
                    }
                    else
                    {
                        _kingBattleMembers[i].ModelAnimator.SetTrigger(
                            PlayerAnimationController.AnimStateStr[(int)DarkAnimationState.ShowPose2]);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the stored poses of all slots, not just this one, so other members fall back to
        /// ShowPose2 until they are shown again.
        /// </summary>
        public void RemoveKingBattleMember(int index)
        {
            _kingBattleAnimationStates.Clear();
            RecycleKingBattleMember(index);
            Util.ClearChild(_kingBattleNodes[index]);
        }

        private void RecycleKingBattleMember(int index)
        {
            if (_kingBattleMembers[index] != null)
            {
                _kingBattleMembers[index].Recycle();
                _kingBattleMembers[index] = null;
            }
        }

        public void DestoryAllKingBattleMember()
        {
            for (int i = 0; i < _kingBattleMembers.Length; i++)
            {
                RemoveKingBattleMember(i);
            }
            SetKingBattleStageVisible(false);
        }

        public void SetKingWeaponVisible(bool visible)
        {
            _kingWeaponStage.SetActive(visible);
            EnaleServerArenaCamera(visible);
        }

        /// <summary>
        /// Returns the previous weapon at index to GamePool under its recorded id, then places the
        /// new one; the id is recorded only when a weapon model was obtained.
        /// </summary>
        public void ShowKingWeapon(Occupation occ, int index, int modelId, Vector3 pos, Vector3 rotate, Vector3 scale)
        {
            RecycleKingWeapon(index, _kingWeaponIds[index]);
            Util.ClearChild(_kingWeaponNodes[index]);
            _kingWeapons[index] = ResourcesManager.Instance.GetWeaponModel(occ, modelId);
            if (_kingWeapons[index] != null)
            {
                _kingWeapons[index].SetParent(_kingWeaponNodes[index], false);
                _kingWeapons[index].localScale = scale;
                _kingWeapons[index].localPosition = pos;
                _kingWeapons[index].localEulerAngles = rotate;
                _kingWeaponIds[index] = modelId;
            }
        }

        /// <summary>
        /// Resets the slot id to 0 only when a weapon was held.
        /// </summary>
        private void RecycleKingWeapon(int index, int modelId)
        {
            if (_kingWeapons[index] != null)
            {
                GamePool.Instance.AddWeaponModel(modelId, _kingWeapons[index]);
                _kingWeapons[index] = null;
                _kingWeaponIds[index] = 0;
            }
        }

        public void DestoryAllKingWeapons()
        {
            for (var i = 0; i < _kingWeapons.Length; i++)
            {
                RecycleKingWeapon(i, _kingWeaponIds[i]);
            }
            SetKingWeaponVisible(false);
        }

        #endregion

        #region 获得宝箱
        /// <summary>
        /// Uses StageCamera with a null check, unlike EnableCamera.
        /// </summary>
        public void EnableTreasureBoxCamera(bool enable)
        {
            _treasureBoxStage.gameObject.SetActive(enable);
            if (StageCamera != null)
            {
                StageCamera.enabled = enable;
            }
        }

        /// <summary>
        /// Releases any earlier box, then places the new one at the stage origin and initialises it
        /// with its model id.
        /// </summary>
        public void ShowTreasureBox(int modelId)
        {
            DestoryTearsureBox();
            _treasureBox = ResourcesManager.Instance.GetTreasureBoxModel(modelId);
            if (_treasureBox != null)
            {
                _treasureBox.CacheTransform.SetParent(_treasureBoxStage.transform, false);
                _treasureBox.CacheTransform.localScale = GameConst.Vector3One;
                _treasureBox.CacheTransform.localPosition = GameConst.Vector3Zero;
                _treasureBox.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
                _treasureBox.Init(modelId);
            }
        }

        public void DestoryTearsureBox()
        {
            if (_treasureBox != null)
            {
                _treasureBox.Recycle();
            }
        }

        public void TreasureBoxOnClick()
        {
            if (_treasureBox != null)
            {
                _treasureBox.OnClick();
            }
        }
        #endregion


        #region 公会战小人
        public void SetGuildBattleStageVisible(bool visible)
        {
            _guildBattleStage.SetActive(visible);
            EnaleServerArenaCamera(visible);
        }


        /// <summary>
        /// Rebuilds one of the ten guild-battle slots the same way as ShowKingBattleMember.
        /// </summary>
        public void ShowGuildBattleMember(Occupation occupation,int indexId,int modelId,int weaponId,int wingId)
        {
            RecycleGuildBattleMember(indexId);
            Util.ClearChild(_guildBattleNodes[indexId]);

            var member = _guildBattleMembers[indexId] = ResourcesManager.Instance.GetPlayerModel(occupation, modelId);

            if (weaponId > 0)
            {
                member.SetWeapon(occupation, weaponId);
            }
            if (wingId > 0)
            {
                member.SetWing(wingId);
            }

            if (!_guildBattleAnimationStates.ContainsKey(indexId))
                _guildBattleAnimationStates.Add(indexId, GetStandAnimationState(occupation, modelId, weaponId));
            else
                _guildBattleAnimationStates[indexId] = GetStandAnimationState(occupation, modelId, weaponId);

            member.CacheTransform.SetParent(_guildBattleNodes[indexId], false);
            member.CacheTransform.localScale = GameConst.Vector3One;
            _guildBattleMembers[indexId].CacheTransform.localPosition = _guildBattleMembers[indexId].CacheTransform.localEulerAngles = GameConst.Vector3Zero;
            StartCoroutine(YieldFunction(ShowGuildBattleAnimation));
        }

        /// <summary>
        /// Fires each filled slot once, with ShowPose2 for a slot without a stored pose.
        /// </summary>
        private void ShowGuildBattleAnimation()
        {
            for(int i=0;i<_guildBattleMembers.Length;i++)
            {
                if(_guildBattleMembers[i]!=null&&_guildBattleMembers[i].ModelAnimator!=null)
                {
                    if (_guildBattleAnimationStates.ContainsKey(i))
                    {
                        _guildBattleMembers[i].ModelAnimator.SetTrigger(
                            PlayerAnimationController.AnimStateStr[(int)_guildBattleAnimationStates[i]]);
                    }
                    else
                    {
                        _guildBattleMembers[i].ModelAnimator.SetTrigger(
                            PlayerAnimationController.AnimStateStr[(int)DarkAnimationState.ShowPose2]);
                    }
                }
            }
        }




        /// <summary>
        /// Clears the poses of all guild slots, as RemoveKingBattleMember does for the king stage.
        /// </summary>
        public void RemoveGuildBattleMember(int index)
        {
            _guildBattleAnimationStates.Clear();
            RecycleGuildBattleMember(index);
            Util.ClearChild(_guildBattleNodes[index]);
        }

        private void RecycleGuildBattleMember(int index)
        {
            if(_guildBattleMembers[index]!=null)
            {
                _guildBattleMembers[index].Recycle();
                _guildBattleMembers[index]=null;
            }
        }


        /// <summary>
        /// Empties every guild slot, then hides the guild stage and the arena camera.
        /// </summary>
        public void DestoryAllBattleMember()
        {
            for(int i=0;i<_guildBattleMembers.Length;i++)
            {
                RemoveGuildBattleMember(i);
            }

            SetGuildBattleStageVisible(false);
        }
        #endregion
    }
}
