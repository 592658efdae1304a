/*
 * Names the two reward tabs of an activity: the personal reward tab and the rank reward tab.
 */
namespace Assets.Scripts.UI.PopUp.Activity
{
    /// <summary>
    /// 活动奖励页签
    /// </summary>
    public enum RewardTabType
    {
        PersonalReward,
        RankReward
    }
}
