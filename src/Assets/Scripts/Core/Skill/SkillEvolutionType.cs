namespace Assets.Scripts.Core.Skill
{
    /// <summary>
    /// 技能进化（适应）类型，即 SkillAdaptUpgradeConfig.Adapt 中的 SkillAdaptConfig 编号。
    /// 编号按各职业 EvolutionSkill 中分支的共同顺序排列：先是通用类型，再按职业（战士、法师、猎人）排专属类型
    /// </summary>
    public enum SkillEvolutionType
    {
        AttackRange = 1,              //范围
        AttackRate = 2,               //攻击比例
        Leech = 3,                    //技能吸血
        ReduceCd = 4,                 //cd缩短
        ClearCd = 5,                  //清除cd
        Duration = 6,                 //持续时间
        Invisiable = 7,               //隐身
        WarriorBloodDefaultAdd = 8,   //战士：主伤害比例
        WarriorDizzyAdd = 9,          //战士：眩晕时间
        WarriorAttackAdd = 10,        //战士：主伤害比例
        WizzardDoubleStone = 11,      //法师：双倍石头几率
        WizzardInciAdd = 12,          //法师：副伤害比例
        WizzardSheildAdd = 13,        //法师：护盾主比例
        WitchHunterSpritedAdd = 14,   //猎人：主伤害比例
    }
}
