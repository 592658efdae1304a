namespace Assets.Scripts.UI.PopUp.PowerUp
{
    /// <summary>
    /// 战力提升界面（UIPowerUpForm）要打开的提升系统
    /// </summary>
    public enum SystemType
    {
        /// <summary>
        /// Sole member, so it is also the default value zero.
        /// </summary>
        LvUp,  //角色升级
    }
}
