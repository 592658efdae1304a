namespace Assets.Scripts.General
{
    /// <summary>
    /// GameConfigConfig 的配置编号
    /// </summary>
    public enum ConfigType
    {
        /// <summary>
        /// 竞技(PK)次数恢复一次所需分钟数。10xx 为竞技场一组（1002 清除竞技场挑战时间CD花费，1003 刷新对手，
        /// 1004 强制挑战，1005 对手个数，见 GameConfig），1001 是该组中唯一未被引用的编号
        /// </summary>
        PkTime = 1001,
    }
}
