namespace Assets.Scripts.UI.PopUp.Set
{
    /// <summary>
    /// 设置界面的页面
    /// </summary>
    public enum SetType
    {
        /// <summary>
        /// Values index UISetForm.setList. Its index 3, the redeem-code page, has no member here.
        /// </summary>
        Set = 0,   //设置页
        Name = 1,  //改名
        Icon = 2,  //换头像
    }
}
