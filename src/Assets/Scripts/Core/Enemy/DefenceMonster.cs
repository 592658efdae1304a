/*
 * A defend-home monster tied to one owning player: it targets only that owner's character and
 * patrols around its spawn point between random waits. On death it reports a victory when the
 * owner is the local main player, or otherwise has a new monster spawned for that other owner.
 * Init wires animation events, sets up Status and calls OnBorn, which defers the first decision to
 * DelayAction; that chooses chasing through SetTargetPlayer or Patrol. Recycle returns the monster
 * to GamePool once by model id, and IsDeath reports that pooled flag.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Enemy
{
    public class DefenceMonster : EnemyNormal
    {
        private CombatAttribute _combatAttribute;
        private BossInfiniteConfig _infiniteConfig;
        public BasePlayerData OwnerPlayer;

        private Vector3 _destinationPosition;
        private float _destinationDistance;
        private float _waitTime;
        private bool _isMoving;
        /// <summary>
        /// Subscribes the handlers here rather than through SetUp, so Recycle's ClearAnimEvent has
        /// to run before Init is called again. The owner's UserId becomes the status index, and
        /// critical damage is fixed at 1.
        /// </summary>
        public void Init(CombatAttribute enemyAttribute, BasePlayerData owner, int level, int skillId, float lcc)
        {
            var evt = GetComponentInChildren<PlayerAnimEvent>();
            evt.OnSkillEnd += AnimEventOnOnSkillEnd;
            evt.OnSkillDamageFrame += AnimEventOnSkillDamageFrame;
            evt.OnAttackEnd += AnimEventOnOnAttackEnd;
            evt.OnDamageFrame += AnimEventOnDamageFrame;

            Status.Init(owner.UserId, enemyAttribute, level, lcc, 1);
            OwnerPlayer = owner;
            OnBorn();
        }

        public override void OnBorn()
        {
            base.OnBorn();
            // Invoke with a delay of 0 still defers DelayAction to a later frame instead of
            // running it before OnBorn returns.
            Invoke("DelayAction", 0);

            BasePlayer player = GetNearestPlayer(CacheTransform.position);
            if (player == null)
            {
                return;
            }
            CacheTransform.LookAt(player.transform);
        }

        /// <summary>
        /// When the local main player is the owner and alive, the PlayerController search is used.
        /// Otherwise only live DefendHomeManager players whose data equals the owner are compared,
        /// and null is returned when none match.
        /// </summary>
        public override BasePlayer GetNearestPlayer(Vector3 pos)
        {
            BasePlayer nearestPlayer = null;
            float nearestDis = float.PositiveInfinity;

            if (MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData.Equals(OwnerPlayer) 
                && MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.IsAlive())
            {
                return MonoBehaviourSingleton<PlayerController>.Instance.GetNearestPlayer(pos);
            }

            for (int i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
            {
                if (MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].PlayerData.Equals(OwnerPlayer) && 
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive())
                {
                    float distance = Vector3.Distance(pos, MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].CacheTransform.position);
                    if (distance < nearestDis)
                    {
                        nearestPlayer = MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i];
                        nearestDis = distance;
                    }
                }
            }
            return nearestPlayer;
        }

        void DelayAction()
        {
            if (!IsAlive())
            {
                return;
            }
            if (IsFindPlayer())
            {
                SearchPlayer();
            }
            else
            {
                SetState(EnemyState.Patrol);
            }
        }

        /// <summary>
        /// A live main player who is the owner counts as found at any distance. Otherwise the first
        /// DefendHomeManager player matching the owner decides, by being within ViewRange; later
        /// entries are not checked.
        /// </summary>
        protected override bool IsFindPlayer()
        {
            if (MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData.Equals(OwnerPlayer) && MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.IsAlive())
            {
                return true;
            }

            for (int i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
            {
                if (MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].PlayerData.Equals(OwnerPlayer))
                {
                    return
                        (Vector3.Distance(MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].transform.position,
                            CacheTransform.position) < Status.ViewRange);
                }
            }
            return false;
        }

        protected override void SearchPlayer()
        {
            if (IsFindPlayer())
            {
                SetTargetPlayer();
            }
        }

        /// <summary>
        /// With no target it falls back to Patrol; the public Target field mirrors
        /// TartgetTransform.
        /// </summary>
        protected override void SetTargetPlayer()
        {
            if (CacheTransform == null)
                return;

            TargetPlayer = GetNearestPlayer(CacheTransform.position);
            if (TargetPlayer != null)
            {
                TartgetTransform = TargetPlayer.CacheTransform;
            }
            else
            {
                SetState(EnemyState.Patrol);
                return;
            }

            Target = TartgetTransform;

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

        public Transform Target;


        void OnDeath()
        {
        }

        /// <summary>
        /// Runs inside SetState(Death) after Status.Recycle. Unregistering and recycling happen
        /// here, before the base Death case drops items and plays the death animation.
        /// </summary>
        protected override void OnDeathState()
        {
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyDeath, CacheTransform.position, Quaternion.identity);
            if (OwnerPlayer.Equals(MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData))
            {
                MonoBehaviourSingleton<DefendHomeManager>.Instance.DefendFight(DefenceResult.Victory);
            }
            else
            {
                MonoBehaviourSingleton<DefendHomeManager>.Instance.OtherPlayerMonsters.Remove(this);
                MonoBehaviourSingleton<DefendHomeManager>.Instance.SpawnOtherMonster(OwnerPlayer);
            }
            MonoBehaviourSingleton<EnemyManager>.Instance.RemoveEnemy(this);
            Recycle();
        }

        protected override void OnPatrolState()
        {
            _isMoving = true;
            RandomPostion();
        }

        /// <summary>
        /// Alternates between walking to a patrol point and waiting there; an Active monster also
        /// looks for its owner every frame.
        /// </summary>
        protected override void UpdatePatrol()
        {
            if (_isMoving)
            {
                UpdateMovingToNextPatrolPoint();
            }
            else
            {
                UpdateWaitingForNextMove();
            }

            // Search Player
            if (EnemyType == AttackType.Active)
            {
                SearchPlayer();
            }
        }

        /// <summary>
        /// Sin and Cos read the value as radians, placing the point on the circle of radius
        /// MoveRadius around SpawnPoint; the height stays at the current y.
        /// </summary>
        void RandomPostion()
        {
            float angle = Random.Range(0f, 91f);
            var newPos = new Vector3
            {
                x = Mathf.Sin(angle)*Status.MoveRadius + SpawnPoint.x,
                z = Mathf.Cos(angle)*Status.MoveRadius + SpawnPoint.z,
                y = transform.position.y
            };
            _destinationPosition = newPos;
            Movement.StartMove(newPos);
            _isMoving = true;
        }

        /// <summary>
        /// _waitTime counts up while walking. Arriving within 1 unit, or walking for more than 5 s,
        /// ends the leg, and the same field is reloaded with a random wait between PatrolWaitTime.x
        /// and .y for UpdateWaitingForNextMove to count down. Facing is refreshed every 30th frame.
        /// </summary>
        void UpdateMovingToNextPatrolPoint()
        {
            _destinationDistance = Vector3.Distance(_destinationPosition, CacheTransform.position);
            _waitTime += Time.deltaTime;

            if (_destinationDistance < 1 || _waitTime > 5)
            {
                _waitTime = Random.Range(Status.PatrolWaitTime.x, Status.PatrolWaitTime.y);
                Movement.StopMove();

                AnimationController.SetState(DarkAnimationState.Idle);
                _isMoving = false;
            }
            else
            {
                if (Time.frameCount % 30 == 0)
                {
                    Movement.LookAtTarget(_destinationPosition);
                }
            }
        }

        /// <summary>
        /// Once the wait drops below 0 a new leg starts, so the next walk's timer begins slightly
        /// below 0.
        /// </summary>
        void UpdateWaitingForNextMove()
        {
            _waitTime -= Time.deltaTime;
            if (_waitTime < 0)
            {
                AnimationController.SetState(DarkAnimationState.Run);
                RandomPostion();
            }
        }

        /// <summary>
        /// Multiplies by 1.2 (100 becomes 120, truncated) when the owner is the local main player
        /// and the defence progress reports IsAddition.
        /// </summary>
        protected override bool ApplyDamage(long damage)
        {
            if (OwnerPlayer.Equals(MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData) && MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsAddition())
            {
                damage = (long)(damage * 1.2);
            }
            return base.ApplyDamage(damage);
        }

        /// <summary>
        /// The IsRecycle guard makes repeated calls pool the monster only once; it also removes the
        /// animation-event subscriptions added by Init.
        /// </summary>
        public override void Recycle()
        {
            if (!IsRecycle)
            {
                IsRecycle = true; 
                IsBorn = false;
                SetState(EnemyState.Idle);
                Movement.StopMove();
                Status.Recycle();
                ClearAnimEvent();
                IsRecycle = true;
                MonoBehaviourSingleton<GamePool>.Instance.AddDefenceMonsterModel(EnemyModelId, this);
            }
        }

        /// <summary>
        /// True once the monster is recycled into the pool, so it doubles as the death flag.
        /// </summary>
        public bool IsDeath()
        {
            return IsRecycle;
        }

        /// <summary>
        /// Empty override, so this monster is not knocked back.
        /// </summary>
        public override void KnockBack(Vector3 pos)
        {
        }
    }
}
