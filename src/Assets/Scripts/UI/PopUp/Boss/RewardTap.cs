/*
 * Two tabs of the boss reward view: win rewards and fail rewards.
 */
namespace Assets.Scripts.UI.PopUp.Boss
{
    /// <summary>
    /// Boss奖励界面的页签（胜利/失败奖励）
    /// </summary>
    public enum RewardTap
    {
        Win,
        Fail
    }
}
