/*
 * Tracks which online reward comes next and when it can be claimed. The deadline is stored as a
 * realtimeSinceStartup value, so the countdown advances without any per-frame updates.
 * CheckNextReward moves to the next reward and restarts the timer only while rewards remain.
 */
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Data
{
    /// <summary>
    /// 在线奖励："o"：[已领取的个数, 距下一个奖励可领取的秒数]。
    /// 第 RewardIndex+1 个 OnlineRewardConfig 是下一个奖励，它的 Time(秒)是领完上一个后要在线的时间
    /// </summary>
    public class OnLineRewardData
    {
        public int RewardIndex;
        private float _rewardTime; //可领取时的 realtimeSinceStartup

        public OnLineRewardData(JsonData onlineJson)
        {
            RewardIndex = (int)onlineJson[0];
            SetLeftTime((int)onlineJson[1]);
        }

        public bool HasReward
        {
            // Returns false once the index reaches the number of configured rewards.
            get { return RewardIndex < OnlineRewardConfig.GetDictionary().Count; }
        }

        public bool IsTimeUp
        {
            get { return GetLeftTime() <= 0; }
        }

        private int GetLeftTime()
        {
            // Rounds up, so 0.2 s remaining shows as 1; a passed deadline is clamped to 0.
            int time = Mathf.CeilToInt(_rewardTime - Time.realtimeSinceStartup);
            return time > 0 ? time : 0;
        }

        public string GetTimeString()
        {
            return GameConst.GetFormatTimeMinSec(GetLeftTime());
        }

        /// <summary>
        /// 领取后轮到下一个奖励，重新计时
        /// </summary>
        public void CheckNextReward()
        {
            RewardIndex++;
            if (HasReward)
            {
                // The next wait comes from config key RewardIndex+1: after the first claim,
                // RewardIndex is 1 and config 2 is used. When no reward remains, the old deadline
                // stays in place.
                SetLeftTime(OnlineRewardConfig.Get(RewardIndex + 1).Time);
            }
        }

        private void SetLeftTime(int seconds)
        {
            _rewardTime = Time.realtimeSinceStartup + seconds;
        }
    }
}
