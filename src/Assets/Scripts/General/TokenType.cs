namespace Assets.Scripts.General
{
    /// <summary>
    /// 货币的物品编号
    /// </summary>
    public enum TokenType
    {
        /// <summary>
        /// These are the same ids as ItemTypes.User_Gold and User_Money, so keep the two enums
        /// equal.
        /// </summary>
        COIN = 9001,     //金币
        DIAMOND = 9002,  //钻石
    }
}
