namespace Assets.Scripts.UI.PopUp.Activity
{
    /// <summary>
    /// 运营活动类型（/activity/list 每项的第3个值）
    /// 编号取自各活动的配置表：ActvRoulette、ActvConsume、ActvOnSale、ActvDrawCard、ActvPayTotal、ActvLoginTotal、
    /// ActvDayDayPay、ActvLimExch、ActvLimStand、Actv10Store、Actv11Board，即表名中的 10、11 与
    /// ActivityData/ActivityBar/SpriteManager 中按此顺序排列的分支
    /// </summary>
    public enum ActivityType
    {
        Lottery = 1,        //转盘抽奖
        Comsume = 2,        //消费排行
        Sale = 3,           //限时特卖
        FlopCard = 4,       //翻牌
        Recharge = 5,       //累计充值
        Login = 6,          //累计登录
        DailyRecharge = 7,  //天天充值
        ItemExchange = 8,   //限时兑换
        ItemCollect = 9,    //限时收集
        Shop = 10,          //活动商店
        ActvBoard = 11,     //活动公告
    }
}
