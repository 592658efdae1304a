namespace Assets.Scripts.General
{
    /// <summary>
    /// 装备所在位置（登录数据 "e" 中每件装备的第5个值）
    /// </summary>
    public enum BagType : byte
    {
        BAG_TYPE_BODY = 1,  //穿在身上；不是此值的装备进背包。客户端只比较此值，编号无从核对，取 0 以外的第一个值
    }
}
