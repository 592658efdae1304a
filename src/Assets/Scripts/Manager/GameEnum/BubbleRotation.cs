/// <summary>
/// Six corner and side orientations for a tip bubble.
/// </summary>
public enum BubbleRotation
{
    TopLeft,
    TopRight,
    Left,
    Right,
    BottomLeft,
    BottomRight,
}
