namespace Assets.Scripts.UI.Config
{
    /// <summary>
    /// UI窗体的显示方式
    /// </summary>
    public enum UIShowFormMode
    {
        /// <summary>
        /// 普通显示，与其他窗体并存
        /// </summary>
        Normal,
        /// <summary>
        /// 反向切换，入栈显示，关闭时恢复下层窗体
        /// </summary>
        ReverseChange,
        /// <summary>
        /// 显示时隐藏其他所有窗体
        /// </summary>
        HideOther
    }
}
