namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 行会战状态
    /// </summary>
    public enum GuildBattleState
    {
        /// <summary>
        /// The numbers are explicit, so reordering the members does not change them.
        /// </summary>
        Curr0 = 0,  //未匹配(备战)
        War = 1,    //交战中
    }
}
