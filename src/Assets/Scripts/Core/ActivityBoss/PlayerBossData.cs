/*
 * Holds the player's own record in a boss fight, parsed from a four-element JSON array, and turns
 * server deadlines into local countdowns. Refresh subtracts currentTime from each deadline to get
 * the time remaining and anchors it to Time.realtimeSinceStartup. Every getter then compares that
 * anchor with the current realtimeSinceStartup, so the countdowns keep running without further
 * server data. The text methods split the remainder with /60 and %60, so the remainder is read as
 * seconds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.ActivityBoss
{
    public class PlayerBossData
    {
        public ObscuredInt RankId;
        public ObscuredLong TotalDamage;
        public ObscuredLong DamageAddtionTime;
        public ObscuredLong ClearCoolDownTime;
        public bool IsKillingMode;
        /// <summary>
        /// Absolute realtimeSinceStartup value at which the damage addition ends; the addition is
        /// active while the clock is below it.
        /// </summary>
        private ObscuredFloat _damageTime;
        private ObscuredFloat _reviveTime;

        public float AdditionTime
        {
            get
            {
                // Clamped so callers get 0 rather than a negative number once the addition has run
                // out.
                float time = _damageTime - Time.realtimeSinceStartup;
                return time > 0 ? time : 0;
            }
        }

        public void Refresh(JsonData jsonData, long currentTime)
        {
            // Array order is rank, total damage, addition deadline, cooldown deadline; the long
            // fields are parsed from their text form.
            RankId = (int) jsonData[0];
            TotalDamage = long.Parse(jsonData[1].ToString());
            DamageAddtionTime = long.Parse(jsonData[2].ToString());
            ClearCoolDownTime = long.Parse(jsonData[3].ToString());
            // A deadline of 0 or less means none, and anchoring 0 seconds makes IsAddition false
            // at once. Example: deadline 1000 with currentTime 940 leaves 60 seconds.
            if (DamageAddtionTime > 0)
            {
                UpdateDamgageTime(DamageAddtionTime - currentTime);
            }
            else
            {
                UpdateDamgageTime(0);
            }
            if (ClearCoolDownTime > 0)
            {
                UpdateReviveTime(ClearCoolDownTime - currentTime);
            }
            else
            {
                UpdateReviveTime(0);
            }
        }

        public string GetTimeText()
        {
            // The cast truncates, so 125.7 seconds left gives 125, formatted as 2 and 5 (minutes
            // and seconds).
            int time = (int) (_damageTime - Time.realtimeSinceStartup);
            return time > 0
                ? string.Format(GameConst.StringBossDamageAdditionTimeText, time/60, time%60)
                : GameConst.StringBossDamageAddtionText;
        }

        public string GetAdditionTimeText()
        {
            int time = (int) (_damageTime - Time.realtimeSinceStartup);
            return time > 0 ? string.Format(GameConst.StringTimeText, time/60, time%60) : string.Empty;
        }

        public int GetReviveTime()
        {
            // Unlike the text methods, this is not clamped and turns negative once the cooldown
            // has passed.
            return (int) (_reviveTime - Time.realtimeSinceStartup);
        }

        public string GetReviveCdText()
        {
            int time = (int) (_reviveTime - Time.realtimeSinceStartup);
            return time > 0
                ? string.Format(GameConst.StringBossReviveText, time/60, time%60)
                : string.Empty;
        }

        public bool IsAddition()
        {
            return _damageTime - Time.realtimeSinceStartup > 0;
        }

        public bool IsCoolDown()
        {
            return _reviveTime - Time.realtimeSinceStartup > 0;
        }

        /// <summary>
        /// Takes seconds from now and stores the absolute end time, so later reads need no further
        /// updates.
        /// </summary>
        public void UpdateReviveTime(float time)
        {
            _reviveTime = time + Time.realtimeSinceStartup;
        }

        public void UpdateDamgageTime(float time)
        {
            _damageTime = time + Time.realtimeSinceStartup;
        }
    }
}
