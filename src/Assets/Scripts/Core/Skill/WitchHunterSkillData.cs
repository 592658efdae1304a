/*
 * Configures and runs the five Witch Hunter player skills on top of BaseSkillData, with every
 * method switching on SkillType. InitSkill binds the particle for four of the skills and loads
 * base range, percentage and duration from SkillConfig. UpdateSkillLevel derives a damage
 * percentage or a flat value from the player's skill level, and EvolutionSkill overrides single
 * stats from an upgrade. IsActive gates casting on cooldown, with an extra team-health check for
 * HunterSpirited, and CastSkill then spawns effects, buffs or damage from the stats those methods
 * set. SkillConfig's ParaB is a range for the arrow skills but a percentage for HunterShadowCloak
 * and HunterSpirited.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Skill.WitchHunter;
using Assets.Scripts.General;
using Assets.Scripts.Audio;

using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Core.Skill
{
    /// <summary>
    /// Stat fields such as AttackRange, MainPersent, MainValue, DurationTime and LeechRate come
    /// from BaseSkillData; the methods here fill them in per skill and read them back when casting.
    /// </summary>
    public sealed class WitchHunterSkillData : BaseSkillData
    {
        public WitchHunterSkillData(BasePlayer player, int skillId) : base(player, skillId)
        {
        }

        /// <summary>
        /// Applies one evolution upgrade: adapt is cast to SkillEvolutionType and param adjusts one
        /// stat. Most cases rebuild the stat from the config base plus param rather than from the
        /// current value, so applying the same upgrade twice does not stack.
        /// </summary>
        protected override void EvolutionSkill(int adapt, float param, SkillConfig sc)
        {
            switch ((SkillEvolutionType) adapt)
            {
                case SkillEvolutionType.AttackRange:
                    // Example: ParaB 10, param 2 and YardScale 1.5 give AttackRange (10 + 2) * 1.5
                    // = 18.
                    AttackRange = (sc.ParaB + param)*SettingManager.Instance.YardScale;
                    break;
                case SkillEvolutionType.AttackRate:
                    // EvolutionRate only takes effect inside UpdateSkillLevel's percentage
                    // formula, so that method must run again here.
                    EvolutionRate = param;
                    UpdateSkillLevel();
                    break;
                case SkillEvolutionType.Leech:
                    EnableLeech = true;
                    // param is a percentage, so 20 becomes a LeechRate of 0.2.
                    LeechRate = param*0.01f;
                    break;
                case SkillEvolutionType.ReduceCd:
                    // Subtracted from the config Cooldown, not from the current CoolTime; for
                    // example, 12 - 3 = 9.
                    CoolTime = sc.Cooldown - param;
                    break;
                case SkillEvolutionType.ClearCd:
                    EnableNoCooling = true;
                    // Turns on the no-cooldown chance; param 15 is stored as 0.15.
                    CoolingRate = param*0.01f;
                    break;
                case SkillEvolutionType.Duration:
                    DurationTime = sc.ParaC + param;
                    break;
                case SkillEvolutionType.Invisiable:
                    EnableInvisable = true;
                    InvisiableTime = param;
                    break;
                case SkillEvolutionType.WitchHunterSpritedAdd:
                    // Replaces the HunterSpirited percentage set by InitSkill; ParaB 5 and param 3
                    // give 0.08.
                    MainPersent = (sc.ParaB + param)*0.01f;
                    break;
                default:
                    // Unknown types are only logged, and no stat changes.
                    Debug.LogError("New Evolution Type" + adapt);
                    break;
            }
        }

        /// <summary>
        /// Loads per-skill base stats from SkillConfig and binds the normal or evolved particle
        /// according to IsEvoPartActive. HunterSpirited binds no particle here; its effects are
        /// spawned in CastSkill.
        /// </summary>
        protected override void InitSkill()
        {
            SkillConfig sc = SkillConfig.Get(SkillId);

            switch (SkillType)
            {
                case PlayerSkillType.HunterMultipleShot:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.HunterMultipleShotEvo : ParticleType.HunterMultipleShot,
                        PlayerSkillType.HunterMultipleShot);
                    // Ranges are config yards scaled into world units by YardScale.
                    AttackRange = sc.ParaB*SettingManager.Instance.YardScale;
                    break;
                case PlayerSkillType.HunterShadowCloak:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.HunterShadowCloakEvo : ParticleType.HunterShadowCloak,
                        PlayerSkillType.HunterShadowCloak);
                    // For the cloak, ParaB is a percentage (25 becomes 0.25) that CastSkill passes
                    // to its buff.
                    MainPersent = sc.ParaB*0.01f;
                    DurationTime = sc.ParaC;
                    break;
                case PlayerSkillType.HunterShockArrow:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.HunterShockArrowEvo : ParticleType.HunterShockArrow,
                        PlayerSkillType.HunterShockArrow);

                    AttackRange = sc.ParaB*SettingManager.Instance.YardScale;
                    // ParaD is stored as a fraction and handed to HunterShockArrow.Init along with
                    // the other arrow stats.
                    DeputyPersent = sc.ParaD*0.01f;
                    DurationTime = sc.ParaC;
                    break;
                case PlayerSkillType.HunterSpirited:
                    MainPersent = sc.ParaB*0.01f;
                    DurationTime = sc.ParaC;
                    break;
                case PlayerSkillType.HunterArrowStorm:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.HunterArrowStormEvo : ParticleType.HunterArrowStorm,
                        PlayerSkillType.HunterArrowStorm);
                    AttackRange = sc.ParaB*SettingManager.Instance.YardScale;
                    DurationTime = sc.ParaC;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recomputes level-dependent stats. The skill's slot comes from the last two digits of
        /// SkillId, so SkillId 302 reads SkillsLevel[1]. Those digits must be at least 01, because
        /// 00 would give index -1.
        /// </summary>
        public override void UpdateSkillLevel()
        {
            SkillConfig sc = SkillConfig.Get(SkillId);
            int skillIndex = SkillId%100;

            switch (SkillType)
            {
                case PlayerSkillType.HunterMultipleShot:
                case PlayerSkillType.HunterShockArrow:
                case PlayerSkillType.HunterArrowStorm:
                    // Damage percentage: ParaA 120, ParaM 10, level 3 and EvolutionRate 5 give
                    // (120 + 30 + 5) * 0.01 = 1.55.
                    MainPersent = (sc.ParaA + sc.ParaM*_player.RoleData.SkillsLevel[skillIndex - 1] + EvolutionRate)*0.01f;
                    break;
                case PlayerSkillType.HunterShadowCloak:
                case PlayerSkillType.HunterSpirited:
                    // A flat value that is not scaled by 0.01: ParaA 40, ParaM 5 and level 2 give
                    // MainValue 50.
                    MainValue = sc.ParaA + sc.ParaM*_player.RoleData.SkillsLevel[skillIndex - 1];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Decides whether the skill may be cast now; four of the skills need only IsCooledDown.
        /// </summary>
        public override bool IsActive()
        {
            switch (SkillType)
            {
                case PlayerSkillType.HunterMultipleShot:
                case PlayerSkillType.HunterShadowCloak:
                case PlayerSkillType.HunterShockArrow:
                case PlayerSkillType.HunterArrowStorm:
                    return IsCooledDown;
                case PlayerSkillType.HunterSpirited:
                    // HunterSpirited also needs a living player whose missing HP exceeds MainValue
                    // plus MainPersent of its MaxHp. For example, MaxHp 1000, MainValue 50 and
                    // MainPersent 0.1 require more than 150 HP missing. The check returns on the
                    // first match.
                    if (IsCooledDown)
                    {
                        // Candidates come from PlayerController's player list, while the cast
                        // itself affects LevelManager's mates of the caster's camp.
                        List<IDamageable> targets = Player.PlayerController.Instance.GetPlayers();

                        for (int i = 0; i < targets.Count; i++)
                        {
                            if (targets[i].IsAlive())
                            {
                                long tempMaxHp = targets[i].GetCombateAttribute().MaxHp;
                                if (tempMaxHp - targets[i].GetCurrentHp() > MainValue + tempMaxHp*MainPersent)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Executes the cast for the current SkillType. IsCasted is set before the switch, so it is
        /// set even when a case does nothing, such as when no enemies are in range.
        /// </summary>
        public override void CastSkill(IDamageable enemy)
        {
            IsCasted = true;

            switch (SkillType)
            {
                case PlayerSkillType.HunterMultipleShot:
                    // Gathers enemies within AttackRange of the caster; a null list ends the cast
                    // with no damage.
                    var targets = LevelManager.Instance.GetEnemiesInDis(_player.CacheTransform.position, AttackRange, _player.FightingCamp);
                    if (targets == null) break;
                    
                    for (int i = 0; i < targets.Count; i++)
                    {
                        // Skips dead targets and those outside the 90-degree cone in front of the
                        // caster.
                        if (!targets[i].IsAlive() || !IsInSector(_player.GeTransform(), targets[i].GeTransform())) continue;
                        
                        // Each remaining target takes MainPersent damage, and leech applies only
                        // when the Leech evolution turned it on.
                        _player.SkillAttackEnemy(targets[i], SkillName, MainPersent, 0f, false, EnableLeech ? (float)LeechRate : 0f);
                    }
                    break;
                case PlayerSkillType.HunterShadowCloak:
                    // The buff particle is parented to the caster so that it follows them.
                    Transform buffTransform = ParticleManager.Instance.ShowParticle(IsEvoPartActive ? ParticleType.HunterShadowBuffEvo : ParticleType.HunterShadowBuff, _player.GeTransform().position, _player.GeTransform());

                    // MainValue is floored and placed into two fields of the pooled
                    // CombatAttribute. The buff receives that attribute with MainPersent twice for
                    // DurationTime.
                    int num = Mathf.FloorToInt(MainValue);
                    CombatAttribute ca = CombatAttributePool.Instance.GetCombatAttribute(0L, num, 0, 0, 0, num, 0);
                    BaseBuff attributeAndAgiCrtAdditionBuff =
                        BuffPool.Instance.GetAttributeAndAgiCrtAdditionBuff(DurationTime, ca, MainPersent, MainPersent);

                    // The captured particle transform is recycled when the buff ends, which ties
                    // the visual's lifetime to the buff.
                    attributeAndAgiCrtAdditionBuff.OnBuffEnd += () => ParticleManager.Instance.RecycleParticle(buffTransform); // 清除特效
                    _player.AddBuff(attributeAndAgiCrtAdditionBuff);
                    break;
                case PlayerSkillType.HunterShockArrow:
                    // The arrow starts at the caster and is given the target, the range, the
                    // duration and LeechRate as stored.
                    Transform arrow = ParticleManager.Instance.ShowParticle(IsEvoPartActive ? ParticleType.HunterShArrPartEvo : ParticleType.HunterShArrPart, _player.CacheTransform.position);
                    arrow.GetComponent<HunterShockArrow>().Init(_player, enemy, AttackRange, DeputyPersent, DurationTime, 5, SkillName, MainPersent, LeechRate);
                    break;
                case PlayerSkillType.HunterSpirited:
                    ParticleManager.Instance.ShowParticle(IsEvoPartActive ? ParticleType.HunterSpiritedBuffEvo : ParticleType.HunterSpiritedBuff, _player.CacheTransform.position, _player.CacheTransform);
                    // Each living mate in the caster's camp gets its own HunterSpirited effect,
                    // attached to that mate.
                    var allHumans = LevelManager.Instance.GetAllMate(_player.FightingCamp);
                    for (int i = 0; i < allHumans.Count; i++)
                    {
                        if (allHumans[i].IsAlive())
                        {
                            Transform attTrans = ParticleManager.Instance.ShowParticle(IsEvoPartActive ? ParticleType.HunterSpiritedEvo : ParticleType.HunterSpirited, allHumans[i].GeTransform().position, allHumans[i].GeTransform());
                            // The amount is MaxHp times MainPersent plus MainValue, truncated to
                            // int: MaxHp 2000, MainPersent 0.05 and MainValue 30 give 130.
                            attTrans.GetComponent<HunterSpirited>().Init(allHumans[i], (int)((long)allHumans[i].GetCombateAttribute().MaxHp*MainPersent + MainValue), DurationTime);
                        }
                    }
                    break;
                case PlayerSkillType.HunterArrowStorm:
                    // The fallback impact point is two units ahead of the caster, used when
                    // neither the given enemy nor the nearest enemy is usable.
                    Vector3 pos = _player.CacheTransform.position + _player.CacheTransform.forward*2f;
                    
                    if (enemy != null && enemy.IsAlive() && enemy.GeTransform() != null)
                    {
                        pos = enemy.GeTransform().position;
                    }
                    else
                    {
                        // Without a valid given target, the nearest enemy is tried; only its
                        // position is used afterwards.
                        enemy = LevelManager.Instance.GetNearestEnemy(_player.CacheTransform, _player.FightingCamp);
                        if (enemy != null && enemy.IsAlive() && enemy.GeTransform() != null)
                        {
                            pos = enemy.GeTransform().position;
                        }
                    }

                    // The storm effect is placed at pos without a parent and receives range,
                    // duration, percentage and leech rate through Init.
                    Transform storm = ParticleManager.Instance.ShowParticle(IsEvoPartActive? ParticleType.HunterArrowUpEvo : ParticleType.HunterArrowUp, pos);
                    storm.GetComponent<HunterArrowStorm>().Init(_player, SkillName, AttackRange, DurationTime, MainPersent, LeechRate);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when the target lies less than 45 degrees from the player's forward, a
        /// 90-degree cone in total. Height difference is not removed, so a target far above or
        /// below can fall outside. Null transforms count as outside.
        /// </summary>
        private bool IsInSector(Transform player, Transform target)
        {
            if (target == null || player == null) return false;
            Vector3 targetDir = target.position - player.position;
            float angle = Vector3.Angle(targetDir, player.forward);
            return angle < 45f;
        }
        
        /// <summary>
        /// Plays a sound keyed by the skill's base particle name at the caster's position.
        /// HunterArrowStorm has no case here and plays nothing.
        /// </summary>
        public override void PlaySound()
        {
            switch (SkillType)
            {
                case PlayerSkillType.HunterMultipleShot:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.HunterMultipleShot), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.HunterShadowCloak:
                    SoundManager.Instance.PlaySkillSound(
                        ParticleManager.Instance.GetParticleName(ParticleType.HunterShadowCloak), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.HunterShockArrow:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.HunterShockArrow), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.HunterSpirited:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.HunterSpirited), _player.CacheTransform.position);
                    break;
                default:
                    break;
            }
        }
    }
}
