namespace Assets.Scripts.General
{
    /// <summary>
    /// 服务器返回数据里的字段名
    /// </summary>
    public static class DataKey
    {
        /// <summary>
        /// 商店数据里的装备列表
        /// </summary>
        public const string Data_y = "y";
    }
}
