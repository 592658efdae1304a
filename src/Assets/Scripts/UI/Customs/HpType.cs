namespace Assets.Scripts.UI.Customs
{
    /// <summary>
    /// 多层血条的血量类型
    /// </summary>
    public enum HpType
    {
        Infinity,  //无限血量：血条层循环滚动
        Finity,    //有限血量：按层数显示剩余血量
    }
}
