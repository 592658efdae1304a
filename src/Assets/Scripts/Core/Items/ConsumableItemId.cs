namespace Assets.Scripts.Core.Items
{
    /// <summary>
    /// 特殊消耗道具的编号（与 GameConfig.Item*Id 同一套编号）
    /// </summary>
    public enum ConsumableItemId
    {
        TrumpUpLevel = 102,  //战旗升级材料：魂石，GameConfig.ItemSoulStoneId（UIIntensityTrumpForm 记为 _isSoulStoneNum）
        TrumpUpGrade = 103,  //战旗突破材料：灵石，GameConfig.ItemSpititStoneId（UIIntensityTrumpForm 记为 _isSpititStoneNum）
    }
}
