/*
 * Runs the player through combat modes: normal stage waves, the stage boss, dungeons,
 * player-versus-player style modes and other events, each held as an IGameMode in _gameMode that
 * answers enemy queries and handles wins and failures. Normal-stage wave data comes from the
 * server through WaitRequest and LevelCallBack. Those requests are spaced by a Time.time gate and
 * a UTC tick gate, and IsRequestData stops a second request while one awaits its callback. Every
 * switch into a non-normal mode goes through TransferToMode, which waits for dropped items to be
 * collected, plays the transfer out and in, then spawns enemies. ContinueGame leads back to the
 * normal stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.GameModes;
using Assets.Scripts.Core.GameModes.ActivityBoss;
using Assets.Scripts.Core.GameModes.Dungeon;
using Assets.Scripts.Core.GameModes.PvPMode;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Core.Manager
{
    public class LevelManager : MonoBehaviourSingleton<LevelManager>
    {
        /// <summary>
        /// Set true when LevelCallBack succeeds or WaitForStart finishes, and reset to false in
        /// ClearUpWaveEnemies before the next wave is requested.
        /// </summary>
        [HideInInspector] public bool IsLevelDataReady;
        /// <summary>
        /// True from sending GetFight until LevelCallBack runs; WaitRequest sends nothing while it
        /// is set.
        /// </summary>
        [HideInInspector] public bool IsRequestData;
        /// <summary>
        /// Waves the stage needs before the boss can be reached; TransferToLevel overwrites it with
        /// StageConfig.NeedKill, and PlayerLevelWave is clamped to it.
        /// </summary>
        [HideInInspector] public int WaveNum = 5;
        /// <summary>
        /// Taken from the server's "c" value, raised to at least 1, or else from StageConfig.wave.
        /// </summary>
        [HideInInspector] public int EnemyNum = 3;
        /// <summary>
        /// Set when ClearUpWaveEnemies hands over to the boss automatically, so ContinueGame still
        /// requests wave data after the player dies in that boss fight.
        /// </summary>
        private bool _isAutoBoss;
        /// <summary>
        /// Chapter whose story form was shown last, so ShowStory does not show the same chapter
        /// twice in a row.
        /// </summary>
        private int _lastShowStroyChapter;
        private IGameMode _gameMode;
        private IGameMode _lastGameMode;

        /// <summary>
        /// The next two fields form a throttle: a request waits until Time.time passes this value
        /// and at least 0.9 s of UTC time has passed since the last request.
        /// </summary>
        private float _nextRequestLevelTime;
        private long _lastRequestLevelTicks;

        public event Action OnPassLevel;

        /// <summary>
        /// Reads the current mode, so TransferToLevel or TransferToMode must have set _gameMode
        /// first.
        /// </summary>
        public int BossLevelId
        {
            get { return _gameMode.GetModeId(); }
        }

        public IDamageable GetNearestEnemy(Transform trans, FightingCamp selfCamp)
        {
            return _gameMode.GetNearestEnemy(trans, selfCamp);
        }

        public List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp)
        {
            return _gameMode.GetEnemiesInDis(pos, distance, selfCamp);
        }

        public List<IDamageable> GetAllEnemies(FightingCamp selfCamp)
        {
            return _gameMode.GetAllEnemies(selfCamp);
        }

        public List<IDamageable> GetAllMate(FightingCamp selfCamp)
        {
            return _gameMode.GetAllMate(selfCamp);
        }

        /// <summary>
        /// Waits the transfer delay, then until no dropped item is left on the ground, plus one
        /// frame, before showing the win form with the title and items.
        /// </summary>
        public IEnumerator WaitForCollect(String title, List<BaseItem> items)
        {
            yield return GameConst.TransInDelay;
            while (MonoBehaviourSingleton<DropManager>.Instance.HasDropItemOnGround)
            {
                yield return null;
            }
            yield return null;

            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UILevelWinForm, new object[] {title, items});
        }

        /// <summary>
        /// Same wait as WaitForCollect without the transfer delay, then runs the given action.
        /// </summary>
        public IEnumerator WaitForCollectItems(Action action)
        {
            while (MonoBehaviourSingleton<DropManager>.Instance.HasDropItemOnGround)
            {
                yield return null;
            }
            yield return null;

            action();
        }

        /// <summary>
        /// Stops the player and starts preloading the chapter map, found through PlayerLevelId %
        /// 10000, StageConfig and ChapterConfig.MapSrc. The map loads while drops are still being
        /// collected, and the mode switches to LevelNormal after the transfer-out delay.
        /// </summary>
        private IEnumerator ChangeToLevel()
        {
            MonoBehaviourSingleton<PlayerController>.Instance.StopAction();

            MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(
                ChapterConfig.Get(StageConfig.Get((int) MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId%10000).ChapterNum).MapSrc);

            while (MonoBehaviourSingleton<DropManager>.Instance.HasDropItemOnGround)
            {
                yield return null;
            }
            MonoBehaviourSingleton<PlayerController>.Instance.TransferOut();
            yield return GameConst.TransInDelay;

            MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.LevelNormal);
        }

        /// <summary>
        /// Leaves the current mode: clears enemies, resets the player, exits the mode and schedules
        /// its delayed form. A dead player, or a return from GuildBattle or KingBattle, switches to
        /// LevelNormal at once. Otherwise ChangeToLevel waits for drops and plays the transfer out
        /// first.
        /// </summary>
        public void ContinueGame(bool isPlayerDead = false)
        {
            ClearLevel();
            MonoBehaviourSingleton<PlayerController>.Instance.ReSetLcc();
            MonoBehaviourSingleton<PlayerController>.Instance.ResetDamageRate();

            _gameMode.ExitGameMode();
            ConnectServer.Instance.ClearLogHeader();

            StartCoroutine(CheckShowForm(_gameMode, isPlayerDead));

            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelBoss))
            {
                if (!isPlayerDead ||
                     _isAutoBoss)
                {
                    // Invoke calls the method by name, so renaming RequestNewWaveData would
                    // silently stop this retry.
                    Invoke("RequestNewWaveData", MonoBehaviourSingleton<EnemyManager>.Instance.SpawnInterval);
                }
            }
            if (isPlayerDead || MonoBehaviourSingleton<GameManager>.Instance.LastGameMode == GameMode.GuildBattle || MonoBehaviourSingleton<GameManager>.Instance.LastGameMode == GameMode.KingBattle)
            {
                MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.LevelNormal);
            }
            else
            {
                StartCoroutine(ChangeToLevel());
            }
        }

        private void ClearLevel()
        {
            MonoBehaviourSingleton<EnemyManager>.Instance.ClearEnemy();
        }

        private void StopLevel()
        {
            MonoBehaviourSingleton<EnemyManager>.Instance.StopEnemy();
        }

        /// <summary>
        /// Called when a wave is cleared. It advances and saves the wave, clamped so it never
        /// passes WaveNum: with WaveNum 5, wave 5 becomes 6 and is set back to 5, which keeps
        /// IsLevelProgressComplete true.
        /// </summary>
        public void ClearUpWaveEnemies()
        {
            IsLevelDataReady = false;
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave++;

            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave > WaveNum){
                                  MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave = WaveNum;
                                }
                              MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetPlayerWave((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave);

            // At the maximum level the auto-boss option is switched off before it is read below.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ISAuto_Boss && MonoBehaviourSingleton<DataManager>.Instance.IsMaxLevel())
            {
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CheckAutoBoss(false);
            }

            // The boss is entered automatically only when auto-boss is on, all waves are done and
            // the ChallengeBoss1 tutorial is complete. If CanChangeMode(false) refuses, this
            // branch requests neither the boss nor a new wave.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ISAuto_Boss && IsLevelProgressComplete() &&
                MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.ChallengeBoss1))
            {
                _isAutoBoss = true;
                MonoBehaviourSingleton<EnemyManager>.Instance.DeathEnmeyCount = 0; // must ,because is from normal level direct to boss mode
                if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(false))
                {
                    RequestBoss();
                }
            }
            else
            {
                ReqNewWaveData();
            }
        }

        /// <summary>
        /// Requests a wave unless PlayerLevelId is 3 or less and all waves are done: level 2 at
        /// wave 5 of 5 gets no request, while level 4 always does.
        /// </summary>
        private void ReqNewWaveData()
        {
            _isAutoBoss = false;

            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId > 3 ||
                 MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave < WaveNum)
            {
                RequestNewWaveData();
            }
        }

        /// <summary>
        /// If the combat power check passes, asks the server to enter the stage boss. If it fails,
        /// auto-boss is turned off and normal waves continue.
        /// </summary>
        private void RequestBoss()
        {
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LevelModeCombatPowerCheck(0))
            {
                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                ConnectServer.Instance.GetStageEnter((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId,
                    BossEnterBack);
            }else
            {
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CheckAutoBoss(false);
                ReqNewWaveData();
            }
        }

        /// <summary>
        /// RequestFightBack pairs with the RequestFight sent before each request. On success the
        /// "t" value becomes the fight headers before switching to LevelBoss. Code 861 in
        /// LevelNormal sends GetFightBoss, whose reply FightBack only logs; code 861 elsewhere and
        /// any unlisted code retry RequestBoss after 1 s. Code 801 shows a tip and does not retry.
        /// </summary>
        private void BossEnterBack(int code, JsonData jsonData)
        {
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            switch (code)
            {
                case (int) ErrorCode.ERROR_SUCCESS:
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());

                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.LevelBoss);
                    break;
                case 861:
                    if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
                    {
                        MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                        ConnectServer.Instance.GetFightBoss((int) MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId, 0, null, FightBack);
                    }
                    else
                    {
                        Invoke("RequestBoss", 1);
                        Debug.LogError(code);
                    }
                    break;
                case 801:
                    ErrorCode.ErrorTip(801);
                    break;
                default:
                    Invoke("RequestBoss", 1);
                    Debug.LogError(code);
                    break;
            }
        }

        private void FightBack(int arg1, JsonData arg2)
        {
            Debug.Log(arg1 + " " + (arg2 == null ? null : arg2.ToJson()));
        }

        public bool IsLevelProgressComplete()
        {
            return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave >= WaveNum;
        }

        /// <summary>
        /// Wraps the coroutine in a plain method so Invoke can call it by name.
        /// </summary>
        private void RequestNewWaveData()
        {
            StartCoroutine(WaitRequest());
        }

        public void Init()
        {
            // Above player level 10, the saved wave is stepped back by one before play resumes.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel > 10)
            {
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave--;
            }
            StartCoroutine(WaitForStart());
        }

        /// <summary>
        /// Marks level data as ready without a server request, once the tutorial and the request
        /// throttle allow it. EnemyNum then comes from StageConfig, and the death count is reset.
        /// </summary>
        private IEnumerator WaitForStart()
        {
            yield return null;
            while (MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialing)
            {
                yield return null;
            }
            // DateTime ticks are 100 ns, so 9000000 ticks is 0.9 s.
            while (Time.time < _nextRequestLevelTime || DateTime.UtcNow.Ticks < _lastRequestLevelTicks + 9000000L)
            {
                yield return null;
            }

            IsLevelDataReady = true;
            EnemyNum = StageConfig.Get((int) MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000).wave;
            MonoBehaviourSingleton<EnemyManager>.Instance.DeathEnmeyCount = 0;
        }

        private IEnumerator WaitRequest()
        {
            yield return null;
            while (MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialing)
            {
                yield return null;
            }
            while (Time.time < _nextRequestLevelTime || DateTime.UtcNow.Ticks < _lastRequestLevelTicks + 9000000L)
            {
                yield return null;
            }
            // Checked after all waits, so when two WaitRequest coroutines are waiting at once,
            // only the first sends a request; the second sees the flag and ends.
            if (!IsRequestData)
            {
                IsRequestData = true;
                // Both gates are moved forward before sending, so the next request waits at least
                // 1 s of game time and 0.9 s of UTC time.
                _nextRequestLevelTime = Time.time + 1.0f;
                _lastRequestLevelTicks = DateTime.UtcNow.Ticks;
                ConnectServer.Instance.GetFight((int) MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId,
                    LevelCallBack);
            }
        }

        private void LevelCallBack(int code, JsonData jsonData)
        {
            // Cleared first so that a retry scheduled below can send again.
            IsRequestData = false;
            switch (code)
            {
                case (int) ErrorCode.ERROR_SUCCESS:
                    IsLevelDataReady = true;
                    if (jsonData.Keys.Contains("c"))
                    {
                        EnemyNum = (int) jsonData["c"];
                        // A "c" of 0 or less becomes 1.
                        EnemyNum = Mathf.Max(1, EnemyNum);
                    }
                    else
                    {
                        EnemyNum =
                            StageConfig.Get((int) MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000).wave;
                    }
                    MonoBehaviourSingleton<EnemyManager>.Instance.DeathEnmeyCount = 0;
                    if (jsonData.Keys.Contains("d"))
                    {
                        // The same drop data goes both to DropManager and into the inventory.
                        MonoBehaviourSingleton<DropManager>.Instance.InitLevelDropData(jsonData["d"]);
                        MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"]);
                    }
                    break;
                   // Codes -1, 827 and 832 are logged as warnings and the wave request is retried
                   // after 1.5 s.
                   case -1:
                case 827:
                case 832:

                    Debug.LogWarning(code);
                    if (transform != null)
                    {
                        Invoke("RequestNewWaveData", 1.5f);
                    }
                    break;
                // Any other code shows a tip and is not retried, so IsLevelDataReady stays false.
                default:
                    Debug.LogError("LevelCallBack:code " + code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }

        public void StartLevel()
        {
            // Started by string name so that TransferToMode's StopCoroutine("TransferToLevel") can
            // cancel it.
            StartCoroutine("TransferToLevel");
        }

        private IEnumerator TransferToLevel()
        {
            _gameMode = new LevelNormalMode();
            _gameMode.CheckResource();
            StageConfig stageConfig = StageConfig.Get((int) MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000);
            // WaveNum is set before any wave logic reads it, and the request gate is pushed 1 s
            // ahead so the first wave request waits for the entry sequence.
            WaveNum = stageConfig.NeedKill;

            _nextRequestLevelTime = Time.time + 1.0f;
            _gameMode.EntryGameMode();
            MonoBehaviourSingleton<PlayerController>.Instance.StartOver(true);
            MonoBehaviourSingleton<PlayerController>.Instance.TransferIn();
            MonoBehaviourSingleton<DropManager>.Instance.ResetItemNum();

            ShowStory(stageConfig);
            yield return GameConst.TransOutDelay;
            // _gameMode is checked again because TransferToMode may have replaced it during the
            // delay.
            if (_gameMode is LevelNormalMode)
            {

                _gameMode.SpawnEnemy();
            }
        }

        /// <summary>
        /// After the transfer-out delay, the exiting mode shows its form only if the main form is
        /// open and the UI stack is empty.
        /// </summary>
        private IEnumerator CheckShowForm(IGameMode gameMode, bool isPlayerDead)
        {
            yield return GameConst.TransOutDelay;
            if (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIMainForm) != null && MonoBehaviourSingleton<UIManager>.Instance.IsStackClear())
            {
                gameMode.DelayShowForm(isPlayerDead);
            }
        }

        /// <summary>
        /// Order matters here. The new mode is assigned first, so enemy queries see it at once, and
        /// a pending TransferToLevel is cancelled so it cannot spawn normal enemies. The player
        /// leaves only once no drops remain. After the transfer-in delay, the old enemies are
        /// cleared and the mode is entered, with enemies spawned after the transfer-out delay.
        /// </summary>
        private IEnumerator TransferToMode(IGameMode gameMode)
        {
            _gameMode = gameMode;
            _gameMode.CheckResource();
            StopLevel();
            StopCoroutine("TransferToLevel");
            MonoBehaviourSingleton<PlayerController>.Instance.StopAction();
            yield return null;
            while (MonoBehaviourSingleton<DropManager>.Instance.HasDropItemOnGround)
            {
                yield return null;
            }
            MonoBehaviourSingleton<PlayerController>.Instance.TransferOut();
            // The tutorial master player leaves the scene as well, but only for the stage boss.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster && _gameMode is LevelBossMode)
            {
                MonoBehaviourSingleton<MasterPlayer>.Instance.TransferOut();
            }

            yield return GameConst.TransInDelay;
            ClearLevel();
            MonoBehaviourSingleton<DamageManager>.Instance.StartBattle();
            MonoBehaviourSingleton<PlayerController>.Instance.StartOver(false);
            EnterMode();

            // Guild and king battles do not play the player's transfer-in here.
            if (!(_gameMode is GuildBattleMode || _gameMode is KingBattleMode))
            {
                MonoBehaviourSingleton<PlayerController>.Instance.TransferIn();
            }
            MonoBehaviourSingleton<DamageManager>.Instance.ClearLogs();
            _gameMode.EntryGameMode();
            MonoBehaviourSingleton<GameManager>.Instance.SetLastGameMode();
            MonoBehaviourSingleton<DropManager>.Instance.ResetItemNum();

            yield return GameConst.TransOutDelay;
            _gameMode.SpawnEnemy();
        }

        /// <summary>
        /// In DefendHome, the player's HP is set from the saved defence progress ratio.
        /// </summary>
        private void EnterMode()
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.DefendHome))
            {
                MonoBehaviourSingleton<PlayerController>.Instance.SetDefendPlayerHp(
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.HpRatio);
            }
        }

        /// <summary>
        /// Records the status of one player per active occupation by index, then lets the mode
        /// handle the win. Only the stage boss clears enemies and raises OnPassLevel.
        /// </summary>
        public void PlayerWin(Vector3 pos)
        {
            for (var i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; i++)
            {
                MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(i).MainPlayerStatus.Record();
            }
            _gameMode.PlayerWin(pos);
            if (_gameMode is LevelBossMode)
            {
                ClearLevel();
                if (OnPassLevel != null)
                {
                    OnPassLevel();
                }
            }
        }

        public void PlayerFailed()
        {
            _gameMode.PlayerFailed();
        }

        public void DelayPlayerFailed(float time)
        {
            // Invoke calls PlayerFailed by name after the given seconds.
            Invoke("PlayerFailed", time);
        }

        public void StartBossLevel(int levelId)
        {
            Statistics.StartLevel(levelId);
            DataManager.Instance.PlayerData.UpdateFirstLogin((int) DataManager.Instance.ServerDay);
            StartCoroutine(TransferToMode(new LevelBossMode(levelId)));
        }

        /// <summary>
        /// GameManager must already be in a dungeon mode; any other mode is logged as an error and
        /// no transfer starts.
        /// </summary>
        public void StartDungeonLevel(int dungeonId)
        {
            switch (MonoBehaviourSingleton<GameManager>.Instance.CurrentGameMode)
            {
                case GameMode.VipDungeon:
                    StartCoroutine(TransferToMode(new VipDungeon(dungeonId)));
                    break;
                case GameMode.GoldDungeon:
                    StartCoroutine(TransferToMode(new GoldDungeon(dungeonId)));
                    break;
                case GameMode.ItemDungeon:
                    StartCoroutine(TransferToMode(new ItemDungeon(dungeonId)));
                    break;
                case GameMode.FeatherDungon:
                    StartCoroutine(TransferToMode(new FeatherDungon(dungeonId)));
                    break;
                case GameMode.EquipDungeon:
                    StartCoroutine(TransferToMode(new EquipmentDungeon(dungeonId)));
                    break;
                default:
                    Debug.LogError("not correct mode:" + MonoBehaviourSingleton<GameManager>.Instance.CurrentGameMode);
                    break;
            }
        }

        /// <summary>
        /// The mode is chosen from GameManager's current mode; an unmatched mode does nothing and
        /// logs nothing.
        /// </summary>
        public void StartPlayerKilling()
        {
            switch (MonoBehaviourSingleton<GameManager>.Instance.CurrentGameMode)
            {
                case GameMode.PlayerKilling:
                    StartCoroutine(TransferToMode(new PlayerKillingMode()));
                    break;
                case GameMode.Arena:
                    StartCoroutine(TransferToMode(new ArenaMode()));
                    break;
                case GameMode.CrossServerArena:
                    StartCoroutine(TransferToMode(new CrossServerArenaMode()));
                    break;
                case GameMode.RobTransport:
                    StartCoroutine(TransferToMode(new RobTransportMode()));
                    break;
                case GameMode.GuildBattle:
                    StartCoroutine(TransferToMode(new GuildBattleMode()));
                    break;
                case GameMode.KingBattle:
                    StartCoroutine(TransferToMode(new KingBattleMode( )));
                    break;
            }
        }

        public void StartWorldBoss()
        {
            StartCoroutine(TransferToMode(new WorldBossMode()));
        }

        public void StartEndlessTower()
        {
            StartCoroutine(TransferToMode(new EndlessTowerMode()));
        }

        public void StartGuildBoss()
        {
            StartCoroutine(TransferToMode(new GuildBossMode()));
        }

        public void StartMultiplayerBoss()
        {
            StartCoroutine(TransferToMode(new MultiplayerBossMode()));
        }

        public void StartDefendHome()
        {
            StartCoroutine(TransferToMode(new DefendHomeMode()));
        }

        public void StartTreasureBox()
        {
            StartCoroutine(TransferToMode(new TreasureBoxMode()));
        }

        /// <summary>
        /// Shows the chapter story only on the chapter's first stage at wave 0, and not for the
        /// chapter shown last. Example: after chapter 3's story, entering chapter 3 again does not
        /// show it, but going to chapter 4 and back to 3 does.
        /// </summary>
        private void ShowStory(StageConfig config)
        {
            if (config.StageNum == 1 && MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave == 0 &&
                _lastShowStroyChapter != config.ChapterNum)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIChapterStoryForm, new object[] {config.ChapterNum});
                _lastShowStroyChapter = config.ChapterNum;
            }
        }
    }
}
