/*
 * World boss variant for guild dungeons. Init looks up the boss progress, builds attributes and
 * timers from the dungeon table row for the current boss, and hides the overhead bar. When an
 * attack animation ends, the boss picks a ready ability: a skill state, a lasting attack boost, or
 * a wipe that deals a huge direct hit to every opposing unit. Skill one damages all players with a
 * single shared damage object.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Enemy
{
    public class GuildBoss : WorldBoss
    {
        public override void Init(int bossServerId)
        {
            _bossProgress = ActivityBossManager.Instance.GetBossProgress(bossServerId);
            InitGuildBoss();
            Status.HideTitleBar();
        }

        private void InitGuildBoss()
        {
            // The row is chosen by the current boss's Tid. Each cooldown and its running timer
            // start at the same table value.
            GuildDungeonConfig bossTable = GuildDungeonConfig.Get((int)_bossProgress.CurrentBossData.Tid);
            CombatAttribute attribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(1, bossTable.Atk, bossTable.Def, bossTable.DexNum, bossTable.AgiNum, bossTable.CrtNum, bossTable.CrtDefNum);
            SkillOneCd = SkillOneTime = bossTable.SkillTime;
            BonusAttackCd = BonusAttackTime = bossTable.BuffTime;
            BonusAddition = bossTable.BuffPer;
            SeckillCd = SeckillTime = bossTable.RageTime;
            AttackHpRate = bossTable.AtkPer;
            SkillHpRate = bossTable.SkillPer;
            Status.Init(bossTable.Id, attribute, bossTable.BossLevel, bossTable.Lcc, bossTable.CrtDmg);

            StartCoroutine(RefreshSkillCd());
        }

        public override void OnBorn()
        {
            base.OnBorn();
            // Overrides the table value so that skill one's timer is 3 once the boss is born.
            SkillOneTime = 3;
        }

        protected override void AnimEventOnOnAttackEnd()
        {
            AttackDelay = 1;
            // A dead target sends the boss back to patrol; a null target falls through to the
            // skill check.
            if (TargetPlayer != null && TargetPlayer.IsAlive() == false)
            {
                SetState(EnemyState.Patrol);
            }
            else
            {
                int skillId = GetFreeSkill();
                if (skillId > 0)
                {
                    switch (skillId)
                    {
                        case 1:
                            SetState(EnemyState.UseSkill, skillId);
                            break;
                        case 2:
                            BonusAttackTime = BonusAttackCd;
                            // Multiplies the current attack, so repeated boosts compound: Atk 100
                            // with BonusAddition 1.5 becomes 150, then 225. A result below 1 is
                            // replaced with int.MaxValue.
                            int atk = (int)((int)Status.MainAttribute.Atk * (float)BonusAddition);
                            if (atk < 1)
                            {
                                atk = int.MaxValue;
                            }
                            Status.MainAttribute.Atk = atk;
                            break;
                        case 3:
                            MonoBehaviourSingleton<GameManager>.Instance.ShackCamera();
                            // GetAllEnemies for the Evils camp returns the units opposing this
                            // boss; each takes the fixed huge hit, and then the wipe timer
                            // restarts.
                            List<IDamageable> players = MonoBehaviourSingleton<LevelManager>.Instance.GetAllEnemies(FightingCamp.Evils);
                            for (int i = 0; i < players.Count; i++)
                            {
                                players[i].TackDamageDirectly(99999999999, true, true);
                            }
                            SeckillTime = SeckillCd;
                            SetState(EnemyState.Idle);
                            break;
                    }
                }
            }
        }

        protected override void OnSkillOne()
        {
            // Does nothing before the boss has finished being born.
            if (!IsBorn)
            {
                return;
            }
            List<IDamageable> players = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
            // One pooled damage object is shared by every player hit and is recycled after the
            // loop.
            BaseDamage damage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
            damage.Reset(Status, Status.MainAttribute, Status.Level, null, 1, (float)SkillHpRate, 0, false, 0);
            for (int i = 0; i < players.Count; i++)
            {
                players[i].TakeDamage(damage);
            }
            damage.Recycle();
        }
    }
}
