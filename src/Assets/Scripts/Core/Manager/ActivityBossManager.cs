/*
 * Tracks server-announced boss activities and keeps one BossProgress per boss id, in
 * _activeBossServerIds and _bossProgresses. Coroutines drive the bosses: a status poller runs
 * while any boss is active, and a watcher per boss tears it down once its progress reports the
 * end. Entering a fight goes EnterBoss, then the server reply in OnBossEnterBack, then a loop that
 * batches TempDamage into DamageRequest objects and sends them. ExitBoss stops that loop and
 * flushes unsent damage before the progress exits. The push battle region spawns rival players
 * from EnemyPlayerData, gives some a hostile camp from a pool of ten, and undoes that bookkeeping
 * as they die or are recycled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    public class ActivityBossManager: MonoBehaviourSingleton<ActivityBossManager>
    {

        /// <summary>
        /// Ids of running bosses. AddNew* adds an id to both this list and _bossProgresses, and
        /// EndBoss removes it from both, so lookups by an active id find a progress.
        /// </summary>
        private List<int> _activeBossServerIds;
        private Dictionary<int, BossProgress> _bossProgresses;
        /// <summary>
        /// Pending damage batches. Entries leave through RemoveDamageRequest, or when Exit folds
        /// the unsent ones back into TempDamage.
        /// </summary>
        private List<DamageRequest> _sendDamageList;
        /// <summary>
        /// Pause between polling rounds in RefreshBossStatus.
        /// </summary>
        private WaitForSeconds _requestInterval= new WaitForSeconds(5);
        /// <summary>
        /// Pause after each sending round in SendPlayerDamge.
        /// </summary>
        private WaitForSeconds _sendDamgeInterval = new WaitForSeconds(3);
        [HideInInspector]
        public List<long> ActivePlayerIds = new List<long>();
        [HideInInspector]
        public List<BasePlayer> Players;
        [HideInInspector]
        public List<long> BattlePlayerUid;
        public Vector3[] RandomBornVector3;
        /// <summary>
        /// Maps a spawned rival's uid to the BasePlayer objects made for it, one per role.
        /// BornPlayer checks it so a uid is never spawned twice.
        /// </summary>
        private Dictionary<long, List<BasePlayer>> _battlePlayer = new Dictionary<long, List<BasePlayer>>();
        [HideInInspector]
        public List<FightingCamp> BattleFightingCamps;
        /// <summary>
        /// Camps not yet handed out. ResetFreeFightingCamps fills it, GetFreeFightingCamp takes one
        /// at random, and RemoveFromActivityList returns a camp once its last member dies.
        /// </summary>
        private List<FightingCamp> _freeFightingCamps;
        [HideInInspector]
        public Dictionary<FightingCamp, List<BasePlayer>> PlayersWithFightCamps;
        /// <summary>
        /// AddNewWorldBoss sets this to the newest world boss id, and it is not cleared when that
        /// boss ends. That is why callers also check _activeBossServerIds.
        /// </summary>
        private int _currentWorldBossId;
        public event Action OnWorldBossAcivityEnd;
        public event Action OnWorldBossAcivityStart;
        /// <summary>
        /// Holds the callback of the latest EnterBoss call only. A newer call replaces it before
        /// the older one has fired.
        /// </summary>
        private event Action _enterCallBack;
        public int CurrentWorldBossId
        {
            get { return _currentWorldBossId; }
        }

        public BossProgress CurrentFightBossProgress
        {
            get { return _currentFightBossProgress; }
        }

        /// <summary>
        /// The collections are built here, not at declaration, so the methods that use them must
        /// not run before Start.
        /// </summary>
        private void Start()
        {
            _activeBossServerIds = new List<int>(2);
            _bossProgresses = new Dictionary<int, BossProgress>(2);
            _sendDamageList = new List<DamageRequest>(2);
            Players = new List<BasePlayer>();
            BattlePlayerUid = new List<long>(10);
            BattleFightingCamps = new List<FightingCamp>(10);
            _freeFightingCamps = new List<FightingCamp>(10);
            PlayersWithFightCamps = new Dictionary<FightingCamp, List<BasePlayer>>(4);
            ResetFreeFightingCamps();
        }

        public BossProgress GetWorldBossProgress()
        {
            // Returns null when no world boss was added, or when the last one has ended and been
            // removed.
            return _bossProgresses.ContainsKey(_currentWorldBossId)?_bossProgresses[_currentWorldBossId]:null;
        }

        public BossProgress GetBossProgress(int bossServerId)
        {
            // Returns null for an id that was never added or has already ended.
            return _activeBossServerIds.Contains(bossServerId) && _bossProgresses.ContainsKey(bossServerId) ? _bossProgresses[bossServerId] : null;
        }

        public BaseBossData GetBossData(int bossServerId)
        {
            // Unlike GetBossProgress, this indexes directly, so an unknown or ended id throws
            // KeyNotFoundException.
            return _bossProgresses[bossServerId].CurrentBossData;
        }

        public bool HasActiveBoss(int bossServerId)
        {
            return _activeBossServerIds.Contains(bossServerId);
        }

        public void ShowActiveWorldBoss()
        {
            if(MonoBehaviourSingleton<TutorialManager>.Instance.IsContinuousTutorialComplete())
            {
                // GetWorldBossProgress is only called after the id is confirmed active, so it
                // returns a progress here.
                if(_activeBossServerIds.Count > 0 && _activeBossServerIds.Contains(_currentWorldBossId) && GetWorldBossProgress().IsDataReady)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossForm, _currentWorldBossId);
                }
                else
                {
                    TipControl.Instance.Tip_One(GameConst.StringBossNotOpen);
                }
            }
            else
            {
                TipControl.Instance.Tip_One(GameConst.StringLockT2);
            }
        }

        /// <summary>
        /// Ignores ids that are not positive or are already registered. A new id becomes the
        /// current world boss, gets a watcher coroutine and may start auto entry. The poller is
        /// then restarted.
        /// </summary>
        public void AddNewWorldBoss(int severBossId)
        {
            if(severBossId > 0 && !_activeBossServerIds.Contains(severBossId))
            {
                _currentWorldBossId = severBossId;
                _activeBossServerIds.Add(severBossId);
                _bossProgresses.Add(severBossId,new BossProgress(severBossId, AcivityBossType.MultiplayrBoss));
                StartCoroutine(WaitBossClose(severBossId));
                StartCheckAutoEnter(_bossProgresses[severBossId]);
                // Started by name so this StopCoroutine can end the earlier instance. Stopping
                // first keeps at most one poller running.
                StopCoroutine("RefreshBossStatus");
                StartCoroutine("RefreshBossStatus");
                if(OnWorldBossAcivityStart != null)
                    OnWorldBossAcivityStart.Invoke();
            }
        }

        /// <summary>
        /// Registers like AddNewWorldBoss, but leaves the current world boss id alone, starts no
        /// auto entry and raises no start event.
        /// </summary>
        public void AddNewGuildBoss(int severBossId)
        {
            if (severBossId > 0 && !_activeBossServerIds.Contains(severBossId))
            {
                _activeBossServerIds.Add(severBossId);
                BossProgress bossProgress = new BossProgress(severBossId, AcivityBossType.GuildBoss);
                _bossProgresses.Add(severBossId, bossProgress);
                StartCoroutine(WaitBossClose(severBossId));
                StopCoroutine("RefreshBossStatus");
                StartCoroutine("RefreshBossStatus");
            }
        }

        IEnumerator WaitBossClose(int bossServerId)
        {
            // The one-frame wait lets the caller finish setting up before the first IsBossEnd
            // check.
            yield return null;
            while (_bossProgresses.ContainsKey(bossServerId) && !_bossProgresses[bossServerId].IsBossEnd())
            {
                yield return GameConst.WaitOneSeconds;
            }
            // The end condition is checked once per second, and the loop always finishes by
            // tearing the boss down.
            EndBoss(bossServerId);
        }

        /// <summary>
        /// The order matters. The fight scene and fight form close first, then the end event and
        /// result form read the progress. Only after that is the id dropped from both collections,
        /// since the earlier steps read _bossProgresses[bossServerId].
        /// </summary>
        private void EndBoss(int bossServerId)
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.WorldBoss) || MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.MultiplayerBoss))
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.ClearEnemy();
                MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(false);
            }
            BaseForm bossFightForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIBossFightForm);
            if(bossFightForm != null)
            {
                MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIBossFightForm);
                // The id is still active at this point because removal happens later in this
                // method, so ExitBossDirectly passes its check and flushes pending damage.
                ExitBossDirectly();
            }
            if (_bossProgresses[bossServerId].BossType == AcivityBossType.WorldBoss || _bossProgresses[bossServerId].BossType == AcivityBossType.MultiplayrBoss || MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.MultiplayerBoss))
            {
                if (OnWorldBossAcivityEnd != null)
                    OnWorldBossAcivityEnd.Invoke();
                // The result form opens only if the player dealt damage and it is not already
                // shown, so repeated endings do not stack it.
                if (_bossProgresses[bossServerId].PlayerData.TotalDamage > 0 && MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIBossEndForm) == null)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossEndForm, _bossProgresses[bossServerId]);
                }
            }
            _bossProgresses[bossServerId].IsFighting = false;
            if (_activeBossServerIds.Contains(bossServerId))
            {
                _activeBossServerIds.Remove(bossServerId);
            }
            if (_bossProgresses.ContainsKey(bossServerId))
            {
                _bossProgresses.Remove(bossServerId);
            }
        }

        /// <summary>
        /// Reply handler: success does nothing, code 916 shows the not-open tip, and any other code
        /// is logged.
        /// </summary>
        private void NullBack(int code,JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    break;
                case 916:
                    TipControl.Instance.Tip_One(GameConst.StringBossNotOpen);
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        private BossProgress _currentFightBossProgress;
        private Coroutine _sendDamageCoroutine;
        //进入boss界面
        public void EnterBoss(int bossServerId, Action callBack, ConnectServer.BossEnterType type = ConnectServer.BossEnterType.Normal, bool showTip = true)
        {
            // The callback is stored before the checks, so both the refused path and the server
            // reply path run it through EnterCallBack.
            _enterCallBack = callBack;
            if(_activeBossServerIds.Contains(bossServerId) && MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(showTip))
            {
                // Paired with RequestFightBack in OnBossEnterBack.
                MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                _currentFightBossProgress = _bossProgresses[bossServerId];
                // _currentFightBossProgress is set before the request because OnBossEnterBack
                // reads it.
                ConnectServer.Instance.GetBossEnter(bossServerId, type, OnBossEnterBack);
            }
            else
            {
                EnterCallBack();
            }
        }

        /// <summary>
        /// The stored callback is cleared after it runs, so it fires at most once per EnterBoss
        /// call.
        /// </summary>
        private void EnterCallBack()
        {
            if (_enterCallBack != null)
            {
                _enterCallBack();
                _enterCallBack = null;
            }
        }

        private void OnBossEnterBack(int code, JsonData jsonData)
        {
            // Runs for every reply code, which balances the RequestFight call made in EnterBoss.
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            switch (code)
            {
                case 0:
                    // On success the reply's "t" value becomes the fight headers, and any "d"
                    // items are added to the inventory, before the fight starts.
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                    if (jsonData.Keys.Contains("d"))
                        MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
                    _currentFightBossProgress.StartFight();
                    // The handle is kept so ExitBoss can stop this loop.
                    _sendDamageCoroutine = StartCoroutine(SendPlayerDamge(_currentFightBossProgress));
                    MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
                    break;
                case 916:
                    // Code 916 keeps the progress and requests fresh boss data instead of starting
                    // a fight.
                    _currentFightBossProgress.RequestBossData();
                    break;
                default:
                    _currentFightBossProgress = null;
                    Debug.LogError(code);
                    break;
            }
            // The caller is notified after the switch, whatever the code.
            EnterCallBack();
        }

        /// <summary>
        /// Each round requests data for every active boss that is fighting or open, one request per
        /// frame, then waits five seconds. The loop ends once no boss is active. Example: with two
        /// open bosses, a round sends two requests over two frames, then waits 5 s.
        /// </summary>
        private IEnumerator RefreshBossStatus()
        {
            while (_activeBossServerIds.Count > 0)
            {
                for (int i = 0; i < _activeBossServerIds.Count; i++)
                {
                    // Indexing _bossProgresses relies on every active id having a progress.
                    if(_bossProgresses[_activeBossServerIds[i]].IsFighting || _bossProgresses[_activeBossServerIds[i]].IsOpen())
                    {
                        _bossProgresses[_activeBossServerIds[i]].RequestBossData();
                        yield return null;
                    }
                }
                yield return _requestInterval;
            }
        }

        /// <summary>
        /// Each round turns TempDamage into one DamageRequest and resets it, so damage dealt while
        /// a batch is in flight goes into the next one. Queued requests are then sent newest first,
        /// one second apart, followed by a three-second pause. Example: with two queued requests, a
        /// round takes about 1 + 1 + 3 = 5 seconds.
        /// </summary>
        private IEnumerator SendPlayerDamge(BossProgress bossProgress)
        {
            while (_activeBossServerIds.Contains((int)bossProgress.BossServerId) && bossProgress.IsFighting)
            {
                if (bossProgress.TempDamage > 0 && _activeBossServerIds.Count > 0)
                {
                    _sendDamageList.Add(new DamageRequest(bossProgress));
                    bossProgress.TempDamage = 0;
                }
                for (int i = _sendDamageList.Count - 1; i > -1; i--)
                {
                    // The list can shrink during the waits, for example through
                    // RemoveDamageRequest, so the index is checked again before use.
                    if (i < _sendDamageList.Count)
                    {
                        _sendDamageList[i].SendDamge();
                    }
                    yield return GameConst.WaitOneSeconds;
                }
                yield return _sendDamgeInterval;
            }
        }

        /// <summary>
        /// Removing an entry that is not in the list changes nothing.
        /// </summary>
        public void RemoveDamageRequest(DamageRequest damageRequest)
        {
            if (_sendDamageList.Contains(damageRequest))
            {
                _sendDamageList.Remove(damageRequest);
            }
        }

        /// <summary>
        /// Does nothing unless a fight progress is set and its boss is still active.
        /// </summary>
        public void ExitBossDirectly()
        {
            if(_currentFightBossProgress != null && _activeBossServerIds.Contains((int)_currentFightBossProgress.BossServerId))
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.ClearEnemy();
                MonoBehaviourSingleton<PlayerController>.Instance.StopAction();
                ExitBoss(_currentFightBossProgress, true);
            }
        }

        /// <summary>
        /// The damage loop is stopped first so that only Exit works on the pending list, and the
        /// two never send the same request at once.
        /// </summary>
        public void ExitBoss(BossProgress bossProgress, bool directly = false)
        {
            if (_sendDamageCoroutine != null)
            {
                StopCoroutine(_sendDamageCoroutine);
                _sendDamageCoroutine = null;
            }
            StartCoroutine(Exit(bossProgress, directly));
        }

        IEnumerator Exit(BossProgress bossProgress, bool directly)
        {
            yield return GameConst.WaitOneSeconds;
            // Requests not yet in flight are merged back into TempDamage and sent again as one
            // combined request. Requests already sending are left to finish.
            for (int i = _sendDamageList.Count - 1; i > -1; i--)
            {
                if (!_sendDamageList[i].IsSending)
                {
                    bossProgress.TempDamage += _sendDamageList[i].Damage;
                    _sendDamageList.RemoveAt(i);
                }
            }
            if (bossProgress.TempDamage > 0)
            {
                _sendDamageList.Add(new DamageRequest(bossProgress));
            }
            var time = 0f;
            // time grows by one each round, so at most five rounds run (time 0 to 4). A round in
            // which every request is already sending yields nothing, so all five rounds can pass
            // in one frame. After that the progress exits even if requests remain.
            while(_sendDamageList.Count > 0 && (time++) < 5)
            {
                for (int i = _sendDamageList.Count - 1; i > -1; i--)
                {
                    if (i < _sendDamageList.Count && !_sendDamageList[i].IsSending)
                    {
                        _sendDamageList[i].SendDamge();
                        yield return GameConst.WaitOneSeconds;
                    }
                }
            }
            bossProgress.ExitBoss(directly);
        }

        public void StartCheckAutoEnter(BossProgress bossProgress)
        {
            // Only progresses flagged for auto entry get the checking coroutine.
            if(bossProgress.IsAutoEnter)
                StartCoroutine(CheckAutoEnter(bossProgress));
        }

        /// <summary>
        /// Checks once per second and stops once auto entry is off, the boss is no longer active,
        /// or it has ended. It enters at most once, with no callback and no tip, when the mode can
        /// change, the boss is open and not in cooldown, and the player can transform.
        /// </summary>
        public IEnumerator CheckAutoEnter(BossProgress bossProgress)
        {
            while (true)
            {
                yield return GameConst.WaitOneSeconds;
                if (!bossProgress.IsAutoEnter || !_activeBossServerIds.Contains((int) bossProgress.BossServerId) ||
                    bossProgress.IsBossEnd())
                    yield break;
                if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(false) && bossProgress.IsOpen() && !bossProgress.IsInCd() && MonoBehaviourSingleton<PlayerController>.Instance.CanTransform())
                {
                    EnterBoss((int) bossProgress.BossServerId, null, ConnectServer.BossEnterType.Auto, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Pausing stores the time. Resuming after more than three seconds while in a boss mode
        /// requests the boss state again.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                RecordLevelTime();
            }
            else
            {
                CheckTime();
            }
        }

        private long _leaveTimeTick;
        private void RecordLevelTime()
        {
            _leaveTimeTick = DateTime.Now.Ticks;
        }

        private void CheckTime()
        {
            long rightNowTimeTick = DateTime.Now.Ticks;
            // Ticks are 100-nanosecond units. Example: a 5-second pause gives 50,000,000 ticks,
            // which is 5 seconds and above the threshold.
            var rightNowTimeSpan = new TimeSpan(rightNowTimeTick - _leaveTimeTick);
            if (rightNowTimeSpan.TotalSeconds > 3)
            {
                if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.WorldBoss)
                    || MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.MultiplayerBoss)
                    || MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.GuildBoss))
                {
                    StartCoroutine(CorrectBossStatus());
                }
            }
        }

        /// <summary>
        /// Requests data for every active boss, one second apart, whether or not it is open.
        /// </summary>
        private IEnumerator CorrectBossStatus()
        {
            yield return null;
            for (int i = 0; i < _activeBossServerIds.Count; i++)
            {
                _bossProgresses[_activeBossServerIds[i]].RequestBossData();
                yield return GameConst.WaitOneSeconds;
            }
        }

        #region push battle
        private void ResetFreeFightingCamps()
        {
            _freeFightingCamps.Clear();
            // The ten camps are the enum values cast from 100 to 109.
            for (int i = 0; i < 10; i++)
                _freeFightingCamps.Add((FightingCamp)(100 + i));
        }

        /// <summary>
        /// Callers need at least one free camp in the pool, which holds at most ten.
        /// </summary>
        private FightingCamp GetFreeFightingCamp()
        {
            int index = UnityEngine.Random.Range(0, _freeFightingCamps.Count);
            FightingCamp freeFightCamp = _freeFightingCamps[index];
            _freeFightingCamps.RemoveAt(index);
            return freeFightCamp;
        }

        /// <summary>
        /// Players are hidden rather than destroyed, and RecyclePlayers is scheduled.
        /// ShowActivityPlayers cancels that schedule and reuses the same players.
        /// </summary>
        public void ClearActivityPlayers()
        {
            for (int i = 0; i < Players.Count; i++)
            {
                Players[i].StopAction();
                Players[i].gameObject.SetActive(false);
            }
            // Started by name so ShowActivityPlayers can stop it with
            // StopCoroutine("RecyclePlayers").
            StartCoroutine("RecyclePlayers");
        }

        IEnumerator RecyclePlayers()
        {
            // Hidden players are kept for 100 seconds before being recycled.
            yield return new WaitForSeconds(100);
            RecyclePlayersDirectly();
        }

        /// <summary>
        /// Only players backed by EnemyPlayerData are recycled. Then all bookkeeping is cleared and
        /// the camp pool is refilled.
        /// </summary>
        public void RecyclePlayersDirectly()
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].PlayerData is EnemyPlayerData)
                {
                    Players[i].Recycle();
                }
            }
            Players.Clear();
            _battlePlayer.Clear();
            BattleFightingCamps.Clear();
            PlayersWithFightCamps.Clear();
            BattlePlayerUid.Clear();
            ResetFreeFightingCamps();
        }

        public void ShowActivityPlayers()
        {
            StopCoroutine("RecyclePlayers");
            for (int i = 0; i < Players.Count; i++)
            {
                Players[i].gameObject.SetActive(true);
                // Each shown player gets a random health fraction between 0.1 and 1 before
                // attacking.
                Players[i].SetHp(UnityEngine.Random.Range(0.1f, 1f));
                Players[i].StartAttack();
            }
        }

        public Vector3 GetRandomBornPos(int index)
        {
            // An index past the array falls back to the first position.
            return index < RandomBornVector3.Length?RandomBornVector3[index]:RandomBornVector3[0];
        }

        /// <summary>
        /// A uid that was already spawned is ignored. One PetContainer is shared by all the roles
        /// of a player.
        /// </summary>
        public void BornPlayer(EnemyPlayerData playerData, Vector3 randomBornPos, long temPlayerUid)
        {
            if(_battlePlayer.ContainsKey(temPlayerUid))
                return;
            List<BasePlayer> playerList = new List<BasePlayer>();
            _battlePlayer.Add(temPlayerUid,playerList);
            PetContainer petContainer = new PetContainer();
            petContainer.Init(playerData);
            LoadPlayer(playerList, playerData, randomBornPos, temPlayerUid, petContainer);
        }

        private void LoadPlayer(List<BasePlayer> battleBasePlayers, EnemyPlayerData playerData, Vector3 randomBornPos, long temPlayerUid, PetContainer petContainer)
        {
            // The config value with id 1207 is a percentage chance. A roll of 0 to 99 below it
            // gives the player its own hostile camp; otherwise all its roles are neutral. Example:
            // a value of 30 makes rolls 0 to 29 hostile.
            bool hasKillingPlayer = UnityEngine.Random.Range(0, 100) < GameConfigConfig.Get(1207).Value;
            FightingCamp blueCamp;
            if (hasKillingPlayer)
            {
                blueCamp = GetFreeFightingCamp();
                BattleFightingCamps.Add(blueCamp);
                PlayersWithFightCamps.Add(blueCamp, battleBasePlayers);
            }
            else
                blueCamp = FightingCamp.Neutral;

            for (int j = 0; j < playerData.RolesData.Count; j++)
            {
                BasePlayer activePlayer = PlayerFactory.CreatePlayer(playerData.RolesData[j].RoleOccupation);
                activePlayer.Init(playerData, playerData.RolesData[j], blueCamp, petContainer);
                // Roles are placed along the forward axis, two units apart around the spawn point.
                // j=0 gets offset 0, j=1 gets -2, j=2 gets +2, j=3 gets 0 and j=4 gets +4.
                activePlayer.CacheTransform.position = GameConst.Vector3Forward * (j % 2 * -1 + j / 2) * 2 + randomBornPos;
                activePlayer.MainPlayerStatus.SetRivalDamageRate(CombatSetting.GetPvEDamageRate());
                activePlayer.MainPlayerStatus.SetLcc(MonoBehaviourSingleton<PlayerController>.Instance.GetLcc());
                battleBasePlayers.Add(activePlayer);
                activePlayer.OnRoleDead += RemoveFromActivityList;
                Players.Add(activePlayer);
                //士兵无敌
                activePlayer.AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff(2.2f));
            } 
            // Only the first role shows the name and title, so playerData needs at least one role.
            battleBasePlayers[0].MainPlayerStatus.ShowNameTitle();
            battleBasePlayers[0].MainPlayerStatus.SetTitle((int)playerData.MainTitleId, (int)battleBasePlayers[0].PlayerData.PlayerLevel);
            if (hasKillingPlayer)
            {
                battleBasePlayers[0].MainPlayerStatus.EnableKillingMode(true);
            }
            // Reads _currentFightBossProgress, so spawning expects a fight to have been entered.
            // If the local player is in killing mode, its target is reset.
            if (_currentFightBossProgress.PlayerData.IsKillingMode)
            {
                MonoBehaviourSingleton<PlayerController>.Instance.ResetTarget(null);
            }
        }
        //死亡玩家从战斗阵营中移除
        private void RemoveFromActivityList(BasePlayer deathPlayer)
        {
            // Unsubscribing first keeps a repeated death event from running this cleanup twice.
            deathPlayer.OnRoleDead -= RemoveFromActivityList;
            FightingCamp deathRoleCamp = deathPlayer.FightingCamp;
            // Neutral players are never keys in PlayersWithFightCamps, so they skip the camp
            // cleanup.
            if (deathRoleCamp != FightingCamp.Neutral && PlayersWithFightCamps[deathRoleCamp].Contains(deathPlayer))
            {
                PlayersWithFightCamps[deathRoleCamp].Remove(deathPlayer);
                if (PlayersWithFightCamps[deathRoleCamp].Count == 0)
                {
                    if (BattleFightingCamps.Contains(deathRoleCamp))
                    {
                        BattleFightingCamps.Remove(deathRoleCamp);
                        PlayersWithFightCamps.Remove(deathRoleCamp);
                    }
                    // The emptied camp goes back to the pool for reuse.
                    if (!_freeFightingCamps.Contains(deathRoleCamp))
                    {
                        _freeFightingCamps.Add(deathRoleCamp);
                    }
                }
            }
            long battlePlayerUid = 0;
            // Searches newest first for the uid whose role list holds this player. Only uids
            // listed in BattlePlayerUid are searched.
            for (var i = BattlePlayerUid.Count-1; i >-1; i--)
            {
                if (_battlePlayer.ContainsKey(BattlePlayerUid[i]) && _battlePlayer[BattlePlayerUid[i]] != null && _battlePlayer[BattlePlayerUid[i]].Contains(deathPlayer))
                {
                    battlePlayerUid = BattlePlayerUid[i];
                    break;
                }
            }
            // A uid of 0 means no owner was found. In that case, every listed uid whose role list
            // is already empty is purged instead.
            if (battlePlayerUid > 0)
            {
                _battlePlayer[battlePlayerUid].Remove(deathPlayer);
                if (_battlePlayer[battlePlayerUid].Count == 0)
                {
                    // When the last role of a uid dies, the uid leaves ActivePlayerIds,
                    // _battlePlayer and BattlePlayerUid.
                    if (ActivePlayerIds.Contains(battlePlayerUid))
                    {
                        ActivePlayerIds.Remove(battlePlayerUid);
                    }
                    _battlePlayer.Remove(battlePlayerUid);
                    BattlePlayerUid.Remove(battlePlayerUid);
                }
            }
            else
            {
                for (var i = BattlePlayerUid.Count - 1; i > -1; i--)
                {
                    if (_battlePlayer.ContainsKey(BattlePlayerUid[i]) && _battlePlayer[BattlePlayerUid[i]].Count == 0)
                    {
                        _battlePlayer.Remove(BattlePlayerUid[i]);
                        BattlePlayerUid.RemoveAt(i);
                    }
                }
            }
            // The player leaves the shown list before recycling, so a later ClearActivityPlayers
            // does not touch it.
            Players.Remove(deathPlayer);
            deathPlayer.Recycle();
        }

        #endregion
    }
}
