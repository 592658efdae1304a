namespace Assets.Scripts.General
{
    /// <summary>
    /// 货币的物品编号（与 TokenType、GameConfig.TokenItem*Id 同一套编号）
    /// </summary>
    public enum EnumToken
    {
        /// <summary>
        /// GameConst.GetTokenNeed tests this same number, 9002, to choose the diamond shortage
        /// text.
        /// </summary>
        Diamond = 9002,  //钻石
    }
}
