namespace Assets.Scripts.Core.Skill
{
    public enum PlayerSkillType
    {
        /// <summary>
        /// Each class has its own hundred: Warrior 0, Wizard 100, Hunter 200, Crusader 300. The
        /// hundreds digit is the Occupation value minus one.
        /// </summary>
        WarriorAttack = 0, //普通攻击1
        WarriorCleave = 1, //战士劈砍
        WarriorThirstyOfBlade = 2, //战士嗜刃
        WarriorThump = 3, //战士捶击
        WarriorWildScream = 4, //战士狂吼
        WarriorWhirlWind = 5, //战士剑风
        /// <summary>
        /// Extra normal attacks come after the skills (6 and 7 here, 306 and 307 for Crusader), so
        /// skills keep slots 1-5.
        /// </summary>
        WarriorAttack2 = 6, //普通攻击2
        WarriorAttack3 = 7, //普通攻击3
        WizardAttack = 100, //普通攻击1
        WizardMeteorStorm = 101, //法术陨石术
        WizardArcaneMissiles = 102, //法术奥能飞弹
        WizardIncineration = 103, //法术焚烧术
        WizardIceArmor = 104, //法术冰甲术
        WizardBlizzard = 105, //法术暴风雪
        HunterAttack = 200, //普通攻击
        HunterMultipleShot = 201, //猎人分裂箭
        HunterShadowCloak= 202, //猎人暗影斗篷
        HunterShockArrow = 203, //猎人震荡箭
        HunterSpirited = 204, //猎人神射
        HunterArrowStorm = 205, //猎人箭如雨下
        CrusaderAttack1 = 300, //圣斗士普通攻击1
        CrusaderSheildBash = 301, //圣斗士圣盾冲刺
        CrusaderThunderClap = 302, //圣斗士雷霆一击
        CrusaderSheildWall = 303, //圣斗士圣盾格挡
        CrusaderDivineBlessing = 304, //圣斗士神圣祝福
        CrusaderDivineStorm = 305, //圣斗士神圣风暴
        CrusaderAttack2 = 306, //圣斗士普通攻击2
        CrusaderAttack3 = 307, //圣斗士普通攻击3
    }
}
