/*
 * Drives a boss through its base class's enemy state machine. It stands at its spawn point, polls
 * for players while idle, chases and attacks a target, and walks back to spawn when the target is
 * lost. Every hit on it is written to a damage log. After death it waits two seconds, then leaves
 * the enemy list and returns itself to the boss pool by model id.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Enemy
{
    /// <summary>
    /// Boss基类：守在出生点，发现玩家后追击、普攻、放技能（技能由子类决定），受击写入战斗日志，回收到Boss池
    /// </summary>
    public abstract class BaseBoss : BaseEnemy
    {
        private const float DeathRecycleTime = 2f;

        private float _deathTime;

        public override void OnBorn()
        {
            base.OnBorn();
            StandBy();
        }

        /// <summary>
        /// IsRecycle stops the same boss from being returned to the pool twice.
        /// </summary>
        public override void Recycle()
        {
            if (IsRecycle)
            {
                return;
            }
            base.Recycle();
            IsRecycle = true;
            MonoBehaviourSingleton<GamePool>.Instance.AddBossModel(EnemyModelId, this);
        }

        #region Target

        protected override void SetTargetPlayer()
        {
            TargetPlayer = MonoBehaviourSingleton<PlayerController>.Instance.GetNearestPlayer(CacheTransform.position);
            // When no player is found, the boss keeps its current state instead of switching.
            if (TargetPlayer == null)
            {
                return;
            }
            AttackPlayer(TargetPlayer);
        }

        #endregion

        #region State

        protected override void OnIdleState()
        {
            Movement.StopMove();
        }

        protected override void UpdateIdle()
        {
            // Searching runs only once born, and only on every 10th frame.
            if (IsBorn && Time.frameCount % 10 == 0)
            {
                SearchPlayer();
            }
        }

        /// <summary>
        /// 丢失目标后回到出生点
        /// </summary>
        protected override void OnPatrolState()
        {
            TargetPlayer = null;
            TartgetTransform = null;
            Movement.StartMove(SpawnPoint);
        }

        protected override void UpdatePatrol()
        {
            // Being within 1 unit of the spawn point counts as arrived, and the boss then idles.
            if (Vector3.Distance(SpawnPoint, CacheTransform.position) < 1)
            {
                SetState(EnemyState.Idle);
                return;
            }
            // While walking home it checks for players every 30th frame, so it can re-engage
            // before it arrives.
            if (Time.frameCount % 30 == 0)
            {
                SearchPlayer();
            }
        }

        protected override void OnMoveState()
        {
        }

        protected override void UpdateMove()
        {
            if (!IsTargetAlive())
            {
                // When IsTargetAlive is false the boss walks home instead of looking for another
                // target.
                SetState(EnemyState.Patrol);
                return;
            }
            ChaseTarget();
        }

        protected override void OnAttackState()
        {
            // Clearing the delay means UpdateAttack does nothing until something sets AttackDelay
            // above 0 again.
            AttackDelay = 0;
            LookAtTarget();
        }

        /// <summary>
        /// 普攻结束后等待AttackDelay，再重新寻找目标出手
        /// </summary>
        protected override void UpdateAttack()
        {
            if (AttackDelay > 0)
            {
                AttackDelay -= Time.deltaTime;
                if (AttackDelay <= 0)
                {
                    AttackDelay = 0;
                    AttackAgainOrSearch();
                }
            }
        }

        protected override void OnWaitAttackState()
        {
        }

        protected override void UpdateWaitAttack()
        {
            // Waiting between attacks uses the same countdown as the attack state.
            UpdateAttack();
        }

        protected override void OnUseSkillState(int skillId)
        {
            Movement.StopMove();
            LookAtTarget();
        }

        protected override void OnDeathState()
        {
            Status.Record();
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyDeath, CacheTransform.position, Quaternion.identity);
        }

        /// <summary>
        /// 死亡动画播完后移出敌人列表（触发关卡结算）并回收
        /// </summary>
        protected override void UpdateDeath()
        {
            // Once the boss is recycled, death updates stop, so removal and recycling happen only
            // once.
            if (IsRecycle)
            {
                return;
            }
            _deathTime += Time.deltaTime;
            if (_deathTime > DeathRecycleTime)
            {
                _deathTime = 0;
                // Removal from the enemy list comes only after DeathRecycleTime (2 s) and just
                // before recycling. Normal enemies, by contrast, leave the list as soon as they
                // die.
                MonoBehaviourSingleton<EnemyManager>.Instance.RemoveEnemy(this);
                Recycle();
            }
        }

        #endregion

        #region AnimEvent

        protected override void AnimEventOnDamageFrame()
        {
            HitTargetPlayer();
        }

        #endregion

        #region Damage

        public override void TakeDamage(BaseDamage damage)
        {
            if (IgnoresDamage(damage))
            {
                return;
            }
            // Each hit gets a log keyed by the boss's id, the attacker's id and the damage index.
            DamageLog log = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(Status.GetId(), damage.MainStatus.GetId(), damage.Index);
            TakeHit(damage, log, false);
        }

        public override void TakeDamage(PlayerDamage damage)
        {
            // Both typed overloads forward to the BaseDamage handler, so all damage follows one
            // path.
            TakeDamage((BaseDamage)damage);
        }

        public override void TakeDamage(NormalDamage damage)
        {
            TakeDamage((BaseDamage)damage);
        }

        public override void TackDamageDirectly(long damage, bool isCrt = false, bool show = true)
        {
            TakeDamageDirectly(damage, isCrt, show);
        }

        protected override bool ApplyDamage(long damage)
        {
            return Status.ApplyDamage(damage);
        }

        #endregion
    }
}
