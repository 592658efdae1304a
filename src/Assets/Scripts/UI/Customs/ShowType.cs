namespace Assets.Scripts.UI.Customs
{
    /// <summary>
    /// 查看物品时的展示方式（决定物品信息界面提供的操作），与物品表Operation字段一致
    /// </summary>
    public enum ShowType
    {
        /// <summary>
        /// 仅展示
        /// </summary>
        Display = 0,
        /// <summary>
        /// 出售
        /// </summary>
        Sell = 1,
        /// <summary>
        /// 背包中使用
        /// </summary>
        InventoryUse = 2,
        /// <summary>
        /// 分解
        /// </summary>
        Decompose = 3,
        /// <summary>
        /// 激活使用
        /// </summary>
        Active = 4,
        /// <summary>
        /// 限时宝箱
        /// </summary>
        TimeChest = 5,
        /// <summary>
        /// 购买
        /// </summary>
        Buy = 6,
        /// <summary>
        /// 强化
        /// </summary>
        Intensity = 7,
        /// <summary>
        /// 查看
        /// </summary>
        View = 8,
        /// <summary>
        /// 商店提示
        /// </summary>
        Tip = 9,
        /// <summary>
        /// 商店提示（可对比装备）
        /// </summary>
        TipWithCompareTouch = 10
    }
}
