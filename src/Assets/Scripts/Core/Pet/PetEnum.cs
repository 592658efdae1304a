/*
 * Pet skill kinds and pet behaviour states.
 */
namespace Assets.Scripts.Core.Pet
{
    /// <summary>
    /// 10101		自身攻击力增加（百分比）
    /// 10102		自身防御力增加（百分比）
    /// 10103		自身血量增加(百分比)
    /// 10104		自身暴击增加（百分比）
    /// 10105		自身闪躲增加（百分比）
    /// 10106		自身命中增加(百分比)
    /// 10107		自身暴抗增加(百分比)
    /// 10199		自身全属性增加（百分比）
    /// 10201		玩家攻击力增加（百分比）
    /// 10202		玩家防御力增加（百分比）
    /// 10203		玩家血量增加（百分比）
    /// 10204		玩家暴击增加（百分比）
    /// 10205		玩家闪躲增加（百分比）
    /// 10206		玩家命中增加（百分比）
    /// 10207		玩家暴抗增加(百分比)
    /// 10301		玩家伤害增加（百分比）
    /// 10302		玩家伤害减免（百分比）
    /// 10303		玩家回血（HP回复）
    /// </summary>
    public enum PetSkillType
    {
        /// <summary>
        /// Each value is the listed skill code minus 10100, so 10101 maps to 1, 10199 to 99, 10201
        /// to 101 and 10301 to 201. As a result, self bonuses fall below 100, player stat buffs sit
        /// in the 100s, and player damage, reduction and regeneration effects sit in the 200s.
        /// </summary>
        SelfAttackAddition = 1,
        SelfDefanceAddition = 2,
        SelfHpAddition = 3,
        SelfCriticalDefenceAddition = 4,
        SelfAgiAddition = 5,
        SelfDexAddition = 6,
        SelfCriticalAddition = 7,
        SelfAllAttributeAddition = 99,
        PlayerAttackBuff = 101,
        PlayerDefanceBuff = 102,
        PlayerHpBuff = 103,
        PlayerCriticalDefenceBuff = 104,
        PlayerAgiBuff = 105,
        PlayerDexBuff = 106,
        PlayerCriticalBuff = 107,
        PlayerDamageRate = 201,
        PlayerReductionRate = 202,
        PlayerRegeneration = 203,
    }

    /// <summary>
    /// States a pet switches between: idle, running, casting or attacking.
    /// </summary>
    public enum PetState
    {
        Idle = 0,
        Run = 1,
        CastSkill = 2,
        Attack = 3,
    }
}
