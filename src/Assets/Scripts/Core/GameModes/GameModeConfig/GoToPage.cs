/// <summary>
/// Page codes are grouped by hundreds: 1xx features, 2xx VIP levels and guides, 3xx activities, 4xx
/// shops, 5xx role screens, 6xx guild, 1000 and up rifts.
/// </summary>
public enum GoToPage
{
    None = 0,
    GoldCardPage = 101,// 30天月卡（每日可领取60钻石，30天后失效）
    PlatinumCardPage = 102,///铂金卡（每日领取150钻石，60天后失效）
    RainBowCardPage = 103,//彩虹卡（每日领取350钻石，90天后失效）
    PayPage = 105,//充值页面

    InventoryChestPage = 111,//宝箱
    MapPage = 121,//野外
    InventoryEquipment = 122,//装备
    RiftPage = 123,//试炼
    PvpPage = 124,//决斗场
    PlayerTitlePage = 125,//称号
    VipDungeonPage = 126,//VIP副本
    RankPage = 127,//排行榜

    ArtifactPage = 130,//斗篷
    SuitPage = 131,//灵装
    WorldBossPage = 132,//世界BOSS
    OccuptionCreatePage = 133,//角色创建
    PowerUpPage = 134,//战力-角色强化等
    Friends=135,//好友系统
    Guild=136,//工会

    ReBorn=137,//转生系统
    Pet=138,//宠物系统
    Trump=139,//神器系统
    /// <summary>
    /// TrumpList is a four-digit code outside the 1xx block; it extends Trump's 139 with a trailing
    /// digit.
    /// </summary>
    TrumpList=1391,//神器系统
    Transport=140, //押镖
    SecretShop=141, //神秘商店
    BuyCoin=142, //充能
    ArenaPage=151,//竞技场
    ServerArenaPage=152,//跨服竞技场

    ArenaShopPage=153,//竞技场商城
    KingBattlePage=154,//王者争霸赛
    KingShop=155,//王者争霸商店
    ArenaKingWeapon=156,//小龙女武器
    ArenaKingShop=157,//小龙女商店
    TaskPage=161,//任务
    SignPage=162,//签到
    CurrentVIPPage=200,

    /// <summary>
    /// Each VIP page is 200 plus the VIP level, e.g. Vip7Page = 200 + 7 = 207. CurrentVIPPage uses
    /// 200 itself.
    /// </summary>
    Vip1Page=201,
    Vip2Page=202,
    Vip3Page=203,
    Vip4Page=204,
    Vip5Page=205,
    Vip6Page=206,
    Vip7Page=207,
    Vip8Page=208,
    Vip9Page=209,
    Vip10Page=210,
    Vip11Page=211,
    Vip12Page=212,
    Vip13Page=213,
    Vip14Page=214,
    Vip15Page=215,

    AchievementGuide1Page=231,//MVP引导页面
    AchievementGuide2Page=232,//退出游戏引导页面
    AchievementGuide3Page=233,//好友界面引导页面
    AchievementGuide4Page=234,//签到界面引导页面
    AchievementGuide5Page=235,//领取签到奖励引导

    ActivityPage = 301,//活动
    
    ShopEquipPage=401,//装备商店
    ShopStonePage=402,//宝石商店
    /// <summary>
    /// Shop item pages run 411-420 and pet and trump shops step to 421 and 431, so each shop family
    /// keeps its own tens block.
    /// </summary>
    ShopItem1Page=411,//坐骑商店
    ShopItem2Page=412,//羽翼商店
    ShopItem3Page=413,//称号商店
    ShopItem4Page=414,//斗篷商店
    ShopItem5Page=415,//全身铠甲商店
    ShopItem6Page=416,//光环商店
    ShopItem7Page=417,//神器商店
    ShopItem8Page=418,//坐骑商店
    ShopItem9Page=419,//装备锻造商店
    ShopItem10Page=420,//装备融合商店
    ShopPet1Page = 421,//宠物商店
    ShopPet2Page = 422,//宠物商店
    ShopPet3Page = 423,//宠物商店
    ShopPet4Page = 424,//宠物商店
    ShopPet5Page = 425,//宠物商店
    ShopPet6Page = 426,//宠物商店
    ShopTrump1Page = 431,//神器商店
    ShopTrump2Page = 432,//神器商店
    ShopTrump3Page = 433,//神器商店
    ShopTrump4Page = 434,//神器商店
    ShopTrump5Page = 435,//神器商店
    ShopTrump6Page = 436,//神器商店



    RolePage=501,//角色
    MakeEquip=502,//锻造
    EquipIntensityPage=511,//装备强化
    EquipStarPage=512,//装备升星
    EquipStonePage=513,//宝石镶嵌
    WingsPage=521,//羽翼

    SkillPage=531,//技能



    GuildMap=600,//公会主界面
    GuildInfo=601,//公会信息
    GuildMember=602,//公会成员
    GuildTask=603,//公会任务
    GuildSkill=604,//公会技能
    GuildBoss=605,//公会BOSS
    GuildShop=606,//公会商店
    GuildRank=607,//公会排行榜
    GuildBox=608,//守护宝箱
    GuildBattle=609,//公会争霸赛
    GuildWar=610,//公会战

    /// <summary>
    /// Rift entries sit at 1000 and then step by ten: 1001, 1011, 1021 up to 1051.
    /// </summary>
    RiftMainPage = 1000,//试炼入口
    VIPRiftPage = 1001,//VIP副本
    EquipRiftPage = 1011,//装备副本
    CoinRiftPage = 1021,//仙羽副本
    FeatherRiftPage = 1031,//羽仙副本
    ItemRiftPage = 1041,//物品副本
    TowerRiftPage = 1051,//无尽深渊


}
