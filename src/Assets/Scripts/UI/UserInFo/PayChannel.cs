public enum PayChannelType : byte
{
    None = 0,
    AliPay = 1,
    WxPay = 2
}

public enum PayInfoType
{
    MonthCard = 1,
    Normal = 2,
    FirstPay = 3,
}

public enum PayType
{
    /// <summary>
    /// The values have gaps (5, 10, 20), so never treat them as indices.
    /// </summary>
    Crystal = 0, //钻石
    Normal = 1, //后台录入充值
    MonthCard = 2, //月卡
    GiftBox = 3,//礼包
    GiftBoxVip = 4,//VIP礼包
    Fund = 5,//基金
    MysteryShop = 10,//神秘商店
    GiftLimitBox = 20,//限购礼包
}
