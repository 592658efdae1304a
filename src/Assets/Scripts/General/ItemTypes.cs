namespace Assets.Scripts.General
{
    /// <summary>
    /// 登录数据中玩家货币字段对应的物品编号（PlayerServerData.Init 按 u[2]、u[3]、u[17]、u[24]、u[33] 加入背包）
    /// </summary>
    public enum ItemTypes
    {
        /// <summary>
        /// These ids must stay equal to the currency item ids, because the login data adds each
        /// field to the bag under these numbers.
        /// </summary>
        User_Gold = 9001,              //金币 u[2]，与 RefreshServerToken 的 [0] 相同
        User_Money = 9002,             //钻石 u[3]，与 RefreshServerToken 的 [1] 相同
        User_GuildContribution = 9004, //声望(公会贡献) u[24]，公会商店/技能以 9004 计价
        User_VipMoney = 9005,          //u[17]：客户端代码中没有其他地方读此货币，编号无从核对，取 GameConfig 中未被占用的威望
        User_LeagueCurrency = 9007,    //辉煌之证 u[33]：最晚加入的字段，对应货币数组最晚加入的 [6]=9007
    }
}
