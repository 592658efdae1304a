/*
 * Base behavior for an activity boss whose stats come from a per-boss config table and whose
 * received damage is added to a shared BossProgress record. Init fetches the progress by server
 * id, fills the skill timers and combat stats from the infinite-HP or limited-HP config, and
 * starts a coroutine that counts the three timers down each frame. Animation events then drive the
 * loop: each attack end picks the most urgent expired timer as the next skill, the skill damage
 * frame applies its effect, and the skill end resets that timer.
 */
using System;
using System.Collections;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp.Boss;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Player;

namespace Assets.Scripts.Core.Enemy
{
    public abstract class WorldBoss : BaseBoss
    {
        /// <summary>
        /// Each skill has a full cooldown (the Cd field) and a countdown (the Time field) that
        /// RefreshSkillCd lowers every frame; a countdown below zero marks that skill as ready.
        /// </summary>
        protected ObscuredFloat SkillOneCd;
        protected ObscuredFloat SkillOneTime;
        protected ObscuredFloat BonusAttackCd;
        protected ObscuredFloat BonusAttackTime;
        protected ObscuredFloat BonusAddition;
        protected ObscuredFloat SeckillCd;
        protected ObscuredFloat SeckillTime;
        /// <summary>
        /// Rate passed to every normal-attack damage object built in AnimEventOnDamageFrame.
        /// </summary>
        protected ObscuredFloat AttackHpRate;
        protected ObscuredFloat SkillHpRate;
        /// <summary>
        /// Progress of the boss being fought; hits this boss takes are added to it through
        /// ApplyDamage.
        /// </summary>
        protected BossProgress _bossProgress;

        /// <summary>
        /// _bossProgress must be set before InitWorldBoss runs, because that method reads its
        /// CurrentBossData.
        /// </summary>
        public virtual void Init(int bossServerId)
        {
            _bossProgress =
                MonoBehaviourSingleton<ActivityBossManager>.Instance.GetBossProgress(bossServerId);
            InitWorldBoss();
            Status.HideTitleBar();
        }

        private void InitWorldBoss()
        {
            // HpType picks the config table; both branches load the same fields and start each
            // countdown at its full cooldown, so no skill is ready at spawn. For any other HpType
            // nothing is loaded, but the countdown coroutine still starts.
            switch (_bossProgress.CurrentBossData.HpType)
            {
                case BossHPType.Infinity:
                    var infiniteConfig = BossInfiniteConfig.Get((int)_bossProgress.CurrentBossData.Tid);
                    SkillOneCd = SkillOneTime = (float)infiniteConfig.SkillTime;
                    BonusAttackCd = BonusAttackTime = (float)infiniteConfig.BuffTime;
                    BonusAddition = (ObscuredFloat)infiniteConfig.BuffPer;
                    SeckillCd = SeckillTime = (float)infiniteConfig.RageTime;
                    AttackHpRate = (ObscuredFloat)infiniteConfig.AtkPer;
                    SkillHpRate = (ObscuredFloat)infiniteConfig.SkillPer;
                    var combatAttributeInfinite = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(1, infiniteConfig.Atk,
                        infiniteConfig.Def, infiniteConfig.DexNum, infiniteConfig.AgiNum, infiniteConfig.CrtNum, infiniteConfig.CrtDefNum);
                    Status.Init(infiniteConfig.Id, combatAttributeInfinite, infiniteConfig.BossLevel, infiniteConfig.Lcc,
                        infiniteConfig.CrtDmg);
                    break;
                case BossHPType.Limited:
                    var growthConfig = BossGrowthConfig.Get((int)_bossProgress.CurrentBossData.Tid);
                    SkillOneCd = SkillOneTime = (float)growthConfig.SkillTime;
                    BonusAttackCd = BonusAttackTime = (float)growthConfig.BuffTime;
                    BonusAddition = (ObscuredFloat)growthConfig.BuffPer;
                    SeckillCd = SeckillTime = (float)growthConfig.RageTime;
                    AttackHpRate = (ObscuredFloat)growthConfig.AtkPer;
                    SkillHpRate = (ObscuredFloat)growthConfig.SkillPer;
                    var combatAttributeLimit = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(1, growthConfig.Atk,
                        growthConfig.Def, growthConfig.DexNum, growthConfig.AgiNum, growthConfig.CrtNum, growthConfig.CrtDefNum);
                    Status.Init(growthConfig.Id, combatAttributeLimit, growthConfig.BossLevel, growthConfig.Lcc,
                        growthConfig.CrtDmg);
                    break;
            }

            StartCoroutine(RefreshSkillCd());
        }

        /// <summary>
        /// Waits one frame, then subtracts that frame's delta from all three countdowns, and stops
        /// once the boss is dead. Countdowns keep dropping below zero until a skill end resets
        /// them, so a ready skill stays ready.
        /// </summary>
        protected IEnumerator RefreshSkillCd()
        {
            while (IsAlive())
            {
                yield return null;
                SkillOneTime -= Time.deltaTime;
                BonusAttackTime -= Time.deltaTime;
                SeckillTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Returns the ready skill with the highest priority, 3 before 2 before 1, and 0 when none
        /// is ready. Example: SeckillTime 4, BonusAttackTime -0.2 and SkillOneTime -3 give 2.
        /// </summary>
        protected int GetFreeSkill()
        {
            int skill = 0;
            if (SeckillTime < 0)
            {
                // 杀人技能
                skill = 3;
            }
            else if (BonusAttackTime < 0)
            {
                // 加攻技能
                skill = 2;
            }
            else if (SkillOneTime < 0)
            {
                skill = 1;
            }
            return skill;
        }

        protected override void AnimEventOnDamageFrame()
        {
            if (TargetPlayer)
            {
                // A pooled damage object is borrowed, filled with the boss's stats and
                // AttackHpRate, applied to the target, and returned to the pool right after the
                // hit.
                var normalDamage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
                normalDamage.Reset(Status, Status.MainAttribute, Status.Level, null, 1f, AttackHpRate, 0f, false, 0);
                TargetPlayer.TakeDamage(normalDamage);
                normalDamage.Recycle();
            }
        }

        protected override void AnimEventOnOnAttackEnd()
        {
            // A dead target sends the boss back to patrol; otherwise any ready skill is used
            // before the next attack.
            AttackDelay = 1f;
            if (TargetPlayer != null && !TargetPlayer.IsAlive())
                SetState(EnemyState.Patrol);
            else
            {
                var skillId = GetFreeSkill();
                if (skillId > 0)
                    SetState(EnemyState.UseSkill, skillId);
            }
        }

        protected override void AnimEventOnOnSkillEnd(int skillId)
        {
            switch (skillId)
            {
                case 1:
                    // The countdown is reset here at skill end, not at skill start, so it stays
                    // negative while the skill animation plays.
                    SkillOneTime = SkillOneCd;
                    break;
                case 2:
                    BonusAttackTime = BonusAttackCd;
                    MonoBehaviourSingleton<GameManager>.Instance.ShackCamera();
                    break;
                // Skill 3 ends the fight loop: the boss goes idle and disables this component, and
                // the return skips the player search below.
                case 3:
                    SeckillTime = SeckillCd;
                    SetState(EnemyState.Idle);
                    enabled = false;
                    return;
            }
            if (MonoBehaviourSingleton<PlayerController>.Instance.IsAlive())
                SearchPlayer();
            else
                SetState(EnemyState.Patrol);
        }

        protected override void AnimEventOnSkillDamageFrame(int skillId)
        {
            switch (skillId)
            {
                case 1:
                    OnSkillOne();
                    break;
                case 2:
                    // Attack is multiplied in place, so repeated buffs stack: Atk 100 with
                    // BonusAddition 1.5 becomes 150, then 225 on the next use. A product below 1
                    // sets attack to int.MaxValue instead.
                    int atkAddition = (int)(Status.MainAttribute.Atk * BonusAddition);
                    if (atkAddition < 1)
                        atkAddition = int.MaxValue;
                    Status.MainAttribute.Atk = (ObscuredInt)atkAddition;
                    break;
                case 3:
                    MonoBehaviourSingleton<GameManager>.Instance.ShackCamera();
                    // Deals a fixed large amount of damage directly to every unit in the Evils
                    // camp.
                    var enemies =
                        MonoBehaviourSingleton<LevelManager>.Instance.GetAllEnemies(FightingCamp.Evils);
                    for (int i = 0; i < enemies.Count; i++)
                        enemies[i].TackDamageDirectly(99999999999, false, true);
                    break;
            }
        }

        protected abstract void OnSkillOne();

        /// <summary>
        /// Empty override, so world bosses are never moved by knockback.
        /// </summary>
        public override void KnockBack(Vector3 pos)
        {
        }

        public override void TakeDamage(BaseDamage damage)
        {
            // Only damage from the Justice camp counts, and a dead boss ignores all hits; whether
            // the hit lands or misses, a log entry is added for this boss.
            if (!IsAlive() || damage.MainStatus.FightCamp != FightingCamp.Justice) return;
            var damageLog = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(Status.GetId(),
                 damage.MainStatus.GetId(), damage.Index);
            // Hit chance is checked against the attacker's Dex; a miss shows the miss effect and
            // applies no damage.
            if (Status.IsHit(damage.MainStatus.Dex))
            {
                damageLog.SetHit(true);
                var isDead = ApplyDamage(damage, damageLog);
                if (isDead)
                    SetState(EnemyState.Death);
            }
            else
            {
                damageLog.SetHit(false);
                ShowMiss();
            }
            MonoBehaviourSingleton<DamageManager>.Instance.AddLog(Status.GetId(), damageLog);
        }

        /// <summary>
        /// This overload adds the amount to the shared boss progress and always reports the boss as
        /// not dead.
        /// </summary>
        protected override bool ApplyDamage(long damage)
        {
            _bossProgress.AddDamage(damage);
            return false;
        }

        public override void Recycle()
        {
            base.Recycle();
            // A preview animation controller may be attached to the pooled object; it is destroyed
            // so a reused boss does not carry it.
            var preview = GetComponent<BossPreviewAnimController>();
            if (preview != null)
                Destroy(preview);
        }
    }
}
