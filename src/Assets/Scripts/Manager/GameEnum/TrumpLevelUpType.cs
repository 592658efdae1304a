/// <summary>
/// 神器升级类型
/// </summary>
public enum TrumpLevelUpType
{
    /// <summary>
    /// LevelGrade is 0, so a default value selects it.
    /// </summary>
    LevelGrade = 0, //等级阶数
    Level = 1, //普通等级
}
