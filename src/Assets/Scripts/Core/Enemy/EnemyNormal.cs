/*
 * Drives an ordinary enemy through the base state machine. It wanders around its spawn point and
 * looks for players while idle, and also while wandering if its type is active. It then chases and
 * attacks, waiting AtkSpeed seconds between hits. Attack-end animation events start that wait, and
 * skill events reuse the normal attack handlers. On death it leaves the enemy list at once and
 * returns to the enemy pool after a delay, and hits are logged only outside normal level mode.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Enemy
{
    /// <summary>
    /// 普通怪物：巡逻、发现玩家、追击、普攻，死亡后回收到怪物池
    /// </summary>
    public class EnemyNormal : BaseEnemy
    {
        private const float DeathRecycleTime = 1.5f;

        private Vector3 _patrolPosition;
        /// <summary>
        /// Serves two purposes: it counts up as a 5 s walk timeout while moving, and counts down as
        /// the pause before the next walk while stopped.
        /// </summary>
        private float _patrolWaitTime;
        private bool _isPatrolMoving;
        private float _deathTime;

        public override void OnBorn()
        {
            base.OnBorn();
            StandBy();
        }

        public override void Recycle()
        {
            if (IsRecycle)
            {
                return;
            }
            base.Recycle();
            IsRecycle = true;
            MonoBehaviourSingleton<GamePool>.Instance.AddEnemyModel(EnemyModelId, this);
        }

        #region Target

        public virtual BasePlayer GetNearestPlayer(Vector3 pos)
        {
            // Subclasses may override how a target is chosen; by default PlayerController supplies
            // the nearest player.
            return MonoBehaviourSingleton<PlayerController>.Instance.GetNearestPlayer(pos);
        }

        protected override void SetTargetPlayer()
        {
            TargetPlayer = GetNearestPlayer(CacheTransform.position);
            if (TargetPlayer == null)
            {
                // With no player found, the enemy goes back to wandering.
                SetState(EnemyState.Patrol);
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
            if (IsBorn && Time.frameCount % 10 == 0)
            {
                // Checks on every 10th frame once born; if no player is in sight, the enemy starts
                // wandering.
                if (IsFindPlayer())
                {
                    SetTargetPlayer();
                }
                else
                {
                    SetState(EnemyState.Patrol);
                }
            }
        }

        protected override void OnPatrolState()
        {
            MoveToRandomPoint();
        }

        protected override void UpdatePatrol()
        {
            if (_isPatrolMoving)
            {
                _patrolWaitTime += Time.deltaTime;
                // A walk ends within 1 unit of the point, or after 5 s of walking, so no single
                // walk lasts longer than that.
                if (Vector3.Distance(_patrolPosition, CacheTransform.position) < 1 || _patrolWaitTime > 5)
                {
                    Movement.StopMove();
                    AnimationController.SetState(DarkAnimationState.Idle);
                    // The pause is random between PatrolWaitTime.x and .y. Example: 2 and 4 give a
                    // pause of 2 to 4 seconds.
                    _patrolWaitTime = Random.Range(Status.PatrolWaitTime.x, Status.PatrolWaitTime.y);
                    _isPatrolMoving = false;
                }
            }
            else
            {
                _patrolWaitTime -= Time.deltaTime;
                if (_patrolWaitTime < 0)
                {
                    AnimationController.SetState(DarkAnimationState.Run);
                    MoveToRandomPoint();
                }
            }

            // Only AttackType.Active enemies look for players during this state.
            if (EnemyType == AttackType.Active && Time.frameCount % 10 == 0)
            {
                SearchPlayer();
            }
        }

        private void MoveToRandomPoint()
        {
            float angle = Random.Range(0f, Mathf.PI * 2);
            // Picks a point on a circle of radius MoveRadius around the spawn point, at the
            // current height. Example: angle π/2 and radius 4 give spawn.x + 4, spawn.z + 0.
            _patrolPosition = new Vector3(Mathf.Sin(angle) * Status.MoveRadius + SpawnPoint.x, CacheTransform.position.y,
                Mathf.Cos(angle) * Status.MoveRadius + SpawnPoint.z);
            Movement.StartMove(_patrolPosition);
            _patrolWaitTime = 0;
            _isPatrolMoving = true;
        }

        protected override void OnMoveState()
        {
        }

        protected override void UpdateMove()
        {
            if (!IsTargetAlive())
            {
                // When the target is gone, the enemy looks for a new one instead of heading home.
                SearchPlayer();
                return;
            }
            ChaseTarget();
        }

        protected override void OnAttackState()
        {
            LookAtTarget();
        }

        protected override void UpdateAttack()
        {
            // The target is checked only on every 30th frame.
            if (Time.frameCount % 30 == 0 && !IsTargetAlive())
            {
                SearchPlayer();
            }
        }

        protected override void OnWaitAttackState()
        {
        }

        protected override void UpdateWaitAttack()
        {
            // Counts down every frame but turns toward the target only every 30th frame. At 0 or
            // below it attacks again or searches.
            AttackDelay -= Time.deltaTime;
            if (Time.frameCount % 30 == 0)
            {
                LookAtTarget();
            }
            if (AttackDelay > 0)
            {
                return;
            }
            AttackAgainOrSearch();
        }

        protected override void OnUseSkillState(int skillId)
        {
            Movement.StopMove();
        }

        protected override void OnDeathState()
        {
            // Resetting the timer here starts the recycle delay from the moment of death.
            _deathTime = 0;
            Status.Record();
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyDeath, CacheTransform.position, Quaternion.identity);
            // Unlike a boss, the enemy leaves the enemy list immediately.
            MonoBehaviourSingleton<EnemyManager>.Instance.RemoveEnemy(this);
        }

        protected override void UpdateDeath()
        {
            _deathTime += Time.deltaTime;
            if (_deathTime > DeathRecycleTime)
            {
                // _deathTime is not reset, so this line is reached on later frames too; the
                // IsRecycle check in Recycle makes those calls return at once.
                Recycle();
            }
        }

        #endregion

        #region AnimEvent

        protected override void AnimEventOnDamageFrame()
        {
            HitTargetPlayer();
        }

        protected override void AnimEventOnOnAttackEnd()
        {
            // AtkSpeed becomes the countdown that UpdateWaitAttack runs down before the next
            // attack.
            AttackDelay = Status.AtkSpeed;
            if (IsTargetAlive())
            {
                SetState(EnemyState.WaitAttack);
            }
            else
            {
                SearchPlayer();
            }
        }

        protected override void AnimEventOnOnSkillEnd(int skillId)
        {
            // Skill end and skill damage frames reuse the normal attack handlers, so skills deal
            // damage and set the wait just as basic attacks do.
            AnimEventOnOnAttackEnd();
        }

        protected override void AnimEventOnSkillDamageFrame(int skillId)
        {
            AnimEventOnDamageFrame();
        }

        #endregion

        #region Damage

        public override void TakeDamage(BaseDamage damage)
        {
            if (IgnoresDamage(damage))
            {
                return;
            }
            // Hits are logged in every game mode except LevelNormal, where a null log is passed to
            // TakeHit.
            bool isLog = !MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal);
            DamageLog log = isLog
                ? MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(Status.GetId(), damage.MainStatus.GetId(), damage.Index)
                : null;
            TakeHit(damage, log, true);
        }

        public override void TakeDamage(PlayerDamage damage)
        {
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
