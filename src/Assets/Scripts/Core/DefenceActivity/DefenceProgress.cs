/*
 * Keeps the defence event's state from /defend/info and answers timing questions against an
 * estimated server clock. DefenceInfoBack stores the fields and stamps the local time.
 * GetServerNow adds the local seconds elapsed since then to the server time held in PlayerData,
 * and DefenceStart, DefenceOpen, IsEnd and the time-text methods all build on it. ExitDefence
 * clears the entered flag; after a death inside the defence mode, it also resumes the level,
 * restarts auto-enter checking and requests fresh info.
 */
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.DefenceActivity
{
    /// <summary>
    /// 守卫家园本次活动的进度：难度等级、状态、开放/结束时间、击杀数，自己的数据和第一名。
    /// /defend/info 的返回：{"l":难度等级, "s":状态(DefenceStatus), "k":已击杀怪物数, "o":开放时间戳, "c":结束时间戳,
    /// "p":自己的数据(见 DefencePlayerData.Refresh，最后一项为服务器当前时间戳), "r":第一名[Uid, 头像框*10000+头像, 名字, 积分](没有人时为 null)}
    /// </summary>
    public class DefenceProgress
    {
        public int Level;
        public DefenceStatus Status;
        public int KillEnemyCount;
        /// <summary>
        /// Set to the level's configured total minus kills: 100 configured with 37 kills gives 63.
        /// It is left unchanged when the level has no config.
        /// </summary>
        public int LeftEnemyTroops;
        public long OpenTime;
        public long CloseTime;
        public DefencePlayerData PlayerData = new DefencePlayerData();
        public TopPlayerData RankTopPlayerData = new TopPlayerData();

        public bool IsEnter;
        public bool IsAutoEnter;
        public bool IsAutoRevive;
        public bool IsSkipElite;
        public bool IsSkipBoss;

        /// <summary>
        /// The realtimeSinceStartup value at the last refresh, which is the base that GetServerNow
        /// measures from.
        /// </summary>
        private float _refreshTime;

        public void GetDefendInfo()
        {
            ConnectServer.Instance.GetDefendInfo(OnDefendInfoBack);
        }

        private void OnDefendInfoBack(int code, JsonData jsonData)
        {
            // On an error code the old state is kept and DefendHomeManager is not notified.
            if (code != 0)
            {
                Debug.LogError("Get Defend info is error,code = " + code);
                return;
            }
            DefenceInfoBack(jsonData);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.DefenceInfoChanged();
        }

        public void DefenceInfoBack(JsonData jsonData)
        {
            Level = (int)jsonData["l"];
            Status = (DefenceStatus)(int)jsonData["s"];
            KillEnemyCount = (int)jsonData["k"];
            OpenTime = long.Parse(jsonData["o"].ToString());
            CloseTime = long.Parse(jsonData["c"].ToString());
            PlayerData.Refresh(jsonData["p"], IsEnter);
            // The "r" section may be missing or null when nobody has ranked yet; in that case the
            // previous top player is kept.
            if (jsonData.Keys.Contains("r") && jsonData["r"] != null)
            {
                RankTopPlayerData.Refresh(jsonData["r"]);
            }
            if (DefendConfig.GetDictionary().ContainsKey(Level))
            {
                LeftEnemyTroops = DefendConfig.Get(Level).Data - KillEnemyCount;
            }
            // The stamp is taken after PlayerData is refreshed, because GetServerNow pairs it with
            // PlayerData.CurrentTime.
            _refreshTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 服务器的当前时间戳
        /// </summary>
        private long GetServerNow()
        {
            // Elapsed time is truncated to whole seconds: a refresh at server time 1000 followed
            // by 2.7 s gives 1002.
            return PlayerData.CurrentTime + (long)(Time.realtimeSinceStartup - _refreshTime);
        }

        /// <summary>
        /// 有本次活动(未开放或进行中)
        /// </summary>
        public bool DefenceStart()
        {
            // An OpenTime of 0 means no event has been loaded.
            return OpenTime > 0 && !IsEnd();
        }

        /// <summary>
        /// 已到开放时间且未结束
        /// </summary>
        public bool DefenceOpen()
        {
            return DefenceStart() && GetServerNow() >= OpenTime;
        }

        /// <summary>
        /// 通关、失败或到了结束时间
        /// </summary>
        public bool IsEnd()
        {
            // Any status other than Normal ends the event; a CloseTime of 0 turns off the time
            // check.
            return Status != DefenceStatus.Normal || (CloseTime > 0 && GetServerNow() >= CloseTime);
        }

        public bool IsWin()
        {
            return Status == DefenceStatus.Clear;
        }

        /// <summary>
        /// 死亡后的复活冷却中
        /// </summary>
        public bool IsInCd()
        {
            return PlayerData.IsCoolDown();
        }

        /// <summary>
        /// 距结束的时间
        /// </summary>
        public string GetTimeText()
        {
            return GameConst.GetFormatTimeMinSec(GetLeftSeconds(CloseTime));
        }

        /// <summary>
        /// 未开放时为距开放的时间，开放后为距结束的时间
        /// </summary>
        public string GetLastTimeText()
        {
            return DefenceOpen() ? GetTimeText() : GameConst.GetFormatTimeMinSec(GetLeftSeconds(OpenTime));
        }

        private int GetLeftSeconds(long time)
        {
            long seconds = time - GetServerNow();
            // Clamped to 0 once the moment has passed, so the text never counts negative.
            return seconds > 0 ? (int)seconds : 0;
        }

        /// <summary>
        /// 离开战斗：主动退出时回到关卡；战死时回到关卡(死亡状态)、继续检查自动进入并刷新进度(复活冷却)
        /// </summary>
        public void ExitDefence(bool directly)
        {
            bool inDefendHome = MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.DefendHome);
            // The flag is cleared even when not in the defend-home mode; the resume steps below
            // run only inside it.
            IsEnter = false;
            if (inDefendHome)
            {
                // Passing !directly resumes in the death state when the player died rather than
                // quitting.
                MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(!directly);
                if (!directly)
                {
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.StartCheckAutoEnter();
                    GetDefendInfo();
                }
            }
        }
    }
}
