/*
 * Enums for combat stat codes: bonus types that can be attached, the plain attribute types, and
 * the PvP attribute set. The seven base stats share values 1–7 in AttachAbilityType and
 * AttributeType. PvPAttributeType reuses them offset by 100, so Attack 1 becomes 101.
 */
namespace Assets.Scripts.Core.Combat
{
    public enum AttachAbilityType
    {
        Attack = 1,
        Defence = 2,
        Hp = 3,
        CriticalDefence = 4,
        Agi = 5,
        Dex = 6,
        Critical = 7,
        /// <summary>
        /// Skill evolution bonuses put the class in the hundreds digit (1 warrior, 2 wizard, 3
        /// witch hunter) and the skill slot in the ones digit. 99 stands for all skills of that
        /// class.
        /// </summary>
        WarriorSkillOneEvo = 101,//150001-150010
        WarriorSkillTwoEvo = 102,//150011-150020
        WarriorSkillThreeEvo = 103,//150021-150030
        WarriorSkillFourEvo = 104,//150031-150040
        WarriorSkillFiveEvo = 105,//150041-150050
        WarriorSkillAllEvo = 199,//150051-150150
        WizardSkillOneEvo = 201,//150101-150110
        WizardSkillTwoEvo = 202,//150111-150120
        WizardSkillThreeEvo = 203,//150121-150130
        WizardSkillFourEvo = 204,//150131-150140
        WizardSkillFiveEvo = 205,//150141-150150
        WizardSkillAllEvo = 299,//150151-150250
        WitchHunterSkillOneEvo = 301,//150201-150210
        WitchHunterSkillTwoEvo = 302,//150211-150220
        WitchHunterSkillThreeEvo = 303,//150221-150230
        WitchHunterSkillFourEvo = 304,//150231-150240
        WitchHunterSkillFiveEvo = 305,//150241-150250
        WitchHunterSkillAllEvo = 399,//150251-150350
        /// <summary>
        /// Values in the 900s are special effects, not stat or skill bonuses.
        /// </summary>
        Revive = 901, //15100601 复活
        Invincible = 902, //15100602 免伤
    }

    public enum AttributeType
    {
        Attack = 1,
        Defence = 2,
        Hp = 3,
        CriticalDefence = 4,
        Agi = 5,
        Dex = 6,
        Critical = 7,

    }

    public enum PvPAttributeType
    {
        Attack = 101,
        Defence = 102,
        Hp = 103,
        CriticalDefence = 104,
        Agi = 105,
        Dex = 106,
        Critical = 107,
        AmplifyDamage = 191,
        DamageReduction = 192,
        OffsetDamage = 201,
        DisOffsetDamage = 202,
        OffsetValue = 203,
        Hold = 211,
        DisHold = 212,
        HoldValue = 213,
        Penetrate = 221,
        FireWound = 222,
        Shield = 231,
        Parry = 232
    }

}
