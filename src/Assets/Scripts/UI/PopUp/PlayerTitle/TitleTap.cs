/*
 * Tabs of the title form; each PlayerTitleToggle is bound to one of them.
 */
namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    /// <summary>
    /// 称号界面的页签
    /// </summary>
    public enum TitleTap
    {
        MainTitle,
        TitleList,
        TitleInventory
    }
}
