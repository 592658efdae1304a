/*
 * Chest that can be opened after a countdown. TimeRemaining holds an absolute deadline on Unity's
 * Time.time clock rather than a duration. Every read subtracts the current whole second of
 * Time.time to get the seconds left, and the chest counts as openable once that reaches 0 or
 * below.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Items
{
    public class TimeChestItem : ChestItem
    {
        /// <summary>
        /// Deadline in seconds since game start. ResetTime(3600) at Time.time 100.7 stores 3700, so
        /// at Time.time 200.2 the chest has 3500 seconds left.
        /// </summary>
        public ObscuredInt TimeRemaining;

        public int DictionaryKey;

        public TimeChestItem Init(int itemId, int time)
        {
            ItemId = itemId;
            var config = ItemChestConfig.Get(itemId);
            ItemIconId = config.ChestIcon;
            ItemName = config.ChestName;
            Quality = (ItemQuality)config.Grade;
            Discribe = config.ChestDesc;
            OpenLevel = config.Level;
            // A timed chest always counts as a single item.
            CurrentAmount = 1;
            ChestType = config.ChestType;
            ResetTime(time);
            return this;
        }

        public void ResetTime(int time)
        {
            TimeRemaining = (int)(Time.time + time);
        }

        public override string GetAmountText()
        {
            var lastTime = TimeRemaining - (int)Time.time;
            if (lastTime > 0)
            {
                return GetTimeString();
            }
            return GameConst.StringCanOpen;
        }

        public void SetKey(int key)
        {
            DictionaryKey = key;
        }

        public override bool CanOpen()
        {
            return TimeRemaining - (int)Time.time <= 0;
        }

        public int GetRemainTime()
        {
            return TimeRemaining - (int)Time.time;
        }

        public string GetTimeString()
        {
            var time = TimeRemaining - (int)Time.time;
            // Waits of an hour or more use the hour format; shorter ones show minutes and seconds.
            if (time >= GameConst.OneHourSeconds)
            {
                return GameConst.GetFormatTimeHourMinSecLit(time); ;
            }
            return GameConst.GetFormatTimeMinSec(time);
        }

        public string GetTimeUnitString()
        {
            var time = TimeRemaining - (int)Time.time;
            if (time > 0)
            {
                return GameConst.StringTimeChestPre + GetTimeString();
            }
            return GameConst.StringCanOpen;
        }

        public override void ShowOnForm(ShowType display, bool b = false)
        {
            // Always opens the chest form in time-chest mode, ignoring the passed mode and flag.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIChestInfoForm, this, ShowType.TimeChest);
        }

        public override string GetLevelText()
        {
            var lastTime = TimeRemaining - (int)Time.time;
            if (lastTime > 0)
            {
                // Unlike GetTimeString, this always uses minutes and seconds, even for waits of an
                // hour or more.
                return GameConst.GetFormatTimeMinSec(lastTime);
            }
            return GameConst.StringCanOpen;
        }

        public override void Recycle()
        {
            // Returns this object to the shared item pool.
            SingletonObject<Core.Pools.ItemPool>.Instance.RecycleTimeChestItem(this);
        }
    }
}
