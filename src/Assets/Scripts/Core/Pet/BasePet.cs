using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Pet
{
    /// <summary>
    /// A pet that follows its host player, drives its animation through PetAnimControlor and casts
    /// a level-gated skill on the host's camp. SetUp hooks the animation events, Init picks the
    /// skill from the pet's config and starts the state coroutine, and SetHost gives the pet a
    /// target and sets it running. SetState must not run before SetUp because it calls the
    /// animation controller. UpdateState checks the skill on each pass and otherwise advances the
    /// current state, waiting one second in Idle and Attack. Recycle hands the pet back to GamePool
    /// once per use, and Update keeps the level label facing the camera.
    /// </summary>
    public class BasePet : CacheMonoBehaviour
    {
        [SerializeField] Text _petLevel;
        [SerializeField] Transform _petLevelCanvas;
        private PetAnimControlor _petAnimControlor;
        /// <summary>
        /// Read by the UpdateState coroutine on each pass and changed only through SetState.
        /// </summary>
        private PetState _currentState;          //当前状态
        private BasePlayer _hostPlayer;          //召唤师
        private int _petId;                            //宠物id
        /// <summary>
        /// 技能激活
        /// </summary>
        public bool _isSkillAcived;
        /// <summary>
        /// 宠物技能列表
        /// </summary>
        private JsonData _skillJsonData;
        /// <summary>
        /// 宠物技能类型
        /// </summary>
        private PetSkillType _petSkillType;
        /// <summary>
        /// 技能值
        /// </summary>
        private ObscuredInt _skillValue;
        /// <summary>
        /// 技能持续时间
        /// </summary>
        private ObscuredInt _skillDuration;
        /// <summary>
        /// 技能冷却时间
        /// </summary>
        private ObscuredInt _skillCoolDownTime;
        /// <summary>
        /// Only fetched or added when the chosen skill is PlayerRegeneration. Other skill types
        /// leave it unset.
        /// </summary>
        private PetCureBuff _petCureBuff;
        /// <summary>
        /// 目标点
        /// </summary>
        private Vector3 _targetPosition;
        /// <summary>
        /// 最小跟随距离
        /// </summary>
        [SerializeField, Header("最小跟随距离")] float _minFollowDistance = GameConst.IntOne;
        /// <summary>
        /// 最大跟随距离
        /// </summary>
        [SerializeField, Header("最大跟随距离")] float MaxFollowDistance = GameConst.IntTwo;
        /// <summary>
        /// 移动速度
        /// </summary>
        [SerializeField, Header("移动速度")] float MoveSpeed = GameConst.IntOne;
        /// <summary>
        /// Counts UpdateIdle ticks, one per second, since the pet last entered Idle. SetState(Idle)
        /// resets it.
        /// </summary>
        private int _idleTimes;
        /// <summary>
        /// Counts UpdateAttack ticks since the current attack began. UpdateIdle resets it before it
        /// switches to Attack.
        /// </summary>
        private int _attackTimes;
        /// <summary>
        /// 上次技能释放时间
        /// </summary>
        [HideInInspector]
        public float PetLastCastSkillTime;
        /// <summary>
        /// 动画机状态
        /// </summary>
        public Animator PetAnimator
        {
            // Returns null until SetUp has fetched the controller.
            get { return _petAnimControlor == null ? null : _petAnimControlor.CacheAnimator; }
        }

        /// <summary>
        /// Key under which Recycle returns this pet to GamePool.
        /// </summary>
        private int _modelId;
        /// <summary>
        /// Non-null only while the level label is shown, and Update billboards the label only then.
        /// </summary>
        private Camera _camera;
        /// <summary>
        /// 回收判断
        /// </summary>
        private bool _isRecycle = true;
        /// <summary>
        /// Row index in the skill table of the chosen skill. It is passed to OnSkillShow.
        /// </summary>
        private int _skillLevel;

        /// <summary>
        /// 宠物释放技能时回调
        /// </summary>
        public event System.Action<int, int> OnSkillShow;

        public void SetModelId(int modelId)
        {
            _modelId = modelId;
        }

        private void SetPetLevelAndName(string sbStr)
        {
            _petLevel.text = sbStr;
        }

        public void ShowPetLevelAndName(string sbStr, Camera camera)
        {
            // The camera is stored so that Update can keep the label canvas facing it every frame.
            _camera = camera;
            SetPetLevelAndName(sbStr);
            _petLevelCanvas.gameObject.SetActive(true);
        }

        public void HidePetLevel()
        {
            _camera = null;
            _petLevelCanvas.gameObject.SetActive(false);
        }

        public void SetUp()
        {
            _isRecycle = false;
            // Must run before Init or SetHost, because SetState uses _petAnimControlor.
            _petAnimControlor = GetComponent<PetAnimControlor>();
            _petAnimControlor.InitAnimator();
            PlayerAnimEvent animEvent = GetComponentInChildren<PlayerAnimEvent>();
            // When the cast animation ends, SkillEnd moves the pet from CastSkill back to Run.
            animEvent.OnSkillEnd += SkillEnd;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="petId"></param>
        /// <param name="petLevel"></param>
        /// <param name="lastSkillTime"></param>
        public void Init(int petId,int petLevel,float lastSkillTime)
        {
            _isRecycle = false;
            // The flag is cleared so that RefreshSkill below can choose a skill for this pet
            // again.
            _isSkillAcived = false;
            _petId = petId;
            PetLastCastSkillTime = lastSkillTime;
            //获取宠物技能列表
            PetConfig petConfig = PetConfig.Get(_petId);
            // Each row of the skill table is read by RefreshSkill as [minimum level, skill type,
            // value, duration, cooldown].
            _skillJsonData = JsonMapper.ToObject(petConfig.Skill);
            //获取宠物技能类型
            RefreshSkill(petLevel);
            Active();
        }

        /// <summary>
        ///激活
        /// </summary>
        public void Active()
        {
            // Stopping any earlier loop first means only one UpdateState coroutine runs, even when
            // Active is called repeatedly.
            StopAllCoroutines();
            StartCoroutine(UpdateState());
        }

        /// <summary>
        /// 技能结束回调
        /// </summary>
        private void SkillEnd(int skillId)
        {
            // Nothing in the loop leaves the CastSkill state, so the pet stays there until this
            // event fires.
            SetState(PetState.Run);
        }

        /// <summary>
        /// 刷新技能
        /// </summary>
        public void RefreshSkill(int petLevel)
        {
            // Once a skill is active, later calls do nothing until Init clears the flag, so a
            // level-up alone does not change the skill.
            if (!_isSkillAcived)
            {
                // Scans from the last row down to index 1 and takes the highest row whose minimum
                // level is met. For example, with minimum levels [_, 1, 10, 20] and a pet level of
                // 15, row 3 fails and row 2 is chosen. Row 0 is never examined.
                for (int i = _skillJsonData.Count - 1; i > 0; i--)
                {
                    if (petLevel >= (int)_skillJsonData[i][0])
                    {
                        _skillLevel = i;
                        _isSkillAcived = true;
                        _petSkillType = (PetSkillType)(int)_skillJsonData[i][1];
                        _skillValue = (int)_skillJsonData[i][2];
                        _skillDuration = (int)_skillJsonData[i][3];
                        _skillCoolDownTime = (int)_skillJsonData[i][4];
                        if (_petSkillType == PetSkillType.PlayerRegeneration)
                        {
                            _petCureBuff = GetComponent<PetCureBuff>();
                            // An existing cure component is reused, and one is added only when
                            // none is present.
                            if (_petCureBuff == null)
                                _petCureBuff = CacheGameObject.AddComponent<PetCureBuff>();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 设置宿主
        /// </summary>
        /// <param name="hostPlayer"></param>
        public void SetHost(BasePlayer hostPlayer)
        {
            _hostPlayer = hostPlayer;
            // A null host still switches the pet to Run, but _targetPosition keeps its old value.
            if (hostPlayer)
            {
                _targetPosition = hostPlayer.GeTransform().position;
            }
            SetState(PetState.Run);
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="state"></param>
        protected void SetState(PetState state)
        {
            _currentState = state;
            // Run and Attack turn toward the current target. CastSkill first re-aims at the host
            // when the host is alive, and Idle restarts the idle counter.
            switch (state)
            {
                case PetState.Idle:
                    _idleTimes = 0;
                    _petAnimControlor.SetState(DarkAnimationState.Idle);
                    break;
                case PetState.Run:
                    LookAtTarget();
                    _petAnimControlor.SetState(DarkAnimationState.Run);
                    break;
                case PetState.CastSkill:
                    if (_hostPlayer && _hostPlayer.IsAlive())
                    {
                        _targetPosition = _hostPlayer.GeTransform().position;
                        LookAtTarget();
                    }
                    _petAnimControlor.SetState(DarkAnimationState.CastSkill, 1);
                    break;
                case PetState.Attack:
                    LookAtTarget();
                    _petAnimControlor.SetState(DarkAnimationState.Attack);
                    break;
            }
        }

        /// <summary>
        /// 状态机
        /// </summary>
        /// <returns></returns>
        IEnumerator UpdateState()
        {
            // The first evaluation happens one frame after Active.
            yield return null;
            WaitForSeconds waitForSeconds = GameConst.WaitOneSeconds;
            while (true)
            {
                if (CanCastSkill())
                {
                    CastSkill();
                    // CastSkill sets PetLastCastSkillTime to Time.time, and Time.time does not
                    // advance within a frame, so the next check fails. The loop then falls through
                    // the empty CastSkill case to the yield at the bottom.
                    continue;
                }
                switch (_currentState)
                {
                    // Idle and Attack advance once per second, while Run moves every frame.
                    case PetState.Idle:
                        yield return waitForSeconds;
                        UpdateIdle();
                        break;
                    case PetState.Run:
                        FollowHost();
                        break;
                    case PetState.CastSkill:
                        break;
                    case PetState.Attack:
                        yield return waitForSeconds;
                        UpdateAttack();
                        break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// 释放技能
        /// </summary>
        private void CastSkill()
        {
            // The cooldown restarts here, before the buffs are applied.
            PetLastCastSkillTime = Time.time;
            SetState(PetState.CastSkill);
            // The list includes dead mates, and each buff branch below skips them.
            List<IDamageable> castCampHeroList = LevelManager.Instance.GetAllMate(this._hostPlayer.FightingCamp);
            
            // OnSkillShow is raised only when the host is one of PlayerController's alive players
            // or is PkManager's JusticeMainPlayer. The buffs apply either way.
            if (PlayerController.Instance.GetAlivePlayers().Contains(this._hostPlayer) || (PkManager.Instance.JusticeMainPlayer == this._hostPlayer))
            {
                if (OnSkillShow != null)
                    OnSkillShow(this._petId, this._skillLevel);
            }
            // Regeneration hands the whole list to the cure component and returns, skipping the
            // per-hero buffs.
            switch (_petSkillType)
            {
                case PetSkillType.PlayerRegeneration:
                    _petCureBuff.StartCurePlayer(castCampHeroList, _skillValue, _skillDuration);
                    return;
            }
            for (int i = 0; i < castCampHeroList.Count; i++)
            {
                if (castCampHeroList[i].IsAlive())
                {
                    BaseBuff buff = null;
                    switch (_petSkillType)
                    {
                        case PetSkillType.PlayerAttackBuff:
                            // Each buff is a percentage of the hero's own stat. For example, Atk
                            // 1000 with a value of 15 adds floor(1000 * 15 * 0.01) = 150 Atk for
                            // the skill duration.
                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0L, atk: Mathf.FloorToInt((int)castCampHeroList[i].GetCombateAttribute().Atk*_skillValue * 0.01f)));
                            break;
                        case PetSkillType.PlayerDefanceBuff:
                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0L, def: Mathf.FloorToInt((int)castCampHeroList[i].GetCombateAttribute().Def * _skillValue * 0.01f)));
                            break;
                        case PetSkillType.PlayerHpBuff:
                            // The HP bonus is passed as the first, long-typed argument instead of
                            // a named one, after the same percentage rounding.
                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(System.Convert.ToInt64(Mathf.Floor(castCampHeroList[i].GetCombateAttribute().MaxHp * _skillValue * 0.01f))));
                            break;
                        case PetSkillType.PlayerCriticalDefenceBuff:                            
                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0L, crtDefNum: Mathf.FloorToInt((int)castCampHeroList[i].GetCombateAttribute().CrtDefNum * _skillValue * 0.01f)));
                            break;
                        case PetSkillType.PlayerAgiBuff:

                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0L, agiNum: Mathf.FloorToInt((int)castCampHeroList[i].GetCombateAttribute().AgiNum * _skillValue * 0.01f)));
                            break;
                        case PetSkillType.PlayerDexBuff:
                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0L, dexNum: Mathf.FloorToInt((int)castCampHeroList[i].GetCombateAttribute().DexNum * _skillValue * 0.01f)));
                            break;
                        case PetSkillType.PlayerCriticalBuff:
                            buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(_skillDuration, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0L, crtNum: Mathf.FloorToInt((int)castCampHeroList[i].GetCombateAttribute().CrtNum * _skillValue * 0.01f)));
                            break;
                        case PetSkillType.PlayerDamageRate:
                            // Gives a damage multiplier of 1 plus the value as a percentage, so a
                            // value of 20 gives 1.2.
                            buff = SingletonObject<BuffPool>.Instance.GetDamageBaseAdditionBuff(_skillDuration, GameConst.IntOne + _skillValue * 0.01f);
                            break;
                        case PetSkillType.PlayerReductionRate:
                            // Gives a multiplier of 1 minus the value as a percentage, so a value
                            // of 20 gives 0.8.
                            buff = SingletonObject<BuffPool>.Instance.GetReductionBaseAdditionBuff(_skillDuration, GameConst.IntOne - _skillValue * 0.01f);
                            break;
                        default:
                            // For an unhandled type the buff stays null, so nothing is added to
                            // the hero.
                            Debug.LogError("New Buff Type!Please Write!");
                            break;
                    }
                    if (buff != null)
                        castCampHeroList[i].AddBuff(buff);
                }
            }
        }

        /// <summary>
        /// 检测技能
        /// </summary>
        /// <returns></returns>
        bool CanCastSkill()
        {
            // The cooldown is in seconds against Time.time. For example, a cast at 10 with a
            // cooldown of 30 becomes eligible after 40.
            if (_isSkillAcived && Time.time > PetLastCastSkillTime + _skillCoolDownTime)
            {
                // Regeneration is checked only on every fifth frame. It fires only when some
                // living mate has lost more than the value's percentage of max HP. With max HP
                // 1000 and a value of 30, current HP must be below 700.
                if(_petSkillType == PetSkillType.PlayerRegeneration)
                {
                    //技能帧
                    if (Time.frameCount % 5 == 0)
                    {
                        //影响范围
                        List<IDamageable> castCampHeroList = LevelManager.Instance.GetAllMate(this._hostPlayer.FightingCamp);
                        for (int i = 0; i < castCampHeroList.Count; i++)
                        {
                            if (castCampHeroList[i].IsAlive())
                            {
                                long maxHp = castCampHeroList[i].GetCombateAttribute().MaxHp;
                                //当损失血量超过最大血量的技能比例时
                                if (maxHp - castCampHeroList[i].GetCurrentHp() > maxHp * _skillValue * 0.01f)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }else
                    return true;
            }
            return false;
        }

        private void LookAtTarget()
        {
            // Unlike CustomMovement, the target's height is not flattened here, so the pet can
            // tilt toward a higher or lower point.
            CacheTransform.LookAt(_targetPosition);
        }

        /// <summary>
        /// 跟随玩家
        /// </summary>
        private void FollowHost()
        {
            // The pet moves toward _targetPosition, usually a point near the host, at MoveSpeed
            // units per second, rather than toward the host's live position.
            if (_hostPlayer.IsAlive())
            {                
                CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, _targetPosition, MoveSpeed * Time.deltaTime);
                // Below the minimum distance the pet idles. Otherwise SetState(Run) runs again
                // each frame, which re-aims the pet and re-sets the run animation.
                if (GetHostDistance() < this._minFollowDistance)
                {
                    SetState(PetState.Idle);
                }
                else
                {
                    SetState(PetState.Run);
                }
            }
            else
            {
                SetState(PetState.Idle);
            }

        }

        /// <summary>
        /// Runs once per second in Idle. Counting from 0 after each entry, the pet can attack from
        /// the second tick if the host's enemy is alive, and otherwise wanders off on the sixth
        /// tick, because the check reads the count before incrementing it.
        /// </summary>
        private void UpdateIdle()
        {
            if (_hostPlayer && _hostPlayer.IsAlive())
                _targetPosition = _hostPlayer.GeTransform().position;
            // When the host has moved beyond MaxFollowDistance, the pet picks a fresh point around
            // the host and runs to it.
            if (GetHostDistance() > this.MaxFollowDistance)
            {
                if (_hostPlayer.IsAlive())
                {
                    _targetPosition = _hostPlayer.GeTransform().position;
                    AddRadomPos();
                    SetState(PetState.Run);
                }
            }
            else if (_idleTimes++ > 4)
            {
                AddRadomPos();
                SetState(PetState.Run);
            }
            else if (_hostPlayer && _hostPlayer.IsAlive() && _hostPlayer.CurrentEnemy != null && _hostPlayer.CurrentEnemy.IsAlive() && _idleTimes > 1)
            {
                // The pet heads toward the host's current enemy, and the attack counter restarts.
                _targetPosition = _hostPlayer.CurrentEnemy.GeTransform().position;
                _attackTimes = 0;
                SetState(PetState.Attack);
            }
        }

        private void UpdateAttack()
        {
            // The count is read before incrementing, so ticks 0 and 1 keep attacking. On the third
            // one-second tick the pet returns toward a point near its host.
            if (_attackTimes++ > 1)
            {
                _targetPosition = _hostPlayer.GeTransform().position;
                AddRadomPos();
                SetState(PetState.Run);
            }
        }

        /// <summary>
        /// 增加随机位置
        /// </summary>
        private void AddRadomPos()
        {
            // Adds a horizontal offset of length MaxFollowDistance to the target, since sin² +
            // cos² = 1. The direction comes from a random value between 0 and 91 used as the
            // angle.
            float randomAngle = Random.Range(0f, 91f);
            _targetPosition.x += Mathf.Sin(randomAngle) * MaxFollowDistance;
            _targetPosition.z += Mathf.Cos(randomAngle) * MaxFollowDistance;
        }

        private float GetHostDistance()
        {
            // Measures distance to _targetPosition, which is usually an offset point near the
            // host, not to the host itself.
            return Vector3.Distance(CacheTransform.position, _targetPosition);
        }

        /// <summary>
        /// 重置技能冷却时间
        /// </summary>
        /// <param name="petCastSkillTime"></param>
        public void ResetSkill(float petCastSkillTime)
        {
            // Passing a time lets the caller decide when the next cast becomes available. An
            // active regeneration is also stopped.
            PetLastCastSkillTime = petCastSkillTime;
            if(_petSkillType == PetSkillType.PlayerRegeneration)
            {
                if(_petCureBuff)
                {
                    _petCureBuff.StopCure();
                }
            }
        }

        public void Recycle()
        {
            // Repeated calls do nothing, so the pet is added to the pool once. SetUp or Init
            // clears the flag for the next use.
            if (_isRecycle)
            {
                return;
            }
            _isRecycle = true;
            HidePetLevel();
            GamePool.Instance.AddPetModel(_modelId, this);
        }

        void Update()
        {
            if (_camera != null)
            {
                // The canvas is aimed along the camera's forward direction, using the camera's up
                // vector, so the label stays parallel to the screen.
                _petLevelCanvas.LookAt(transform.position + (_camera.transform.rotation * Vector3.forward), (_camera.transform.rotation * Vector3.up));
            }
        }

        public void StopMove()
        {
            // This stops the whole state loop, including skill casting, and not only movement.
            // Active restarts it.
            StopAllCoroutines();
        }
    }
}
