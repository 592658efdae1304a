/*
 * Numbers the strengthening form's three tabs, from 0 to 2.
 */
namespace Assets.Scripts.UI.Forms.Intensity
{
    /// <summary>
    /// 强化界面的页签
    /// </summary>
    public enum IntensityTabs
    {
        Intensity = 0,
        Star = 1,
        Stone = 2
    }
}
