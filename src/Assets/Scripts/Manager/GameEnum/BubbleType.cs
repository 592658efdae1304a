/// <summary>
/// 气泡类型与聊天频道定义一样
/// </summary>
public enum BubbleTipType 
{
    /// <summary>
    /// Values start at 1, not 0, and run through 11 with no gaps.
    /// </summary>
    Rift = 1,
    Pk = 2,
    Arena = 3,
    Task = 4,
    Inventory = 5,
    Sign = 6,
    JumpStage = 7,
    WordBoss = 8,
    Suit= 9,
    Weapon = 10,
    Compare = 11
}
