/// <summary>
/// Ranking kinds stored as a byte; values 1–7 are declared out of numeric order.
/// </summary>
public enum CommonRankType : byte
{
    RankPlayerLevel = 2,
    RankCombatPower = 1,
    RankArena = 4,
    RankWing = 6,
    RankLevel = 5,
    RankPlayerKill = 3,
    RankTower = 7,
}
