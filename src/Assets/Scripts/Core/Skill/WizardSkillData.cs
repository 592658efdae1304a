/*
 * Computes and applies the numbers for five wizard skills. InitSkill reads base values from the
 * skill's SkillConfig row into inherited fields. EvolutionSkill overwrites them when an evolution
 * is applied, and UpdateSkillLevel recomputes the level-scaled percentage or flat value. CastSkill
 * then spawns each skill's particle through ParticleManager and hands these fields to that
 * particle's own component, while PlaySound plays a matching sound at the player's position.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Skill.Wizard;
using Assets.Scripts.Core.Skill.Wizzard;
using Assets.Scripts.Core.Weapon;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Skill
{
    public sealed class WizardSkillData : BaseSkillData
    {
        /// <summary>
        /// Set only by the WizzardDoubleStone evolution. Together with _doubleStoneRate, a chance
        /// from 0 to 1, it lets Meteor Storm drop a second stone on another enemy.
        /// </summary>
        private bool _enableDoubleStone;
        private float _doubleStoneRate;

        /// <summary>
        /// 构造基础技能（包括技能类型初始化）
        /// </summary>
        /// <param name="player"></param>
        /// <param name="skillId"></param>
        public WizardSkillData(BasePlayer player, int skillId)
            : base(player, skillId)
        {
        }

        /// <summary>
        /// adapt is cast to SkillEvolutionType, and param is the evolution's amount. Several cases
        /// add param to the config's base value rather than to the current field, so applying the
        /// same evolution twice replaces the value rather than stacking it.
        /// </summary>
        protected override void EvolutionSkill(int adapt, float param, SkillConfig sc)
        {
            switch ((SkillEvolutionType)adapt)
            {
                case SkillEvolutionType.AttackRange:
                    // Range is in config units scaled by YardScale; for example, ParaB 4, param 2
                    // and YardScale 1.5 give (4 + 2) × 1.5 = 9.
                    AttackRange = (sc.ParaB + param) * SettingManager.Instance.YardScale;
                    break;
                case SkillEvolutionType.AttackRate:
                    // The rate is not applied directly. For the four percentage skills,
                    // UpdateSkillLevel adds EvolutionRate into the MainPersent formula, so it is
                    // called right away to refresh the value.
                    EvolutionRate = (ObscuredFloat)param;
                    UpdateSkillLevel();
                    break;
                case SkillEvolutionType.Leech:
                    EnableLeech = true;
                    // Percentages arrive as whole numbers, so param 15 gives a rate of 0.15;
                    // CoolingRate below is scaled the same way.
                    LeechRate = (ObscuredFloat)(param * .01f);
                    break;
                case SkillEvolutionType.ReduceCd:
                    // The cooldown is cut by a flat amount from the config value; for example, 20
                    // minus 5 gives 15.
                    CoolTime = sc.Cooldown - param;
                    break;
                case SkillEvolutionType.ClearCd:
                    EnableNoCooling = true;
                    CoolingRate = (ObscuredFloat)(param * .01f);
                    break;
                case SkillEvolutionType.Duration:
                    // The duration extends ParaC, the same base that InitSkill uses.
                    DurationTime = (ObscuredFloat)(sc.ParaC + param);
                    break;
                case SkillEvolutionType.Invisiable:
                    EnableInvisable = true;
                    InvisiableTime = (ObscuredFloat)param;
                    break;
                case SkillEvolutionType.WizzardDoubleStone:
                    _enableDoubleStone = true;
                    // param 25 gives a 0.25 chance, which CastSkill checks against Random.Range(0,
                    // 1).
                    _doubleStoneRate = param * .01f;
                    break;
                case SkillEvolutionType.WizzardInciAdd:
                    // Recomputed from ParaB, which is Incineration's base in InitSkill, plus
                    // param, then scaled by 0.01.
                    DeputyPersent = (ObscuredFloat)((sc.ParaB + param) * .01f);
                    break;
                case SkillEvolutionType.WizzardSheildAdd:
                    // The same applies to Ice Armor's MainPersent, which CastSkill multiplies by
                    // each ally's Def.
                    MainPersent = (ObscuredFloat)((sc.ParaB + param) * .01f);
                    break;
                default:
                    // Unknown types are only logged, and no field changes.
                    Debug.LogError("New Evolution Type" + adapt);
                    break;
            }
        }

        /// <summary>
        /// Loads the base values from the config row for SkillId. ParaB, ParaC and ParaD mean
        /// different things for each skill, and Arcane Missiles reads none of them here.
        /// </summary>
        protected override void InitSkill()
        {
            SkillConfig sc = SkillConfig.Get(SkillId);
            switch (SkillType)
            {
                case PlayerSkillType.WizardMeteorStorm:
                    AttackRange = sc.ParaB * SettingManager.Instance.YardScale;
                    DurationTime = (ObscuredFloat)sc.ParaC;
                    break;
                case PlayerSkillType.WizardArcaneMissiles:
                    break;
                case PlayerSkillType.WizardIncineration:
                    DeputyPersent = (ObscuredFloat)(sc.ParaB * .01f);
                    DurationTime = (ObscuredFloat)sc.ParaC;
                    break;
                case PlayerSkillType.WizardIceArmor:
                    MainPersent = (ObscuredFloat)(sc.ParaB * .01f);
                    DurationTime = (ObscuredFloat)sc.ParaC;
                    break;
                case PlayerSkillType.WizardBlizzard:
                    AttackRange = sc.ParaB * SettingManager.Instance.YardScale;
                    DeputyPersent = (ObscuredFloat)(sc.ParaD * .01f);
                    DurationTime = (ObscuredFloat)sc.ParaC;
                    break;
            }
        }

        public override void UpdateSkillLevel()
        {
            SkillConfig sc = SkillConfig.Get(SkillId);
            // The last two digits of SkillId pick the level slot: SkillId 1203 gives index 3,
            // which is read as SkillsLevel[2].
            int skillIndex = SkillId % 100;

            switch (SkillType)
            {
                case PlayerSkillType.WizardMeteorStorm:
                case PlayerSkillType.WizardArcaneMissiles:
                case PlayerSkillType.WizardIncineration:
                case PlayerSkillType.WizardBlizzard:
                    // The percentage grows linearly with level. For example, ParaA 100, ParaM 5,
                    // level 4 and EvolutionRate 10 give (100 + 20 + 10) × 0.01 = 1.3.
                    MainPersent = (ObscuredFloat)((sc.ParaA + sc.ParaM * _player.RoleData.SkillsLevel[skillIndex - 1] + EvolutionRate) * 0.01f);
                    break;
                case PlayerSkillType.WizardIceArmor:
                    // Ice Armor instead gets a flat value, with no EvolutionRate and no 0.01
                    // scaling; CastSkill uses it as the fixed part of the shield amount.
                    MainValue = (ObscuredFloat)(sc.ParaA + sc.ParaM * _player.RoleData.SkillsLevel[skillIndex - 1]);
                    break;
            }
        }

        public override bool IsActive()
        {
            // The skill is ready exactly when it has cooled down; no other condition applies.
            return IsCooledDown;
        }

        public override void CastSkill(IDamageable enemy)
        {
            // Every skill, including Ice Armor, which targets allies, needs a target with a
            // transform. Without one nothing is cast and IsCasted stays unchanged.
            if (enemy == null || enemy.GeTransform() == null)
            {
                return;
            }
            IsCasted = true;
            switch (SkillType)
            {
                case PlayerSkillType.WizardMeteorStorm:
                    // The second stone is rolled only when the evolution is on. It is spawned only
                    // when more than two enemies exist, so at least two candidates remain after
                    // the main target is removed.
                    if (_enableDoubleStone && Random.Range(0f, 1f) < _doubleStoneRate)
                    {
                        List<IDamageable> enemyList = MonoBehaviourSingleton<LevelManager>.Instance.GetAllEnemies(_player.FightingCamp);
                        if (enemyList.Count > 2)
                        {
                            if (enemyList.Contains(enemy))
                            {
                                enemyList.Remove(enemy);
                            }
                            IDamageable enemy1 = enemyList[UnityEngine.Random.Range(0, enemyList.Count)];
                            Transform trans = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WizardMeteorStormEvo : ParticleType.WizardMeteorStorm, enemy1.GeTransform().position);
                            trans.GetComponent<WizardMeteorStorm>().Init(_player, AttackRange, SkillName, MainPersent, LeechRate);
                        }
                    }
                    // The main stone always lands on the target, whether or not the second one
                    // fired.
                    Transform trans1 = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WizardMeteorStormEvo : ParticleType.WizardMeteorStorm, enemy.GeTransform().position);
                    trans1.GetComponent<WizardMeteorStorm>().Init(_player, AttackRange, SkillName, MainPersent, LeechRate);
                    break;
                case PlayerSkillType.WizardArcaneMissiles:
                    Transform trans2 = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WizardArcaneMissilesEvo : ParticleType.WizardArcaneMissiles, _player.CacheTransform.position);
                    trans2.GetComponent<WizardArcaneMissiles>().Init(_player, enemy, 5, SkillName, MainPersent, LeechRate);
                    break;
                case PlayerSkillType.WizardIncineration:
                    // Dead targets get no particle, even though IsCasted has already been set.
                    if (enemy.IsAlive())
                    {
                        // The spawn point sits at the top of the target: its position plus
                        // CharacterController height times vertical scale. A height of 2 and a
                        // scale of 1.5 put it 3 units up, and the target must carry a
                        // CharacterController.
                        Vector3 pos = enemy.GeTransform().position + enemy.GeTransform().GetComponent<CharacterController>().height * enemy.GeTransform().localScale.y * GameConst.Vector3Up;
                        Transform trans3 = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WizardIncinerationEvo : ParticleType.WizardIncineration, pos, enemy.GeTransform());
                        trans3.GetComponent<WizardIncineration>().Init(_player, enemy, SkillName, DeputyPersent, DurationTime, MainPersent);
                    }
                    break;
                case PlayerSkillType.WizardIceArmor:
                    // Ice Armor ignores the target and shields every living mate in the player's
                    // camp.
                    List<IDamageable> mateList = MonoBehaviourSingleton<LevelManager>.Instance.GetAllMate(_player.FightingCamp);

                    for (int i = 0; i < mateList.Count; i++)
                    {
                        if (mateList[i].IsAlive())
                        {
                            Transform shield = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WizardIceArmorEvo : ParticleType.WizardIceArmor, mateList[i].GeTransform().position, mateList[i].GeTransform());
                            // The shield amount is the flat MainValue plus Def times MainPersent,
                            // truncated to int. For example, MainValue 50, Def 200 and MainPersent
                            // 0.2 give 90, which is passed as the third attribute.
                            CombatAttribute cbAtr = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(0, 0, (int)(MainValue + (int)mateList[i].GetCombateAttribute().Def * MainPersent), 0, 0, 0, 0);
                            BaseBuff buff = SingletonObject<BuffPool>.Instance.GetAttributeBuff(DurationTime, cbAtr);
                            // Each loop iteration declares its own shield variable, so each buff's
                            // end handler recycles its own particle.
                            buff.OnBuffEnd += () =>
                                              {
                                                  MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(shield);
                                              };
                            mateList[i].AddBuff(buff);
                        }
                    }
                    break;
                case PlayerSkillType.WizardBlizzard:
                    Transform trans5 = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(IsEvoPartActive ? ParticleType.WizardBlizzardEvo : ParticleType.WizardBlizzard, enemy.GeTransform().position);
                    trans5.GetComponent<WizardBlizzard>().Init(_player, SkillName, AttackRange, DurationTime, DeputyPersent, MainPersent);
                    break;
            }
        }

        /// <summary>
        /// Each sound is looked up by the name of the skill's base particle, even when the evolved
        /// particle is shown.
        /// </summary>
        public override void PlaySound()
        {
            switch (SkillType)
            {
                case PlayerSkillType.WizardMeteorStorm:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.WizardMeteorStorm), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.WizardArcaneMissiles:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.WizardArcaneMissiles), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.WizardIncineration:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.WizardIncineration), _player.CacheTransform.position);
                    break;
                case PlayerSkillType.WizardIceArmor:
                    SoundManager.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.WizardIceArmor), _player.CacheTransform.position);
                    break;
            }
        }
    }
}
