/*
 * Holds one activity boss's state from the server and turns it into HP values and countdowns for
 * display. SetData parses a server JSON object, marks when it was read on Unity's real-time clock,
 * and then calls the subclass's Init, which fills in config-based values. The stored second counts
 * (OpenSeconds, CloseTime, DyingTime) are snapshots taken at that moment. GetLastSeconds subtracts
 * the real time elapsed since then, so countdowns keep running between server refreshes.
 */
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.ActivityBoss
{
    /// <summary>
    /// 活动Boss（世界Boss、公会Boss）的当前数据：配置Id、血量类型、状态、已受伤害与开放/关闭倒计时
    /// </summary>
    public abstract class BaseBossData
    {
        /// <summary>
        /// 距离开始多少秒以内算“即将开始”
        /// </summary>
        private const int CloseToStartSeconds = 600;

        /// <summary>
        /// Boss配置Id
        /// </summary>
        public ObscuredInt Tid;
        /// <summary>
        /// These defaults apply only while "h" or "s" has never been received. On a later SetData
        /// call, an omitted key leaves the previous value in place.
        /// </summary>
        public BossHPType HpType = BossHPType.Infinity;
        public BossStatus Status = BossStatus.Alive;
        /// <summary>
        /// SetData never reads this field, so it stays zero until something else assigns it.
        /// GetBossHpPercent and IsBossDead both check for a zero MaxHp.
        /// </summary>
        public ObscuredLong MaxHp;
        /// <summary>
        /// 所有玩家造成的总伤害
        /// </summary>
        public ObscuredLong BossDamage;
        /// <summary>
        /// 开放的时间戳（0为没有开放时间）
        /// </summary>
        public long OpenTime;
        /// <summary>
        /// 距离开放的秒数
        /// </summary>
        public long OpenSeconds;
        /// <summary>
        /// 距离关闭的秒数（0为不关闭）
        /// </summary>
        public long CloseTime;
        /// <summary>
        /// 濒死(狂暴)状态剩余秒数
        /// </summary>
        public long DyingTime;

        /// <summary>
        /// Real-time mark of the last SetData call. Every countdown is measured from this point.
        /// </summary>
        private float _refreshTime;

        /// <summary>
        /// 读取服务器下发的Boss数据：t配置Id，h血量类型，s状态，d总伤害，o开放时间戳(now为服务器当前时间戳)，c距关闭秒数，e濒死剩余秒数
        /// </summary>
        public void SetData(JsonData jsonData, long now)
        {
            var keys = jsonData.Keys;
            Tid = (int)jsonData["t"];
            if (keys.Contains("h"))
            {
                HpType = (BossHPType)(int)jsonData["h"];
            }
            if (keys.Contains("s"))
            {
                Status = (BossStatus)(int)jsonData["s"];
            }
            // Each value is parsed from its text form, so it is accepted whichever numeric type
            // LitJson gave it. A missing key becomes 0.
            BossDamage = keys.Contains("d") ? long.Parse(jsonData["d"].ToString()) : 0;
            OpenTime = keys.Contains("o") ? long.Parse(jsonData["o"].ToString()) : 0;
            // Example: OpenTime 1000 and now 940 give OpenSeconds 60. An open time at or before
            // now gives 0.
            OpenSeconds = OpenTime > now ? OpenTime - now : 0;
            CloseTime = keys.Contains("c") ? long.Parse(jsonData["c"].ToString()) : 0;
            DyingTime = keys.Contains("e") ? long.Parse(jsonData["e"].ToString()) : 0;
            _refreshTime = Time.realtimeSinceStartup;
            // Init runs last, so it sees the Tid and HpType just read.
            Init();
        }

        /// <summary>
        /// 按配置初始化（最大血量等）
        /// </summary>
        protected abstract void Init();

        public abstract BossRewardType GetBossRewardType();

        public abstract string GetNameAndLevelText();

        public abstract int GetBossId();

        public abstract float[] GetShowTransInfo();

        private int GetPassedSeconds()
        {
            // The fraction is truncated, so 59.9 seconds counts as 59.
            return (int)(Time.realtimeSinceStartup - _refreshTime);
        }

        /// <summary>
        /// Example: a snapshot of 300 seconds with 75.6 seconds passed gives 300 - 75 = 225. The
        /// result never goes below 0.
        /// </summary>
        private int GetLastSeconds(long seconds)
        {
            return Mathf.Max(0, (int)seconds - GetPassedSeconds());
        }

        #region Hp

        public long GetMaxHp()
        {
            return MaxHp;
        }

        /// <summary>
        /// An Infinity boss always reports full MaxHp, whatever the damage. For a limited boss,
        /// MaxHp 10000 with BossDamage 7500 gives 2500, and overkill damage gives 0.
        /// </summary>
        public long GetHp()
        {
            if (HpType == BossHPType.Infinity)
            {
                return MaxHp;
            }
            long hp = (long)MaxHp - (long)BossDamage;
            return hp > 0 ? hp : 0;
        }

        public float GetBossHpPercent()
        {
            // The MaxHp check also avoids dividing by zero before config is loaded. Example: 2500
            // / 10000 gives 0.25.
            if (HpType == BossHPType.Infinity || MaxHp <= 0)
            {
                return 1f;
            }
            return (float)GetHp() / (long)MaxHp;
        }

        public string GetBossHpText()
        {
            // An Infinity boss has no HP to show, so the text is the total damage dealt to it.
            if (HpType == BossHPType.Infinity)
            {
                return ((long)BossDamage).ToString();
            }
            return GetHp() + "/" + (long)MaxHp;
        }

        public bool IsBossDead()
        {
            // A boss counts as dead either by server status or by damage reaching MaxHp. The
            // damage rule is skipped while MaxHp is 0.
            return Status == BossStatus.Dead || (HpType == BossHPType.Limited && MaxHp > 0 && BossDamage >= MaxHp);
        }

        /// <summary>
        /// 濒死状态剩余秒数
        /// </summary>
        public int GetBossDyingTime()
        {
            return GetLastSeconds(DyingTime);
        }

        #endregion

        #region Time

        public bool IsBossClose()
        {
            // A CloseTime of 0 means the boss never closes by time, so only the ActivityEnd status
            // can close it.
            return Status == BossStatus.ActivityEnd || (CloseTime > 0 && GetLastSeconds(CloseTime) <= 0);
        }

        /// <summary>
        /// 即将开始（或已开始且未关闭）
        /// </summary>
        public bool CloseToStart()
        {
            // Example: with OpenSeconds 900, this becomes true after 300 seconds, when 600 seconds
            // remain. It stays true once the countdown reaches 0, until the boss closes.
            return OpenTime > 0 && GetLastSeconds(OpenSeconds) <= CloseToStartSeconds && !IsBossClose();
        }

        /// <summary>
        /// 距离开始的倒计时文本
        /// </summary>
        public string GetBossLastTimeText()
        {
            // After the open time this shows zero, because GetLastSeconds clamps at 0.
            return GameConst.GetFormatTimeMinSec(GetLastSeconds(OpenSeconds));
        }

        /// <summary>
        /// 距离关闭的倒计时文本，不关闭的Boss为空
        /// </summary>
        public virtual string GetTimeText()
        {
            if (CloseTime <= 0)
            {
                return string.Empty;
            }
            return GameConst.GetFormatTimeMinSec(GetLastSeconds(CloseTime));
        }

        #endregion
    }
}
