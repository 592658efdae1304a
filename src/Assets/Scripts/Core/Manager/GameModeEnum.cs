namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 游戏玩法类型
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order. Add new modes at the end to keep
        /// existing numbers.
        /// </summary>
        Loading,  //loading界面
        LevelNormal, //关卡活动
        LevelBoss, //boss关卡
        EquipDungeon, //装备副本
        PlayerKilling, //玩家pk
        Arena, //竞技场
        WorldBoss, //世界boss
        MultiplayerBoss, //多人boss
        CrossServerArena, //竞技场
        VipDungeon, //金币副本
        GoldDungeon, //仙羽副本
        FeatherDungon, //羽仙副本
        ItemDungeon, //物品副本
        OtherDungeon, //其他副本
        EndlessTower, //无尽深渊
        GangBoss, //小队boss
        GuildBoss, //公会boss
        RobTransport, //抢镖
        DefendHome, //活动抢镖
        GuildBattle, //工会争霸赛
        TreasureBox, //战场宝箱
        KingBattle, //王者争霸赛
    }

    /// <summary>
    /// 升级类型
    /// </summary>
    public enum LevelUpType
    {
        /// <summary>
        /// Values are explicit and contiguous 0-9, so the next new type takes 10.
        /// </summary>
        PlayerLevelUp = 0,
        WingUp = 1,
        IntensityUp = 2,
        StarUp = 3,
        StoneUp = 4,
        LevelUp = 5,
        RebornSuccess = 6,
        MakeSuccess = 7,
        LevelUpFail = 8,
        Active = 9,
    }
}
