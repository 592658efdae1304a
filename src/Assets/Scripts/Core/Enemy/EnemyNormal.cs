using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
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
        private float _patrolWaitTime;
        private bool _isPatrolMoving;
        private float _deathTime;

        public override void OnBorn()
        {
            base.OnBorn();
            IsRecycle = false;
            AttackDelay = 0;
            SetState(EnemyState.Idle);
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
            return MonoBehaviourSingleton<PlayerController>.Instance.GetNearestPlayer(pos);
        }

        protected virtual void SearchPlayer()
        {
            if (IsFindPlayer())
            {
                SetTargetPlayer();
            }
        }

        protected virtual void SetTargetPlayer()
        {
            TargetPlayer = GetNearestPlayer(CacheTransform.position);
            if (TargetPlayer == null)
            {
                SetState(EnemyState.Patrol);
                return;
            }
            TartgetTransform = TargetPlayer.CacheTransform;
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

        private bool IsTargetAlive()
        {
            return TargetPlayer != null && TargetPlayer.IsAlive();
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
                if (Vector3.Distance(_patrolPosition, CacheTransform.position) < 1 || _patrolWaitTime > 5)
                {
                    Movement.StopMove();
                    AnimationController.SetState(DarkAnimationState.Idle);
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

            if (EnemyType == AttackType.Active && Time.frameCount % 10 == 0)
            {
                SearchPlayer();
            }
        }

        private void MoveToRandomPoint()
        {
            float angle = Random.Range(0f, Mathf.PI * 2);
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
                SearchPlayer();
                return;
            }
            if (IsClose())
            {
                Movement.StopMove();
                SetState(EnemyState.Attack);
            }
            else if (Time.frameCount % 30 == 0)
            {
                Movement.StartMove(TartgetTransform.position);
            }
        }

        protected override void OnAttackState()
        {
            if (TartgetTransform != null)
            {
                Movement.LookAtTarget(TartgetTransform.position);
            }
        }

        protected override void UpdateAttack()
        {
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
            AttackDelay -= Time.deltaTime;
            if (TartgetTransform != null && Time.frameCount % 30 == 0)
            {
                Movement.LookAtTarget(TartgetTransform.position);
            }
            if (AttackDelay > 0)
            {
                return;
            }
            if (IsTargetAlive() && IsClose())
            {
                SetState(EnemyState.Attack);
            }
            else
            {
                SearchPlayer();
            }
        }

        protected override void OnUseSkillState(int skillId)
        {
            Movement.StopMove();
        }

        protected override void OnDeathState()
        {
            _deathTime = 0;
            Status.Record();
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyDeath, CacheTransform.position, Quaternion.identity);
            MonoBehaviourSingleton<EnemyManager>.Instance.RemoveEnemy(this);
        }

        protected override void UpdateDeath()
        {
            _deathTime += Time.deltaTime;
            if (_deathTime > DeathRecycleTime)
            {
                Recycle();
            }
        }

        #endregion

        #region AnimEvent

        protected override void AnimEventOnDamageFrame()
        {
            if (!IsTargetAlive())
            {
                return;
            }
            NormalDamage damage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
            damage.Reset(Status, Status.MainAttribute, Status.Level, null, 1);
            TargetPlayer.TakeDamage(damage);
            damage.Recycle();
        }

        protected override void AnimEventOnOnAttackEnd()
        {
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
            if (!IsAlive() || Status.IsInvicible || damage.MainStatus.FightCamp == FightingCamp.Evils)
            {
                return;
            }
            bool isLog = !MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal);
            DamageLog log = isLog
                ? MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(Status.GetId(), damage.MainStatus.GetId(), damage.Index)
                : null;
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
                else if (damage.DizzyTime > 0)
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

        protected override bool ApplyDamage(long damage)
        {
            return Status.ApplyDamage(damage);
        }

        /// <summary>
        /// 计算玩家对怪物的伤害并扣血，返回是否死亡
        /// </summary>
        protected bool ApplyDamage(BaseDamage damage, DamageLog log)
        {
            BaseStatus attacker = damage.MainStatus;
            PlayerDamage playerDamage = damage as PlayerDamage;
            int atk = playerDamage != null ? playerDamage.GetAttack() : (int)damage.ComAtt.Atk;
            if (log != null) log.SetAttak(atk);

            //攻防
            Vector2 rivalRate = CombatSetting.GetPvEDamageRate();
            long totalDamage = (long)Mathf.Clamp(atk - (int)Status.MainAttribute.Def, atk * rivalRate.x, atk * rivalRate.y);
            //随机波动
            totalDamage = (long)(totalDamage * Random.Range(CombatSetting.MinDamageRate, CombatSetting.MaxDamageRate));
            if (log != null) log.SetBaseDamage(totalDamage);
            //技能倍率
            totalDamage = (long)(totalDamage * damage.DamageRate);
            if (log != null) log.SetSkillRate(damage.DamageRate);
            //buff伤害提升
            float extraRate;
            if (attacker.DamageBonus > 0)
            {
                extraRate = attacker.DamageBonus + 1;
                totalDamage = (long)(totalDamage * extraRate);
                if (log != null) log.SetBuffAdd(extraRate);
            }
            //等级差
            NormalDamage normalDamage = damage as NormalDamage;
            if (normalDamage != null)
            {
                totalDamage = (long)((Mathf.Clamp((normalDamage.LevelGap - Status.Level) * CombatSetting.LevelBonus,
                    CombatSetting.MinLevelBonus, CombatSetting.MaxLevelBonus) + 1) * totalDamage);
            }
            //攻击者伤害加深
            extraRate = attacker.DamageAddition;
            if (extraRate > 1)
            {
                totalDamage = (long)(totalDamage * extraRate);
                if (log != null) log.SetAggAdd(extraRate);
            }
            //自身减伤(或易伤)
            extraRate = Status.DamageReduction;
            if (extraRate != 1)
            {
                totalDamage = (long)(totalDamage * extraRate);
                if (log != null) log.SetAggRed(extraRate);
            }
            if (totalDamage <= 0)
            {
                totalDamage = 1;
            }
            if (log != null) log.SetCorrectDamage(totalDamage);
            //按最大血量附加
            if (damage.HpRate > 0)
            {
                totalDamage += (long)(damage.HpRate * (long)Status.MainAttribute.MaxHp / 100);
                if (log != null) log.SetHpRate(damage.HpRate);
            }
            //暴击
            bool isCrt = Status.IsCrt(attacker.Crt);
            if (log != null) log.SetCrt(isCrt);
            if (isCrt)
            {
                totalDamage = (long)(totalDamage * (attacker.GetCriticalDamage() + 1));
            }
            ShowDamage(totalDamage.ToString(), isCrt, damage.SkillName);
            //吸血
            if (damage.IsLeech)
            {
                long leechHp = (long)(totalDamage * damage.LeechRate);
                attacker.LeechHp(leechHp);
                if (log != null) log.SetLeechHp(leechHp);
            }
            if (log != null) log.SetLastDamage(totalDamage);
            return ApplyDamage(totalDamage);
        }

        #endregion

        #region Show

        private Vector3 GetTextPos()
        {
            return CacheTransform.position + Status.DemageTextOffset;
        }

        protected void ShowDamage(string damage, bool isCrt, string skillName)
        {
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
