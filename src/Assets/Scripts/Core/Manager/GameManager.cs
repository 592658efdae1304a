/*
 * Central game-state singleton that tracks the current game mode and whether it counts as PvP.
 * Each mode switch goes to the matching LevelManager start call and then raises OnGameModeChanged.
 * Start enters the Loading mode, which runs the Init coroutine. Init caches the main camera and
 * its settings, waits for DataManager to load, initialises the other managers, switches to
 * LevelNormal and opens the main form and startup popups. Player death handling, dungeon boss
 * lookups and the rival and mode label text all branch on CurrentGameMode. The camera helpers use
 * components cached by Init, so they need Init to have run.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Statistic;
using Assets.Scripts.Core.Weapon;
using Assets.Scripts.DCamera;
using Assets.Scripts.DllUpdate;
using Assets.Scripts.General;
using Assets.Scripts.Security;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Player;
using UnityEngine;
#endregion
namespace Assets.Scripts.Core.Manager
{
    public class GameManager : MonoBehaviourSingleton<GameManager>
    {
        /// <summary>
        /// Written by SetGameMode and JumpChallengeBoss and read by every mode-dependent switch in
        /// this class; public but hidden in the inspector.
        /// </summary>
        [HideInInspector] public GameMode CurrentGameMode;
        /// <summary>
        /// Only SetLastGameMode writes this here, copying CurrentGameMode at the moment of the
        /// call.
        /// </summary>
        public GameMode LastGameMode;

        private UnityEngine.Camera _mainCamera;
        private ScreenShake _screenShake;
        private TopDownCamera _topDownCamera;
        /// <summary>
        /// Set by RequestFight and cleared by RequestFightBack; while it is set, CanChangeMode
        /// returns false even in LevelNormal.
        /// </summary>
        private bool _isWaitForRequest;
        /// <summary>
        /// Reset to false on every SetGameMode call and set true only for the PvP mode group;
        /// JumpChallengeBoss leaves it unchanged.
        /// </summary>
        private bool _isInPvP;  //记录当前是处于PVP还是PVE
        /// <summary>
        /// Toggled by Sleep and WakeUp; Init resets it to false without raising either event.
        /// </summary>
        private bool _isSleep;

        //相机
        private int _cameraMask;
        /// <summary>
        /// Both camera fields hold the camera's values captured in Init, so EnableSceneCamera can
        /// restore them after DisableSceneCamera has overwritten the live camera.
        /// </summary>
        private float _farClipPlane;

        /// <summary>
        /// Each event is raised only when it has subscribers; OnGameModeChanged fires after the
        /// LevelManager start call, so handlers see the new mode already running.
        /// </summary>
        public event System.Action OnGameModeChanged;
        public event System.Action OnGameSleeped;
        public event System.Action OnGameWakeUp;

        public bool IsSleep {  get { return _isSleep; } }

        private void Start()
        {
            // Init runs synchronously up to its first yield inside StartCoroutine, so part of the
            // setup happens before StartProtect is called.
            SetGameMode(GameMode.Loading);
            MonoBehaviourSingleton<SecurityGuard>.Instance.StartProtect();
        }

        //游戏摄像机
        public void EnableSceneCamera()
        {
            // Restores the values cached in Init; before Init has run _mainCamera is null and this
            // throws.
            _mainCamera.cullingMask = _cameraMask;
            _mainCamera.farClipPlane = _farClipPlane;
        }

        public void DisableSceneCamera()
        {
            // A culling mask of 0 draws no layers and a far clip of 1 shortens the view; the
            // cached originals stay untouched for EnableSceneCamera.
            _mainCamera.cullingMask = 0;
            _mainCamera.farClipPlane = 1f;
        }

        //震动
        public void ShackCamera()
        {
            _screenShake.Shake();
        }

        public void Sleep()
        {
            // The flag is set before the event so that handlers already see IsSleep as true.
            _isSleep = true;
            if (OnGameSleeped != null)
                OnGameSleeped();
        }

        public void WakeUp()
        {
            // Cleared before the event, matching Sleep, so handlers read IsSleep as false.
            _isSleep = false;
            if (OnGameWakeUp != null)
                OnGameWakeUp();
        }

        public void SetLastGameMode()
        {
            LastGameMode = CurrentGameMode;
        }

        private IEnumerator Init()
        {
            MonoBehaviourSingleton<QualityManager>.Instance.Init();
            TimerUtil.ClearTimeOut();
            _isSleep = false;
            _mainCamera = UnityEngine.Camera.main;
            _screenShake = _mainCamera.GetComponent<ScreenShake>();

            // Re-targets the top-down camera at PlayerController's current main player whenever it
            // reports a change.
            MonoBehaviourSingleton<PlayerController>.Instance.OnMainPlayerChanged += ChangeMainPlayer;
            _topDownCamera = _mainCamera.GetComponent<TopDownCamera>();
            // Captures the camera's starting mask and clip distance for EnableSceneCamera to
            // restore later.
            _cameraMask = _mainCamera.cullingMask;
            _farClipPlane = _mainCamera.farClipPlane;
            UnlockChecker.UnLockImagesPos.Clear();//角色地图解锁提示清零
            // Polls once per frame until DataManager reports its data loaded; all of the setup
            // after this reads that data.
            while (!MonoBehaviourSingleton<DataManager>.Instance.IsDataLoaded)
            {
                yield return null;
            }
            // Everything from here up to SetGameMode runs within a single frame, in the order
            // written.
            MonoBehaviourSingleton<DataManager>.Instance.CheckServerDay();
            MonoBehaviourSingleton<DataManager>.Instance.GetServerBoard();
            MonoBehaviourSingleton<GamePool>.Instance.Init();
            MonoBehaviourSingleton<TipControl>.Instance.Init();
            QualityColor.Init();
            SingletonObject<GameStatistics>.Instance.Init();
            MonoBehaviourSingleton<PkManager>.Instance.Init();
            MonoBehaviourSingleton<TutorialManager>.Instance.Init();
            PvPSetting.Init();//pvp模式读表
            MonoBehaviourSingleton<DataManager>.Instance.InitShopData();
            MonoBehaviourSingleton<EnemyManager>.Instance.Init();
            MonoBehaviourSingleton<PlayerController>.Instance.Init();
            // The commander is created only when TutorialManager reports HasMaster.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)//生成生存指挥官
            {
                MonoBehaviourSingleton<MasterPlayer>.Instance.CreateMasterPlayer();
            }
            
            // Starts the normal level through SetGameMode; LevelManager.Init is called further
            // down, after the main form asset has loaded.
            SetGameMode(GameMode.LevelNormal);
            yield return null;
            MonoBehaviourSingleton<DataManager>.Instance.LoadArtifactData();
            // Waits half a second before building the red-dot tips.
            yield return GameConst.WaitHalfSeconds;
            MonoBehaviourSingleton<RedTipControl>.Instance.InitRedTip();
            //Show UIMainForm
            MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAssetAsync("UI/UIMainForm");
            // The load call only requests the asset; this loop polls every frame until
            // ResourcesManager holds it.
            while (!MonoBehaviourSingleton<ResourcesManager>.Instance.ContainsAsset("UI/UIMainForm"))
            {
                yield return null;
            }
            yield return GameConst.WaitHalfSeconds;
            MonoBehaviourSingleton<LevelManager>.Instance.Init();
            // GetForm is cast and null-checked, so InitInfo and disabling touch are skipped if the
            // form is not a UIMainForm.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMainForm);
            UIMainForm mainForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
            if (mainForm != null)
            {
                // Touch stays disabled here; only the branch without the "c" entry turns it back
                // on in this method.
                mainForm.InitInfo();
                //出登录界面时禁用主界面点击功能， 以激活新手引导时点击问题
                mainForm.DisableFormTouch();
            }
            yield return null;
            MonoBehaviourSingleton<InventoryManager>.Instance.RequestTimeChestItem();
            yield return null;
            MonoBehaviourSingleton<DataManager>.Instance.LoadTowerData();   //无尽塔数据加载
            yield return null;
            MonoBehaviourSingleton<DataManager>.Instance.LoadShopData();    // 玩家商店数据加载
            // Branches on ServerData.UseEnterJson holding a "c" value above zero. The first branch
            // waits for the main form, finishes the StartGame tutorial section if it is pending,
            // and then shows either the notice or the offline reward form. It shows them only when
            // no tutorial is running and ChallengeBoss3Again is complete.
            if (ServerData.UseEnterJson.Keys.Contains("c") && (int)ServerData.UseEnterJson["c"] > 0)
            {
                yield return GameConst.WaitOneSeconds;
                // Polls once per second until UIManager reports the main form as shown.
                while (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIMainForm) == null)
                {
                    yield return GameConst.WaitOneSeconds;
                }
                if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.StartGame))
                {
                    MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.StartGame);
                }
                if (!MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialing && MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.ChallengeBoss3Again))
                {
                    // "showNotification" holds a day of the year, and the default -1 never matches
                    // one; the notice path runs only when the stored day differs from today. For
                    // example, stored 45 on day 45 skips straight to the offline reward form.
                    if (LocalDataBase.GetInt("showNotification",-1) != System.DateTime.Now.DayOfYear)
                    {
                        // Accumulates frame time, so the wait ends after about 3 seconds; at 60
                        // fps that is about 180 frames.
                        float time = 0f;
                        //如果公告还没读完，继续等，超过3s不读了
                        while (MonoBehaviourSingleton<DataManager>.Instance.IsServerBoradDataReady == false && time < 3f)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }
                        // Shows the notice (flag true) only if the board data is ready and
                        // non-empty; otherwise the offline reward form opens instead.
                        if (MonoBehaviourSingleton<DataManager>.Instance.IsServerBoradDataReady == true && MonoBehaviourSingleton<DataManager>.Instance.ServerBoardData.Count > 0)
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIStartNotificationForm, new object[] { true, MonoBehaviourSingleton<DataManager>.Instance.ServerBoardData });
                        }
                        else
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIOfflineRewardForm);
                        }
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIOfflineRewardForm);
                    }
                }
            }
            else
            {
                // Unlike the null-checked cast above, this uses GetForm's result directly to
                // re-enable touch.
                MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm).EnableFormTouch();
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.isBetaPlayerFirstLogin == true)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBetaPlayerLoginForm);
                }
                //boss3战败执行startGame后会重复弹出，这里做个兼容
                if (!MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.StartGame))
                {
                    // The notice check is an else-if, so it runs only when StartGame was already
                    // complete.
                    MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.StartGame);
                }
                else if (LocalDataBase.GetInt("showNotification",-1) != System.DateTime.Now.DayOfYear)
                {
                    float time = 0f;
                    //如果公告还没读完，继续等，超过3s不读了
                    while (MonoBehaviourSingleton<DataManager>.Instance.IsServerBoradDataReady == false && time < 3f)
                    {
                        time += Time.deltaTime;
                        yield return null;
                    }
                    if (MonoBehaviourSingleton<DataManager>.Instance.IsServerBoradDataReady == true && MonoBehaviourSingleton<DataManager>.Instance.ServerBoardData.Count > 0)
                    {
                        // The same wait-then-show sequence as the other branch, but with the flag
                        // false and no offline reward form when the board is empty or not ready.
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIStartNotificationForm, new object[] { false, MonoBehaviourSingleton<DataManager>.Instance.ServerBoardData });
                    }
                }
                
            }

            // After the popups, cached resources are checked, then a one-second pause precedes
            // sound, power-saving and damage-text setup.
            MonoBehaviourSingleton<ResourcesManager>.Instance.CheckCacheResource();
            yield return GameConst.WaitOneSeconds;
            MonoBehaviourSingleton<SoundManager>.Instance.Init();
            MonoBehaviourSingleton<PowerSavingManager>.Instance.ChangeToNormalMode();
            MonoBehaviourSingleton<DamageTextManager>.Instance.BindingMainFormEvent();
            if (Application.platform == RuntimePlatform.Android)
            {
                // The script version check runs only on Android builds.
                MonoBehaviourSingleton<ScriptVersionChecker>.Instance.CheckCodeVerion();
            }
            // The first argument is true only when the player's level equals 1.
            ChannelControl.SendPlayerInfo(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel == 1, true);
        }

        private void ChangeMainPlayer()
        {
            // Reads PlayerController's MainPlayer at the moment the event fires, unlike the
            // overload below that takes an explicit player.
            _topDownCamera.SetTarget(MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.CacheTransform);
        }
        /// <summary>
        /// 有异步执行的方法，例如Killall，所以当这个方法异步执行方法结束后target可能会为null，导致CacheTransform异常
        /// 引入一个player参数用于绑定一个已知对象，而不是Instance.mainPlayer，因为mainPlayer可能已经改变，并且有时也不知道具体绑定的是哪个player
        /// </summary>
        public void ChangeMainPlayer(BasePlayer player)
        {
            _topDownCamera.SetTarget(player.CacheTransform);
        }

        /// <summary>
        /// 切换游戏模式
        /// </summary>
        public void SetGameMode(GameMode mode)
        {
            // The mode is stored and the PvP flag cleared before the start call, so code run by
            // that call sees the new mode. A mode with no case only updates these fields and
            // raises the event.
            CurrentGameMode = mode;
            _isInPvP = false;
            switch (mode)
            {
                case GameMode.Loading:
                    // Init later calls SetGameMode(LevelNormal) itself, so Loading leads into the
                    // normal level.
                    StartCoroutine(Init());
                    break;
                case GameMode.LevelNormal:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartLevel();
                    break;
                case GameMode.LevelBoss:
                    // Boss mode here always uses the player's own PlayerLevelId; JumpChallengeBoss
                    // is the path for other level ids.
                    MonoBehaviourSingleton<LevelManager>.Instance.StartBossLevel((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId);
                    break;
                case GameMode.EquipDungeon:
                case GameMode.VipDungeon:
                case GameMode.GoldDungeon:
                case GameMode.FeatherDungon:
                case GameMode.ItemDungeon:
                case GameMode.OtherDungeon:
                    // All six dungeon modes share one start call keyed by LastDungeon; the mode
                    // itself only selects the config table in the lookups below.
                    MonoBehaviourSingleton<LevelManager>.Instance.StartDungeonLevel((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LastDungeon);
                    break;
                case GameMode.PlayerKilling:
                case GameMode.Arena:
                case GameMode.CrossServerArena:
                case GameMode.RobTransport:
                case GameMode.GuildBattle:
                case GameMode.KingBattle:
                    // The only place the PvP flag turns true; KingBattle and GuildBattle in this
                    // group are also the two modes IsIn5V5Mode reports.
                    _isInPvP = true;
                    MonoBehaviourSingleton<LevelManager>.Instance.StartPlayerKilling();
                    break;
                case GameMode.WorldBoss:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartWorldBoss();
                    break;
                case GameMode.GuildBoss:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartGuildBoss();
                    break;
                case GameMode.MultiplayerBoss:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartMultiplayerBoss();
                    break;
                case GameMode.EndlessTower:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartEndlessTower();
                    break;
                case GameMode.DefendHome:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartDefendHome();
                    break;
                case GameMode.TreasureBox:
                    MonoBehaviourSingleton<LevelManager>.Instance.StartTreasureBox();
                    break;
            }
            // Raised for every mode, including Loading, after the start call has been made.
            if (OnGameModeChanged != null)
                OnGameModeChanged();
        }

        /// <summary>
        /// 设置成普通摄像头
        /// </summary>
        public void SetNormalCamera()
        {
            // Resets both the offset and the size, whereas SetDownCamera changes only the offset.
            _topDownCamera.ChangeNormalOffset();
            _topDownCamera.ChangeNormalSize();
        }

        /// <summary>
        /// 设置成向下的摄像头
        /// </summary>
        public void SetDownCamera()
        {
            _topDownCamera.ChangeDowmOffset();
        }

        /// <summary>
        /// 世界BOSS扩大摄像头视野
        /// </summary>
        public void SetWorldBossCameraSize()
        {
            _topDownCamera.ChangeWorldBossSize();
            _topDownCamera.ChangeWorldBossOffset();
        }

        /// <summary>
        /// 跳跃式挑战boss
        /// </summary>
        public void JumpChallengeBoss(int levelId)
        {
            // Allowed only from LevelNormal with no pending fight request. It skips SetGameMode,
            // so it starts the boss at the given levelId rather than PlayerLevelId. The PvP flag
            // stays as LevelNormal left it, which is false.
            if (CanChangeMode())
            {
                CurrentGameMode = GameMode.LevelBoss;
                MonoBehaviourSingleton<LevelManager>.Instance.StartBossLevel(levelId);
                if (OnGameModeChanged != null)
                    OnGameModeChanged();
            }
        }

        /// <summary>
        /// 玩家死亡
        /// </summary>
        public void OnPlayerDie()
        {
            // Modes without a case here, such as GuildBattle, KingBattle and TreasureBox, take no
            // action on death.
            switch (CurrentGameMode)
            {
                case GameMode.LevelNormal:
                    MonoBehaviourSingleton<LevelManager>.Instance.PlayerFailed();
                    // Invoke calls the method by its name string after 2 seconds, so renaming
                    // DelayRevivePlayer would silently stop the revive.
                    Invoke("DelayRevivePlayer", 2);
                    break;
                case GameMode.LevelBoss:
                case GameMode.EquipDungeon:
                case GameMode.WorldBoss:
                case GameMode.MultiplayerBoss:
                case GameMode.VipDungeon:
                case GameMode.GoldDungeon:
                case GameMode.FeatherDungon:
                case GameMode.ItemDungeon:
                case GameMode.EndlessTower:
                case GameMode.GuildBoss:
                    MonoBehaviourSingleton<LevelManager>.Instance.PlayerFailed();
                    break;
                case GameMode.PlayerKilling:
                case GameMode.Arena:
                case GameMode.CrossServerArena:
                case GameMode.RobTransport:
                    // In these PvP modes, death counts as a failure only while at least one enemy
                    // remains.
                    if (MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemyCount() > 0)
                    {
                        MonoBehaviourSingleton<LevelManager>.Instance.PlayerFailed();
                    }
                    break;
                case GameMode.DefendHome:
                    MonoBehaviourSingleton<LevelManager>.Instance.PlayerFailed();
                    break;
            }

        }

        public int GetDungeonBossId(GameMode mode, int index)
        {
            int id = 0;
            // Any mode without its own case, EquipDungeon included, reads DungeonEquipmentConfig.
            switch (mode)
            {
                case GameMode.GoldDungeon:
                    id = DungeonGoldConfig.Get(index).BossId;
                    break;
                case GameMode.ItemDungeon:
                    id = DungeonItemConfig.Get(index).BossId;
                    break;
                case GameMode.VipDungeon:
                    id = DungeonVipConfig.Get(index).BossId;
                    break;
                case GameMode.FeatherDungon:
                    id = DungeonFeatherConfig.Get(index).BossId;
                    break;
                default:
                    id = DungeonEquipmentConfig.Get(index).BossId;
                    break;
            }
            return id;
        }

        public string GetDungeonBossLevel(GameMode mode, int index)
        {
            int level = 0;
            switch (mode)
            {
                case GameMode.GoldDungeon:
                    level = DungeonGoldConfig.Get(index).BossLevel;
                    break;
                case GameMode.ItemDungeon:
                    level = DungeonItemConfig.Get(index).BossLevel;
                    break;
                case GameMode.VipDungeon:
                    level = DungeonVipConfig.Get(index).BossLevel;
                    break;
                case GameMode.FeatherDungon:
                    level = DungeonFeatherConfig.Get(index).BossLevel;
                    break;
                case GameMode.EquipDungeon:
                    // For example, index 1234 gives 1234/100 = 12 and then level 120. If 120
                    // exceeds GameConfig.RebornLevel, it becomes (120/10 - 10) * 10000 = 20000.
                    level = index/100 * 10;     //装备副本第三位表示难度，所以如此计算。
                    if (level > GameConfig.RebornLevel)
                    {
                        level = (level/10 - 10) * 10000;
                    }
                    break;
                default:
                    // An unlisted mode is logged and the text is built from level 0.
                    Debug.LogError("wrong mode:" + mode);
                    break;
            }
            return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetRiftLevelText(level);
        }

        public int GetDungeonDropCount(int index)
        {
            int[] split;
            // Switches on CurrentGameMode rather than taking a mode argument, so the result
            // depends on the active dungeon.
            switch (CurrentGameMode)
            {
                case GameMode.GoldDungeon:
                    var goldConfig = DungeonGoldConfig.Get(index);
                    split = goldConfig.DropSplit;
                    break;
                case GameMode.ItemDungeon:
                    var itemConfig = DungeonItemConfig.Get(index);
                    split = itemConfig.DropSplit;
                    break;
                case GameMode.VipDungeon:
                    var vipConfig = DungeonVipConfig.Get(index);
                    split = vipConfig.DropSplit;
                    break;
                case GameMode.FeatherDungon:
                    var featherConfig = DungeonFeatherConfig.Get(index);
                    split = featherConfig.DropSplit;
                    break;
                default:
                    // Modes without a drop table get a fixed count of 5.
                    return 5;
            }
            // Unity's integer Random.Range excludes the maximum, so a split of {3, 6} yields 3, 4
            // or 5; DropSplit needs at least two entries.
            return Random.Range(split[0], split[1]);
        }

        /// <summary>
        /// 复活玩家
        /// </summary>
        private void DelayRevivePlayer()
        {
            // Re-entering LevelNormal calls LevelManager.StartLevel again and raises
            // OnGameModeChanged.
            SetGameMode(GameMode.LevelNormal);
        }

        public void RequestFight()
        {
            _isWaitForRequest = true;
        }

        public void RequestFightBack()
        {
            _isWaitForRequest = false;
        }

        public bool CanChangeMode(bool showTip = true)
        {
            // True only in LevelNormal with no fight request pending; by default a refusal also
            // shows a tip.
            var value = IsInGameMode(GameMode.LevelNormal) && !_isWaitForRequest;
            if (!value && showTip)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_CANNOTSWITCH);
            }
            return value;
        }

        /// <summary>
        /// 判断当前游戏模式
        /// </summary>
        public bool IsInGameMode(GameMode mode)
        {
            return CurrentGameMode == mode;
        }

        public bool IsIn5V5Mode
        {
            get { return CurrentGameMode == GameMode.KingBattle || CurrentGameMode == GameMode.GuildBattle; }
        }

        /// <summary>
        /// 是否处于PVE状态
        /// </summary>
        public bool IsInPvE()
        {
            return !IsInPvP();
        }

        public bool IsInPvP()
        {
            // Reflects the flag set by the last SetGameMode call, not a check of CurrentGameMode.
            return _isInPvP;
        }

        /// <summary>
        /// 返回对手的情况
        /// </summary>
        public string GetRivalInfo()
        {
            var rivalinfo = string.Empty;
            switch (CurrentGameMode)
            {
                case GameMode.LevelBoss:
                    // BossLevelId % 10000 selects the stage. The displayed level is
                    // ReincarnationLevel * 10000 + the stage's Level, so reincarnation 3 with
                    // stage level 25 gives 30025.
                    var bossLevelConfig = StageConfig.Get(MonoBehaviourSingleton<LevelManager>.Instance.BossLevelId % 10000);
                    var bossLevelName = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel * 10000 + bossLevelConfig.Level);//小于10转生默认0转
                    rivalinfo = bossLevelName + "  " + MonsterConfig.Get(bossLevelConfig.BossId1).MonsterName;
                    break;
                case GameMode.EquipDungeon:
                case GameMode.VipDungeon:
                case GameMode.GoldDungeon:
                case GameMode.FeatherDungon:
                case GameMode.ItemDungeon:
                    // Both the level text and the monster name are looked up with the same
                    // BossLevelId and the current mode.
                    rivalinfo = GetDungeonBossLevel(CurrentGameMode,MonoBehaviourSingleton<LevelManager>.Instance.BossLevelId) + "  " + MonsterConfig.Get(GetDungeonBossId(CurrentGameMode,MonoBehaviourSingleton<LevelManager>.Instance.BossLevelId)).MonsterName;
                    break;
                case GameMode.PlayerKilling:
                case GameMode.Arena:
                case GameMode.CrossServerArena:
                case GameMode.RobTransport:
                    var enemyPlayerData = MonoBehaviourSingleton<PkManager>.Instance.GetEnemyPlayerData();
                    rivalinfo = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(enemyPlayerData.PlayerLevel) + "  " + enemyPlayerData.PlayerName;
                    break;
                case GameMode.WorldBoss:
                case GameMode.MultiplayerBoss:
                case GameMode.GuildBoss:
                    var progress = MonoBehaviourSingleton<ActivityBossManager>.Instance.CurrentFightBossProgress;
                    // With no current fight progress the text stays empty and no boss tip is
                    // shown; otherwise the boss tip is shown as a side effect.
                    if (progress != null)
                    {
                        rivalinfo = progress.CurrentBossData.GetNameAndLevelText();
                        MonoBehaviourSingleton<BossTipControl>.Instance.ShowBossTip(MonsterConfig.Get(progress.CurrentBossData.GetBossId()).MonsterName);
                    }
                    break;
                case GameMode.EndlessTower:
                    // Combines the tower's current level with GameConst.StringLv, two spaces and
                    // the name of that floor's boss.
                    rivalinfo = MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.CurrentLevel + GameConst.StringLv + "" +
                                "  " + MonsterConfig.Get(EndlessTowerConfig.Get((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.CurrentLevel).BossId).MonsterName;
                    break;
                case GameMode.DefendHome:
                    rivalinfo = string.Format("难度等级：{0}级",
                        MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().Level);
                    break;
                case GameMode.GuildBattle:
                case GameMode.KingBattle:
                    rivalinfo = MonoBehaviourSingleton<PkManager>.Instance.GetEnemyCaptain().PlayerName;
                    break;
                case GameMode.TreasureBox:
                    rivalinfo = string.Empty;
                    break;
            }
            // Modes without a case, such as Loading and LevelNormal, return an empty string.
            return rivalinfo;
        }

        public string GetModeName()
        {
            var rivalMode = string.Empty;
            switch (CurrentGameMode)
            {
                case GameMode.LevelBoss:
                    rivalMode = GameConstInFo.GetInFo(3101);
                    break;
                case GameMode.GoldDungeon:
                    rivalMode = GameConstInFo.GetInFo(3102);
                    break;
                case GameMode.FeatherDungon:
                    rivalMode = GameConstInFo.GetInFo(3103);
                    break;
                case GameMode.ItemDungeon:
                    rivalMode = GameConstInFo.GetInFo(3104);
                    break;
                case GameMode.VipDungeon:
                    rivalMode = GameConstInFo.GetInFo(3105);
                    break;
                case GameMode.EquipDungeon:
                    rivalMode = GameConstInFo.GetInFo(3106);
                    break;
                case GameMode.PlayerKilling:
                    rivalMode = GameConstInFo.GetInFo(3107);
                    break;
                case GameMode.Arena:
                    rivalMode = GameConstInFo.GetInFo(3108);
                    break;
                case GameMode.WorldBoss:
                    rivalMode = GameConstInFo.GetInFo(3109);
                    break;
                case GameMode.MultiplayerBoss:
                    // MultiplayerBoss uses the same info entry as WorldBoss.
                    rivalMode = GameConstInFo.GetInFo(3109);
                    break;
                case GameMode.CrossServerArena:
                    rivalMode = GameConstInFo.GetInFo(3110);
                    break;
                case GameMode.EndlessTower:
                    rivalMode = GameConstInFo.GetInFo(3111);
                    break;
                case GameMode.GuildBoss:
                    // Reads CurrentFightBossProgress without a null check, so GuildBoss requires
                    // an active fight progress.
                    rivalMode = GuildDungeonConfig.Get((int)MonoBehaviourSingleton<ActivityBossManager>.Instance.CurrentFightBossProgress.CurrentBossData.Tid).Name;
                    break;
                case GameMode.RobTransport:
                    rivalMode = GameConstInFo.GetInFo(3213);
                    break;
                case GameMode.DefendHome:
                    rivalMode = GameConstInFo.GetInFo(3113);
                    break;
                case GameMode.GuildBattle:
                    rivalMode = GameConst.StringGuildBattleName;
                    break;
                case GameMode.KingBattle:
                    rivalMode = GameConst.StringKingBattleName;
                    break;
                case GameMode.TreasureBox:
                    rivalMode = GameConst.StringGuildBattleTreasureName;
                    break;
            }
            return rivalMode;
        }
    }
}
