/*
 * Enums for activity bosses: whether HP is capped or unlimited, which reward scheme applies, and
 * the boss state from alive through activity end.
 */
namespace Assets.Scripts.Core.ActivityBoss
{
    public enum BossHPType
    {
        Infinity = 1,
        Limited = 2,
    }

    public enum BossRewardType
    {
        RankReward = 1,
        DamgageReward = 2,
    }

    /// <summary>
    /// 组队boss boss状态
    /// </summary>
    public enum BossStatus
    {
        Alive = 0,
        Dying = 1,
        Dead = 2,
        ActivityEnd = 3
    }
}
