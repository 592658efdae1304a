/*
 * Escort cart grades, valued 1 to 5 in order; no member has the value 0.
 */
namespace Assets.Scripts.UI.PopUp.Transport
{
    /// <summary>
    /// 镖车品级(TransportConfig 的车等级)
    /// </summary>
    public enum TransportCarType
    {
        Normal = 1,
        Good = 2,
        Rare = 3,
        Epic = 4,
        Legend = 5,
    }
}
