public enum AccountStatus
{
    /// <summary>
    /// Default is 0, so an unset status means an ordinary player.
    /// </summary>
    Default = 0, //默认玩家
    Forbidden = 1, //黑名单
    WhiteList = 2, //白名单 
    GreenList = 3, //绿名单
}
