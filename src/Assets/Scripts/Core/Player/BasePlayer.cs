/*
 * Drives a combat character through a frame-by-frame state machine. Init wires the role data and
 * status events, then asks ResourcesManager for a model, and only when OnModelLoad receives it
 * does AttachBody bind animation events and put the character into Searching. Each Update switches
 * on CurrentState: it looks up the nearest enemy through LevelManager on a frame cadence, moves
 * until within AttackRange, and then picks a normal attack or a ready skill. Incoming hits are
 * routed by runtime type into a PvP pipeline or a level pipeline, and a kill reported by
 * PlayerStatus becomes a Death transition. Recycle undoes what Init subscribed and passes the
 * instance to GamePool under its occupation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Net;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Skill;
using Assets.Scripts.General;
using UnityEngine;

#pragma warning disable 1591

namespace Assets.Scripts.Core.Player
{
    /// <summary>
    /// Awake fetches these three components with GetComponent and the rest of the class uses them
    /// without null checks, so the attribute keeps them on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(PlayerAnimationController), typeof(CustomMovement), typeof(PlayerStatus))]
    public abstract class BasePlayer : CacheMonoBehaviour, IDamageable
    {
        #region Field
        /// <summary>
        /// OnDeath disables this renderer. RevivePlayer, StartOver and Recycle re-enable it, and
        /// TransEnd sets it to its isIn flag.
        /// </summary>
        [SerializeField] private Renderer _shadowRenderer;

        /// <summary>
        /// UpdateState reads CurrentState every frame. SetState copies the old value into LastState
        /// only when the state actually changes, so UpdateDizzy can return to whatever was running
        /// before the stun.
        /// </summary>
        protected PlayerState CurrentState;
        protected PlayerState LastState;

        protected PlayerAnimationController AnimationController;
        protected CustomMovement Movement;

        [HideInInspector] public PlayerStatus MainPlayerStatus;
        protected PlayerSkill PlayerSkill;

        /// <summary>
        /// Movement, facing and IsClose all use this transform. GetNearestEnemy and SearchingEnemy
        /// keep it paired with TartgetEnemy, but ResetTarget changes only the enemy.
        /// </summary>
        protected Transform TartgeTransform;
        protected IDamageable TartgetEnemy;
        /// <summary>
        /// UpdateWaiting lowers this by deltaTime times the status attack speed and attacks once it
        /// goes below zero. With a speed of 2, a delay of 1 runs out in half a second.
        /// </summary>
        protected float AttackDelay;

        [HideInInspector] public float AttackSpeed = 1.5f; //攻速的设置

        [HideInInspector] public PlayerModel CurrentModel;
        /// <summary>
        /// Holds the id of the most recent model request. OnModelLoad drops any callback for
        /// another id: if SetModel(5) and then SetModel(7) run before 5 has loaded, the callback
        /// for 5 finds 7 here and returns.
        /// </summary>
        private int _modelId;

        /// <summary>
        /// Set on every accepted SetState and on AnimEventOnAttackEnd. Searching clears the target
        /// after 3 seconds without a refresh, and AdjustAction forces Searching after 10.
        /// </summary>
        protected float LastSateTime;

        [HideInInspector] public RoleData RoleData;
        [HideInInspector] public BasePlayerData PlayerData;

        private FightingCamp _fightingCamp;

        /// <summary>
        /// DizzyTempTime is the full length of the current stun, and DizzyTime is the seconds
        /// counted toward it. A new stun resets the count and keeps the longer length.
        /// </summary>
        protected float DizzyTempTime; //真实眩晕时间
        protected float DizzyTime;  //眩晕计时

        private CharacterController _characterController;

        /// <summary>
        /// GetTextPos adds this offset to the world position when placing damage text.
        /// </summary>
        [Header("伤害数字偏移")]public Vector3 DemageTextOffset=Vector3.zero;//伤害数字偏移

        /// <summary>
        /// Holds the index of the skill from the last CastSkill entry. It is used again when a stun
        /// ends, and to ask whether that skill had already gone off when the stun began.
        /// </summary>
        protected int TempSkillId;
        #endregion

        #region Method

        /// <summary>
        /// Starts true, so model loads, suit changes and weapon changes are ignored until Init
        /// clears it. Recycle sets it again, which also makes a second Recycle call return at once.
        /// </summary>
        protected bool IsRecycle = true;

        public PlayerSkill PlayerSkills
        {
            get { return PlayerSkill; }
        }

        public FightingCamp FightingCamp
        {
            get { return _fightingCamp; }
        }

        /// <summary>
        /// True only in Hold, the state StopAction enters and UpdateState leaves untouched.
        /// </summary>
        protected internal bool IsTranforming
        {
            get { return CurrentState == PlayerState.Hold; }
        }

        public Occupation RoleOccupation
        {
            get { return RoleData.RoleOccupation; }
        }

        /// <summary>
        /// Init and Recycle both null this event, so handlers from an earlier use of a pooled
        /// instance never fire. OnDeath raises it with this instance.
        /// </summary>
        public event Action<BasePlayer> OnRoleDead;

        public IDamageable CurrentEnemy
        {
            get { return TartgetEnemy; }

        }

        protected abstract void BindingAnimEvent();

        protected abstract void UnBindingAnimEvent();

        public abstract void UpdateSkill(PlayerSkillType skillType);

        /// <summary>
        /// AnimationController can also be fetched again in OnModelLoad if it is still null when a
        /// model arrives.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            AnimationController = GetComponent<PlayerAnimationController>();

            MainPlayerStatus = GetComponent<PlayerStatus>();
            PlayerSkill = GetComponent<PlayerSkill>();

            Movement = GetComponent<CustomMovement>();

            _characterController = GetComponent<CharacterController>();
        }

        /// <summary>
        /// Sets up a pooled character for a new fight. RoleData must be assigned before SetUpModel,
        /// because it reads the suit model id there. MainPlayerStatus.Init runs before the
        /// PvPAttribute shield subscription. The model may arrive after this returns, so skills are
        /// set up without waiting for it.
        /// </summary>
        public virtual void Init(BasePlayerData playerData, RoleData roleData, FightingCamp fightingCamp, PetContainer petContainer)
        {
            TartgetEnemy = null;

            IsRecycle = false;

            _fightingCamp = fightingCamp;

            Movement.SetMoveSpeed(MainPlayerStatus.MoveSpeed);

            // Drops any death subscribers left from a previous use of this instance.
            OnRoleDead = null;

            PlayerData = playerData;
            RoleData = roleData;

            // Recycle removes exactly these two handlers, so each Init should be matched by a
            // Recycle before the next Init.
            RoleData.OnSuitChanged += ChangeModel;
            RoleData.OnArtifactChanged += ChangeWeapon;

            MainPlayerStatus.Init(this, petContainer);

            // Removing and then adding leaves a single ShowParry subscription, whatever earlier
            // Init or RevivePlayer calls added.
            MainPlayerStatus.PvPAttribute.OnShieldIncreased -= ShowParry;
            MainPlayerStatus.PvPAttribute.OnShieldIncreased += ShowParry;

            SetUpModel();

            PlayerSkill.InitSkill(this);
        }

        public virtual void Recycle()
        {
            // Returning early makes repeated Recycle calls harmless, because every unsubscribe and
            // pool hand-off happens only once.
            if (IsRecycle) return;
            IsRecycle = true;

            Movement.StopMove();

            RoleData.OnSuitChanged -= ChangeModel;
            RoleData.OnArtifactChanged -= ChangeWeapon;

            MainPlayerStatus.PvPAttribute.OnShieldIncreased -= ShowParry;

            MainPlayerStatus.Recycle();

            PlayerSkill.Recycle();

            // The animation events were bound to this model in AttachBody, so they are unbound
            // before the model is recycled. If no model ever loaded, there is nothing to release.
            if (CurrentModel != null)
            {
                UnBindingAnimEvent();
                CurrentModel.Recycle();
                CurrentModel = null;
            }

            // RoleOccupation reads RoleData, so the pool hand-off has to happen before RoleData is
            // nulled below.
            GamePool.Instance.AddOccuption(RoleOccupation, this);
            MainPlayerStatus.SetTitleBarVisiabe(true);

            RoleData = null;
            OnRoleDead = null;

            // Turns the collider and shadow back on after OnDeath turned them off, so the next
            // user of this instance starts with them enabled.
            _characterController.enabled = true;
            _shadowRenderer.enabled = true;
        }

        private void SetUpModel()
        {
            ChangeModel(RoleData.GetSuitModelId());
        }

        /// <summary>
        /// Handler for RoleData.OnSuitChanged. It ignores suit changes that arrive after Recycle.
        /// </summary>
        protected void ChangeModel(int modelId)
        {
            if (IsRecycle) return;

            SetModel(modelId);
        }

        /// <summary>
        /// Runs after every model load, because a new model carries none of the previous state. It
        /// binds animation events to the new Animator and reapplies the weapon and the wing when
        /// WingOrder is positive. It then clears the target and restarts the state machine in
        /// Searching.
        /// </summary>
        private void AttachBody()
        {
            BindingAnimEvent();
            ChangeWeapon(RoleData.GetWeaponModelId());

            if (RoleData.WingOrder > 0)
            {
                // The wing evolution config entry for the current order supplies the wing model
                // id.
                ChangeWing(ForgeWingEvolutionConfig.Get(RoleData.WingOrder).Model);
            }

            TartgetEnemy = null;

            ResetAnimState();

            // The extra argument 1 makes SetState rerun the Searching entry even if the character
            // is already Searching, because a non-empty param skips the same-state early return.
            SetState(PlayerState.Searching, 1);

            PlayerSkills.HideAllParticle();
        }

        /// <summary>
        /// Does nothing if the requested model is already shown. Otherwise it records the id and
        /// asks for a preload, and the model is swapped in OnModelLoad.
        /// </summary>
        public void SetModel(int modelId)
        {
            if (IsRecycle) return;

            if (CurrentModel != null && CurrentModel.ModelId == modelId)
                return;

            _modelId = modelId;

            ResourcesManager.Instance.PreloadPlayerModel(modelId, OnModelLoad);
        }

        /// <summary>
        /// Callback for the preload. It is dropped if the character was recycled meanwhile or a
        /// newer model was requested.
        /// </summary>
        private void OnModelLoad(int modelId)
        {
            if (IsRecycle) return;
            if (modelId != _modelId) return;

            // The old model is released only when it differs from the incoming one, so a same-id
            // callback leaves it in place.
            if (CurrentModel != null && CurrentModel.ModelId != modelId)
            {
                UnBindingAnimEvent();
                CurrentModel.Recycle();
                CurrentModel = null;
            }

            CurrentModel = ResourcesManager.Instance.GetPlayerModel(RoleOccupation, modelId);

            CurrentModel.CacheTransform.SetParent(CacheTransform, false);
            // The chained assignment zeroes both local rotation and local position, so the model
            // sits exactly at the character root.
            CurrentModel.CacheTransform.localEulerAngles = CurrentModel.CacheTransform.localPosition = GameConst.Vector3Zero;

            if (AnimationController == null)
                AnimationController = GetComponent<PlayerAnimationController>();

            // The AnimationController is pointed at the Animator on the new model before
            // AttachBody binds events and resets animation state.
            AnimationController.SetAnimator(CurrentModel.GetComponent<Animator>());

            AttachBody();
        }

        /// <summary>
        /// Handler for RoleData.OnArtifactChanged. It dereferences CurrentModel without a check, so
        /// it depends on a model already being loaded.
        /// </summary>
        public virtual void ChangeWeapon(int weaponId)
        {
            if (IsRecycle) return;

            CurrentModel.SetWeapon(RoleOccupation, weaponId);
        }

        public void ChangeWing(int wingId)
        {
            if (IsRecycle) return;

            CurrentModel.SetWing(wingId);
        }

        //条用此函数切换状态，如果状态相同，且param为空，则不会重复调用；
        protected void SetState(PlayerState state, params object[] param)
        {
            // In the same state with no arguments, the call returns. In the same state with
            // arguments, it reruns the entry actions and leaves LastState alone. For example,
            // SetState(Searching, 1) while Searching only restarts Searching.
            if (CurrentState == state)
            {
                if (param == null || param.Length == 0)
                    return;
            }
            else
            {
                LastState = CurrentState;
                CurrentState = state;
            }

            // Every accepted call, including a same-state re-entry, restarts the timers that
            // UpdateState and AdjustAction measure from this stamp.
            LastSateTime = Time.time;

            switch (CurrentState)
            {
                case PlayerState.Idle:
                case PlayerState.Searching:
                    Movement.StopMove();
                    SetAnimState(DarkAnimationState.Idle);
                    PlayerSkills.HideAllParticle();
                    break;
                case PlayerState.Move:
                    // Pathing starts only when a target transform exists. Without one, the run
                    // animation still plays.
                    if (TartgeTransform != null)
                    {
                        Movement.StartMove(TartgeTransform.position);
                        MainPlayerStatus.UpdateTileBarRotation();
                    }
                    SetAnimState(DarkAnimationState.Run);
                    break;
                case PlayerState.WaitAttack:
                    SetAnimState(DarkAnimationState.WaitAttack);
                    break;
                // Within this class, every call that enters Attack passes an int first argument. A
                // value of 3 or more is replaced by Random.Range(0, 3), which yields 0, 1 or 2
                // because the int overload excludes its upper bound.
                case PlayerState.Attack:
                    Movement.StopMove();
                    Movement.LookAtTarget(TartgeTransform.position);
                    MainPlayerStatus.UpdateTileBarRotation();
                    OnAttack();

                    if (param != null && (int)param[0] < 3)
                        SetAnimState(DarkAnimationState.Attack, (int)param[0]);
                    else
                        SetAnimState(DarkAnimationState.Attack, UnityEngine.Random.Range(0, 3));
                    break;
                // param[0] is a skill index, not a full id. ConsiderAttack passes skillId % 100,
                // so skill 203 arrives as 3. OnCastSkill turns it back into a full id with
                // GetSkillId.
                case PlayerState.CastSkill:
                    Movement.StopMove();
                    Movement.LookAtTarget(TartgeTransform.position);
                    MainPlayerStatus.UpdateTileBarRotation();

                    if (param != null)
                    {
                        TempSkillId = (int)param[0];
                        OnCastSkill(TempSkillId);

                        SetAnimState(DarkAnimationState.CastSkill, TempSkillId);
                    }

                    break;
                // OnDeath runs on the transition into Death. A later SetState(Death) with no
                // arguments hits the same-state return, so it does not run twice.
                case PlayerState.Death:
                    OnDeath();
                    break;
                // Both states hand off straight to Searching. The nested call records this
                // transient state as LastState.
                case PlayerState.Collectting:
                    SetState(PlayerState.Searching);
                    break;
                case PlayerState.Transforming:
                    SetState(PlayerState.Searching);
                    break;
                // param[0] is a stun length in seconds. Example: 1.5s into a 2s stun, a new 1s
                // stun keeps the length at 2 and resets the count, so 2 more seconds remain.
                case PlayerState.Dizzy:
                    SetAnimState(DarkAnimationState.Dizzy);

                    if (param != null)
                        OnDizzyState((float)param[0]);
                    else
                        OnDizzyState(1);

                    // If the interrupted skill had already been cast, the stun resumes into Attack
                    // instead, so UpdateDizzy does not cast the skill a second time.
                    if (LastState == PlayerState.CastSkill &&
                        PlayerSkill.GetSkill(GetSkillId(TempSkillId)).IsSkillCasted())
                        LastState = PlayerState.Attack;

                    break;
            }
        }

        /// <summary>
        /// Hook for subclasses. The base version plays the sound of the full skill id built from
        /// the index.
        /// </summary>
        protected virtual void OnCastSkill(int skillIndex)
        {
            PlayerSkills.PlaySkillSound(GetSkillId(skillIndex));
        }

        /// <summary>
        /// Empty hook that the Attack entry calls before it sets the attack animation.
        /// </summary>
        protected virtual void OnAttack()
        {

        }

        protected void OnDizzyState(float time)
        {
            DizzyTempTime = Mathf.Max(time, DizzyTempTime);
            DizzyTime = 0;
        }

        private void Update()
        {
            UpdateState();
        }

        /// <summary>
        /// Work is spread across frames using frame-count remainders: searching every 7th frame,
        /// retargeting every 20th or 30th. Death and Hold do nothing here. Every other state falls
        /// through to the AdjustAction watchdog.
        /// </summary>
        private void UpdateState()
        {
            switch (CurrentState)
            {
                case PlayerState.Searching:
                    if (Time.frameCount % 7 == 0)
                        SearchingEnemy(1);
                    if (Time.frameCount % 30 == 0)
                    {
                        // Clearing the enemy after 3 idle seconds makes the next SearchingEnemy
                        // pick afresh, because SearchingEnemy only searches when the current enemy
                        // is missing or dead.
                        if (Time.time > LastSateTime + 3)
                            TartgetEnemy = null;
                    }
                    break;
                case PlayerState.Move:
                    CheckDistance();
                    if (Time.frameCount % 30 == 0)
                    {
                        // Dropping the enemy before searching lets a moving character switch to a
                        // nearer target that has appeared.
                        TartgetEnemy = null;
                        SearchingEnemy(1);
                    }
                    break;
                case PlayerState.CastSkill:
                    if (Time.frameCount % 20 == 0)
                    {
                        // Only the target changes here. The state stays CastSkill, so the running
                        // skill animation finishes toward the new target.
                        if (TartgetEnemy == null || !TartgetEnemy.IsAlive())
                        {
                            TartgetEnemy = GetNearestEnemy();
                            if (TartgetEnemy != null)
                                TartgeTransform = TartgetEnemy.GeTransform();
                        }
                    }
                    AdjustAction();
                    break;
                case PlayerState.Attack:
                    if (Time.frameCount % 30 == 0)
                    {
                        // Every 30 frames the character turns to face a live target that is still
                        // in range, and the title bar rotation is updated with it.
                        if (TartgetEnemy != null && TartgetEnemy.IsAlive() && IsClose())
                        {
                            Movement.LookAtTarget(TartgeTransform.position);
                            MainPlayerStatus.UpdateTileBarRotation();
                        }
                    }

                    AdjustAction();
                    break;
                case PlayerState.Dizzy:
                    UpdateDizzy();
                    break;
                case PlayerState.Death:
                    break;
                case PlayerState.Hold:
                    break;
                default:
                    AdjustAction();
                    break;
            }
        }

        /// <summary>
        /// Watchdog for any state that has gone unchanged for more than 10 seconds. The cheap frame
        /// test runs first, and only every 97th frame does the rest get checked. Example: stamped
        /// at 100s, the first qualifying frame after 110s clears the target and forces Searching.
        /// AnimEventOnAttackEnd refreshes the stamp, so a steady chain of attacks keeps this from
        /// firing.
        /// </summary>
        private void AdjustAction()
        {
            if (Time.frameCount % 97 != 0 || IsRecycle || !IsAlive() || Time.time <= LastSateTime + 10)
                return;

            //超过10S
            TartgetEnemy = null;
            SetState(PlayerState.Searching, 1);
        }

        /// <summary>
        /// Counts stun time. When it passes the stored length, both timers reset and a living
        /// character returns to LastState, or to Searching if LastState is itself Dizzy.
        /// TempSkillId is passed along so that Attack and CastSkill get the int argument their
        /// entry reads.
        /// </summary>
        protected virtual void UpdateDizzy()
        {
            DizzyTime += Time.deltaTime;
            if (DizzyTime > DizzyTempTime)
            {
                DizzyTime = 0;
                DizzyTempTime = 0;
                if (IsAlive())
                {
                    //取消眩晕
                    SetState(LastState == PlayerState.Dizzy ? PlayerState.Searching : LastState,TempSkillId);
                }
            }
        }

        /// <summary>
        /// Once the delay drops below zero, it attacks a living target in range or searches again.
        /// While the delay is counting down, it keeps facing the target and searches every 30
        /// frames if the target is out of range.
        /// </summary>
        private void UpdateWaiting()
        {
            if (AttackDelay < 0)
            {
                if (TartgetEnemy.IsAlive() && IsClose())
                    SetState(PlayerState.Attack, UnityEngine.Random.Range(0, 3));
                else
                    SearchingEnemy();
            }
            else
            {
                AttackDelay -= Time.deltaTime * MainPlayerStatus.AttackSpeed;

                if (TartgeTransform != null)
                {
                    Movement.LookAtTarget(TartgeTransform.position);
                    MainPlayerStatus.UpdateTileBarRotation();
                }

                if (Time.frameCount % 30 == 0 && !IsClose())
                    SearchingEnemy();
            }
        }

        /// <summary>
        /// Every 30 frames while moving, it re-aims the path at the target's current position, or
        /// looks up the nearest enemy if there is no transform. Every frame, it stops and picks an
        /// attack as soon as the target is in range.
        /// </summary>
        private void CheckDistance()
        {
            if (Time.frameCount % 30 == 0)
            {
                if (TartgeTransform == null)
                    GetNearestEnemy();
                else
                    Movement.StartMove(TartgeTransform.position);
            }
            if (IsClose())
            {
                Movement.StopMove();
                ConsiderAttack();
            }
        }

        /// <summary>
        /// Uses a strict comparison, so with an AttackRange of 2 a distance of exactly 2.0 still
        /// counts as out of range. With no target transform it returns false.
        /// </summary>
        protected bool IsClose()
        {
            return TartgeTransform != null && Vector3.Distance(CacheTransform.position, TartgeTransform.position) < MainPlayerStatus.AttackRange;
        }

        /// <summary>
        /// Acts only when the current enemy is missing or dead, so a living target stays selected
        /// even when it is far away. The param goes to the Move entry. When nothing is found,
        /// SetState(Searching) is called without arguments, which does not refresh the stamp while
        /// already Searching, so the 3-second clear can still fire.
        /// </summary>
        private void SearchingEnemy(int param = 0)
        {
            if (TartgetEnemy == null || !TartgetEnemy.IsAlive())
            {
                GetNearestEnemy();
                if (TartgetEnemy != null)
                {
                    TartgeTransform = TartgetEnemy.GeTransform();
                    if (IsClose())
                    {
                        ConsiderAttack();
                    }
                    else
                    {
                        SetState(PlayerState.Move, param);
                    }
                }
                else
                {
                    SetState(PlayerState.Searching);
                }
            }
        }

        /// <summary>
        /// Stores the result in TartgetEnemy as a side effect. When no enemy is found,
        /// TartgeTransform keeps its previous value.
        /// </summary>
        protected IDamageable GetNearestEnemy()
        {
            TartgetEnemy = LevelManager.Instance.GetNearestEnemy(CacheTransform, _fightingCamp);

            if (TartgetEnemy != null)
                TartgeTransform = TartgetEnemy.GeTransform();

            return TartgetEnemy;
        }

        /// <summary>
        /// TartgeTransform is left unchanged here, so movement and IsClose go on using the previous
        /// transform until another method assigns it.
        /// </summary>
        public void ResetTarget(IDamageable enemy)
        {
            TartgetEnemy = enemy;
        }

        /// <summary>
        /// Fired by the attack animation when it ends. The stamp is taken after CheckEnemy, so it
        /// counts even when CheckEnemy leaves the state unchanged and SetState does not stamp.
        /// </summary>
        protected void AnimEventOnAttackEnd()
        {
            CheckEnemy();

            LastSateTime = Time.time;
        }

        /// <summary>
        /// A negative skill id means no skill is ready, so a normal attack with a random variant
        /// follows. Otherwise the id is reduced to an index. With an occupation value of 2, skill
        /// 105 becomes index 5, and GetSkillId(5) gives 105 back.
        /// </summary>
        private void ConsiderAttack()
        {
            if (!IsAlive())
                return;

            var skillId = PlayerSkill.GetRandomPrepareSkillId();
            if (skillId < 0)
            {
                SetState(PlayerState.Attack, UnityEngine.Random.Range(0, 3));
            }
            else
            {
                SetState(PlayerState.CastSkill, skillId % 100);
            }
        }

        /// <summary>
        /// Three cases: search when the target is missing or dead, attack when it is in range,
        /// otherwise move toward it.
        /// </summary>
        protected void CheckEnemy()
        {
            if (TartgetEnemy == null || !TartgetEnemy.IsAlive())
                SearchingEnemy();
            else if (IsClose())
                ConsiderAttack();
            else
                SetState(PlayerState.Move);
        }

        /// <summary>
        /// Gets one damage object from GetDamage, fills it with this character's status, level and
        /// skill values, hands it to the target, and calls Recycle on it once TakeDamage returns. A
        /// null enemy returns before any damage object is taken.
        /// </summary>
        public void SkillAttackEnemy(IDamageable enemy,string skillName,float damageRate,float dizzyTime=0f,bool isMulti=false,float leechRate = 0)
        {
            if (enemy == null)
                return;

            BaseDamage damage = GetDamage();
            damage.Reset(MainPlayerStatus, MainPlayerStatus.MainAttribute,  (int)PlayerData.PlayerLevel,skillName,damageRate,0,dizzyTime,isMulti,leechRate);

            enemy.TakeDamage(damage);

            damage.Recycle();
        }

        public void SkillAttackEnemy(float range, string skillName, float damageRate, float dizzyTime = 0f, bool isMulti = false,float bleech = 0)
        {
            // Area overload that centres the sphere on this character's own position.
            SkillAttackEnemy(CacheTransform.position, range,  skillName, damageRate,  dizzyTime, isMulti,bleech);
        }

        public void SkillAttackEnemy(Vector3 center, float range,  string skillName, float damageRate, float dizzyTime = 0f,bool isMulti = false, float leechRate = 0)
        {
            // A single damage object is shared by every target in range, so each target receives
            // the same filled values. An empty list only takes and recycles the object.
            List<IDamageable> targets =LevelManager.Instance.GetEnemiesInDis(center, range, _fightingCamp);

            BaseDamage damage = GetDamage();
            damage.Reset(MainPlayerStatus, MainPlayerStatus.MainAttribute,  (int)PlayerData.PlayerLevel, skillName, damageRate,0,dizzyTime, isMulti,leechRate);

            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].TakeDamage(damage);
            }

            damage.Recycle();
        }

        #endregion

        #region Damage

        /// <summary>
        /// In PvP the damage object is tied to this character's PvPAttribute, which the receiving
        /// ApplyDamage reads as the attacker's PvP stats.
        /// </summary>
        protected BaseDamage GetDamage()
        {
            if (GameManager.Instance.IsInPvP())
                return DamageManager.Instance.GetFreePvPDamage(MainPlayerStatus.PvPAttribute);

            return DamageManager.Instance.GetFreeDamage();
        }

        /// <summary>
        /// Routes by runtime type to the PlayerDamage or NormalDamage overload. Any other
        /// BaseDamage subtype has no effect.
        /// </summary>
        public void TakeDamage(BaseDamage damage)
        {
            if (damage is PlayerDamage)
            {
                TakeDamage((PlayerDamage)damage);

                return;
            }

            if (damage is NormalDamage)
            {
                TakeDamage((NormalDamage)damage);

                return;
            }
        }

        public void TakeDamage(NormalDamage damage)
        {
            if (!IsAlive()) return;

            // In normal levels the hit roll against the attacker's Dex runs without a log. In
            // other modes the same roll is written to a DamageLog, which is added under this
            // character's id.
            if (GameManager.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                if (MainPlayerStatus.IsHit(damage.MainStatus.Dex))
                {
                    // Death is checked first. A stun is applied only if the hit did not kill, so a
                    // lethal hit never stuns.
                    if (ApplyDamage(damage))
                    {
                        SetState(PlayerState.Death);
                    }
                    else if (damage.DizzyTime > 0)
                    {
                        SetState(PlayerState.Dizzy, damage.DizzyTime);
                    }

                    return;
                }

                ShowMiss();
            }
            else
            {
                DamageLog log = DamageManager.Instance.GetFreeLog(MainPlayerStatus.GetId(), damage.MainStatus.GetId(), damage.Index);

                if (MainPlayerStatus.IsHit(damage.MainStatus.Dex))
                {
                    log.SetHit(true);

                    if (ApplyDamage(damage, log))
                    {
                        SetState(PlayerState.Death);
                    }
                    else if (damage.DizzyTime > 0)
                    {
                        log.SetDizzy(damage.DizzyTime);
                        SetState(PlayerState.Dizzy, damage.DizzyTime);
                    }
                }
                else
                {
                    log.SetHit(false);
                    ShowMiss();
                }
                DamageManager.Instance.AddLog(MainPlayerStatus.GetId(), log);
            }

        }

        /// <summary>
        /// Invincibility is checked before the hit roll. Invincible text is shown only when
        /// CanShowInvincibleText allows it. Every non-invincible hit is logged, including misses.
        /// </summary>
        public void TakeDamage(PlayerDamage damage)
        {
            if (!IsAlive()) return;

            if (MainPlayerStatus.IsInvincible())
            {
                if (MainPlayerStatus.CanShowInvincibleText())
                {
                    ShowInvincible();
                }
                return;
            }

            DamageLog log = DamageManager.Instance.GetFreeLog(MainPlayerStatus.GetId(), damage.MainStatus.GetId(), damage.Index);

            if (MainPlayerStatus.IsHit(damage.MainStatus.Dex)) //PVP是 敏捷
            {
                log.SetHit(true);

                if (ApplyDamage(damage, log))
                {
                    SetState(PlayerState.Death);
                }
                else if (damage.DizzyTime > 0)
                {
                    log.SetDizzy(damage.DizzyTime);
                    SetState(PlayerState.Dizzy, damage.DizzyTime);
                }
            }
            else
            {
                log.SetHit(false);
                ShowMiss();
            }

            DamageManager.Instance.AddLog(MainPlayerStatus.GetId(), log);

        }

        /// <summary>
        /// Unpacks the NormalDamage fields. When log is null, the unlogged calculation is used.
        /// </summary>
        private bool ApplyDamage(NormalDamage damage,DamageLog log = null)
        {
            return ApplyDamage(log,damage,  damage.LevelGap, damage.SkillName, damage.DamageRate, damage.HpRate);
        }

        /// <summary>
        /// PvP damage pipeline. Each stage below scales totalDamage in turn and records its factor
        /// in the log. It returns true when ApplyPvPDamage reports that this hit killed the
        /// character.
        /// </summary>
        private bool ApplyDamage(PlayerDamage damage, DamageLog log)
        {
            //PVP免疫
            if (MainPlayerStatus.IsInvincible())
            {
                log.SetInvincible(true);

                if (MainPlayerStatus.CanShowInvincibleText())
                {
                    ShowInvincible();
                }
                return false;
            }

            // Base damage is attack minus main and PvP defence, clamped between MinRivalAttackRate
            // and MaxRivalAttackRate times attack, then scaled by a random factor from 0.8 to 1.2.
            // Example: attack 1000, defence 300+100, rates 0.1 and 1 give 600, and a 1.1 roll
            // gives 660.
            int atk = damage.GetAttack();
            log.SetAttak(atk);

            //总伤害
            long totalDamage = (long)Mathf.Clamp(atk - ((int)MainPlayerStatus.MainAttribute.Def + (int)MainPlayerStatus.PvPAttribute.Def),
                 atk * MainPlayerStatus.MinRivalAttackRate,
                atk * MainPlayerStatus.MaxRivalAttackRate);

            //随机波动
            float extraRate = UnityEngine.Random.Range(0.8f, 1.2f);
            totalDamage =(long)( totalDamage * extraRate);

            log.SetBaseDamage(totalDamage);
            //本次伤害倍率
            totalDamage =(long)( totalDamage * damage.DamageRate);

            log.SetSkillRate(damage.DamageRate);
            //buff伤害提升
            if (MainPlayerStatus.DamageBonus > 0)
            {
                // A DamageBonus of 0.2 becomes a factor of 1.2. The factor is applied only when
                // the bonus is positive.
                extraRate = MainPlayerStatus.DamageBonus + 1;
                totalDamage =(long)( totalDamage * extraRate);
                log.SetBuffAdd(extraRate);
            }

            //玩家伤害加深
            extraRate = damage.MainStatus.DamageAddition;
            // The attacker's DamageAddition counts only above 1, and this character's
            // DamageReduction below counts only under 1, so neither can invert the other's
            // direction.
            if (extraRate > 1)
            {
                totalDamage = (long)(totalDamage * extraRate);

                log.SetAggAdd(extraRate);
            }

            //BOSS减伤
            extraRate = MainPlayerStatus.DamageReduction;
            if (extraRate < 1)
            {
                totalDamage = (long)(totalDamage * extraRate);

                log.SetAggRed(extraRate);
            }

            // The floor of 1 is applied before the HP-percentage part and before crits, so every
            // hit that lands deals at least 1 as its base.
            if (totalDamage <= 0)
                totalDamage = 1;

            log.SetCorrectDamage(totalDamage);
            //HP回复伤害
            extraRate = damage.HpRate;
            if (extraRate > 0)
            {
                // HpRate is a percentage of this character's max HP plus PvP HP. A rate of 5
                // against 10000+2000 adds 600.
                totalDamage = totalDamage + (long)(extraRate * ((long)MainPlayerStatus.MainAttribute.MaxHp + (long)MainPlayerStatus.PvPAttribute.Hp) * 0.01f);
                log.SetHpRate(extraRate);
            }

            // A crit multiplies the whole running total, including the HP-percentage part, by 1
            // plus the attacker's critical damage.
            bool isCrt = MainPlayerStatus.IsCrt(damage.MainStatus.Crt);
            log.SetCrt(isCrt);
            bool showDamageText = true;
            if (isCrt)
            {
                //暴击依然按照总伤害计算
                totalDamage =(long)( totalDamage * (damage.MainStatus.GetCriticalDamage() + 1));
            }

            //PVP倍伤 攻击
            atk = (int)damage.PvPAttribute.Amp - (int)MainPlayerStatus.PvPAttribute.Redu;
            // The attacker's Amp minus this character's Redu is scaled, passed through x/(x+1),
            // and multiplied by a cap before 1 is added. With a scale of 0.01 and a cap of 0.5, a
            // difference of 100 gives x=1, a bonus of 0.25 and a factor of 1.25.
            if (atk != 0)
            {
                if (atk > 0)
                {
                    extraRate = atk * PvPSetting.AttackConst1;
                    extraRate = extraRate / (extraRate + 1) * PvPSetting.AttackMax;
                }
                else
                {
                    extraRate = atk * PvPSetting.AttackConst2;
                    extraRate = extraRate / (extraRate + 1) * PvPSetting.AttackMin;
                }

                extraRate += 1;

                totalDamage =(long)( totalDamage * extraRate);

                log.SetPvpAdd(extraRate);
            }

            //PVP 偏移
            atk = (int)MainPlayerStatus.PvPAttribute.Diso - (int)damage.PvPAttribute.Off;
            // This character's Diso minus the attacker's Off sets the chance, from the same curve
            // plus a minimum. On success, the attacker's OffValue sets how much the damage
            // shrinks, and the offset text replaces the normal damage text.
            if (atk > 0)
            {
                extraRate = atk * PvPSetting.OffsetConst;
                extraRate = extraRate / (extraRate + 1) * PvPSetting.OffsetRate + PvPSetting.OffsetRateMin;

                if (UnityEngine.Random.Range(0f, 1f) < extraRate)
                {
                    showDamageText = false;

                    extraRate = ((int)damage.PvPAttribute.OffValue) * PvPSetting.OffsetValueConst;
                    extraRate = 1 - (extraRate / (extraRate + 1) * PvPSetting.OffsetValue + PvPSetting.OffsetValueMin);
                    totalDamage =(long)( totalDamage * extraRate);

                    ShowOffsetDamage(totalDamage);

                    log.SetOffset(extraRate);
                }

            }

            //PVP 震慑
            if (!damage.IsMultiplyDamage)
            {

                // Stun only applies to single-target hits. With no Dish on this character, the
                // attacker's positive Hold gets HoldAdvantage added. Otherwise Dish is subtracted
                // from Hold. A positive result sets the chance for a Dizzy whose length grows with
                // the attacker's HoldValue. The stun does not stop the damage that follows.
                atk = (int)MainPlayerStatus.PvPAttribute.Dish;//抵挡震慑
                if (atk == 0)
                {
                    atk = (int)damage.PvPAttribute.Hold;//拥有震慑
                    if (atk > 0)
                    {
                        atk += PvPSetting.HoldAdvantage;//优势
                    }
                    else
                    {
                        atk = 0;
                    }
                }
                else
                {
                    atk = (int)damage.PvPAttribute.Hold - atk;//拥有震慑-抵消震慑
                }

                if (atk > 0)
                {
                    extraRate = atk * PvPSetting.HoldConst;
                    extraRate = extraRate / (extraRate + 1) * PvPSetting.HoldRate + PvPSetting.HoldRateMin;

                    if (UnityEngine.Random.Range(0f, 1f) < extraRate)
                    {
                        extraRate = PvPSetting.HoldBaseTime + (int)damage.PvPAttribute.HoldValue / PvPSetting.HoldTimeConst;//硬直时间

                        SetState(PlayerState.Dizzy, extraRate);
                        ShowHold(extraRate);

                        log.SetHold(extraRate);
                    }


                }


            }

            //PVP 灼烧
            atk = (int)damage.PvPAttribute.FireWound;
            // The attacker's FireWound sets the chance. On success, FireValueConst times the
            // current total is added, shown as separate fire text, and the normal damage text is
            // suppressed.
            if (atk > 0)
            {
                extraRate = atk * PvPSetting.FireConst;
                extraRate = extraRate / (extraRate + 1) * PvPSetting.FireRate + PvPSetting.FireRateMin;

                if (UnityEngine.Random.Range(0f, 1f) < extraRate)
                {
                    showDamageText = false;

                    long fireDamage =(long)( totalDamage * PvPSetting.FireValueConst);
                    ShowFireDamage(fireDamage);

                    totalDamage =(long)( totalDamage + fireDamage);

                    log.SetFireDamage(fireDamage);
                }
            }

            //PVP 破盾
            var shield = MainPlayerStatus.PvPAttribute.GetShield();
            // An existing shield is first worn down by the attacker's Penetrate times ShieldConst,
            // before it absorbs this hit.
            if (shield > 0)
            {
                long breakShieldValue =(long)((int)damage.PvPAttribute.Penetrate * PvPSetting.ShieldConst);

                MainPlayerStatus.PvPAttribute.ReduShield(breakShieldValue);

                log.SetShieldDamage(breakShieldValue);
            }

            //PVP反击
            atk = (int)damage.PvPAttribute.Parry;
            // The attacker's Parry sets the chance to give the attacker a shield in proportion to
            // this hit. That gain is logged under the attacker's id, not this character's.
            if (atk > 0)
            {
                extraRate = atk * PvPSetting.ParryConst;
                extraRate = extraRate / (extraRate + 1) * PvPSetting.ParryRate + PvPSetting.ParryRateMin;

                if (UnityEngine.Random.Range(0f, 1f) < extraRate)
                {
                    shield =(long)( totalDamage * PvPSetting.ParryValueConst);
                    damage.PvPAttribute.AddShield(shield);

                    DamageLog shieldLog = DamageManager.Instance.GetFreeLog(damage.MainStatus.GetId(), MainPlayerStatus.GetId(), damage.Index);
                    shieldLog.SetAddShield(shield);
                    DamageManager.Instance.AddLog(damage.MainStatus.GetId(), shieldLog);
                }
            }

            //护盾抵消
            totalDamage = MainPlayerStatus.PvPAttribute.ShieldDamage(totalDamage);

            // The text shows what is left after the shield absorbed its share. It is skipped when
            // offset or fire text was already shown for this hit.
            if (showDamageText)
                ShowDamage(totalDamage.ToString(), isCrt, damage.SkillName);

            //吸血
            if (damage.IsLeech)
            {
                // Leech is worked out from the post-shield damage. The heal goes to the attacker
                // and is logged under the attacker's id.
                long leechHp =(long)( totalDamage * damage.LeechRate);

                damage.MainStatus.LeechHp(leechHp);

                DamageLog leedhLog = DamageManager.Instance.GetFreeLog(damage.MainStatus.GetId(), MainPlayerStatus.GetId(), damage.Index);
                leedhLog.SetLeechHp(leechHp);
                DamageManager.Instance.AddLog(damage.MainStatus.GetId(), leedhLog);
            }

            log.SetLastDamage(totalDamage);
            return MainPlayerStatus.ApplyPvPDamage(totalDamage);
        }

        /// <summary>
        /// No invincible text appears once the character is dead.
        /// </summary>
        private void ShowInvincible()
        {
            if (!IsAlive()) return;

            DamageTextManager.Instance.ShowInvincible(GetTextPos());
        }

        /// <summary>
        /// Handler for this character's own shield increases, which shows the parry value as
        /// floating text while alive.
        /// </summary>
        private void ShowParry(long value)
        {
            if (!IsAlive()) return;

            DamageTextManager.Instance.ShowPlayerParry(GetTextPos(), value);
        }

        /// <summary>
        /// The stun length is shown with one decimal. The paralysis particle spawns at the top of
        /// the CharacterController, scaled by the Y scale, so a height of 2 at scale 1.5 sits 3
        /// units up. It is parented to this character and given the same length.
        /// </summary>
        private void ShowHold(float time)
        {
            DamageTextManager.Instance.ShowPlayerHold(GetTextPos(), time.ToString("f1") + GameConst.StringTimeSecond);

            Transform particle = ParticleManager.Instance.ShowParticle(ParticleType.Paralysis, this.CacheTransform.position + _characterController.height * CacheTransform.localScale.y * Vector3.up, CacheTransform);

            Skill.Paralysis paralysis = particle.GetComponent<Skill.Paralysis>();

            paralysis.Init(this, time);
        }

        private void ShowFireDamage(long fireDamage)
        {
            DamageTextManager.Instance.ShowPlayerFireDamage(GetTextPos(), fireDamage);
        }

        private void ShowOffsetDamage(long damage)
        {
            DamageTextManager.Instance.ShowPlayerOffsetDamage(GetTextPos(), damage);
        }

        /// <summary>
        /// Picks the logged or unlogged calculation, then lets PlayerStatus apply the amount and
        /// report whether it was lethal.
        /// </summary>
        private bool ApplyDamage(DamageLog log, BaseDamage baseDamage, int levelGap, string skillName = null, float damageRate = 1, float hpRate = 0)
        {
            if (log == null)
                return MainPlayerStatus.ApplyDamage(CalcuDamage(baseDamage, levelGap, skillName, damageRate, hpRate));

            return MainPlayerStatus.ApplyDamage(CalcuDamage(log, baseDamage, levelGap, skillName, damageRate, hpRate));
        }

        /// <summary>
        /// Computes the amount, shows its text and fills the log, but does not apply it. The caller
        /// decides what to do with the returned value.
        /// </summary>
        public long CalcuDamage(NormalDamage baseDamage, DamageLog log)
        {
            return CalcuDamage(log, baseDamage, baseDamage.LevelGap,
              baseDamage.SkillName, baseDamage.DamageRate, baseDamage.HpRate);
        }

        /// <summary>
        /// Level damage pipeline. It differs from PvP in using main defence only and in adding a
        /// level factor. That factor is (levelGap minus own level) times 0.05, clamped to plus or
        /// minus 0.5, plus 1. Example: 60 against level 50 gives 1.5, and 48 against level 50 gives
        /// 0.9.
        /// </summary>
        private long CalcuDamage(BaseDamage damage, int levelGap, string skillName = null, float damageRate = 1, float hpRate = 0)
        {
            CombatAttribute com = damage.ComAtt;

            //总伤害
            long totalDamage = (int)com.Atk;
            // Attack minus main defence is clamped between the rival attack rates times attack.
            // With attack 500, defence 450 and a min rate of 0.2, the result is 100 rather than
            // 50.
            long extraDamage = (long)Mathf.Clamp(totalDamage - (int)MainPlayerStatus.MainAttribute.Def,
              totalDamage * MainPlayerStatus.MinRivalAttackRate,
              totalDamage * MainPlayerStatus.MaxRivalAttackRate);
            //随机波动
            extraDamage =(long)( extraDamage * UnityEngine.Random.Range(0.8f, 1.2f));
            //本次伤害倍率
            extraDamage =(long)( extraDamage * damageRate);
            //buff伤害提升
            float extraRate;
            if (MainPlayerStatus.DamageBonus > 0)
            {
                extraRate = MainPlayerStatus.DamageBonus + 1;
                extraDamage =(long)( extraDamage * extraRate);
            }

            //敌我等级bonus
            extraDamage = (long)((Mathf.Clamp((levelGap - (int)PlayerData.PlayerLevel) * 0.05f, -0.5f, 0.5f) + 1) * extraDamage);

            //玩家伤害加深
            extraRate = damage.MainStatus.DamageAddition;
            if (extraRate > 1)
            {
                extraDamage =(long)( extraDamage * extraRate);
            }

            //BOSS减伤
            extraRate = MainPlayerStatus.DamageReduction;
            if (extraRate < 1)
            {
                extraDamage =(long)( extraDamage * extraRate);
            }

            // Only an exact 0 is raised to 1, before the HP-percentage part is added.
            if (extraDamage == 0)
                extraDamage = 1;

            //HP回复伤害
            if (hpRate > 0)
            {
                // hpRate is a percentage of max HP. A rate of 10 with 5000 max HP adds 500.
                extraDamage = extraDamage + (long)(hpRate * (long)MainPlayerStatus.MainAttribute.MaxHp / 100);
            }


            // The damage text is shown here, inside the calculation, before PlayerStatus applies
            // the amount.
            bool isCrt = MainPlayerStatus.IsCrt(damage.MainStatus.Crt);
            if (isCrt)
            {
                extraDamage =(long)( extraDamage * (damage.MainStatus.GetCriticalDamage() + 1));

                ShowDamage(extraDamage.ToString(), true, skillName);
            }
            else
            {
                ShowDamage(extraDamage.ToString(), false, skillName);
            }

            return extraDamage;
        }

        /// <summary>
        /// Does the same arithmetic as the unlogged overload and records each stage, so any formula
        /// change must be made in both. Callers in this class pass damage.DamageRate as damageRate,
        /// so the logged skill rate matches the one applied.
        /// </summary>
        private long CalcuDamage(DamageLog log, BaseDamage damage, int levelGap, string skillName = null, float damageRate = 1, float hpRate = 0)
        {
            CombatAttribute com = damage.ComAtt;

            //总伤害
            long totalDamage = (int)com.Atk;
            log.SetAttak(totalDamage);
            long extraDamage = (long)Mathf.Clamp(totalDamage - (int)MainPlayerStatus.MainAttribute.Def,
              totalDamage * MainPlayerStatus.MinRivalAttackRate,
              totalDamage * MainPlayerStatus.MaxRivalAttackRate);
            //随机波动
            extraDamage =(long)( extraDamage * UnityEngine.Random.Range(0.8f, 1.2f));
            log.SetBaseDamage(extraDamage);
            //本次伤害倍率
            extraDamage =(long)( extraDamage * damageRate);
            log.SetSkillRate(damage.DamageRate);
            //buff伤害提升
            float extraRate;
            if (MainPlayerStatus.DamageBonus > 0)
            {
                extraRate = MainPlayerStatus.DamageBonus + 1;
                extraDamage =(long)( extraDamage * extraRate);
                log.SetBuffAdd(extraRate);
            }

            //敌我等级bonus
            extraDamage = (long)((Mathf.Clamp((levelGap - (int)PlayerData.PlayerLevel) * 0.05f, -0.5f, 0.5f) + 1) * extraDamage);

            //玩家伤害加深
            extraRate = damage.MainStatus.DamageAddition;
            if (extraRate > 1)
            {
                extraDamage =(long)( extraDamage * extraRate);

                log.SetAggAdd(extraRate);
            }

            //BOSS减伤
            extraRate = MainPlayerStatus.DamageReduction;
            if (extraRate < 1)
            {
                extraDamage =(long)( extraDamage * extraRate);

                log.SetAggRed(extraRate);
            }

            if (extraDamage == 0)
                extraDamage = 1;

            log.SetCorrectDamage(extraDamage);
            //HP回复伤害
            if (hpRate > 0)
            {
                extraDamage = extraDamage + (long)(hpRate * (long)MainPlayerStatus.MainAttribute.MaxHp / 100);
                log.SetHpRate(hpRate);
            }

            bool isCrt = MainPlayerStatus.IsCrt(damage.MainStatus.Crt);
            log.SetCrt(isCrt);
            if (isCrt)
            {
                extraDamage =(long)( extraDamage * (damage.MainStatus.GetCriticalDamage() + 1));

                ShowDamage(extraDamage.ToString(), true, skillName);
            }
            else
            {
                ShowDamage(extraDamage.ToString(), false, skillName);
            }

            log.SetLastDamage(extraDamage);
            return extraDamage;
        }

        /// <summary>
        /// Skips the hit roll, defence and multipliers and applies the given amount as-is.
        /// Invincibility swallows it without text, and the show flag turns the number on or off.
        /// </summary>
        public void TackDamageDirectly(long damage, bool isCrt = false, bool show = true)
        {
            //低等级玩家免疫
            if (MainPlayerStatus.IsInvincible())
            {
                return;
            }

            if (show)
            {
                ShowDamage(damage.ToString(), isCrt);
            }

            if (MainPlayerStatus.ApplyDamage(damage))
            {
                SetState(PlayerState.Death);
            }
        }

        /// <summary>
        /// Logged variant that shows no text. It marks the log invincible, or records the full
        /// amount, before applying it.
        /// </summary>
        public void TackDamageDirectly(long damage, DamageLog damageLog)
        {
            //低等级玩家免疫
            if (MainPlayerStatus.IsInvincible())
            {
                damageLog.SetInvincible(true);
                return;
            }

            damageLog.SetLastDamage(damage);

            if (MainPlayerStatus.ApplyDamage(damage))
            {
                SetState(PlayerState.Death);
            }
        }

        /// <summary>
        /// Neutral-camp characters show no damage numbers. Justice-camp characters show skill
        /// damage without the skill name, because an empty string is passed.
        /// </summary>
        private void ShowDamage(string damStr, bool isCrt, string skillName = null)
        {
            if (FightingCamp == FightingCamp.Neutral)
                return;

            if (string.IsNullOrEmpty(skillName))
            {
                if (isCrt)
                {
                    DamageTextManager.Instance.ShowPlayerCrtDamageText(GetTextPos(), damStr);
                }
                else
                {
                    DamageTextManager.Instance.ShowPlayerDamageText(GetTextPos(), damStr);
                }
            }
            else
            {
                if (isCrt)
                {
                    DamageTextManager.Instance.ShowSkillCrtDamage(GetTextPos(), damStr, _fightingCamp == FightingCamp.Justice ? string.Empty : skillName);
                }
                else
                {
                    DamageTextManager.Instance.ShowSkillDamage(GetTextPos(), damStr, _fightingCamp == FightingCamp.Justice ? string.Empty : skillName);
                }
            }

        }

        protected void ShowMiss()
        {
            DamageTextManager.Instance.ShowPlayerMiss(GetTextPos());
        }

        #endregion

        #region Position

        public Transform GeTransform()
        {
            return CacheTransform;
        }

        public Vector3 GetTextPos()
        {
            // Falls back to the zero vector when the cached transform is null.
            return CacheTransform == null ? GameConst.Vector3Zero : CacheTransform.position + DemageTextOffset;
        }

        #endregion

        #region Other

        public event Action OnHostDeath;

        /// <summary>
        /// A character counts as alive only when the state machine is not in Death and PlayerStatus
        /// also reports alive.
        /// </summary>
        public bool IsAlive()
        {
            return CurrentState != PlayerState.Death && MainPlayerStatus.IsAlive();
        }

        /// <summary>
        /// Places the character along the left axis by slot index. Outside normal levels it is also
        /// pushed 3 units back.
        /// </summary>
        public void ResetPos(bool isNormalLevel,int posIndex)
        {
            CacheTransform.position = GameConst.Vector3Left * GameConst.GetPlayerPosIndex(posIndex);

            if (!isNormalLevel)
                CacheTransform.position += GameConst.Vector3Back * 3;
        }

        public void ResetGuildBattlePos(int posIndex)
        {
            CacheTransform.position = GameConst.GetGuildPlayerPos(posIndex, _fightingCamp);
        }

        /// <summary>
        /// Resets for a new round without changing the state machine. The model and title bar are
        /// hidden here and stay hidden until TransEnd(true) or RevivePlayer shows them again.
        /// </summary>
        public void StartOver(bool isNormalLevel,int posIndex)
        {
            DizzyTempTime = 0;

            TartgetEnemy = null;
            TartgeTransform = null;

            _shadowRenderer.enabled = true;
            _characterController.enabled = true;

            ResetPos(isNormalLevel,posIndex);

            MainPlayerStatus.Reset();

            PlayerSkill.ResetSkill();

            if (CurrentModel)
                CurrentModel.gameObject.SetActive(false);

            Movement.SetSpeedRate(1);

            MainPlayerStatus.SetTitleBarVisiabe(false);
        }

        /// <summary>
        /// Entry action for Death. It unsubscribes ShowParry, which RevivePlayer subscribes again.
        /// It drops the model 1000 units below the root instead of deactivating it, turns off the
        /// shadow and collider, then raises OnRoleDead followed by OnHostDeath.
        /// </summary>
        private void OnDeath()
        {
            MainPlayerStatus.PvPAttribute.OnShieldIncreased -= ShowParry;

            Movement.StopMove();

            PlayerSkill.ResetSkill();

            MainPlayerStatus.Record();

            MainPlayerStatus.ClearBuff();

            ResetAnimState();

            StopAnim();

            CurrentModel.CacheTransform.SetLocalY(-1000);

            MainPlayerStatus.SetTitleBarVisiabe(false);

            ParticleManager.Instance.ShowParticle(ParticleType.PlayerDeath, CacheTransform.position, CacheTransform.rotation);

            _shadowRenderer.enabled = false;

            _characterController.enabled = false;

            if (OnRoleDead != null)
                OnRoleDead(this);

            if (OnHostDeath != null)
                OnHostDeath();
        }

        /// <summary>
        /// Reverses OnDeath. It restores the collider, shadow, model height and title bar, resets
        /// the status, restarts Searching and subscribes ShowParry once.
        /// </summary>
        public void RevivePlayer()
        {
            _shadowRenderer.enabled = true;

            _characterController.enabled = true;

            MainPlayerStatus.Reset();

            CurrentModel.CacheGameObject.SetActive(true);

            CurrentModel.CacheTransform.SetLocalY(0);

            MainPlayerStatus.SetTitleBarVisiabe(true);

            SetState(PlayerState.Searching);

            MainPlayerStatus.PvPAttribute.OnShieldIncreased -= ShowParry;
            MainPlayerStatus.PvPAttribute.OnShieldIncreased += ShowParry;
        }

        public void ResetHp()
        {
            MainPlayerStatus.ResetHp();
        }

        public void SetHp(float percent)
        {
            MainPlayerStatus.SetHp(percent);
        }

        /// <summary>
        /// Hold is the state UpdateState skips, so the character stays frozen until TransEnd(true)
        /// or another SetState moves it on.
        /// </summary>
        public void StopAction()
        {
            if (AnimationController != null)
            {
                StopAnim();
            }
            SetState(PlayerState.Hold);

            Movement.StopMove();

            PlayerSkill.ResetSkill();

            MainPlayerStatus.ClearBuff();
        }

        /// <summary>
        /// Enters Attack with variant 0. The Attack entry reads TartgeTransform.position, so a
        /// target transform has to be set, either by this lookup or from earlier.
        /// </summary>
        public void StartAttack()
        {
            ResetAnimState();

            GetNearestEnemy();

            SetState(PlayerState.Attack, 0);
        }

        public void AddBuff(Buffs.Base.BaseBuff baseBuff)
        {
            MainPlayerStatus.AddBuff(baseBuff);
        }

        public void KnockBack(Vector3 pos)
        {
            StartCoroutine(KnockedBack(pos));
        }

        public void CureHp(long cureHp)
        {
            MainPlayerStatus.CureHp(cureHp);
        }

        public CombatAttribute GetCombateAttribute()
        {
            return MainPlayerStatus.GetBaseAttribute();
        }

        public long GetCurrentHp()
        {
            return MainPlayerStatus.Hp;
        }

        /// <summary>
        /// Slides toward pos at five times move speed for at most 0.5 seconds, so a speed of 4
        /// covers up to 10 units. It stops within 0.1 units, on death, or when a ray 0.3 units long
        /// in that direction hits something.
        /// </summary>
        private IEnumerator KnockedBack(Vector3 pos)
        {
            float backTime = 0;

            while (IsAlive() && Vector3.Distance(CacheTransform.position, pos) > 0.1f && backTime < 0.5f)
            {
                backTime += Time.deltaTime;

                if (Physics.Raycast(CacheTransform.position, pos - CacheTransform.position, 0.3f))
                {
                    yield break;
                }

                CacheTransform.position =
                  Vector3.MoveTowards(CacheTransform.position, pos, MainPlayerStatus.MoveSpeed * Time.deltaTime * 5);

                yield return null;
            }
        }

        /// <summary>
        /// Shows or hides the model, shadow and title bar together. Coming back in restarts
        /// animation and Searching.
        /// </summary>
        public void TransEnd(bool isIn)
        {
            if (CurrentModel)
            {
                CurrentModel.CacheGameObject.SetActive(isIn);
                CurrentModel.CacheTransform.SetLocalY(isIn ? 0 : -1000);
            }

            _shadowRenderer.enabled = isIn;
            MainPlayerStatus.SetTitleBarVisiabe(isIn);

            if (isIn)
            {
                ResetAnimState();

                SetState(PlayerState.Searching, 1);
            }
        }

        /// <summary>
        /// Skills are checked for unlocking before PlayerStatus applies the level-up.
        /// </summary>
        public void LevelUp()
        {
            CheckUnlockSkill();

            MainPlayerStatus.LevelUp();

            ParticleManager.Instance.ShowParticle(ParticleType.LevelUp, CacheTransform.position, CacheTransform.rotation, CacheTransform);
        }

        /// <summary>
        /// Each skill still below level 1 whose configured open level has been reached is added as
        /// an active skill and marked as level 1 in RoleData.
        /// </summary>
        private void CheckUnlockSkill()
        {
            //激活技能
            for (int i = 0; i < RoleData.SkillsLevel.Length; i++)
            {
                if ((short)RoleData.SkillsLevel[i] < 1 &&
                    (int)DataManager.Instance.PlayerData.PlayerLevelMute >= SkillConfig.Get(GetSkillId(i + 1)).OpenLevel)
                {
                    PlayerSkill.AddActiveSkill(this, GetSkillId(i));

                    RoleData.SetPlayerSkillLevel(i, 1);
                }
            }
        }

        public int GetSkillId(int skillIndex)
        {
            // Full ids are grouped in hundreds by occupation, so an occupation value of 3 with
            // index 2 gives 202.
            return ((int)RoleOccupation - 1) * 100 + skillIndex;
        }

        public void ShowCollectParticle()
        {
            // The collect particle spawns at the model's collect joint and is parented to it, so
            // it follows the hand as it moves.
            ParticleManager.Instance.ShowParticle(ParticleType.CollectItem,
                CurrentModel.CollectItemJoint.position, CurrentModel.CollectItemJoint);
        }

        /// <summary>
        /// This and the two wrappers below exist so subclasses can intercept animation calls. The
        /// base versions forward straight to the AnimationController.
        /// </summary>
        protected virtual void ResetAnimState()
        {
            AnimationController.ResetAnimState();
        }

        protected virtual void SetAnimState(DarkAnimationState state, int param = 0)
        {
            AnimationController.SetState(state, param);
        }

        protected virtual void StopAnim()
        {
            AnimationController.Stop();
        }

        #endregion
    }
}
