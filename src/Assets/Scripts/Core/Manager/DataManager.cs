/*
 * Central data store: downloads and parses the configuration tables, derives level caps from them,
 * and holds the player's server data with shop, tower, artifact, server day and notice board
 * results. DownloadSetting starts a coroutine that always ends with IsInitial true, and
 * InitialFailed marks a failed download or parse, so pollers wait on IsInitial and then check
 * InitialFailed. LoadData derives the caps before loading player data, so it needs the tables to
 * be read first. Server calls update fields from callbacks only on code 0, and Reset swaps in
 * fresh objects for a new login.
 */
using System;
using System.Collections;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.NetWork;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 数据中心：配置表的下载与读取、玩家数据、开服天数、公告板、商店/无尽塔/神器数据
    /// </summary>
    public class DataManager : MonoBehaviourSingleton<DataManager>
    {
        private const string SettingFile = "setting.json";
        /// <summary>
        /// VipConfig.DetailPrivilege 里经验加成、金币加成特权的编号
        /// </summary>
        private const int VipExpPrivilegeId = 7;
        /// <summary>
        /// Both ids are looked up as keys in the flat pair list read by GetVipPrivilege.
        /// </summary>
        private const int VipCoinPrivilegeId = 8;

        #region 配置表

        /// <summary>
        /// 配置表下载并读取完毕(不论成败)
        /// </summary>
        public bool IsInitial;
        /// <summary>
        /// Set when either the download or parsing fails; IsInitial is still set to true in both
        /// cases.
        /// </summary>
        public bool InitialFailed;
        public bool IsDownLoadingData;

        /// <summary>
        /// MaxLevel and the caps below stay 0 until LoadFormsData runs, and stay 0 if a table has
        /// no positive keys.
        /// </summary>
        public int MaxLevel;
        public int WingMaxLevel;
        public int IntensityMaxLevel;
        public int StarMaxLevel;
        public int StoneMaxLevel;

        #endregion

        #region 玩家数据

        public bool IsDataLoaded;
        public PlayerServerData PlayerData = new PlayerServerData();
        public ShopData PlayerShopData;
        public TowerData PlayerTowerData = new TowerData();
        public ArtifactData PlayerArtifactData = new ArtifactData();

        /// <summary>
        /// 0 means no day has been received yet; OnNewDay only fires when a known day changes.
        /// </summary>
        public int ServerDay;
        public event Action OnNewDay;

        public JsonData ServerBoardData;
        public bool IsServerBoradDataReady;

        public string CacheLoginNotice;
        public bool IsAutoDefendReady;

        #endregion

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        #region 配置表下载

        /// <summary>
        /// 从资源服下载配置表(resourcePath=资源服/资源版本)，交给 Deserializer 建立各配置字典
        /// </summary>
        public void DownloadSetting(string resourcePath)
        {
            // When the backup flag is set, the backup root is used and resourcePath is ignored.
            var root = UseJsonData._isBackUp ? UseJsonData.BackUpResoursePath : resourcePath;
            IsInitial = false;
            InitialFailed = false;
            IsDownLoadingData = true;
            // Example: root "R" gives "R/data/<platform>/", and the settings file becomes
            // "R/data/<platform>/setting.json".
            var dataRoot = root + "/data/" + Utility.GetPlatformName() + "/";
            // Asset bundles are then loaded from the same platform folder as the settings file.
            AssetBundleManager.SetSourceAssetBundleURL(dataRoot);
            StartCoroutine(DownloadSettingData(dataRoot + SettingFile));
        }

        private IEnumerator DownloadSettingData(string url)
        {
            var www = new WWW(url);
            yield return www;
            // Cleared before the result is checked, so the flag means "in flight", not
            // "succeeded".
            IsDownLoadingData = false;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("DownloadSetting " + url + " error: " + www.error);
                InitialFailed = true;
            }
            else
            {
                try
                {
                    var set = ScriptableObject.CreateInstance<SerializableSet>();
                    // FromJsonOverwrite fills only fields present in the JSON; the rest keep their
                    // defaults.
                    JsonUtility.FromJsonOverwrite(www.text, set);
                    Deserializer.Deserialize(set);
                }
                catch (Exception e)
                {
                    Debug.LogError("DownloadSetting " + url + " read error: " + e);
                    InitialFailed = true;
                }
            }
            www.Dispose();
            // Set after disposal and on every path, including both failure paths.
            IsInitial = true;
        }

        /// <summary>
        /// 从配置表算出各上限
        /// </summary>
        public void LoadFormsData()
        {
            MaxLevel = MaxKey(StageConfig.GetDictionary().Keys);
            WingMaxLevel = MaxKey(ForgeWingEvolutionConfig.GetDictionary().Keys);
            IntensityMaxLevel = MaxKey(ForgeStrengthenConfig.GetDictionary().Keys);
            StarMaxLevel = MaxKey(ForgeStarConfig.GetDictionary().Keys);
            StoneMaxLevel = MaxKey(ForgeGemConfig.GetDictionary().Keys);
        }

        private static int MaxKey(System.Collections.Generic.IEnumerable<int> keys)
        {
            // Starting at 0 means an empty key set, or keys that are all 0 or negative, give 0.
            // Example: keys {1, 5, 3} give 5.
            var max = 0;
            foreach (var key in keys)
            {
                if (key > max)
                {
                    max = key;
                }
            }
            return max;
        }

        #endregion

        #region 玩家数据

        /// <summary>
        /// 读取 /user/info 返回的玩家数据
        /// </summary>
        public void LoadData(JsonData playerJsonData)
        {
            // The caps are computed from the tables first, so the tables must be read before
            // player data loads.
            LoadFormsData();
            PlayerData.Load(playerJsonData);
            IsDataLoaded = true;
        }

        /// <summary>
        /// 重新登录前清空玩家数据
        /// </summary>
        public void Reset()
        {
            IsDataLoaded = false;
            // New instances rather than cleared ones, so objects handed out earlier keep the
            // previous session's data.
            PlayerData = new PlayerServerData();
            PlayerShopData = null;
            PlayerTowerData = new TowerData();
            PlayerArtifactData = new ArtifactData();
            ServerDay = 0;
            ServerBoardData = null;
            IsServerBoradDataReady = false;
            IsAutoDefendReady = false;
        }

        public bool IsMaxLevel()
        {
            // Example: PlayerLevelId 20150 gives 20150 % 10000 = 150, which is compared with
            // MaxLevel.
            return PlayerData.PlayerLevelId % 10000 >= MaxLevel;
        }

        /// <summary>
        /// 通过关卡
        /// </summary>
        public void PassLevel(int levelId)
        {
            PlayerData.SetLevelId(levelId);
            // Passing a level restarts the wave count; HistoryMaxLevel only ever increases.
            PlayerData.SetPlayerWave(0);
            if (levelId > PlayerData.HistoryMaxLevel)
            {
                PlayerData.HistoryMaxLevel = levelId;
            }
        }

        public int GetVipExpAddition()
        {
            return GetVipPrivilege(VipExpPrivilegeId);
        }

        public int GetVipCoinAddition()
        {
            return GetVipPrivilege(VipCoinPrivilegeId);
        }

        private int GetVipPrivilege(int privilegeId)
        {
            // A VIP level missing from the table gives no bonus.
            if (!VipConfig.GetDictionary().ContainsKey(PlayerData.PlayerVip))
            {
                return 0;
            }
            var privileges = VipConfig.Get(PlayerData.PlayerVip).DetailPrivilege;
            // DetailPrivilege is read as flat pairs [id, value, id, value, ...]; i + 1 < Length
            // skips a trailing odd entry. Example: [7, 20, 8, 15] gives an exp bonus of 20 and a
            // coin bonus of 15. The first matching id wins.
            for (var i = 0; i + 1 < privileges.Length; i += 2)
            {
                if (privileges[i] == privilegeId)
                {
                    return privileges[i + 1];
                }
            }
            return 0;
        }

        /// <summary>
        /// 多人Boss里同屏显示的其他玩家上限，随画质
        /// </summary>
        public int LimitWorldBossPlayer
        {
            get
            {
                // Low allows 3 players, Mid allows 6, and every other quality allows 10.
                switch (MonoBehaviourSingleton<QualityManager>.Instance.CurrentQuality)
                {
                    case GraphicsQualityType.Low:
                        return 3;
                    case GraphicsQualityType.Mid:
                        return 6;
                    default:
                        return 10;
                }
            }
        }

        /// <summary>
        /// 红点通知的行会变化：加入则拉取行会信息，退出则离开行会
        /// </summary>
        public void CheckGuildChange(int state)
        {
            // A positive state fetches guild info, and a failed fetch is ignored; 0 or less quits
            // the guild locally.
            if (state > 0)
            {
                ConnectServer.Instance.GetGuildInFo((code, jsonData) =>
                {
                    if (code == 0)
                    {
                        PlayerData.GuildData.AsynicsServerData(jsonData);
                    }
                });
            }
            else
            {
                PlayerData.QuitGuild();
            }
        }

        /// <summary>
        /// 自动进入守卫：记下本次开启时间，直到下次开启前不再自动
        /// </summary>
        public void RefreshDefendAuto(long openTime)
        {
            // The ready flag is cleared before the open time is stored, so auto entry stays off
            // until something sets it again.
            IsAutoDefendReady = false;
            PlayerData.SetAutoDefend(openTime);
        }

        #endregion

        #region 开服天数、公告板

        public void CheckServerDay()
        {
            ConnectServer.Instance.GetServerDay(ServerDayBack);
        }

        private void ServerDayBack(int code, JsonData jsonData)
        {
            if (code != 0 || jsonData == null)
            {
                return;
            }
            var day = (int)jsonData;
            // The first reply only stores the day. Example: 0 to 5 raises no event, while 5 to 6
            // raises OnNewDay.
            var isNewDay = ServerDay > 0 && day != ServerDay;
            ServerDay = day;
            if (isNewDay && OnNewDay != null)
            {
                OnNewDay();
            }
        }

        public void GetServerBoard()
        {
            IsServerBoradDataReady = false;
            HttpClient.Instance.GetRequest(UrlData.GetServerBoardUrl(), ServerBoardBack, UseJsonData.SessionHeader);
        }

        private void ServerBoardBack(int code, JsonData jsonData)
        {
            // A failure or null reply becomes an empty JSON array, and the ready flag is set
            // either way, so readers never wait forever.
            ServerBoardData = code == 0 && jsonData != null ? jsonData : JsonMapper.ToObject("[]");
            IsServerBoradDataReady = true;
        }

        #endregion

        #region 商店、无尽塔、神器

        public void InitShopData()
        {
            // Created lazily, so LoadShopData's callback always has an object to refresh.
            if (PlayerShopData == null)
            {
                PlayerShopData = new ShopData();
            }
        }

        public void LoadShopData()
        {
            InitShopData();
            ConnectServer.Instance.GetShopEquip((code, jsonData) =>
            {
                if (code == 0)
                {
                    PlayerShopData.RefreshShopData(jsonData);
                }
            });
        }

        public void LoadTowerData()
        {
            // On a non-zero code the previous tower data is kept; the artifact load below behaves
            // the same way.
            ConnectServer.Instance.GetTowerInfo((code, jsonData) =>
            {
                if (code == 0)
                {
                    PlayerTowerData.Reset(jsonData);
                }
            });
        }

        public void LoadArtifactData()
        {
            ConnectServer.Instance.GetGodProcess((code, jsonData) =>
            {
                if (code == 0)
                {
                    PlayerArtifactData.Reset(jsonData);
                }
            });
        }

        #endregion
    }
}
