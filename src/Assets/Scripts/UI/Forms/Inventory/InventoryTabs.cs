/*
 * Numbers the inventory form's three tabs, from 0 to 2.
 */
namespace Assets.Scripts.UI.Forms.Inventory
{
    /// <summary>
    /// 背包界面的页签
    /// </summary>
    public enum InventoryTabs
    {
        Equipment = 0,
        Chest = 1,
        Consumable = 2
    }
}
