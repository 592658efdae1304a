/*
 * Supplies boss details from one of two config tables keyed by Tid, chosen by HpType:
 * BossInfiniteConfig for Infinity and BossGrowthConfig for Limited. Each getter switches on HpType
 * the same way. Any other HpType gives null for the name text and the transform, and 0 for the
 * boss id. Init sets MaxHp only for Limited bosses.
 */
using Assets.Scripts.General;

namespace Assets.Scripts.Core.ActivityBoss
{
    public class WorldBossData : BaseBossData
    {
        protected override void Init()
        {
            // Infinity bosses leave MaxHp untouched here, since only the growth table is read for
            // it.
            if (HpType == BossHPType.Limited)
            {
                MaxHp = BossGrowthConfig.Get(Tid).Hp;
            }
        }

        public override BossRewardType GetBossRewardType()
        {
            // Limited always yields RankReward. Infinity casts the number stored in its config row
            // to the enum. Any other HpType falls back to the RankReward default.
            BossRewardType bossRewardType = BossRewardType.RankReward;
            switch (HpType)
            {
                case BossHPType.Infinity:
                    bossRewardType = (BossRewardType) BossInfiniteConfig.Get(Tid).RewardType;
                    break;
                case BossHPType.Limited:
                    bossRewardType = BossRewardType.RankReward;
                    break;
            }
            return bossRewardType;
        }

        public override string GetNameAndLevelText()
        {
            switch (HpType)
            {
                case BossHPType.Infinity:
                    // Format is monster name, two spaces, level, then the GameConst.StringLv
                    // suffix; the config row is looked up twice.
                    return MonsterConfig.Get(BossInfiniteConfig.Get(Tid).BossId).MonsterName + "  " +
                           BossInfiniteConfig.Get(Tid).BossLevel + GameConst.StringLv;
                case BossHPType.Limited:
                    return MonsterConfig.Get(BossGrowthConfig.Get(Tid).BossId).MonsterName + "  " +
                           BossGrowthConfig.Get(Tid).BossLevel + GameConst.StringLv;
                default:
                    return null;
            }
        }

        public override int GetBossId()
        {
            switch (HpType)
            {
                case BossHPType.Infinity:
                    return BossInfiniteConfig.Get(Tid).BossId;
                case BossHPType.Limited:
                    return BossGrowthConfig.Get(Tid).BossId;
                default:
                    return 0;
            }
        }

        public override float[] GetShowTransInfo()
        {
            switch (HpType)
            {
                case BossHPType.Infinity:
                    return BossInfiniteConfig.Get(Tid).Transform;
                case BossHPType.Limited:
                    return BossGrowthConfig.Get(Tid).Transform;
                default:
                    return null;
            }
        }
    }
}
