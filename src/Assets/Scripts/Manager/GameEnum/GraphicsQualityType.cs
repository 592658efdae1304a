/// <summary>
/// Three graphics quality levels, ordered so that a higher value means higher quality.
/// </summary>
public enum GraphicsQualityType
{
    Low = 0,
    Mid = 1,
    High = 2,
}
