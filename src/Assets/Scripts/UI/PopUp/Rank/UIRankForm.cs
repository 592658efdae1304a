/*
 * Shows a leaderboard popup built from one server reply. The "l" array fills the list rows, its
 * first entry and the "t" array build the top player's card, 3D models, weapons and pet, and "m"
 * fills the viewer's own row. OnFormShow takes the rank type and that reply as its two params and
 * calls ShowRankForm, which relies on Init having registered the template row first. Each list row
 * and the first-place button hide the rank model, block touch and fetch that player's data, then
 * GetUserDataBack re-enables touch and opens the user check form. Cover, discover and hide switch
 * the list, title, model image and particles, and hide also destroys the models and recycles the
 * rows.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Base;
using System.Collections.Generic;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.Rank;
using Assets.Scripts.UI.PopUp.Recharge;
using Assets.Scripts.UI.PopUp.PlayerTitle;
using Assets.Scripts.Core.Manager;

namespace Assets.Scripts.UI.PopUp.Rank
{
    public class UIRankForm : BaseForm
    {
        CommonRankType RankType;
        JsonData JsonStr;
        public Text Title;
        public Transform RankListParent;
        // ListRank is to show number
        [Space(10)]
        public Image ListRank;
        public Text RankLevel;
        public GameObject UnRank;
        public Image rankCard;
        public Image RanBgImage;
        public Image RankMonthCardImage;

        /// <summary>
        /// 暫時列表只有50名的空間，如果需要再此度假或减小需要修改
        /// </summary>
        public RankTopItem _rankItem;

        [Space(5)]
        public RankTopItem _myRankItem;

        private ChapterConfig chapter;
        private StageConfig stage;

        [Space(10)]
        public RankTopItem _firstRankItem;
        
        [Space(10)]
        public ScrollRect scroll;

        [SerializeField]
        private GameObject _modelImageGameObject = null;

        private PlayerServerData PlayerData;
        /// <summary>
        /// Row pool: element 0 is the scene's _rankItem template and later elements are clones that
        /// stay here across shows. Row k displays list entry k+1, which is rank k+2.
        /// </summary>
        private List<RankTopItem> _rankTopItems;

        public TitleHub titleHub;
        public Button FirstCheckButton;
        public GameObject[] ParticalGameObject;

        private GameObject SuperCardPartical;

        public RectTransform FirstRankRectTransform;
        /// <summary>
        /// Pet model id of the latest pet preload request; a load callback carrying a different id
        /// is ignored, so an older load cannot place a stale pet.
        /// </summary>
        private int _lastPetId;

        /// <summary>
        /// Parallel to the "t" entries of the first player: model, weapon model and wing model ids
        /// per entry. ShowFristPlayer fills them and ShowPlayer reads them as each preloaded model
        /// arrives.
        /// </summary>
        int[] _modelId;
        int[] _weaponId;
        int[] _wingId;
        int _petId;
        public UIRankForm() { }
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        public override void Init()
        {
            base.Init();
            _rankTopItems = new List<RankTopItem>(16);
            // The template counts as the first pooled row and is placed at slot 0, directly below
            // the first-place card.
            _rankTopItems.Add(_rankItem);
            GetRankItem(_rankItem, 0);
        }

        public override void OnFormShow(params object[] param)
        {
            PlayerData = DataManager.Instance.PlayerData;
            // The param order is rank type, then the reply JsonData; UIRankHeadForm passes them in
            // this order.
            RankType = (CommonRankType)param[0];
            JsonStr = (JsonData)param[1];
            ActiveDynamicObjects(true);
            // Particles are switched off here, but ShowFristPlayer turns them back on through
            // CheckOtheObjectShow(true) once the first player's models are requested.
            ShowRankParitical(false);
            EnableFormTouch();
            ShowRankForm();
			base.OnFormShow(param);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // CheckOtheObjectShow(true) activates every particle object, then element 1 is kept
            // only when the first player's month card index is 3, so ParticalGameObject needs at
            // least two entries.
            CheckOtheObjectShow(true);
            ActiveDynamicObjects(true);
            bool show = _firstRankItem.MonthCardIndex == 3;
            ParticalGameObject[1].SetActive(show);
            ModelMaker.Instance.SetRankModelVisiable(true);
            // GetUserDataBack destroys models before opening the user check form, so the pet is
            // requested again here; ShowFirstPetModel skips it when it is already showing.
            ShowFirstPetModel();
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            CheckOtheObjectShow(false);
            ActiveDynamicObjects(false);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            CheckOtheObjectShow(false);
            ActiveDynamicObjects(false);
            ModelMaker.Instance.DestoryRankModel();
            titleHub.ClearChild();
            // Rows are recycled but stay in _rankTopItems, so the next ShowFormList reuses them
            // instead of instantiating new ones.
            for (int i = 0; i < _rankTopItems.Count; i++)
            {
                _rankTopItems[i].Recycle();
            }
        }

        void ActiveDynamicObjects(bool show)
        {
            RankListParent.gameObject.SetActive(show);
            _myRankItem.gameObject.SetActive(show);
        }
        void ShowRankParitical(bool show)
        {
            for (int i = 0; i < ParticalGameObject.Length; i++)
            {
                ParticalGameObject[i].SetActive(show);
            }
        }
        void CheckOtheObjectShow(bool show)
        {
            titleHub.CacheGameObject.SetActive(show);
            _modelImageGameObject.SetActive(show);
            ShowRankParitical(show);
        }

        public void ShowRankForm()
        {
            Title.text = GameConst.RankName(RankType);
            ShowFormList(JsonStr["l"], JsonStr["t"]);
            ShowMyRank(JsonStr["m"]);
            // The scroll view resets to the top for each newly shown list.
            scroll.verticalNormalizedPosition = 1;
        }

        void ShowFormList(JsonData jsonStr, JsonData firstJsonData)
        {
            int num;
            num = jsonStr.Count;
            // The number of places, including first place, is clamped to 5..50: a 3-entry list
            // still lays out 5 places, and a 70-entry list shows only 50.
            if (num > 50)
            {
                num = 50;
            }
            else if (num < 5)
            {
                num = 5;
            }
            // This list needs num-1 rows besides first place, so pooled rows from index num-1 on
            // are hidden. For example, 20 pooled rows with num 8 hide rows 7 to 19.
            if (_rankTopItems.Count > num - 1)
            {
                for (int i = num - 1; i < _rankTopItems.Count; i++)
                {
                    _rankTopItems[i].gameObject.SetActive(false);
                }
            }
            // jsonStr[0] must exist, because the first entry always goes to the first-place card,
            // even when the clamp raised num to 5.
            ShowFirstRank(jsonStr[0], firstJsonData);
            // Clones are created only until the pool holds num-1 rows, and each one is positioned
            // by its pool index.
            for (int i = _rankTopItems.Count; i < num - 1; i++)
            {
                _rankTopItems.Add(Instantiate(_rankItem, RankListParent));
                GetRankItem(_rankTopItems[i], i);
            }
            float NumF = num;
            if(NumF <= 5)
            {
                NumF = 5;
            }

            // Content height is 170 per place plus 200: num 12 gives 2240, and the minimum of 5
            // gives 1050.
            RankListParent.GetComponent<RectTransform>().sizeDelta = new Vector2(680, NumF * 170 + 200);
            // Row i-1 shows list entry i with displayed rank i+1, and places past the end of the
            // reply get null data. With 3 entries and num 5, rows 0 and 1 get entries 1 and 2
            // (ranks 2 and 3), and rows 2 and 3 get null (ranks 4 and 5).
            for (int i = 1; i < num; i++)
            {
                RankTopItem item = _rankTopItems[i - 1];
                item.gameObject.SetActive(true);
                if (i >= jsonStr.Count)
                {
                    item.ShowRankList(RankType, null, (i + 1));
                    continue;
                }
                item.ShowRankList(RankType, jsonStr[i], (i + 1));
            }
        }
        void ShowFirstRank(JsonData firstJosn, JsonData modelJsonData)
        {
            _firstRankItem.RanType = RankType;
            // Fields of the first entry are read by position: 0 is parsed as ulong, the uid sits
            // at GameConst.RankJson_Uid, 2 is the level, 3 a string, 4 and 5 ints, 6 raw json, 7
            // month card data, 8 the title id and 9 the guild name.
            int level = (int)firstJosn[2];
            _firstRankItem.InitRoleData(ulong.Parse(firstJosn[0].ToString()), (int)firstJosn[GameConst.RankJson_Uid], level, firstJosn[3].ToString(), (int)firstJosn[4], (int)firstJosn[5], firstJosn[6]);
            _firstRankItem.CheckMonthCard(firstJosn[7], _firstRankItem.rankMonthCard);

            _firstRankItem.CheckGuildName(firstJosn[9].ToString());
            ShowFristPlayer(modelJsonData, int.Parse(firstJosn[8].ToString()), level);
            _firstRankItem.CheckFirstPlayerCardParticle();// since the object is active
            // The button's EventTriggerListener is disabled here, and RemoveAllListeners keeps a
            // single onClick handler even though this runs on every show.
            FirstCheckButton.GetComponent<EventTriggerListener>().enabled = false;
            FirstCheckButton.onClick.RemoveAllListeners();
            // The lambda captures this first entry, so a click requests the uid that was first
            // when the list was built.
            FirstCheckButton.onClick.AddListener(() =>
                {
                    DisableFormTouch();
                    ModelMaker.Instance.SetRankModelVisiable(false);//  this is because the isLod==false won't disconnnet the gameObject..so simply avoid this
                    ConnectServer.Instance.GetOtherUsetData((int)firstJosn[GameConst.RankJson_Uid], GetUserDataBack);
                });
        }
        void ShowFristPlayer(JsonData jsonStr, int titleId, int level)
        {
            // Each "t" entry is one set of appearance data, and len sets the size of the three
            // arrays; only entry 0 is checked for a pet id at index 7.
            int len = jsonStr.Count;
            _modelId = new int[len];
            _weaponId = new int[len];
            _wingId = new int[len];
            if(jsonStr[0].Count > 7 && jsonStr[0][7] != null)
            {
                _petId = (int)jsonStr[0][7];
            }
            else
            {
                _petId = 0;
            }
            // data collects excalibur ids by class type at index type-1, so each type is expected
            // to be 1..3.
            int[] data = new int[3];
            for (int i = 0; i < len; i++)
            {
                int type = (int)jsonStr[i][1];
                int suitId = (int)jsonStr[i][2];
                _weaponId[i] = (int)jsonStr[i][3];
                _wingId[i] = (int)jsonStr[i][4];
                bool isByExcalibur = (int)jsonStr[i][5] == 1;
                int excaliburId = (int)jsonStr[i][6];
                data[type - 1] = excaliburId;

                // A wing id of 0 means no wing and stays 0, while positive ids are replaced by
                // their evolution model.
                if (_wingId[i] > 0)
                {
                    _wingId[i] = ForgeWingEvolutionConfig.Get(_wingId[i]).Model;
                }

                _modelId[i] = suitId > 0 ? GodSuitConfig.Get(suitId).SuitModel : RoleClassConfig.Get(type).DefaultModel;
                // Weapon model priority: the excalibur model for this class when the flag is 1 and
                // the id is positive, else the god weapon's model, else the suit's weapon, else
                // the class default. For example, flag 0, weapon 0 and suit 12 give suit 12's
                // WeaponModel.
                _weaponId[i] = isByExcalibur && excaliburId > 0 ? ExcaliburConfig.Get(excaliburId).Model[type - 1] :
                    (_weaponId[i] > 0 ? GodWeaponConfig.Get(_weaponId[i]).Model : (suitId > 0 ? GodSuitConfig.Get(suitId).WeaponModel : RoleClassConfig.Get(type).DefaultWeapon));

            }
            _firstRankItem.ShowKingWeapon(data);

            CheckOtheObjectShow(true);
            ShowFirstModel();
            titleHub.SetTitle(titleId, level);
        }
        void ShowFirstModel()
        {
            for (int i = 0; i < _modelId.Length; i++)
            {
                // Loading is asynchronous, and ShowPlayer receives the model id once that model
                // has loaded.
                ResourcesManager.Instance.PreloadPlayerModel(_modelId[i], ShowPlayer);
            }
            ShowFirstPetModel();
        }

        void ShowFirstPetModel()
        {
            if (_petId > 0)
            {
                int petModel = PetConfig.Get(_petId).Model;
                // A pet model that is already displayed is not requested again.
                if (!ModelMaker.Instance.IsPetShowingInModelShow(petModel))
                {
                    _lastPetId = petModel;
                    ResourcesManager.Instance.PreloadPetModel(petModel, (int id) =>
                    {
                        // The pet is placed only if the form's raycaster is still enabled and no
                        // newer pet request has replaced this one.
                        if (FormRaycaster.enabled && _lastPetId == id)
                            ModelMaker.Instance.ShowPetInModelShow(id, GameConst.Vector3Zero, 1, string.Empty);
                    });
                }
            }
        }

        void ShowPlayer(int modelId)
        {
            // A model that finishes loading while touch is disabled, such as during a player data
            // request, is not shown.
            if (!FormRaycaster.enabled)
            {
                return;
            }
            // The loaded id is matched against _modelId to find its entry. That entry's class type
            // is re-read from "t", its weapon and wing ids come from the same index, and the index
            // itself is passed to ShowRankModel.
            for (int i = 0; i < _modelId.Length; i++)
            {
                if (_modelId[i] == modelId)
                {
                    ModelMaker.Instance.ShowRankModel((Occupation)(int)JsonStr["t"][i][1],i, modelId, _weaponId[i], _wingId[i], DarkAnimationState.ShowPose);
                    return;
                }
            }
        }

        void ShowMyRank(JsonData jsonMy)
        {
            _myRankItem.RanType = RankType;
            // From "m" only the rank id, the value at index 1, the json at index 2 and the guild
            // name are used; uid, level, name, VIP and frame come from local player data.
            _myRankItem.InitRoleData(ulong.Parse(jsonMy[1].ToString()), ServerData.gameUseID, (int)PlayerData.PlayerLevel,
                PlayerData.PlayerName, (int)PlayerData.PlayerVip, PlayerData.PlayerAvatarFrame, jsonMy[2]);
            int RankId = (int)jsonMy[0];
            // The medal sprite appears only for ranks 1 to 3, and 0 counts as unranked.
            if (RankId > 3 || RankId == 0)
            {
                ListRank.gameObject.SetActive(false);
            }
            else
            {
                ListRank.gameObject.SetActive(true);
                ListRank.sprite = SpriteManager.Instance.GetArenaBgSprite(RankId);
            }
            RanBgImage.sprite = SpriteManager.Instance.GetRankBgSprite(RankId);
            RankLevel.text = RankId.ToString();
            // The rank number shows for 1..998, while 0 or 999 and above show the unranked marker
            // instead.
            RankLevel.gameObject.SetActive(RankId < 999 && RankId != 0);
            UnRank.gameObject.SetActive(RankId >= 999 || RankId == 0);

            CheckMonthCard();
            // MonthCardIndex is read here after CheckMonthCard has just set it.
            MonthCardType type = (MonthCardType)_myRankItem.MonthCardIndex;
            RankMonthCardImage.sprite = SpriteManager.Instance.GetRankMonthCardSprite(type);
            _myRankItem.CheckSuperCardPartical(type);
            _myRankItem.CheckGuildName(jsonMy[3].ToString());
        }
        /// <summary>
        /// 檢查玩家自己的月卡狀態的傢伙
        /// </summary>
        void CheckMonthCard()
        {
            // Index 0 means no active card. The loop overwrites the index, so the highest active
            // card wins: times [future, 0, future] give index 3.
            _myRankItem.MonthCardIndex = 0;
            rankCard.gameObject.SetActive(true);
            int currentTime = GameConst.SwitchUTCTime(DateTime.Now);
            int count = PlayerData.MonthCardTime.Length;
            for (int i = 0; i < count; i++)
            {
                // A card counts as active when its stored time is positive and later than the
                // current time as converted by SwitchUTCTime.
                if ((int)PlayerData.MonthCardTime[i] > 0 && (int)PlayerData.MonthCardTime[i] > currentTime)
                {
                    _myRankItem.MonthCardIndex = i + 1;
                }
            }
            // Any index from 1 to count picks a card sprite, and index 0 hides the badge.
            if (_myRankItem.MonthCardIndex <= count && _myRankItem.MonthCardIndex > 0)
            {
                rankCard.sprite = SpriteManager.Instance.GetMonthCardSprite(_myRankItem.MonthCardIndex);
            }
            else
            {
                rankCard.gameObject.SetActive(false);
            }
        }

        void GetRankItem(RankTopItem item, int id)
        {
            item.name = "RankPlayer";
            RectTransform rect = item.GetComponent<RectTransform>();
            // Slot id sits 180 below the first-place card plus 170 per slot: with the card at y
            // -100, slot 0 lands at -280 and slot 2 at -620.
            rect.anchoredPosition = new Vector2(0, FirstRankRectTransform.anchoredPosition.y - 180 - id * 170);
            Button button = item.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
                {
                    DisableFormTouch();
                    ModelMaker.Instance.SetRankModelVisiable(false);//  this is because the isLod==false won't disconnnet the gameObject..so simply avoid this
                    // item.Uid is read when the row is clicked, not when the listener is added, so
                    // a reused row requests whichever player it currently shows.
                    ConnectServer.Instance.GetOtherUsetData(item.Uid, GetUserDataBack);
                });
        }

        void GetUserDataBack(int code, JsonData jsonStr)
        {
            // Touch comes back on every reply. A nonzero code is only logged, and a null payload
            // shows an error tip instead of the check form.
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
	        if (jsonStr != null)
            {
                // Models are destroyed before the check form opens, and OnFormDiscover shows the
                // rank model and pet again when this form returns.
                ModelMaker.Instance.DestroyModel();
                ShowForm(UIFormId.UIUserCheckForm, jsonStr);
            }
            else
            {
                TipControl.Instance.Tip_One(GameConst.StringGetPlayerInfoErr, true);
            }
        }
    }
}
