/*
 * Abstract base for enemies, built as a state machine: SetState enters a state by setting the
 * animation and calling the subclass's On*State hook, and Update calls the matching Update* hook
 * each frame. The lifecycle runs Awake (component lookup), Init (stats and drop index), SetUp
 * (animation-event subscriptions and spawn point), OnBorn (registration with EnemyManager), then
 * Recycle, with ClearAnimEvent undoing SetUp's subscriptions. Shared helpers cover targeting and
 * chasing, plus a damage pipeline: TakeHit rolls the hit, and ApplyDamage(BaseDamage, DamageLog)
 * computes the amount and passes it to the abstract ApplyDamage(long), whose true result switches
 * the enemy to Death.
 */
using System;
using System.Collections;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Enemy
{
    [RequireComponent(typeof (PlayerAnimationController), typeof (CustomMovement), typeof (EnemyStatus))]
    public abstract class BaseEnemy : CacheMonoBehaviour, IDamageable
    {
        /// <summary>
        /// Subclasses read this to decide whether to look for the player on their own; EnemyType
        /// defaults to Active.
        /// </summary>
        protected enum AttackType
        {
            Passive,
            Active
        }

        public enum EnemyState
        {
            Idle,
            Patrol,
            Move,
            WaitAttack,
            Attack,
            UseSkill,
            Death,
            Dizzy
        }

        [HideInInspector] protected CustomMovement Movement;
        [HideInInspector] protected EnemyAnimationController AnimationController;
        [HideInInspector] protected EnemyState CurrentState;
        /// <summary>
        /// State that was current before the last SetState; UpdateDizzy returns to it when a stun
        /// ends.
        /// </summary>
        EnemyState _lastState;
        [HideInInspector] public EnemyStatus Status;
        [HideInInspector] protected EnemyDrop DropBag;
        /// <summary>
        /// Target that IsClose, ChaseTarget and LookAtTarget measure against; when it is null,
        /// IsClose is false and LookAtTarget does nothing.
        /// </summary>
        [HideInInspector]protected Transform TartgetTransform;
        [HideInInspector] protected BasePlayer TargetPlayer;
        /// <summary>
        /// StandBy resets this to 0.
        /// </summary>
        [HideInInspector] protected float AttackDelay;
        /// <summary>
        /// Captured in SetUp from the current position; DefenceMonster patrols on a circle around
        /// it.
        /// </summary>
        [HideInInspector]protected Vector3 SpawnPoint;
        protected AttackType EnemyType = AttackType.Active;
        protected int EnemyModelId;
        /// <summary>
        /// Starts true and is cleared by OnStage or StandBy; DefenceMonster.Recycle uses it so that
        /// pooling runs only once.
        /// </summary>
        protected bool IsRecycle = true;
        /// <summary>
        /// Set by OnBorn and cleared by Recycle; DragonBoss skips its area damage while this is
        /// false.
        /// </summary>
        protected bool IsBorn;

        protected BaseEnemy()
        {
        }

        /// <summary>
        /// SetUp wires these four handlers to the child PlayerAnimEvent and ClearAnimEvent removes
        /// them, so they run whenever the model's animation events fire.
        /// </summary>
        protected abstract void AnimEventOnDamageFrame();

        protected abstract void AnimEventOnOnAttackEnd();

        protected abstract void AnimEventOnOnSkillEnd(int skillId);

        protected abstract void AnimEventOnSkillDamageFrame(int skillId);

        /// <summary>
        /// Looks up sibling components once. The move speed is copied from Status here, so a later
        /// change to Status.MoveSpeed reaches Movement only if SetMoveSpeed is called again.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Status = GetComponent<EnemyStatus>();
            Movement = GetComponent<CustomMovement>();
            AnimationController = GetComponent<EnemyAnimationController>();
            AnimationController.InitAnimator();
            Movement.SetMoveSpeed(Status.MoveSpeed);
            DropBag = GetComponent<EnemyDrop>();
        }

        /// <summary>
        /// Subscribes the animation-event handlers and records the spawn point. C# events keep
        /// duplicate subscriptions, so calling SetUp again without ClearAnimEvent makes each
        /// handler run twice per event.
        /// </summary>
        public virtual void SetUp(int modelId)
        {
            SetModelId(modelId);

            var evt = GetComponentInChildren<PlayerAnimEvent>();
            evt.OnSkillEnd += AnimEventOnOnSkillEnd;
            evt.OnSkillDamageFrame += AnimEventOnSkillDamageFrame;
            evt.OnAttackEnd += AnimEventOnOnAttackEnd;
            evt.OnDamageFrame += AnimEventOnDamageFrame;

            SpawnPoint = CacheTransform.position;
        }

        public void SetModelId(int modelId)
        {
            EnemyModelId = modelId;
        }

        public virtual void OnStage()
        {
            IsRecycle = false;
        }

        /// <summary>
        /// Refreshes the attack range and title bar, registers with EnemyManager and resets the
        /// movement speed rate to 1.
        /// </summary>
        public virtual void OnBorn()
        {
            IsBorn = true;
            Status.RefresAttackRange();
            Status.ResetTitleBarSize();
            MonoBehaviourSingleton<EnemyManager>.Instance.AddEnemy(this);
            Movement.SetSpeedRate(1);
        }

        /// <summary>
        /// Returns to Idle, stops movement and recycles the status; it neither unregisters from
        /// EnemyManager nor clears animation events.
        /// </summary>
        public virtual void Recycle()
        {
            IsBorn = false;
            SetState(EnemyState.Idle);
            Movement.StopMove();
            Status.Recycle();
        }

        /// <summary>
        /// Records the previous state, switches, then runs the entry actions of the new state. The
        /// early return needs args to be null: a call with no extra arguments passes an empty
        /// params array, so re-entering the same state that way still runs its entry actions again.
        /// </summary>
        public void SetState(EnemyState state, params object[] args)
        {
            if (CurrentState == state && args == null)
            {
                return;
            }
            _lastState = CurrentState;
            CurrentState = state;
            switch (CurrentState)
            {
                case EnemyState.Idle:
                    AnimationController.SetState(DarkAnimationState.Idle);
                    OnIdleState();
                    break;
                case EnemyState.Patrol:
                    AnimationController.SetState(DarkAnimationState.Run);
                    OnPatrolState();
                    break;
                case EnemyState.Move:
                    // Walking starts only when a target exists; without one, only the animation
                    // and OnMoveState run.
                    if (TartgetTransform)
                    {
                        Movement.StartMove(TartgetTransform.position);
                    }
                    AnimationController.SetState(DarkAnimationState.Run);
                    OnMoveState();
                    break;
                case EnemyState.WaitAttack:
                    AnimationController.SetState(DarkAnimationState.WaitAttack);
                    OnWaitAttackState();
                    break;
                case EnemyState.Attack:
                    AnimationController.SetState(DarkAnimationState.Attack);
                    OnAttackState();
                    break;
                case EnemyState.UseSkill:
                    // Kept so that UpdateDizzy can re-enter UseSkill with the same skill id after
                    // a stun; args[0] must be the int skill id.
                    _stateArgs = args;
                    AnimationController.SetState(DarkAnimationState.CastSkill, (int) args[0]);
                    OnUseSkillState((int) args[0]);
                    break;
                // Listeners are told first, then the status is recycled, the subclass hook runs,
                // items drop and the death animation plays after the current one stops. A hook
                // that recycles, as DefenceMonster's does, calls SetState(Idle) midway, leaving
                // CurrentState as Idle while the remaining death steps still execute.
                case EnemyState.Death:
                    if (OnHostDeath != null)
                    {
                        OnHostDeath();
                    }
                    Status.Recycle();
                    OnDeathState();
                    DropBag.DropItem();
                    AnimationController.Stop();
                    AnimationController.SetState(DarkAnimationState.Death);
                    Movement.SetSpeedRate(1);
                    Movement.StopMove();
                    break;
                // args[0] must be a boxed float duration in seconds; unboxing a boxed int as float
                // throws.
                case EnemyState.Dizzy:
                    AnimationController.SetState(DarkAnimationState.Dizzy);
                    OnDizzyState((float) args[0]);
                    break;
            }
        }

        /// <summary>
        /// _dizzyTempTime holds the stun length and _dizzyTime the seconds elapsed; UpdateDizzy
        /// compares the two.
        /// </summary>
        float _dizzyTempTime;
        float _dizzyTime;

        protected void OnDizzyState(float time)
        {
            _dizzyTempTime = time;
            _dizzyTime = 0;
        }

        object[] _stateArgs;

        void Update()
        {
            UpdateState();
        }

        /// <summary>
        /// UseSkill has no case here, so nothing runs per frame while casting; that state ends only
        /// through another SetState call.
        /// </summary>
        private void UpdateState()
        {
            switch (CurrentState)
            {
                case EnemyState.Idle:
                    UpdateIdle();
                    break;
                case EnemyState.Patrol:
                    UpdatePatrol();
                    break;
                case EnemyState.Move:
                    UpdateMove();
                    break;
                case EnemyState.WaitAttack:
                    UpdateWaitAttack();
                    break;
                case EnemyState.Attack:
                    UpdateAttack();
                    break;
                case EnemyState.Death:
                    UpdateDeath();
                    break;
                case EnemyState.Dizzy:
                    UpdateDizzy();
                    break;
            }
        }

        /// <summary>
        /// With a 2 s stun, the first frame whose accumulated delta exceeds 2 ends it. UseSkill
        /// resumes with its saved args, so the same skill restarts. A stun applied while already
        /// Dizzy sets _lastState to Dizzy, so that case falls back to Patrol. Any other state is
        /// re-entered without args.
        /// </summary>
        void UpdateDizzy()
        {
            _dizzyTime += Time.deltaTime;
            if (_dizzyTime > _dizzyTempTime)
            {
                if (_lastState == EnemyState.UseSkill)
                {
                    SetState(_lastState, _stateArgs);
                }
                else
                {
                    SetState(_lastState == EnemyState.Dizzy ? EnemyState.Patrol : _lastState);
                }
            }
        }

        protected abstract void OnPatrolState();
        protected abstract void OnDeathState();
        protected abstract void OnUseSkillState(int skillId);
        protected abstract void OnAttackState();
        protected abstract void OnWaitAttackState();
        protected abstract void OnMoveState();
        protected abstract void OnIdleState();
        protected abstract void UpdatePatrol();
        protected abstract void UpdateDeath();
        protected abstract void UpdateAttack();
        protected abstract void UpdateWaitAttack();
        protected abstract void UpdateMove();
        protected abstract void UpdateIdle();

        /// <summary>
        /// The overload that runs is chosen at compile time from the declared type of the argument.
        /// </summary>
        public abstract void TakeDamage(BaseDamage damage);

        public abstract void TakeDamage(PlayerDamage damage);

        public abstract void TakeDamage(NormalDamage damage);

        /// <summary>
        /// Raised first when Death is entered, before the status is recycled and items drop.
        /// </summary>
        public event Action OnHostDeath;

        public bool IsAlive()
        {
            return Status.IsAlive();
        }

        public Transform GeTransform()
        {
            return CacheTransform;
        }

        /// <summary>
        /// Fetches Status and DropBag itself when they are still null, so it also works if called
        /// before Awake. enemyIndex serves both as the status index and as the drop-table index.
        /// </summary>
        public void Init(CombatAttribute enemyAttribute, int level, int enemyIndex, float lcc, float crtDamage)
        {
            if (Status == null)
            {
                Status = GetComponent<EnemyStatus>();
            }

            Status.Init(enemyIndex, enemyAttribute, level, lcc, crtDamage);

            if (DropBag == null)
            {
                DropBag = GetComponent<EnemyDrop>();
            }
            DropBag.SetIndex(enemyIndex);
        }

        /// <summary>
        /// The distance test is strict: with an attack range of 2, a distance of exactly 2.0 is not
        /// close.
        /// </summary>
        protected bool IsClose()
        {
            return TartgetTransform != null &&
                   Vector3.Distance(CacheTransform.position, TartgetTransform.position) < Status.GetAttackRange();
        }

        /// <summary>
        /// Checks only the main player's position against ViewRange; DefenceMonster overrides this
        /// with an owner-based check.
        /// </summary>
        protected virtual bool IsFindPlayer()
        {
            return Vector3.Distance(MonoBehaviourSingleton<PlayerController>.Instance.GetMainPlayerPos(),
                CacheTransform.position) < Status.ViewRange;
        }

        public abstract void TackDamageDirectly(long damage, bool isCrt = false, bool show = true);

        /// <summary>
        /// Idles the enemy, resets its status and turns invincibility on, so IgnoresDamage and
        /// TakeDamageDirectly reject hits until invincibility is cleared.
        /// </summary>
        public void StopAction()
        {
            SetState(EnemyState.Idle);
            Status.Reset();
            Status.SetInvicible(true);
            Movement.StopMove();
        }

        public void AddBuff(BaseBuff baseBuff)
        {
            Status.AddBuff(baseBuff);
        }

        public virtual void KnockBack(Vector3 pos)
        {
            StartCoroutine(KnockedBack(pos));
        }

        /// <summary>
        /// Slides toward pos at ten times the move speed and stops on death, within 0.1 units of
        /// pos, after 0.5 s, or when a ray toward pos hits a collider within 0.3 units. With
        /// MoveSpeed 3, a 0.02 s frame moves 0.6 units, so the time cap allows about 15 units. The
        /// transform is moved directly, bypassing Movement.
        /// </summary>
        IEnumerator KnockedBack(Vector3 pos)
        {
            float backTime = 0;
            while (IsAlive() && Vector3.Distance(CacheTransform.position, pos) > 0.1f && backTime < 0.5f)
            {
                backTime += Time.deltaTime;
                if (Physics.Raycast(CacheTransform.position, pos - CacheTransform.position, 0.3f))
                {
                    yield break;
                }
                CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, pos,
                    Status.MoveSpeed*Time.deltaTime*10);
                yield return null;
            }
        }

        public void CureHp(long cureHp)
        {
            Status.CureHp(cureHp);
        }

        /// <summary>
        /// Includes inactive children so the handlers are removed even while the model is disabled;
        /// removing a handler that was never added has no effect.
        /// </summary>
        public virtual void ClearAnimEvent()
        {
            var evt = GetComponentInChildren<PlayerAnimEvent>(true);
            evt.OnSkillEnd -= AnimEventOnOnSkillEnd;
            evt.OnSkillDamageFrame -= AnimEventOnSkillDamageFrame;
            evt.OnAttackEnd -= AnimEventOnOnAttackEnd;
            evt.OnDamageFrame -= AnimEventOnDamageFrame;
        }

        /// <summary>
        /// Subtracts the final amount and returns true when it killed the enemy; callers then enter
        /// Death.
        /// </summary>
        protected abstract bool ApplyDamage(long damage);

        public long GetCurrentHp()
        {
            return Status.Hp;
        }

        public CombatAttribute GetCombateAttribute()
        {
            return Status.MainAttribute;
        }

        /// <summary>
        /// A null player keeps the current target. The enemy then attacks at once if it is in
        /// range, otherwise it switches to Move, which starts walking to the target.
        /// </summary>
        public void AttackPlayer(BasePlayer player)
        {
            if (player != null)
            {
                TargetPlayer = player;
                TartgetTransform = TargetPlayer.CacheTransform;
            }

            if (IsClose())
            {
                Movement.StopMove();
                SetState(EnemyState.Attack);
            }
            else
            {
                SetState(EnemyState.Move, 1);
            }
        }

        #region Target and attack (shared by the monsters and the bosses)

        /// <summary>
        /// 出生后：不在回收池中，无攻击间隔，进入待机
        /// </summary>
        protected void StandBy()
        {
            IsRecycle = false;
            AttackDelay = 0;
            SetState(EnemyState.Idle);
        }

        /// <summary>
        /// 视野内发现玩家时锁定目标
        /// </summary>
        protected virtual void SearchPlayer()
        {
            if (IsFindPlayer())
            {
                SetTargetPlayer();
            }
        }

        /// <summary>
        /// 选定目标后追击或出手（找不到目标时怎么做由子类决定）
        /// </summary>
        protected abstract void SetTargetPlayer();

        /// <summary>
        /// Checked before attacking again and in HitTargetPlayer, so a dead or missing target is
        /// not hit.
        /// </summary>
        protected bool IsTargetAlive()
        {
            return TargetPlayer != null && TargetPlayer.IsAlive();
        }

        /// <summary>
        /// 追击：够近就停下出手，否则每30帧重新朝目标移动
        /// </summary>
        protected void ChaseTarget()
        {
            if (IsClose())
            {
                Movement.StopMove();
                SetState(EnemyState.Attack);
            }
            else if (Time.frameCount % 30 == 0)
            {
                // Re-paths only on frames whose count is divisible by 30, about twice a second at
                // 60 fps, so the target's latest position is picked up periodically rather than
                // every frame.
                Movement.StartMove(TartgetTransform.position);
            }
        }

        /// <summary>
        /// 攻击间隔结束：目标还活着且够近就再次出手，否则重新寻找目标
        /// </summary>
        protected void AttackAgainOrSearch()
        {
            if (IsTargetAlive() && IsClose())
            {
                SetState(EnemyState.Attack);
            }
            else
            {
                SearchPlayer();
            }
        }

        protected void LookAtTarget()
        {
            if (TartgetTransform != null)
            {
                Movement.LookAtTarget(TartgetTransform.position);
            }
        }

        /// <summary>
        /// 普攻伤害帧：对还活着的目标造成一次普通伤害
        /// </summary>
        protected void HitTargetPlayer()
        {
            if (!IsTargetAlive())
            {
                return;
            }
            // The pooled damage object is filled, applied and recycled within this call, so
            // TakeDamage must not hold on to it.
            NormalDamage damage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
            damage.Reset(Status, Status.MainAttribute, Status.Level, null, 1);
            TargetPlayer.TakeDamage(damage);
            damage.Recycle();
        }

        #endregion

        #region Damage intake (shared by the monsters and the bosses)

        /// <summary>
        /// 已死亡、无敌或同为Evils阵营的攻击不受理
        /// </summary>
        protected bool IgnoresDamage(BaseDamage damage)
        {
            // TakeHit does not run this check itself, so callers test it first.
            return !IsAlive() || Status.IsInvicible || damage.MainStatus.FightCamp == FightingCamp.Evils;
        }

        /// <summary>
        /// 一次攻击的命中判定、扣血与死亡/眩晕（log为null时不记战斗日志）
        /// </summary>
        protected void TakeHit(BaseDamage damage, DamageLog log, bool dizzy)
        {
            // The hit roll compares the attacker's Dex with this enemy's status. On a hit, a
            // killing blow enters Death and skips the stun; a stun applies only when the caller
            // allows it and DizzyTime is positive. A miss shows miss text. When a log is given, it
            // is filed under this enemy's id in both cases.
            if (Status.IsHit(damage.MainStatus.Dex))
            {
                if (log != null)
                {
                    log.SetHit(true);
                }
                if (ApplyDamage(damage, log))
                {
                    SetState(EnemyState.Death);
                }
                else if (dizzy && damage.DizzyTime > 0)
                {
                    if (log != null)
                    {
                        log.SetDizzy(damage.DizzyTime);
                    }
                    SetState(EnemyState.Dizzy, damage.DizzyTime);
                }
            }
            else
            {
                if (log != null)
                {
                    log.SetHit(false);
                }
                ShowMiss();
            }
            if (log != null)
            {
                MonoBehaviourSingleton<DamageManager>.Instance.AddLog(Status.GetId(), log);
            }
        }

        /// <summary>
        /// 不经计算直接扣血
        /// </summary>
        protected void TakeDamageDirectly(long damage, bool isCrt, bool show)
        {
            // Unlike IgnoresDamage, there is no camp check. The number shown is the raw amount,
            // before any subclass change inside ApplyDamage(long), such as DefenceMonster's 1.2
            // multiplier.
            if (!IsAlive() || Status.IsInvicible)
            {
                return;
            }
            if (show)
            {
                ShowDamage(damage.ToString(), isCrt, null);
            }
            if (ApplyDamage(damage))
            {
                SetState(EnemyState.Death);
            }
        }

        /// <summary>
        /// 计算玩家对怪物(Boss)的伤害并扣血，返回是否死亡
        /// </summary>
        protected bool ApplyDamage(BaseDamage damage, DamageLog log)
        {
            BaseStatus attacker = damage.MainStatus;
            PlayerDamage playerDamage = damage as PlayerDamage;
            // PlayerDamage supplies its own attack value; every other damage type uses the
            // attribute's Atk truncated to int.
            int atk = playerDamage != null ? playerDamage.GetAttack() : (int)damage.ComAtt.Atk;
            if (log != null) log.SetAttak(atk);

            //攻防
            Vector2 rivalRate = CombatSetting.GetPvEDamageRate();
            // Attack minus defence, kept between atk*x and atk*y of the PvE rate. For example,
            // with atk 100, Def 30 and a rate of (0.1, 1) the result is 70; with Def 150, the raw
            // -50 is lifted to 10.
            long totalDamage = (long)Mathf.Clamp(atk - (int)Status.MainAttribute.Def, atk * rivalRate.x, atk * rivalRate.y);
            //随机波动
            totalDamage = (long)(totalDamage * Random.Range(CombatSetting.MinDamageRate, CombatSetting.MaxDamageRate));
            // The random spread is applied before the base damage is logged, so the log shows the
            // varied value; each cast to long truncates.
            if (log != null) log.SetBaseDamage(totalDamage);
            //技能倍率
            totalDamage = (long)(totalDamage * damage.DamageRate);
            if (log != null) log.SetSkillRate(damage.DamageRate);
            //buff伤害提升
            float extraRate;
            // The bonus is added to 1: a DamageBonus of 0.25 multiplies by 1.25, and zero or
            // negative bonuses are skipped.
            if (attacker.DamageBonus > 0)
            {
                extraRate = attacker.DamageBonus + 1;
                totalDamage = (long)(totalDamage * extraRate);
                if (log != null) log.SetBuffAdd(extraRate);
            }
            //等级差
            NormalDamage normalDamage = damage as NormalDamage;
            // Only NormalDamage applies the level difference: (LevelGap - Level) * LevelBonus,
            // clamped to the min and max bonus, plus 1. For example, LevelGap 12, Level 10 and
            // LevelBonus 0.05 give 0.1, so ×1.1 when that falls inside the clamp.
            if (normalDamage != null)
            {
                totalDamage = (long)((Mathf.Clamp((normalDamage.LevelGap - Status.Level) * CombatSetting.LevelBonus,
                    CombatSetting.MinLevelBonus, CombatSetting.MaxLevelBonus) + 1) * totalDamage);
            }
            //攻击者伤害加深
            extraRate = attacker.DamageAddition;
            // DamageAddition is a plain multiplier applied only when it is above 1, unlike
            // DamageBonus, which is added to 1.
            if (extraRate > 1)
            {
                totalDamage = (long)(totalDamage * extraRate);
                if (log != null) log.SetAggAdd(extraRate);
            }
            //自身减伤(或易伤)
            extraRate = Status.DamageReduction;
            // Any value other than 1 applies: below 1 reduces the damage, above 1 raises it.
            if (extraRate != 1)
            {
                totalDamage = (long)(totalDamage * extraRate);
                if (log != null) log.SetAggRed(extraRate);
            }
            // The floor of 1 comes before the max-HP part, crit and leech, so those build on at
            // least 1.
            if (totalDamage <= 0)
            {
                totalDamage = 1;
            }
            if (log != null) log.SetCorrectDamage(totalDamage);
            //按最大血量附加
            if (damage.HpRate > 0)
            {
                // HpRate is a percentage of max HP: HpRate 2 on 10000 MaxHp adds 200. This part
                // bypasses defence and damage reduction.
                totalDamage += (long)(damage.HpRate * (long)Status.MainAttribute.MaxHp / 100);
                if (log != null) log.SetHpRate(damage.HpRate);
            }
            //暴击
            bool isCrt = Status.IsCrt(attacker.Crt);
            if (log != null) log.SetCrt(isCrt);
            if (isCrt)
            {
                // The whole total, including the max-HP part, is multiplied by the attacker's
                // critical damage plus 1, so 0.5 gives ×1.5.
                totalDamage = (long)(totalDamage * (attacker.GetCriticalDamage() + 1));
            }
            // Shown before leech and before ApplyDamage(long), so any subclass adjustment made
            // there is not reflected in the text.
            ShowDamage(totalDamage.ToString(), isCrt, damage.SkillName);
            //吸血
            if (damage.IsLeech)
            {
                // Leech is a fraction of the final total after crit and is returned to the
                // attacker.
                long leechHp = (long)(totalDamage * damage.LeechRate);
                attacker.LeechHp(leechHp);
                if (log != null) log.SetLeechHp(leechHp);
            }
            if (log != null) log.SetLastDamage(totalDamage);
            // Whether the hit kills is decided by the subclass's ApplyDamage(long).
            return ApplyDamage(totalDamage);
        }

        private Vector3 GetTextPos()
        {
            return CacheTransform.position + Status.DemageTextOffset;
        }

        protected void ShowDamage(string damage, bool isCrt, string skillName)
        {
            // With no skill name, the player hit texts are used; any skill name selects the skill
            // variants.
            if (string.IsNullOrEmpty(skillName))
            {
                if (isCrt)
                {
                    MonoBehaviourSingleton<DamageTextManager>.Instance.ShowPlayerCrtDamageText(GetTextPos(), damage);
                }
                else
                {
                    MonoBehaviourSingleton<DamageTextManager>.Instance.ShowPlayerDamageText(GetTextPos(), damage);
                }
            }
            else if (isCrt)
            {
                MonoBehaviourSingleton<DamageTextManager>.Instance.ShowSkillCrtDamage(GetTextPos(), damage, string.Empty);
            }
            else
            {
                MonoBehaviourSingleton<DamageTextManager>.Instance.ShowSkillDamage(GetTextPos(), damage, string.Empty);
            }
        }

        protected void ShowMiss()
        {
            MonoBehaviourSingleton<DamageTextManager>.Instance.ShowPlayerMiss(GetTextPos());
        }

        #endregion
    }
}
