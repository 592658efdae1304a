/*
 * Unpacks one recoverable-resource entry by fixed position into fields and copies its reward list
 * into a flat int array.
 */
using LitJson;

namespace Assets.Scripts.Core.Data
{
    /// <summary>
    /// 一项可找回的资源(/task/info 列表的一项)：
    /// [玩法编号(1-9), 昨天完成次数, 每天总次数, 每次金币找回花费, 每次钻石找回花费, 找回奖励[类型,Id,数量,...]]
    /// </summary>
    public class RecoveryData
    {
        public int Index;
        public int YesterdayCount;
        public int TotalCount;
        public int CoinCost;
        public int DiamondCost;
        public int[] Rewards;

        public RecoveryData(JsonData jsonData)
        {
            Index = (int)jsonData[0];
            YesterdayCount = (int)jsonData[1];
            TotalCount = (int)jsonData[2];
            CoinCost = (int)jsonData[3];
            DiamondCost = (int)jsonData[4];
            JsonData rewardsData = jsonData[5];
            // The array length follows the JSON list, which holds flat type, id, count triples; an
            // empty list gives an empty array.
            Rewards = new int[rewardsData.Count];
            for (int i = 0; i < Rewards.Length; i++)
            {
                Rewards[i] = (int)rewardsData[i];
            }
        }
    }
}
