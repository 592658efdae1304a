namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
    /// <summary>
    /// 七日狂欢的操作(/seven/action 的 a)
    /// </summary>
    public enum SevenDayActionType
    {
        /// <summary>
        /// The numeric values are sent to the server as they are, so keep them unchanged.
        /// </summary>
        Reward = 1,    //领取目标奖励
        Purchase = 2,  //折扣购买
        Rebate = 3,    //充值返利
    }
}
