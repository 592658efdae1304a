/*
 * Numbers the shop form's five tabs, from 0 to 4.
 */
namespace Assets.Scripts.UI.Forms.Shop
{
    /// <summary>
    /// 商店页签，加1为服务器商店类型
    /// </summary>
    public enum ShopTabs
    {
        Equipment = 0,
        Consumable = 1,
        Stone = 2,
        Pet = 3,
        Trump = 4
    }
}
