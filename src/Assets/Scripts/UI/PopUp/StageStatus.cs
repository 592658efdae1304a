/*
 * The states a stage icon can be in; Length, equal to 3, follows the three states and matches
 * their count.
 */
namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// 无尽塔/副本关卡图标的状态
    /// </summary>
    public enum StageStatus
    {
        Passed = 0,
        Current,
        Locked,
        Length,
    }
}
