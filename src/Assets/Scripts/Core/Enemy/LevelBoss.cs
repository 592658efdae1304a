/*
 * Regular stage boss with at most one configured skill. Init sets up the status and drop bag,
 * reads the skill's cooldown and damage rate from BossSkillConfig, and starts a coroutine that
 * counts the skill timer down every frame. When an attack or skill ends, and on every 30th frame
 * while attacking, the boss re-picks the nearest player. It then chooses skill, attack or move by
 * distance. On death it records damage, plays a particle and resets the main player's status.
 */
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Core.Enemy
{
    public class LevelBoss : BaseBoss
    {
        protected float SkillOneCd;
        protected float SkillOneTime;
        private int _bossSkillId;
        private float _hpRate;

        public void Init(CombatAttribute enemyAttribute, int level, int skillId, float lcc, float crtDamage, int enemyIndex = 0)
        {
            Status.Init(enemyIndex, enemyAttribute, level, lcc, crtDamage);
            DropBag.SetIndex(enemyIndex);
            _bossSkillId = skillId;
            // A skill id of 0 skips the lookup, so SkillOneCd and _hpRate keep the values they
            // already had.
            if (_bossSkillId != 0)
            {
                SkillOneCd = BossSkillConfig.Get(_bossSkillId).Cooldown;
                _hpRate = BossSkillConfig.Get(_bossSkillId).Damage;
            }
            // Zero makes skill one ready for the first close target.
            SkillOneTime = 0;
            StartCoroutine(RefreshSkillCd());
        }

        private void DelayAction()
        {
            // If a player is found but the controller is dead, the state is left as is; if no
            // player is found, the boss patrols.
            if (IsAlive())
            {
                if (IsFindPlayer())
                {
                    if (MonoBehaviourSingleton<PlayerController>.Instance != null && MonoBehaviourSingleton<PlayerController>.Instance.IsAlive())
                    {
                        SetTargetPlayer();
                    }
                }
                else
                {
                    SetState(EnemyState.Patrol);
                }
            }
        }

        private IEnumerator RefreshSkillCd()
        {
            // Stops once the boss dies. The timer keeps going negative while the skill waits, and
            // GetFreeSkill still reads that as ready.
            while (IsAlive())
            {
                yield return null;
                SkillOneTime -= Time.deltaTime;
            }
        }

        protected override void AnimEventOnOnAttackEnd()
        {
            AttackDelay = 1f;
            DelayAction();
        }

        protected override void UpdateAttack()
        {
            // Checks only on every 30th frame, which is twice a second at 60 frames per second.
            if (Time.frameCount % 30 == 0)
            {
                if (TargetPlayer.IsAlive() && IsClose())
                {
                    Movement.LookAtTarget(TartgetTransform.position);
                }
                else if (MonoBehaviourSingleton<PlayerController>.Instance != null && MonoBehaviourSingleton<PlayerController>.Instance.IsAlive())
                {
                    SetTargetPlayer();
                }
            }
        }

        private int GetFreeSkill()
        {
            int skillId = 0;
            // Returns 1 when the timer is at or below zero, otherwise 0 for no skill.
            if (SkillOneTime <= 0)
            {
                skillId = 1;
            }
            return skillId;
        }

        protected override void AnimEventOnOnSkillEnd(int skillId)
        {
            switch (skillId)
            {
                case 1:
                    // The timer restarts when the skill ends, so time spent in the skill animation
                    // does not count toward the cooldown.
                    SkillOneTime = SkillOneCd;
                    break;
            }
            DelayAction();
        }

        protected override void SetTargetPlayer()
        {
            TargetPlayer = MonoBehaviourSingleton<PlayerController>.Instance.GetNearestPlayer(CacheTransform.position);
            if (TargetPlayer != null)
            {
                TartgetTransform = TargetPlayer.CacheTransform;
            }
            // When close, skill one takes priority over a normal attack.
            if (IsClose())
            {
                Movement.StopMove();
                int skillId = GetFreeSkill();
                if (skillId > 0)
                {
                    SetState(EnemyState.UseSkill, skillId);
                }
                else
                {
                    SetState(EnemyState.Attack);
                }
            }
            else
            {
                SetState(EnemyState.Move, 1);
            }
        }

        protected override void AnimEventOnSkillDamageFrame(int skillId)
        {
            if (TargetPlayer)
            {
                NormalDamage damage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
                // The hit uses _hpRate from the skill config as its rate.
                damage.Reset(Status, Status.MainAttribute, Status.Level, null, 1, _hpRate);
                TargetPlayer.TakeDamage(damage);
                damage.Recycle();
            }
        }
        protected override void OnDeathState()
        {
            // Record runs first, so the damage report is filed before the death effects.
            Status.Record();
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyDeath, CacheTransform.position, Quaternion.identity, null);
            MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.MainPlayerStatus.ResetStatus();
        }
    }
}
