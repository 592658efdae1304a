/// <summary>
/// Category values numbered from 0 upward, from normal through tower.
/// </summary>
public enum CateGory
{
    Normal = 0,
    Reward,
    PK,
    Arena,
    Tower,
}
