namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// 宝箱奖励预览的来源
    /// </summary>
    public enum BoxRewardType
    {
        /// <summary>
        /// The values are explicit, and 0 is the default for an unset field.
        /// </summary>
        TaskBox = 0,         //活跃度宝箱
        ServerArenaBox = 1,  //巅峰竞技宝箱
    }
}
