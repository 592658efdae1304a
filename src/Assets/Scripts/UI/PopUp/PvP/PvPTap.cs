/*
 * The three tabs of the PK form; PvPToggle passes one to UIPvPForm.OnTabChange.
 */
namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PK界面的页签
    /// </summary>
    public enum PvPTap
    {
        PK,
        Chest,
        Record
    }
}
