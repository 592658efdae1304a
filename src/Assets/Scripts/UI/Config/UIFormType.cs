namespace Assets.Scripts.UI.Config
{
    /// <summary>
    /// UI窗体类型（决定挂在UIManager的哪个根节点下）
    /// </summary>
    public enum UIFormType
    {
        /// <summary>
        /// 普通窗体
        /// </summary>
        Normal,
        /// <summary>
        /// 固定窗体
        /// </summary>
        Fixed,
        /// <summary>
        /// 弹出窗体
        /// </summary>
        PopUp
    }
}
