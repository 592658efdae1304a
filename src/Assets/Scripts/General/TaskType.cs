namespace Assets.Scripts.General
{
    /// <summary>
    /// 任务/成就的条件种类(AchivRequireConfig.Id)
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Values are AchivRequireConfig ids, so each number must match its config row. Renaming is
        /// fine, but renumbering is not.
        /// </summary>
        PlayerLevel = 1,        //角色等级
        Level = 2,              //通关关卡
        CombatePower = 3,       //战力
        EquipIntensity = 4,     //强化等级
        EquipStarLevel = 5,     //升星等级
        EquipStoneLevel = 6,    //宝石等级
        EquipGrade = 7,         //装备品阶
        SkillLevel = 8,         //技能等级
        WingLevel = 9,          //翅膀等级
        VipLevel = 10,          //VIP等级
        GetCoin = 11,           //获得金币
        UseCoin = 12,           //消耗金币
        GetDiamond = 13,        //获得钻石
        UseDiamond = 14,        //消耗钻石
        SignTimes = 15,         //签到次数
        EnterArena = 16,        //参加擂台
        WinArena = 17,          //擂台胜利
        EnterPkTimes = 18,      //竞技次数
        WinPkTimes = 19,        //竞技胜利
        MysteryShop = 20,       //神秘商店购买
        Activity = 21,          //活跃度
        Reborn = 22,            //转生
        ReinLevel = 23,         //转生后通关
        ReinPlayerLevel = 24,   //转生后等级
        LevelRank = 25,         //关卡排名
        CombatePowerRank = 26,  //战力排名
        /// <summary>
        /// Occuption1 to Occuption9 take the consecutive values 31 to 39. The values 27 to 30 are
        /// not assigned by this enum.
        /// </summary>
        Occuption1 = 31,        //使用道具(神器任务)
        Occuption2 = 32,
        Occuption3 = 33,
        Occuption4 = 34,
        Occuption5 = 35,
        Occuption6 = 36,
        Occuption7 = 37,
        Occuption8 = 38,
        Occuption9 = 39,
    }
}
