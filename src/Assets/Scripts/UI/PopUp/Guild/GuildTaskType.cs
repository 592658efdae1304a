namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 行会任务(GuildTaskConfig.Id)
    /// </summary>
    public enum GuildTaskType
    {
        /// <summary>
        /// Values must equal GuildTaskConfig ids; do not renumber.
        /// </summary>
        GuildGrade = 1,   //行会升级
        GuildBattle = 2,  //行会战
        GuildBoss = 3,    //行会Boss
    }
}
