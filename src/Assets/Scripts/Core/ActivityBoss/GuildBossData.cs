/*
 * Supplies display and reward details for a boss whose numbers come from the GuildDungeonConfig
 * row looked up by Tid. Init caches that row and sets MaxHp from its Hp, and the getters read boss
 * id, name and level from the cached row, so Init must run before GetBossId.
 */
using Assets.Scripts.General;

namespace Assets.Scripts.Core.ActivityBoss
{
    public class GuildBossData : BaseBossData
    {
        private GuildDungeonConfig _guildDungeonConfig;

        protected override void Init()
        {
            _guildDungeonConfig = GuildDungeonConfig.Get(Tid);
            MaxHp = _guildDungeonConfig.Hp;
        }

        public override BossRewardType GetBossRewardType()
        {
            return BossRewardType.RankReward;
        }

        public override string GetNameAndLevelText()
        {
            // Gives an empty string while no row is cached; otherwise the monster name, two
            // spaces, the level and the GameConst.StringLv suffix.
            return _guildDungeonConfig == null
                ? GameConst.StringEmpty
                : MonsterConfig.Get(_guildDungeonConfig.BossId).MonsterName + "  " + _guildDungeonConfig.BossLevel +
                  GameConst.StringLv;
        }

        public override string GetTimeText()
        {
            return string.Empty;
        }

        public override int GetBossId()
        {
            return _guildDungeonConfig.BossId;
        }

        public override float[] GetShowTransInfo()
        {
            return new float[9] {0f, 0f, 0f, 0f, 0f, 0f, 1f, 1f, 1f};
        }
    }
}
