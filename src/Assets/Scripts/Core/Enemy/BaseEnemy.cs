using System;
using System.Collections;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Enemy
{
    [RequireComponent(typeof (PlayerAnimationController), typeof (CustomMovement), typeof (EnemyStatus))]
    public abstract class BaseEnemy : CacheMonoBehaviour, IDamageable
    {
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
        EnemyState _lastState;
        [HideInInspector] public EnemyStatus Status;
        [HideInInspector] protected EnemyDrop DropBag;
        [HideInInspector]protected Transform TartgetTransform;
        [HideInInspector] protected BasePlayer TargetPlayer;
        [HideInInspector] protected float AttackDelay;
        [HideInInspector]protected Vector3 SpawnPoint;
        protected AttackType EnemyType = AttackType.Active;
        protected int EnemyModelId;
        protected bool IsRecycle = true;
        protected bool IsBorn;

        protected BaseEnemy()
        {
        }

        protected abstract void AnimEventOnDamageFrame();

        protected abstract void AnimEventOnOnAttackEnd();

        protected abstract void AnimEventOnOnSkillEnd(int skillId);

        protected abstract void AnimEventOnSkillDamageFrame(int skillId);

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

        public virtual void OnBorn()
        {
            IsBorn = true;
            Status.RefresAttackRange();
            Status.ResetTitleBarSize();
            MonoBehaviourSingleton<EnemyManager>.Instance.AddEnemy(this);
            Movement.SetSpeedRate(1);
        }

        public virtual void Recycle()
        {
            IsBorn = false;
            SetState(EnemyState.Idle);
            Movement.StopMove();
            Status.Recycle();
        }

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
                    _stateArgs = args;
                    AnimationController.SetState(DarkAnimationState.CastSkill, (int) args[0]);
                    OnUseSkillState((int) args[0]);
                    break;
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
                case EnemyState.Dizzy:
                    AnimationController.SetState(DarkAnimationState.Dizzy);
                    OnDizzyState((float) args[0]);
                    break;
            }
        }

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

        public abstract void TakeDamage(BaseDamage damage);

        public abstract void TakeDamage(PlayerDamage damage);

        public abstract void TakeDamage(NormalDamage damage);

        public event Action OnHostDeath;

        public bool IsAlive()
        {
            return Status.IsAlive();
        }

        public Transform GeTransform()
        {
            return CacheTransform;
        }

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

        protected bool IsClose()
        {
            return TartgetTransform != null &&
                   Vector3.Distance(CacheTransform.position, TartgetTransform.position) < Status.GetAttackRange();
        }

        protected virtual bool IsFindPlayer()
        {
            return Vector3.Distance(MonoBehaviourSingleton<PlayerController>.Instance.GetMainPlayerPos(),
                CacheTransform.position) < Status.ViewRange;
        }

        public abstract void TackDamageDirectly(long damage, bool isCrt = false, bool show = true);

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

        public virtual void ClearAnimEvent()
        {
            var evt = GetComponentInChildren<PlayerAnimEvent>();
            evt.OnSkillEnd -= AnimEventOnOnSkillEnd;
            evt.OnSkillDamageFrame -= AnimEventOnSkillDamageFrame;
            evt.OnAttackEnd -= AnimEventOnOnAttackEnd;
            evt.OnDamageFrame -= AnimEventOnDamageFrame;
        }

        protected abstract bool ApplyDamage(long damage);

        public long GetCurrentHp()
        {
            return Status.Hp;
        }

        public CombatAttribute GetCombateAttribute()
        {
            return Status.MainAttribute;
        }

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
    }
}
