namespace Assets.Scripts.Core.Manager
{
    public enum EnemyType
    {
        Normal = 0,
        Fly = 1,
    }

    /// <summary>
    /// Values are explicit and contiguous 0-84. Add new effects after 84 instead of renumbering.
    /// </summary>
    public enum ParticleType
    {
        LevelUp = 0,
        PlayerDeath = 1,
        EnemyDeath = 2,
        TransferOut = 3,    //火球
        TransferIn = 4,     //魔法阵
        DropItem1 = 5,      //橙色
        DropItem2 = 6,      //紫色
        DropItem3 = 7,      //红色
        TipLevelUp = 8,
        CollectItem = 9,
        EquipQulityEffect = 10,
        EnemyTranserIn = 11,
        Paralysis = 12,
        TrumpEffect = 13,
        PetTransOut = 14, //宠物冲出
        PetTransIn = 15, //宠物冲入
        PlayerReborn = 16,//玩家转生
        BattleChest = 17,

        LevelUpFail = 18,

        WarriorAttack = 19,
        WarriorAttack2 = 20, //战士普通攻击2
        WarriorAttack3 = 21, //战士普通攻击3
        WarriorCleave = 22, //战士劈斩
        WarriorThirstyOfBlade = 23, //战士嗜刃
        WarriorThump = 24, //战士捶击
        WarriorWildScream = 25, //战士狂吼
        WarriorWildScreamBuff = 26, //战士狂吼buff
        WarriorWhirlWind = 27, //战士剑风
        WarriorDizzy = 28, //战士眩晕
        /// <summary>
        /// The Evo entries repeat 22-28 in the same order, so each Evo value is its base plus 7,
        /// e.g. WarriorCleaveEvo 29 = 22 + 7.
        /// </summary>
        WarriorCleaveEvo = 29, //战士劈斩
        WarriorThirstyOfBladeEvo = 30, //战士嗜刃
        WarriorThumpEvo = 31, //战士捶击
        WarriorWildScreamEvo = 32, //战士狂吼
        WarriorWildScreamBuffEvo = 33, //战士狂吼buff
        WarriorWhirlWindEvo = 34, //战士剑风
        WarriorDizzyEvo = 35, //战士眩晕

        WizardAttack = 36, //法师普通攻击1
        WizardAttackExplode = 37, //法师普通攻击2
        WizardMeteorStorm = 38, //法师陨石术
        WizardArcaneMissiles = 39, //法师奥能飞弹
        WizardIncineration = 40, //法师焚烧术
        WizardIceArmor = 41, //法师冰甲术
        WizardBlizzard = 42, //法师暴风雪
        /// <summary>
        /// The Evo offset here is 5: WizardMeteorStormEvo 43 = 38 + 5.
        /// </summary>
        WizardMeteorStormEvo = 43, //法师陨石术
        WizardArcaneMissilesEvo = 44, //法师奥能飞弹
        WizardIncinerationEvo = 45, //法师焚烧术
        WizardIceArmorEvo = 46, //法师冰甲术
        WizardBlizzardEvo = 47, //法师暴风雪

        HunterAttack = 48, //猎人普通攻击1
        HunterAttackExplode = 49, //猎人普通攻击2
        HunterMultipleShot = 50, //猎人分裂箭
        HunterShadowCloak = 51, //猎人暗影斗篷
        HunterShockArrow = 52, //猎人震荡箭
        HunterSpirited = 53, //猎人神射
        HunterArrowStorm = 54, //猎人箭如雨下
        HunterShadowBuff = 55, //猎人暗影斗篷
        HunterSpiritedBuff = 56, //猎人神射
        HunterShArrPart = 57, //猎人震荡箭
        HunterArrowUp = 58,   //猎人高升
        /// <summary>
        /// The Evo offset here is 9: HunterMultipleShotEvo 59 = 50 + 9.
        /// </summary>
        HunterMultipleShotEvo = 59, //猎人分裂箭
        HunterShadowCloakEvo = 60, //猎人暗影斗篷
        HunterShockArrowEvo = 61, //猎人震荡箭
        HunterSpiritedEvo = 62, //猎人神射
        HunterArrowStormEvo = 63, //猎人箭如雨下
        HunterShadowBuffEvo = 64, //猎人暗影斗篷
        HunterSpiritedBuffEvo = 65, //猎人神射
        HunterShArrPartEvo = 66, //猎人震荡箭
        HunterArrowUpEvo = 67,   //猎人高升

        CrusaderAttack1 = 68, //圣斗士普通攻击1
        CrusaderAttack2 = 69, //圣斗士普通攻击1
        CrusaderAttack3 = 70, //圣斗士普通攻击2
        CrusaderSheildBash = 71, //圣斗士圣盾冲刺
        CrusaderThunderClap = 72, //圣斗士雷霆一击
        CrusaderSheildWall = 73, //圣斗士圣盾格挡
        CrusaderSheild = 74, //圣斗士反击圣盾
        CrusaderDivineBlessing = 75, //圣斗士神圣祝福
        CrusaderBlessing = 76, //圣斗士血液祝福
        CrusaderDivineStorm = 77, //圣斗士神圣风暴
        /// <summary>
        /// The Evo offset here is 7: CrusaderSheildBashEvo 78 = 71 + 7.
        /// </summary>
        CrusaderSheildBashEvo = 78, //圣斗士圣盾冲刺
        CrusaderThunderClapEvo = 79, //圣斗士雷霆一击
        CrusaderSheildWallEvo = 80, //圣斗士圣盾格挡
        CrusaderSheildEvo = 81, //圣斗士反击圣盾
        CrusaderDivineBlessingEvo = 82, //圣斗士神圣祝福
        CrusaderBlessingEvo = 83, //圣斗士血液祝福
        CrusaderDivineStormEvo = 84, //圣斗士神圣风暴
    }
}
