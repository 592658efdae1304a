namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 行会职位(服务器的职位编号)
    /// </summary>
    public enum GuildTittle
    {
        /// <summary>
        /// Numbers come from the server and GuildMemberItem casts raw ints to this enum; keep them
        /// fixed.
        /// </summary>
        None = 0,
        Normal = 1,        //成员
        ViceChairman = 2,  //副会长
        Chairman = 3,      //会长
    }
}
