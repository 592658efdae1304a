/// <summary>
/// Transport cart grades, from None at 0 up to Rich at 5.
/// </summary>
public enum TransportCarQuality
{
    None =0,
    Low,
    Mid,
    High,
    Super,
    Rich,
}
