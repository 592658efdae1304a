/*
 * The declaration order here sets the sort order of PlayerTittleData entries.
 */
namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    /// <summary>
    /// 称号条的显示方式
    /// </summary>
    public enum TitleShowType
    {
        Active,
        Intensity,
        View
    }
}
