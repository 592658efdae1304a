/*
 * Guild tabs. UIGuildMapForm gets each one as a GoToPage value minus GuildMap, so this order must
 * match GoToPage.
 */
namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 公会界面的页签（GoToPage.GuildMap起依次对应）
    /// </summary>
    public enum GuildTab
    {
        Map = 0,
        Info = 1,
        Member = 2,
        Task = 3,
        Skill = 4,
        Boss = 5,
        Shop = 6,
        Rank = 7,
        Box = 8,
        Battle = 9,
        War = 10
    }
}
