namespace Assets.Scripts.UI.RedDotTip
{
    /// <summary>
    /// 活动红点的参数
    /// </summary>
    public enum ActicityRedDotType
    {
        Personal = 1
    }
}
