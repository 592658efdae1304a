/// <summary>
/// 活动boss类型
/// </summary>
public enum AcivityBossType
{
    /// <summary>
    /// Values are implicit 0-2 in declaration order, so reordering changes the stored numbers.
    /// </summary>
    WorldBoss,  // 世界boss
    GuildBoss,  // 帮派boss
    MultiplayrBoss, // 组队boss
}
