/*
 * Tracks one activity boss from the player's side. The constructor picks the boss data type and
 * requests boss info at once. OnBossInfoBack feeds the reply into the boss, player and top-rank
 * data, sets IsDataReady and raises OnRefreshBack. StartFight switches the game mode and zeroes
 * TempDamage, AddDamage adds up unreported damage and notifies listeners, and ExitBoss requests
 * fresh data and leaves the fight. IsOpen subtracts the real time elapsed since the last
 * successful reply.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.ActivityBoss
{
    /// <summary>
    /// 一个开放中的活动Boss(世界Boss、组队Boss、公会Boss)的进度：Boss数据、自己的伤害/排名/冷却、第一名，
    /// 以及进入、战斗中累计伤害、退出。
    /// /boss/info?b= 的返回：{"b":Boss数据(见 BaseBossData.SetData), "p":[排名, 总伤害, 鼓舞结束时间戳, 复活冷却结束时间戳],
    /// "r":第一名[Uid, 头像框*10000+头像, 名字, 伤害](没有人时为 null), "n":服务器当前时间戳}
    /// </summary>
    public class BossProgress
    {
        /// <summary>
        /// Server-side id of this boss, sent with every info request.
        /// </summary>
        public ObscuredInt BossServerId;
        public AcivityBossType BossType;
        public BaseBossData CurrentBossData;
        public PlayerBossData PlayerData = new PlayerBossData();
        public TopPlayerData RankTopPlayerData = new TopPlayerData();

        /// <summary>
        /// Set on the first successful reply and never cleared in this class, so queries before
        /// that reply treat the boss as neither open nor ended.
        /// </summary>
        public bool IsDataReady;
        public bool IsFighting;
        public bool IsAutoEnter;
        public bool IsAutoRevive;

        /// <summary>
        /// 还没有上报给服务器的伤害
        /// </summary>
        public ObscuredLong TempDamage;

        public event Action OnRefreshBack;
        public event Action<long> OnBossHpChange;

        /// <summary>
        /// Real-time mark of the last successful reply, used by IsOpen to age OpenSeconds.
        /// </summary>
        private float _refreshTime;

        public BossProgress(int bossServerId, AcivityBossType bossType)
        {
            BossServerId = bossServerId;
            BossType = bossType;
            // Only GuildBoss uses GuildBossData. WorldBoss, MultiplayrBoss and any other value use
            // WorldBossData.
            if (bossType == AcivityBossType.GuildBoss)
            {
                CurrentBossData = new GuildBossData();
            }
            else
            {
                CurrentBossData = new WorldBossData();
            }
            // Data is requested at construction. Until the callback succeeds, IsDataReady stays
            // false.
            RequestBossData();
        }

        public void RequestBossData()
        {
            ConnectServer.Instance.GetBossInfo((int)BossServerId, OnBossInfoBack);
        }

        private void OnBossInfoBack(int code, JsonData jsonData)
        {
            // On an error code, all previous data and flags are kept and OnRefreshBack is not
            // raised.
            if (code != 0)
            {
                Debug.LogError("Boss " + (int)BossServerId + " info error: " + code);
                return;
            }
            // The same server time "n" goes to both the boss data and the player data, so both
            // convert their timestamps against one clock.
            var now = long.Parse(jsonData["n"].ToString());
            CurrentBossData.SetData(jsonData["b"], now);
            PlayerData.Refresh(jsonData["p"], now);
            // When "r" is missing or null, the previous top-player data is left as it was.
            if (jsonData.Keys.Contains("r") && jsonData["r"] != null)
            {
                RankTopPlayerData.Refresh(jsonData["r"]);
            }
            _refreshTime = Time.realtimeSinceStartup;
            IsDataReady = true;
            if (OnRefreshBack != null)
            {
                OnRefreshBack();
            }
        }

        /// <summary>
        /// 活动已结束(数据到达前不算结束)
        /// </summary>
        public bool IsBossEnd()
        {
            return IsDataReady && CurrentBossData.IsBossClose();
        }

        /// <summary>
        /// 已到开放时间且未结束
        /// </summary>
        public bool IsOpen()
        {
            if (!IsDataReady || IsBossEnd())
            {
                return false;
            }
            // Example: OpenSeconds 120 with 150 seconds since the last reply gives -30, which is
            // at or below 0, so the boss is open.
            return CurrentBossData.OpenSeconds - (long)(Time.realtimeSinceStartup - _refreshTime) <= 0;
        }

        /// <summary>
        /// 死亡后的复活冷却中
        /// </summary>
        public bool IsInCd()
        {
            return PlayerData.IsCoolDown();
        }

        /// <summary>
        /// 进入成功：切到对应的Boss模式
        /// </summary>
        public void StartFight()
        {
            IsFighting = true;
            // Damage left over from an earlier fight is dropped, so it is not counted again.
            TempDamage = 0;
            // Any other BossType leaves the current game mode unchanged.
            switch (BossType)
            {
                case AcivityBossType.WorldBoss:
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.WorldBoss);
                    break;
                case AcivityBossType.MultiplayrBoss:
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.MultiplayerBoss);
                    break;
                case AcivityBossType.GuildBoss:
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.GuildBoss);
                    break;
            }
        }

        /// <summary>
        /// 打在Boss身上的伤害：记下待上报，通知血条
        /// </summary>
        public void AddDamage(long damage)
        {
            // Listeners get only this hit's damage, not the running TempDamage total.
            TempDamage += damage;
            if (OnBossHpChange != null)
            {
                OnBossHpChange(damage);
            }
        }

        /// <summary>
        /// 伤害上报完后退出：战死时显示失败界面(倒数后回到关卡)，直接退出(活动结束等)时回到关卡
        /// </summary>
        public void ExitBoss(bool directly)
        {
            IsFighting = false;
            // Fresh data is requested on every exit, so boss HP, rank and cooldown are read again
            // after the fight.
            RequestBossData();
            if (directly)
            {
                // ContinueGame is called only if a boss mode is still active. If the mode has
                // already changed, a direct exit does nothing more.
                if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.WorldBoss)
                    || MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.MultiplayerBoss)
                    || MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.GuildBoss))
                {
                    MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(false);
                }
            }
            else
            {
                // The failure form receives this progress object.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossFailedForm, this);
            }
        }

        /// <summary>
        /// 奖励说明：有血量的Boss看成长奖励，无限血量的按奖励方式看排名奖励或伤害奖励
        /// </summary>
        public void ShowRewardForm()
        {
            // A limited-HP boss always shows the growth reward form, whatever its reward type.
            if (CurrentBossData.HpType == BossHPType.Limited)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossGrowthRewardForm, this, PlayerData.RankId);
                return;
            }
            // Reward types other than these two show no form.
            switch (CurrentBossData.GetBossRewardType())
            {
                case BossRewardType.RankReward:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossDamageRankRewardForm, this, PlayerData.RankId);
                    break;
                case BossRewardType.DamgageReward:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossDamageRewardForm, this, PlayerData.TotalDamage);
                    break;
            }
        }
    }
}
