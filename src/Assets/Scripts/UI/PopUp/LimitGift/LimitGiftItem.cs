/*
 * Drives the countdown badge for the current time-limited gift. UpdateGiftState picks the gift
 * tier the player's level has unlocked and checks the rewards array and the stored start time for
 * that tier. It then hides the object, starts a one-second display countdown, or waits out a delay
 * phase while showing the previous tier's countdown if that one still has time left. Both timers
 * run through InvokeRepeating on this component, so CloseTime and CloseDelyTime cancel them by
 * method name. UILimitGiftForm also reads the remaining seconds kept in timeSecond.
 */
namespace Assets.Scripts.UI.PopUp.LimitGift
{
    using System;
    using Assets.Scripts.General;
    using Assets.Scripts.UI.PopUp;
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.UI.Tips;
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets.Scripts.Tools;
    using UnityEngine.UI;
    using UnityEngine;

    public class LimitGiftItem : MonoBehaviour
    {
        public Text timeText;

        public int GiftID;

        private LimitGiftConfig limitGiftConfig;

        /// <summary>
        /// Remaining seconds of the visible countdown, stored as an obscured int and decremented
        /// once per CheckTimeShow call.
        /// </summary>
        public ObscuredInt timeSecond;

        /// <summary>
        /// Seconds left before the current tier's display window opens.
        /// </summary>
        private int delyTime;

        private void CheckTimeShow()
        {
            // Formats the time as hours:minutes:seconds, so 3725 shows 01:02:05. On the tick after
            // zero is shown, the repeat is cancelled and the object is hidden.
            if (timeSecond >= 0)
            {
                timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSecond / 3600, timeSecond % 3600 / 60, timeSecond % 60);
                timeSecond--;
            }
            else
            {
                CloseTime();
                gameObject.SetActive(false);
            }
        }

        private void CheckDelyTime()
        {
            if (delyTime >= 0)
            {
                delyTime--;
            }
            else
            {
                // When the delay runs out, the delay timer stops, the tier is recomputed, and its
                // countdown starts if time remains.
                CloseDelyTime();

                CloseTime();
                GiftID = GetCurrentGiftId();
                int n = GetLevelIndex(LimitGiftConfig.Get(GiftID).Level);

                timeSecond = ComputeShowTime(GiftID, n);
                if (timeSecond > 0)
                {
                    gameObject.SetActive(true);
                    InvokeRepeating("CheckTimeShow", 0.1f, 1f);
                }
            }
        }

        public void CloseTime()
        {
            CancelInvoke("CheckTimeShow");
        }

        private void CloseDelyTime()
        {
            CancelInvoke("CheckDelyTime");
        }

        /// <summary>
        /// Counts the configs whose Level the player has reached, and the count is used as the gift
        /// id. With tiers at levels 10, 20 and 30 and player level 25 the id is 2; 0 means no tier
        /// is unlocked.
        /// </summary>
        private int GetCurrentGiftId()
        {
            int id = 0;
            foreach (LimitGiftConfig config in LimitGiftConfig.GetValues())
            {
                if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= config.Level)
                {
                    id++;
                }
            }

            return id;
        }
        
        public void UpdateGiftState(int[] rewards)
        {
            // Cancels a running countdown before choosing again, so repeated calls do not stack
            // display repeats.
            CloseTime();

            GiftID = GetCurrentGiftId();
            if (GiftID <= 0)
            {
                gameObject.SetActive(false);
            }
            else if(rewards.Length < GiftID || rewards[GiftID - 1] == 0)
            {
                // rewards is indexed by id - 1, and a zero or missing entry is what lets this tier
                // be shown.
                int n = GetLevelIndex(LimitGiftConfig.Get(GiftID).Level);
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LimitGiftTimeList.Count > n)
                {
                    timeSecond = ComputeShowTime(GiftID, n);
                    if (timeSecond > 0)
                    {
                        // A show time above the tier's Time means its Delay part has not passed.
                        // The extra seconds become delyTime, and meanwhile the previous tier is
                        // shown if its reward entry is zero or missing and its own time is
                        // positive. With Time 3600, Delay 600 and 100 seconds elapsed, the show
                        // time is 4100 and the delay is 500.
                        if (timeSecond > LimitGiftConfig.Get(GiftID).Time)
                        {
                            delyTime = timeSecond - LimitGiftConfig.Get(GiftID).Time;
                            InvokeRepeating("CheckDelyTime", 0.1f, 1f);
                            var nextId = GiftID - 1;
                            if(nextId > 0)
                            {
                                if(rewards.Length < nextId || rewards[nextId - 1] == 0)
                                {
                                    int nextN = GetLevelIndex(LimitGiftConfig.Get(nextId).Level);
                                    int nextTimeSecond = ComputeShowTime(nextId, nextN);
                                    if (nextTimeSecond > 0)
                                    {
                                        gameObject.SetActive(true);
                                        GiftID = nextId;
                                        timeSecond = nextTimeSecond;
                                        InvokeRepeating("CheckTimeShow", 0.1f, 1f);
                                    }
                                }
                            }
                        }
                        else
                        {
                            gameObject.SetActive(true);
                            InvokeRepeating("CheckTimeShow", 0.1f, 1f);
                        }
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else{
                gameObject.SetActive(false);
            }
        }

        private int ComputeShowTime(int giftId, int listIndex)
        {
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LimitGiftTimeList.Count > listIndex)
            {
                int getTime = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LimitGiftTimeList[listIndex];
                // Remaining seconds = Time + Delay - seconds since the stored Unix start time. The
                // result is negative once expired, and the method returns 0 when no start time
                // exists at that index.
                int showTime = LimitGiftConfig.Get(giftId).Time + LimitGiftConfig.Get(giftId).Delay - (int)(DateTime.Now - GameConst.UnixTimeStampToDateTime(getTime)).TotalSeconds;
                return showTime;
            }
            return 0;
        }

        /// <summary>
        /// Returns the index of level in LimitGiftLevelList, or the list's Count when it is absent;
        /// the callers' Count &gt; index checks then fail and the gift stays hidden.
        /// </summary>
        private int GetLevelIndex(int level)
        {
            int n;
            for (n = 0; n < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LimitGiftLevelList.Count; n++)
            {
                if (level == MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LimitGiftLevelList[n])
                    break;
            }
            return n;
        }
    }
}
