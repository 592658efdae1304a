/*
 * Configures and runs the five warrior skills on top of BaseSkillData, and every override switches
 * on SkillType. InitSkill reads the SkillConfig row for SkillId to bind particles and set range,
 * duration and percentage. UpdateSkillLevel derives the damage or heal scale from the player's
 * level for this skill plus EvolutionRate, and EvolutionSkill overwrites single values from a
 * config base plus an evolution parameter. IsActive gates casting and CastSkill applies the
 * effect. WhirlWind is a timed channel that UpdateSkillTime advances each frame and IsSkillEnd
 * closes.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.Audio;
using UnityEngine;


namespace Assets.Scripts.Core.Skill
{
    /// <summary>
    /// 战士职业技能数据类。
    /// 用于描述技能的各项基础参数。
    /// </summary>
    public sealed class WarriorSkillData : BaseSkillData
    {
        public WarriorSkillData(BasePlayer player, int skillId)
            : base(player, skillId)
        {
        }

        #region 技能进化

        /// <summary>
        /// Maps one evolution entry onto a skill value. Every case assigns a value rather than
        /// adding to the current one, so repeating an entry gives the same result. Where a config
        /// base exists, param is added to or subtracted from that base rather than to the evolved
        /// value.
        /// </summary>
        protected override void EvolutionSkill(int adapt, float param, SkillConfig sc)
        {
            switch ((SkillEvolutionType)adapt)
            {
                case SkillEvolutionType.AttackRange:    //范围
                    // Example: ParaB 3 and param 1 give a range of 4 times YardScale, the same
                    // scaling InitSkill applies to the base range.
                    AttackRange = (sc.ParaB + param) * SettingManager.Instance.YardScale;
                    break;
                case SkillEvolutionType.AttackRate:     //攻击比例
                    // EvolutionRate only takes effect through UpdateSkillLevel, so it is
                    // recomputed at once; it feeds MainPersent for Cleave, Thump and WhirlWind
                    // only.
                    EvolutionRate = param;
                    UpdateSkillLevel();
                    break;
                case SkillEvolutionType.Leech:          //技能吸血
                    EnableLeech = true;
                    // param is a percentage: 20 becomes a leech rate of 0.2, which CastSkill
                    // passes to SkillAttackEnemy only while EnableLeech is set.
                    LeechRate = param * 0.01f;
                    break;
                case SkillEvolutionType.ReduceCd:       //cd缩短
                    // Example: a 10 second config cooldown with param 2 becomes 8; the reduction
                    // is measured from the config value, not from the current CoolTime.
                    CoolTime = sc.Cooldown - param;
                    break;
                case SkillEvolutionType.ClearCd:        //清除cd
                    EnableNoCooling = true;
                    // param is a percentage here too, so 15 becomes 0.15.
                    CoolingRate = param * 0.01f;
                    break;
                case SkillEvolutionType.Duration:       //持续时间
                    // Builds on ParaC, which InitSkill uses as the base duration for Cleave,
                    // WildScream and WhirlWind.
                    DurationTime = sc.ParaC + param;
                    break;
                case SkillEvolutionType.Invisiable:     //隐身
                    EnableInvisable = true;
                    InvisiableTime = param;
                    break;
                case SkillEvolutionType.WarriorBloodDefaultAdd:
                    // Matches the ParaB percentage that InitSkill uses for ThirstyOfBlade and
                    // WildScream; ParaB 20 with param 5 gives 0.25.
                    MainPersent = (sc.ParaB + param) * 0.01f;
                    break;
                case SkillEvolutionType.WarriorDizzyAdd:
                    // Thump keeps its stun duration in ParaB, so this case builds on ParaB instead
                    // of ParaC.
                    DurationTime = sc.ParaB + param;
                    break;
                case SkillEvolutionType.WarriorAttackAdd:
                    MainPersent = (sc.ParaB + param) * 0.01f;
                    break;
                default:
                    // An unknown type only logs an error; no skill value changes.
                    Debug.LogError("New Evolution Type" + adapt);
                    break;
            }
        }

        #endregion

        #region 初始化技能数据

        protected override void InitSkill()
        {
            var sc = SkillConfig.Get(SkillId);
            // IsEvoPartActive picks the evolved particle variant for each binding.
            switch (SkillType)
            {
                case PlayerSkillType.WarriorCleave:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.WarriorCleaveEvo : ParticleType.WarriorCleave, PlayerSkillType.WarriorCleave);
                    // ParaB is multiplied by YardScale, the same scale EvolutionSkill applies to
                    // evolved ranges.
                    AttackRange = sc.ParaB * SettingManager.Instance.YardScale;
                    DurationTime = sc.ParaC;
                    break;
                case PlayerSkillType.WarriorThirstyOfBlade:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.WarriorThirstyOfBladeEvo : ParticleType.WarriorThirstyOfBlade, PlayerSkillType.WarriorThirstyOfBlade);
                    MainPersent = sc.ParaB * 0.01f;
                    break;
                case PlayerSkillType.WarriorThump:
                    // Thump binds no particle here; its particle is spawned on the target in
                    // CastSkill, and ParaB holds its stun duration.
                    DurationTime = sc.ParaB;
                    break;
                case PlayerSkillType.WarriorWildScream:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.WarriorWildScreamEvo : ParticleType.WarriorWildScream, PlayerSkillType.WarriorWildScream);
                    MainPersent = sc.ParaB * 0.01f;
                    DurationTime = sc.ParaC;
                    break;
                case PlayerSkillType.WarriorWhirlWind:
                    _player.PlayerSkills.BindingSkillParticle(IsEvoPartActive ? ParticleType.WarriorWhirlWindEvo : ParticleType.WarriorWhirlWind, PlayerSkillType.WarriorWhirlWind);
                    AttackRange = sc.ParaB * SettingManager.Instance.YardScale;
                    DurationTime = sc.ParaC;
                    break;
            }
        }

        #endregion

        #region 技能等级

        public override void UpdateSkillLevel()
        {
            var sc = SkillConfig.Get(SkillId);
            switch (SkillType)
            {
                case PlayerSkillType.WarriorCleave:
                    // SkillsLevel is indexed by SkillId - 1, so skill ids start at 1. Example:
                    // ParaA 100, ParaM 10, level 3 and EvolutionRate 20 give (100 + 30 + 20) *
                    // 0.005 = 0.75.
                    MainPersent = (sc.ParaA + sc.ParaM * _player.RoleData.SkillsLevel[SkillId - 1] + EvolutionRate) * 0.005f;
                    break;
                case PlayerSkillType.WarriorThump:
                    // Same formula scaled by 0.01, so the example above yields 1.5.
                    MainPersent = (sc.ParaA + sc.ParaM * _player.RoleData.SkillsLevel[SkillId - 1] + EvolutionRate) * 0.01f;
                    break;
                case PlayerSkillType.WarriorThirstyOfBlade:
                case PlayerSkillType.WarriorWildScream:
                    // These two use a flat amount in MainValue and ignore EvolutionRate; their
                    // percentage part comes from ParaB in InitSkill and EvolutionSkill.
                    MainValue = sc.ParaA + sc.ParaM * _player.RoleData.SkillsLevel[SkillId - 1];
                    break;
                case PlayerSkillType.WarriorWhirlWind:
                    // Scaled by 0.0033, so the same example gives about 0.495.
                    MainPersent = (sc.ParaA + sc.ParaM * _player.RoleData.SkillsLevel[SkillId - 1] + EvolutionRate) * 0.0033f;
                    break;
            }
        }

        #endregion

        #region 技能可释放

        /// <summary>
        /// 技能可释放。
        /// </summary>
        public override bool IsActive()
        {
            switch (SkillType)
            {
                case PlayerSkillType.WarriorCleave:
                case PlayerSkillType.WarriorThump:
                case PlayerSkillType.WarriorWildScream:
                case PlayerSkillType.WarriorWhirlWind:
                    return IsCooledDown;
                case PlayerSkillType.WarriorThirstyOfBlade:
                    //普通技能冷却完成才检查, 检测血量低于最大生命值半数
                    if (IsCooledDown)
                    {
                        // In PvP the PvP HP bonus is added to max HP, the same base CastSkill uses
                        // for the heal.
                        long maxhp = _player.MainPlayerStatus.MainAttribute.MaxHp;
                        if (GameManager.Instance.IsInPvP())
                        {
                            maxhp += _player.MainPlayerStatus.PvPAttribute.Hp;
                        }
                        long hp = _player.MainPlayerStatus.Hp;
                        // Ready when the missing HP exceeds the heal CastSkill would give, or when
                        // HP is below half of max. Example: max 1000, HP 600, MainValue 100 and
                        // MainPersent 0.2 give a heal of 300 against 400 missing, so the skill is
                        // ready.
                        return (maxhp - hp) > MainValue + maxhp * MainPersent || maxhp > hp * 2;
                    }
                    return false;
                default:
                    return false;
            }
        }

        #endregion

        #region Update technique data

        public override void UpdateSkillTime(float time)
        {
            // Base timing runs first; only WhirlWind adds its channel timer.
            base.UpdateSkillTime(time);
            switch (SkillType)
            {
                case PlayerSkillType.WarriorWhirlWind:
                    UpdateWhirlWindDuration(time);
                    break;
            }
        }

        /// <summary>
        /// update attack enemies in attack range and current duration
        /// </summary>
        private void UpdateWhirlWindDuration(float time)
        {
            // Advances the channel timer and asks the player to update the skill only while the
            // timer is below DurationTime. Once the timer passes DurationTime these calls stop and
            // IsSkillEnd can report the end.
            if (_durationTime < DurationTime)
            {
                _durationTime += time;
                _player.UpdateSkill(SkillType);
            }
        }

        #endregion

        #region 技能施放

        public override bool IsSkillEnd()
        {
            if (SkillType == PlayerSkillType.WarriorWhirlWind)
            {
                // WhirlWind ends only after its cooldown has started and the channel timer, whose
                // last step normally overshoots, has passed DurationTime.
                return !IsCooledDown && _durationTime > DurationTime;
            }
            return base.IsSkillEnd();
        }

        public override void ShowCastSkill()
        {
            base.ShowCastSkill();
            if (SkillType == PlayerSkillType.WarriorWhirlWind)
            {
                // Restarts the channel timer on each cast so UpdateWhirlWindDuration runs for a
                // fresh DurationTime.
                _durationTime = 0;
            }
        }

        /// <summary>
        /// 释放技能。
        /// </summary>
        public override void CastSkill(IDamageable enemy)
        {
            // IsCasted is set before the switch; WhirlWind clears it again below.
            IsCasted = true;
            switch (SkillType)
            {
                case PlayerSkillType.WarriorCleave:
                    // Area attack with AttackRange and a zero fourth argument; the leech rate is 0
                    // unless the Leech evolution enabled it.
                    _player.SkillAttackEnemy(AttackRange, SkillName, MainPersent, 0f, false, EnableLeech ? LeechRate : 0);
                    break;
                case PlayerSkillType.WarriorThirstyOfBlade:
                    long ct = _player.MainPlayerStatus.MainAttribute.MaxHp;
                    if (GameManager.Instance.IsInPvP())
                    {
                        ct += _player.MainPlayerStatus.PvPAttribute.Hp;
                    }
                    // The heal is MainValue plus MainPersent of max HP, truncated to long.
                    // Example: max 1000, MainValue 100 and MainPersent 0.2 heal 300 and show
                    // "+300".
                    ct = (long)(MainValue + ct * MainPersent);
                    _player.MainPlayerStatus.CureHp(ct);
                    DamageTextManager.Instance.ShowPlayerCure(_player.GetTextPos(), "+" + ct);
                    break;
                case PlayerSkillType.WarriorThump:
                    // DurationTime, the stun length, is passed to the attack, and the camera
                    // shakes on every cast.
                    _player.SkillAttackEnemy(enemy, SkillName, MainPersent, DurationTime, false, EnableLeech ? LeechRate : 0);
                    GameManager.Instance.ShackCamera();
                    // The stun particle spawns only if the target survived the hit. It sits above
                    // the target at controller height times vertical scale, and WarriorDizzy
                    // receives the same DurationTime.
                    if (enemy != null && enemy.IsAlive())
                    {
                        var firePosition = enemy.GeTransform().position + enemy.GeTransform().GetComponent<CharacterController>().height * enemy.GeTransform().localScale.y * Vector3.up;
                        var particle = ParticleManager.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WarriorThumpEvo : ParticleType.WarriorThump, firePosition, enemy.GeTransform());
                        particle.GetComponent<WarriorDizzy>().Init(enemy, DurationTime);
                    }
                    break;
                case PlayerSkillType.WarriorWildScream:
                    var allys = LevelManager.Instance.GetAllMate(_player.FightingCamp);
                    for (int i = 0; i < allys.Count; i++)
                    {
                        if (allys[i].IsAlive())
                        {
                            var buffTransform = ParticleManager.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WarriorWildScreamBuffEvo : ParticleType.WarriorWildScreamBuff, allys[i].GeTransform().position, allys[i].GeTransform());
                            // The bonus attack is the ally's Atk cast to int, times MainPersent,
                            // plus MainValue, floored. Example: Atk 200, MainPersent 0.1 and
                            // MainValue 15 give 35.
                            var attributes = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0, Mathf.FloorToInt((int)allys[i].GetCombateAttribute().Atk * MainPersent + MainValue));
                            BaseBuff buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(DurationTime, attributes);
                            // The buff particle is returned to the pool when the buff ends, so its
                            // lifetime follows the buff.
                            buff.OnBuffEnd += () => { ParticleManager.Instance.RecycleParticle(buffTransform); };
                            allys[i].AddBuff(buff);
                        }
                    }
                    break;
                case PlayerSkillType.WarriorWhirlWind:
                    // WhirlWind leaves IsCasted false after its area attack and passes true as the
                    // fifth argument, unlike Cleave.
                    IsCasted = false;
                    _player.SkillAttackEnemy(AttackRange, SkillName, MainPersent, 0f, true, EnableLeech ? LeechRate : 0);
                    break;
            }
        }

        /// <summary>
        /// play +attack skill sound
        /// </summary>
        public override void PlaySound()
        {
            // Sounds are looked up by the base particle name even when the evolved particle is
            // shown; WhirlWind has no case and plays nothing here.
            switch (SkillType)
            {
                case PlayerSkillType.WarriorCleave:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.WarriorCleave), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.WarriorThirstyOfBlade:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.WarriorThirstyOfBlade), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.WarriorThump:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.WarriorThump), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.WarriorWildScream:
                    SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.WarriorWildScream), _player.CacheTransform.position);
                    break;
            }
        }

        #endregion
    }
}
