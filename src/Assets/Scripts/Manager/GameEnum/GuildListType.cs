/// <summary>
/// Selects which guild list to show: members, applicants, or the battle score ranking.
/// </summary>
public enum GuildListType 
{
    GuildMember = 0,
    GuildApply,
    GuildBattleScoreRank,
}
