/*
 * Names mail red dot values; only Personal, 1, is defined.
 */
namespace Assets.Scripts.UI.RedDotTip
{
    /// <summary>
    /// 邮件红点的值：1个人邮件，2皇家信件
    /// </summary>
    public enum RedMailCountType
    {
        Personal = 1
    }
}
