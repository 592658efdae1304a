/*
 * Quality tiers whose values are target frame rates: 45 and 60.
 */
namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 画质档位，值为对应的目标帧率
    /// </summary>
    public enum AppQuality
    {
        High = 45,
        Extreme = 60,
    }
}
