namespace Assets.Scripts.Core.MainMenu
{
    /// <summary>
    /// 主界面显示的货币的物品编号（与 GameConfig.TokenItem*Id 同一套编号）
    /// </summary>
    public static class TokenId
    {
        public const int diamond = 9002;  //钻石
    }
}
