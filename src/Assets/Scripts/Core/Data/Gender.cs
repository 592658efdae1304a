/// <summary>
/// 玩家性别
/// </summary>
public enum Gender
{
    Male = 1,
    /// <summary>
    /// Female is 0, so an unset Gender value reads as Female.
    /// </summary>
    Female = 0,
}
