/// <summary>
/// Life cycle of a tip bubble: locked, active, shown, cooling down.
/// </summary>
public enum BubbleStatus
{
    Lock,
    Active,
    Show,
    CoolDown,
}
