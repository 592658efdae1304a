namespace Assets.Scripts.General
{
    /// <summary>
    /// 货币的物品编号（与 TokenType、GameConfig.TokenItem*Id 同一套编号）
    /// </summary>
    public enum Token
    {
        /// <summary>
        /// 钻石：PkManager 用它购买竞技次数（每次 购买次数*5+10，与秘境购买次数的钻石算法同式），
        /// GameConfig 的货币编号里除 9002 钻石外没有可购买次数的货币
        /// </summary>
        EnergyStone = 9002,
    }
}
