/*
 * Implements five skills for one player class: it reads each skill's parameters from SkillConfig,
 * turns them into fractions, ranges and durations, and applies damage, buffs and particles when
 * the skill is cast. InitSkill fills DeputyPersent, DurationTime and AttackRange from ParaB, ParaC
 * and ParaD. UpdateSkillLevel fills MainPersent from the player's level in the skill. CastSkill
 * only reads these fields, so both setup methods need to have run first. Particles shown on cast
 * are recycled when the matching buff ends, except for the storm particle, whose own component
 * runs the effect.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Skill.Crusader;
using Assets.Scripts.General;
using UnityEngine;
namespace Assets.Scripts.Core.Skill
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;

    /// <summary>
    /// 审判者技能.
    /// </summary>
    public class CrusaderSkillData : BaseSkillData
    {
        public CrusaderSkillData(BasePlayer player, int skillId)
            : base(player, skillId)
        {
        }

        /// <summary>
        /// Handles no evolution type: every call only logs adapt as an error, and param and sc are
        /// not read.
        /// </summary>
        protected override void EvolutionSkill(int adapt, float param, SkillConfig sc)
        {
            Debug.LogError("New Evolution Type" + adapt);
        }

        protected override void InitSkill()
        {
            // Looks up the config row by SkillId. Each case below reads only the Para fields that
            // its skill uses.
            SkillConfig skillConfig = SkillConfig.Get(SkillId);
            switch (SkillType)
            {
                case PlayerSkillType.CrusaderSheildBash:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.CrusaderSheildBashEvo : ParticleType.CrusaderSheildBash, PlayerSkillType.CrusaderSheildBash);
                    // Config percentages are stored as fractions here, so a ParaB of 30 becomes
                    // 0.3.
                    DeputyPersent = skillConfig.ParaB * 0.01f;
                    DurationTime = skillConfig.ParaC;
                    break;
                case PlayerSkillType.CrusaderThunderClap:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.CrusaderThunderClapEvo : ParticleType.CrusaderThunderClap, PlayerSkillType.CrusaderThunderClap);
                    // Converts the configured range to world units, so a ParaB of 5 with a
                    // YardScale of 2 gives an AttackRange of 10.
                    AttackRange = skillConfig.ParaB * SettingManager.Instance.YardScale;
                    DurationTime = skillConfig.ParaC;
                    DeputyPersent = skillConfig.ParaD * 0.01f;
                    break;
                case PlayerSkillType.CrusaderSheildWall:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.CrusaderSheildWallEvo : ParticleType.CrusaderSheildWall, PlayerSkillType.CrusaderSheildWall);
                    DeputyPersent = skillConfig.ParaB * 0.01f;
                    DurationTime = skillConfig.ParaC;
                    break;
                case PlayerSkillType.CrusaderDivineBlessing:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.CrusaderDivineBlessingEvo : ParticleType.CrusaderDivineBlessing, PlayerSkillType.CrusaderDivineBlessing);
                    DeputyPersent = skillConfig.ParaB * 0.01f;
                    DurationTime = skillConfig.ParaC;
                    break;
                // No skill particle is bound for this skill. Its particle is spawned in CastSkill
                // instead.
                case PlayerSkillType.CrusaderDivineStorm:
                    AttackRange = skillConfig.ParaB * SettingManager.Instance.YardScale;
                    DurationTime = skillConfig.ParaC;
                    DeputyPersent = skillConfig.ParaD * 0.01f;
                    break;
            }
        }

        public override void UpdateSkillLevel()
        {
            SkillConfig skillConfig = SkillConfig.Get(SkillId);
            // Takes the last two digits of SkillId as a 1-based slot in SkillsLevel, so SkillId
            // 1203 reads SkillsLevel[2]. SkillId % 100 must be at least 1 and no greater than the
            // length of SkillsLevel.
            int idx = SkillId % 100;
            switch (SkillType)
            {
                case PlayerSkillType.CrusaderSheildBash:
                case PlayerSkillType.CrusaderThunderClap:
                case PlayerSkillType.CrusaderSheildWall:
                case PlayerSkillType.CrusaderDivineStorm:
                    // MainPersent = (ParaA + ParaM × level + EvolutionRate) / 100. For example,
                    // ParaA 100, ParaM 5, level 4 and EvolutionRate 10 give 130, so MainPersent is
                    // 1.3.
                    MainPersent = (skillConfig.ParaA + skillConfig.ParaM * _player.RoleData.SkillsLevel[idx - 1] + EvolutionRate) * 0.01f;
                    break;
                case PlayerSkillType.CrusaderDivineBlessing:
                    // Uses the same formula as the other four skills.
                    MainPersent = (skillConfig.ParaA + skillConfig.ParaM * _player.RoleData.SkillsLevel[idx - 1] + EvolutionRate) * 0.01f;
                    break;
            }
            
        }



        /// <summary>
        /// The skill is ready as soon as its cooldown finishes. No target or other condition is
        /// checked.
        /// </summary>
        public override bool IsActive()
        {
            return IsCooledDown;
        }

        public override void CastSkill(IDamageable enemy)
        {
            // IsCasted is set before the switch, so it becomes true even when a bash has no enemy
            // and does nothing.
            IsCasted = true;
            switch (SkillType)
            {
                case PlayerSkillType.CrusaderSheildBash:
                    if (enemy != null)
                    {
                        // Damage is scaled by MainPersent. The leech rate is passed only when
                        // EnableLeech is on; otherwise it is zero.
                        _player.SkillAttackEnemy(enemy, SkillName, MainPersent, 0F, false,
                            EnableLeech ? LeechRate : (ObscuredFloat)0);
                        // Applies an attack debuff equal to DeputyPersent of the target's Atk at
                        // cast time, truncated toward zero. An Atk of 200 with DeputyPersent 0.3
                        // gives -60 for DurationTime.
                        enemy.AddBuff((BaseBuff)
                            BuffPool.Instance.GetAttributeBuff(DurationTime,
                                CombatAttributePool.Instance.GetCombatAttribute(0L,
                                    (int) (enemy.GetCombateAttribute().Atk*-DeputyPersent), (int) 0, (int) 0,
                                    (int) 0, (int) 0, (int) 0)));
                    }

                    break;
                case PlayerSkillType.CrusaderThunderClap:
                    // Deals area damage centred on the player, using the same radius as the debuff
                    // query below.
                    _player.SkillAttackEnemy(_player.CacheTransform.position, AttackRange, SkillName, MainPersent, 0F,
                        false, EnableLeech ? LeechRate : (ObscuredFloat)0);
                    // Gets the enemies in the same circle a second time, after the damage, to
                    // apply the crit debuff.
                    var enemies = MonoBehaviourSingleton<LevelManager>.Instance.GetEnemiesInDis(
                        _player.CacheTransform.position,
                        AttackRange,
                        _player.FightingCamp);
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        // Targets that IsAlive reports as dead, including any killed by the hit
                        // above, get no debuff.
                        if (!enemies[i].IsAlive()) continue;
                        enemies[i].AddBuff(BuffPool.Instance.GetCrtBaseAdditionBuff(DurationTime, -DeputyPersent));
                    }

                    break;
                case PlayerSkillType.CrusaderSheildWall:
                    // The shield particle is parented to the player and kept until the defence
                    // buff ends.
                    var particleTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive?ParticleType.CrusaderSheildEvo:ParticleType.CrusaderSheild, _player.CacheTransform.position, _player.CacheTransform);
                    
                    // Def is cast to int before scaling, then floored with MainValue added. Def
                    // 150, MainPersent 0.4 and MainValue 20 give a bonus of 80.
                    var attribute = CombatAttributePool.Instance.GetCombatAttribute(0L, 0,
                        Mathf.FloorToInt((int) _player.GetCombateAttribute().Def*MainPersent + MainValue),
                        0, 0,
                        0,
                        0);
                    var defBuff = BuffPool.Instance.GetAttributeBuff(DurationTime, attribute);
                    // The callback captures this cast's particleTransform, so when the buff ends
                    // that same particle is returned to the ParticleManager.
                    defBuff.OnBuffEnd += () =>
                    {
                        MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(particleTransform);
                        
                    };
                    _player.AddBuff(defBuff);
                    break;
                case PlayerSkillType.CrusaderDivineBlessing:
                    var ems = MonoBehaviourSingleton<LevelManager>.Instance.GetAllMate(_player.FightingCamp);
                    for (int i = 0; i < ems.Count; i++)
                    {
                        if (!ems[i].IsAlive()) continue;
                        // Each mate gets its own particle. Because buffTransform is declared
                        // inside the loop, each callback below recycles only its own mate's
                        // particle.
                        var buffTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.CrusaderBlessingEvo : ParticleType.CrusaderBlessing, ems[i].GeTransform().position, ems[i].GeTransform());
                        // Builds a pooled attribute from the mate's current combat attribute and
                        // scales it by MainPersent. The buff therefore adds MainPersent of each
                        // stat.
                        var attributeDiv = CombatAttributePool.Instance.GetCombatAttribute(ems[i].GetCombateAttribute());                        
                        attributeDiv *= MainPersent;
                        var defBuff1 = BuffPool.Instance.GetAttributeBuff(DurationTime, attributeDiv);
                        defBuff1.OnBuffEnd += () =>
                        {
                            MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(buffTransform);
                        };
                        // Adds a reduction buff of DeputyPersent for the same duration, before the
                        // attribute buff.
                        ems[i].AddBuff(BuffPool.Instance.GetReductionBaseAdditionBuff(DurationTime, DeputyPersent));
                        ems[i].AddBuff(defBuff1);
                    }

                    break;
                case PlayerSkillType.CrusaderDivineStorm:
                    // The storm particle follows the player. Its CrusaderDivineStorm component
                    // receives the range, duration and both percentages and runs the effect
                    // itself. This class does not recycle it.
                    var infiniteTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.CrusaderDivineStormEvo : ParticleType.CrusaderDivineStorm, _player.CacheTransform.position, _player.CacheTransform);
                    var infiniteBullet = infiniteTransform.GetComponent<CrusaderDivineStorm>();
                    infiniteBullet.Init(_player, SkillName, AttackRange, DurationTime, MainPersent, DeputyPersent);
                    break;
            }
        }

        public override void PlaySound()
        {
            switch (SkillType)
            {
                case PlayerSkillType.CrusaderSheildBash:
                    // Sounds are looked up by the name of the base particle type, even when the
                    // evolved particle is active.
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.CrusaderSheildBash), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.CrusaderThunderClap:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.CrusaderThunderClap), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.CrusaderSheildWall:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.CrusaderSheildWall), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.CrusaderDivineBlessing:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.CrusaderDivineBlessing), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.CrusaderDivineStorm:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.CrusaderDivineStorm), _player.CacheTransform.position);
                    break;
            }
        }
    }
}
