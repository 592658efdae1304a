/// <summary>
/// avatar和挂件类型
/// </summary>
public enum AvatarType 
{
    /// <summary>
    /// Values start at 1, so an unset value matches neither Avatar nor Frame.
    /// </summary>
    Avatar = 1,
    Frame = 2,
}
