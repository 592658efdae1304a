/// <summary>
/// 玩家付费身份
/// </summary>
public enum UserPayType : byte
{
    /// <summary>
    /// This enum is byte-backed. Normal is 0, so an unset value is a normal payer.
    /// </summary>
    Normal = 0, //普通身份
    WightList = 1, //白名单
    DarkList = 2, //灰名单
    GreenList = 3, //绿名单
}
