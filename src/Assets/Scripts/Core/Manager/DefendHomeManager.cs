/*
 * Runs a timed home-defence activity against server state. The progress for each level is fetched,
 * stored in DefenceProgresses under the current level, and then used to request entry. After
 * entry, each fight result is reported together with the team's HP ratios, and the next monster is
 * spawned from the server's reply. Other players can be spawned as hostile parties, each with its
 * own defence monster and an optional random fighting camp; their tracking entries are removed as
 * their roles die. Coroutines and Invoke timers poll for closing, for auto-entry and for periodic
 * info refresh. EndDefence, guarded by _isEnd, shows the result form, exits the progress and then
 * removes it, so most methods assume a progress exists for CurrentDefendLevel.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.DefenceActivity;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using System.Collections.Generic;

namespace Assets.Scripts.Core.Manager
{
    public class DefendHomeManager : MonoBehaviourSingleton<DefendHomeManager>
    {
        /// <summary>
        /// Holds the last result passed to DefendFight. The retry after reply code 832 resubmits
        /// it, and KillDefenceMonsterBack reads it to skip drops after a Defeat.
        /// </summary>
        [HideInInspector]
        public DefenceResult PlayerDefenceResult = DefenceResult.Victory;

        /// <summary>
        /// Progress object being filled by the pending info request. It is registered in
        /// DefenceProgresses only when the reply succeeds, and DefendHomeEnd sets it back to null.
        /// </summary>
        private DefenceProgress _defenceProgress;
        /// <summary>
        /// Keyed by defence level. GetDefenceProgress reads the entry for CurrentDefendLevel, and
        /// the collection is created in Start.
        /// </summary>
        public Dictionary<int, DefenceProgress> DefenceProgresses;

        public event Action OnDefendHomeEnd;
        public event Action OnDefendHomeStart;

        /// <summary>
        /// Set only from a successful info reply. Until then it is 0, so every progress lookup uses
        /// key 0.
        /// </summary>
        private int _currentDefendLevel;
        public int CurrentDefendLevel
        {
            get { return _currentDefendLevel; }
        }

        /// <summary>
        /// Monster type (Process) captured when the info reply arrives. GetCombatAttributes falls
        /// back to it when asked for type 0, and reused other-player monsters are initialised with
        /// it.
        /// </summary>
        private int _cacheMonsterType;

        /// <summary>
        /// 进入挑战回调
        /// </summary>
        private Action _enterCallBack;
        /// <summary>
        /// 在场的角色（敌人）
        /// </summary>
        [HideInInspector]
        public List<BasePlayer> Players;
        /// <summary>
        /// 战斗角色ID
        /// </summary>
        [HideInInspector]
        public List<long> BattlePlayerUid;
        /// <summary>
        /// Spawn points for other players, indexed by GetRandomBornPos; GetUserDataBack picks a
        /// random index within its length.
        /// </summary>
        public Vector3[] RandomBornVector3;
        /// <summary>
        /// Maps a battle player uid to the roles created for that player. The entry is added before
        /// loading, so a second BornPlayer call with the same uid is ignored; it is removed when
        /// its list becomes empty.
        /// </summary>
        private Dictionary<long, List<BasePlayer>> _battlePlayer = new Dictionary<long, List<BasePlayer>>();//压入栈的顺序对应战斗角色ID
        [HideInInspector]
        public List<long> ActivePlayerIds = new List<long>();
        public Dictionary<int, int> OtherPlayerProcess = new Dictionary<int, int>();

        /// <summary>
        /// Per-level cache of three attribute dictionaries, where list index equals monster type
        /// minus one. GetCombatAttributes fills it on the first request for a level.
        /// </summary>
        public Dictionary<int, List<Dictionary<int, string>>> DefenceMonsterAttributes = new Dictionary<int, List<Dictionary<int, string>>>();
        /// <summary>
        /// GetUserDataBack uses this field rather than the uid given to SpawnOtherPlayer, so it
        /// must hold that player's uid when the reply arrives.
        /// </summary>
        public long TempPlayerUid;
        /// <summary>
        /// One cached one-second wait shared by WaitDefendHomeClose, CheckAutoEnter and
        /// WaitDefendFightResult.
        /// </summary>
        private WaitForSeconds _oneSeconds = new WaitForSeconds(1);
        [HideInInspector]
        public int DefendLevel;
        [HideInInspector]
        public long DefendCloseTime;
        [HideInInspector]
        public List<FightingCamp> BattleFightingCamps;
        /// <summary>
        /// Camp values not currently assigned. GetFreeFightingCamp takes a random one, and
        /// RemoveFromActivityList returns a camp once its last role dies.
        /// </summary>
        private List<FightingCamp> _freeFightingCamps;
        /// <summary>
        /// Values are the same list objects stored in _battlePlayer, so removing a role through
        /// either map changes both.
        /// </summary>
        [HideInInspector]
        public Dictionary<FightingCamp, List<BasePlayer>> PlayersWithFightCamps;
        /// <summary>
        /// The monster spawned for the local player, set in OnMonsterLoad. CheckPlayerStatus
        /// inspects it after the app resumes.
        /// </summary>
        private DefenceMonster _mainPlayerDefenceMonster;
        /// <summary>
        /// 其他玩家的防守怪物
        /// </summary>
        public List<DefenceMonster> OtherPlayerMonsters = new List<DefenceMonster>();
        /// <summary>
        /// 闲置角色数据
        /// </summary>
        public List<BasePlayerData> ActivePlayerData = new List<BasePlayerData>();
        /// <summary>
        /// Loaded in DefendHomeStart; SpawnMainPlayerMonster reads it, so that start step has to
        /// run first.
        /// </summary>
        private Dictionary<int, DefendConfig> _defenceDic;
        /// <summary>
        /// Makes EndDefence run once per session; DefendHomeStart clears it for the next session.
        /// </summary>
        private bool _isEnd;

        /// <summary>
        /// 防守信息(怪物数量|状态(1结束)|消耗血清)
        /// </summary>
        public event Action OnDefenceInfoChanged;

        /// <summary>
        /// 精英出现
        /// </summary>
        public event Action OnDefendEliteAppear;
        /// <summary>
        /// BOSS出现
        /// </summary>
        public event Action OnDefendBossAppear;
        /// <summary>
        /// Local-time ticks recorded when the app pauses, compared against the current time on
        /// resume.
        /// </summary>
        private long _leaveTimeTick;

        /// <summary>
        /// Creates every collection used by the public API, so callers must not use them before
        /// Start. ResetFreeFightingCamps must come after _freeFightingCamps exists because it fills
        /// that list.
        /// </summary>
        private void Start()
        {
            DefenceProgresses = new Dictionary<int, DefenceProgress>();
            Players = new List<BasePlayer>();
            BattlePlayerUid = new List<long>(10);
            BattleFightingCamps = new List<FightingCamp>(10);
            _freeFightingCamps = new List<FightingCamp>(10);
            PlayersWithFightCamps = new Dictionary<FightingCamp, List<BasePlayer>>(4);
            ResetFreeFightingCamps();
        }

        /// <summary>
        /// Notifies listeners first, then ends the session when the player has entered and the
        /// progress reports a win.
        /// </summary>
        public void DefenceInfoChanged()
        {
            if (OnDefenceInfoChanged != null)
            {
                OnDefenceInfoChanged();
            }

            if (GetDefenceProgress() != null && GetDefenceProgress().IsEnter && GetDefenceProgress().IsWin())
            {
                EndDefence();
            }
        }

        /// <summary>
        /// Acts only when no progress exists for the current level. In that case it stops all
        /// coroutines and pending Invokes, creates an empty progress and requests its data; the
        /// reply is handled by GetDefendInfoBack.
        /// </summary>
        public void RefreshDefenceActivity() //进入防守活动界面（返回界面） 更新防守活动
        {
            DefenceProgresses.TryGetValue(CurrentDefendLevel, out _defenceProgress);

            if (_defenceProgress == null)
            {
                StopDefendCoroutines();
                _defenceProgress = new DefenceProgress();
                ConnectServer.Instance.GetDefendInfo(GetDefendInfoBack); 
            }
        }

        /// <summary>
        /// Handles the info reply. Code 0 completes the session set-up, code 913 ends the defence,
        /// and any other code is logged.
        /// </summary>
        private void GetDefendInfoBack(int code, JsonData data)
        {
            switch (code)
            {
                // Parses the reply into the pending progress and adopts its level as the current
                // key so GetDefenceProgress can find it. It then caches the monster type, notifies
                // listeners, starts the session and launches the close and auto-enter coroutines.
                case 0:
                    _defenceProgress.DefenceInfoBack(data);
                    _currentDefendLevel = _defenceProgress.Level;
                    DefenceProgresses.Add(_currentDefendLevel, _defenceProgress);
                    _cacheMonsterType = _defenceProgress.PlayerData.Process;
                    DefenceInfoChanged();
                    DefendHomeStart();
                    StartDefendCoroutines();
                    break;
                case 913:
                    // EndDefence tolerates a missing progress, so this path works even though
                    // nothing was registered.
                    EndDefence();
                    break;
                default:
                    Debug.LogError("Get Defend info is error,code = " + code + data);
                    break;
            }
        }

        /// <summary>
        /// 获取当前防守进度
        /// </summary>
        /// <returns></returns>
        public DefenceProgress GetDefenceProgress()
        {
            if (!DefenceProgresses.ContainsKey(CurrentDefendLevel))
            {
                return null;
            }
            return DefenceProgresses[CurrentDefendLevel];
        }

        #region 进入防守之家
        /// <summary>
        /// 启动防守之家
        /// </summary>
        public void DefendHomeStart()
        {
            if (OnDefendHomeStart != null)
            {
                OnDefendHomeStart();
            }
            _isEnd = false;
            _defenceDic = DefendConfig.GetDictionary();
        }

        private void StartDefendCoroutines()
        {
            StartCoroutine(WaitDefendHomeClose());
            StartCheckAutoEnter();
        }

        /// <summary>
        /// Stops every coroutine and every Invoke on this component, including pending recycle
        /// coroutines and a scheduled SpawnMainPlayerMonster.
        /// </summary>
        private void StopDefendCoroutines()
        {
            StopAllCoroutines();
            CancelInvoke();
        }

        /// <summary>
        /// Waits one frame, then checks once per second until the progress reports its end. It then
        /// calls EndDefence unless the session has already ended. DefendHomeEnd stops all
        /// coroutines, which also ends this loop.
        /// </summary>
        private IEnumerator WaitDefendHomeClose()
        {
            yield return null;
            if (GetDefenceProgress() != null)
            {
                while (!GetDefenceProgress().IsEnd())
                {
                    yield return _oneSeconds;
                }
                if (_isEnd)
                {
                    yield break;
                }
                EndDefence();
            }
        }

        /// <summary>
        /// 进入防守之家
        /// </summary>
        public void EnterDefendHome(Action callBack, ConnectServer.BossEnterType type = ConnectServer.BossEnterType.Normal)
        {
            _enterCallBack = callBack;
            if (GameManager.Instance.CanChangeMode(true))
            {
                GameManager.Instance.RequestFight();
                ConnectServer.Instance.GetDefendEnter(type, GetEnterDefenceBack);
            }
            else
            {
                EnterCallBack();
            }
        }

        /// <summary>
        /// Always releases the fight request first and runs the stored callback last, whatever the
        /// code. Code 0 enters the mode; 913 shows a win or not-open tip depending on the progress;
        /// 810 turns auto-entry off.
        /// </summary>
        private void GetEnterDefenceBack(int code, JsonData data)
        {
            GameManager.Instance.RequestFightBack();
            switch (code)
            {
                case 0:
                    // Stores the token from the "t" field as the fight header before switching
                    // mode. Info polling then runs every 5 seconds, starting 5 seconds after
                    // entry.
                    ConnectServer.Instance.SetFightHeaders(data["t"].ToString());
                    UIManager.Instance.ClearPopUpForm();
                    GameManager.Instance.SetGameMode(GameMode.DefendHome);

                    GetDefenceProgress().IsEnter = true;
                    InvokeRepeating("UpdateProcessInfo", 5, 5);
                    break;
                case 913:
                    if (GetDefenceProgress().IsWin()) //防守胜利
                    {
                        TipControl.Instance.Tip_One(ErrorCode.TIP_DEFENDWIN);
                    }
                    else  //防守失败
                    {
                        TipControl.Instance.Tip_One(GameConst.StringBossNotOpen);
                    }
                    break;
                case 810:
                    GetDefenceProgress().IsAutoEnter = false;
                    break;
                default:
                    Debug.LogError("Get Enter Defend is error,code = " + code);
                    break;
            }
            EnterCallBack();
        }

        /// <summary>
        /// Refreshes progress while the player is inside the activity and cancels its own repeating
        /// Invoke once IsEnter turns false.
        /// </summary>
        private void UpdateProcessInfo()
        {
            if (GetDefenceProgress().IsEnter)
            {
                GetDefenceProgress().GetDefendInfo();
            }
            else
            {
                CancelInvoke("UpdateProcessInfo");
            }
        }

        private void EnterCallBack()
        {
            if (_enterCallBack != null)
            {
                _enterCallBack();
                _enterCallBack = null;
            }
        }
        #endregion

        #region 击杀怪物
        /// <summary>
        /// 玩家击杀怪物
        /// result失败
        /// </summary>
        public void DefendFight(DefenceResult result)
        {
            PlayerDefenceResult = result;
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < PlayerController.Instance.GetDefendPlayerHpRatio().Length; i++)
            {
                if (i == PlayerController.Instance.GetDefendPlayerHpRatio().Length - 1)
                {
                    stringBuilder.Append(PlayerController.Instance.GetDefendPlayerHpRatio()[i] * 100);
                }
                else
                {
                    stringBuilder.Append(PlayerController.Instance.GetDefendPlayerHpRatio()[i] * 100 + ",");
                }
            }

            ConnectServer.Instance.GetDefendFight((int)result, stringBuilder.ToString(), KillDefenceMonsterBack);
        }

        /// <summary>
        /// Handles the server reply to a fight report. Code 0 processes the reply fields, 916 and
        /// 913 end the defence, and 832 schedules a resubmission one second later.
        /// </summary>
        private void KillDefenceMonsterBack(int code, JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    // A Defeat returns before any key is read, so drops, the header token and the
                    // next spawn are all skipped.
                    if (PlayerDefenceResult == DefenceResult.Defeat) //失败不掉落道具
                    {
                        return;
                    }
                    var keys = jsonData.Keys;
                    if (keys.Contains("d"))
                    {
                        List<BaseItem> dropItems = DropManager.Instance.GetItemsFromJson(jsonData["d"], false);
                        if (dropItems != null)
                        {
                            // When parsing yields no items, or fewer items than the "d" field has
                            // entries, equipment from "f" is added. For example, 3 entries that
                            // parse to 2 items trigger this. The raw "d" data still goes to the
                            // inventory either way.
                            if (dropItems.Count == 0 || dropItems.Count != jsonData["d"].Count)
                            {
                                if (jsonData.Keys.Contains("f"))
                                {
                                    dropItems.AddRange(DropManager.Instance.GetOverflowEquipFromJson(jsonData["f"]));
                                }
                            }
                            DropManager.Instance.DropItemAtPos(dropItems, PlayerController.Instance.GetMainPlayerPos());
                            InventoryManager.Instance.AddItemByJson(jsonData["d"], false); //背包增加道具
                        }
                    }

                    if (keys.Contains("t")) //激活码更新
                    {
                        ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                    }

                    // "y" carries the next wave state, which SpawnNextMonster parses by position.
                    if (keys.Contains("y")) //小怪死亡
                    {
                        SpawnNextMonster(jsonData["y"]);
                    }
                    break;
                case 916:
                    if (GetDefenceProgress() != null)
                    {
                        // Zeroes the remaining troops before ending.
                        GetDefenceProgress().LeftEnemyTroops = 0;
                    }
                    EndDefence();
                    break;
                case 832:
                    StartCoroutine(WaitDefendFightResult());  //等下一秒再提交一次
                    break;
                case 913:
                    EndDefence();
                    break;
                default:
                    Debug.LogWarning("Error:" + code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }

        /// <summary>
        /// Resubmits the stored result after one second; each further 832 reply schedules another
        /// retry.
        /// </summary>
        private IEnumerator WaitDefendFightResult()
        {
            yield return _oneSeconds;
            DefendFight(PlayerDefenceResult);
        }
        #endregion

        #region  怪物生成流程
        /// <summary>
        /// 生成下一波怪物 加载怪物模型
        /// </summary>
        private void SpawnNextMonster(JsonData jsonData)
        {
            if (GetDefenceProgress() == null)
            {
                return;
            }
            GetDefenceProgress().KillEnemyCount = (int)jsonData[0]; //当前击杀数量
            GetDefenceProgress().Status = (DefenceStatus)(int)jsonData[1]; //1结束
            GetDefenceProgress().PlayerData.Process = (int)jsonData[2]; //怪物类型 1 2 3

            if (DefendConfig.GetDictionary().ContainsKey(GetDefenceProgress().Level))
            {
                GetDefenceProgress().LeftEnemyTroops = DefendConfig.Get(GetDefenceProgress().Level).Data - GetDefenceProgress().KillEnemyCount;    //剩余怪物数量
            }

            if (GetDefenceProgress().IsWin()) //结束
            {
                EndDefence();
                return;
            }
            if (GetDefenceProgress().Status == DefenceStatus.Normal)
            {
                switch ((DefenceMonsterType)GetDefenceProgress().PlayerData.Process)
                {
                    case DefenceMonsterType.Elite:
                        if (OnDefendEliteAppear != null)
                        {
                            OnDefendEliteAppear();
                        }
                        break;
                    case DefenceMonsterType.Boss:
                        if (OnDefendBossAppear != null)
                        {
                            OnDefendBossAppear();
                        }
                        break;
                }
                // Scheduled by name, so StopDefendCoroutines' CancelInvoke also cancels it.
                Invoke("SpawnMainPlayerMonster", 0.5f);
            }
        }
        #endregion    

        #region 结束防守之家

        /// <summary>
        /// 结束防守之家
        /// </summary>
        private void EndDefence()
        {
            if (_isEnd)
            {
                return;
            }

            _isEnd = true;

            if (GameManager.Instance.IsInGameMode(GameMode.DefendHome))
            {
                EnemyManager.Instance.ClearEnemy();
                PlayerController.Instance.StopAction();
                LevelManager.Instance.ContinueGame(false);
                if (GetDefenceProgress() != null && GetDefenceProgress().IsWin())
                {
                    UIManager.Instance.ShowForm(UIFormId.UIDefenceVictoryForm);
                }
                else
                {
                    UIManager.Instance.ShowForm(UIFormId.UIDefenceDefeatForm, 0);
                }
            }

            //关闭倒计时界面
            BaseForm form = UIManager.Instance.GetShowForm(UIFormId.UIDefenceFightForm);
            if (form != null)
            {
                UIManager.Instance.HideForm(UIFormId.UIDefenceFightForm);
            }

            Exit();
            DefendHomeEnd();
        }
           
        /// <summary>
        /// 直接退出（复活界面关闭）
        /// </summary>
        public void ExitDefenceDirectly() //关闭复活界面 （关闭倒计时界面）
        {
            if (GetDefenceProgress() != null)
            {
                Exit(true);
            }
        }

        /// <summary>
        /// 退出防守之家
        /// </summary>
        public void Exit(bool directly = false)
        {
            if (GetDefenceProgress() != null)
            {
                GetDefenceProgress().ExitDefence(directly);
            }
        }

        /// <summary>
        /// 防守之家结束
        /// </summary>
        private void DefendHomeEnd()
        {
            StopAllCoroutines();
            CancelInvoke("UpdateProcessInfo");
            _defenceProgress = null;
            DefenceProgresses.Remove(CurrentDefendLevel);
            if (OnDefendHomeEnd != null)
            {
                OnDefendHomeEnd();
            }
        } 
        #endregion

        #region 检查当前挑战
        /// <summary>
        /// Restarts the auto-enter check; it is started after the progress is registered, which
        /// CheckAutoEnter relies on.
        /// </summary>
        public void StartCheckAutoEnter()
        {
            StopCoroutine(CheckAutoEnter());
            StartCoroutine(CheckAutoEnter());
        }

        /// <summary>
        /// 检查是否自动挑战防守之家
        /// </summary>
        private IEnumerator CheckAutoEnter()
        {
            while (true)
            {
                yield return _oneSeconds;
                if (GetDefenceProgress().IsAutoEnter && GetDefenceProgress().DefenceOpen() && !GetDefenceProgress().IsEnd() && GameManager.Instance.CanChangeMode() && GetDefenceProgress().DefenceOpen() && !GetDefenceProgress().IsInCd())
                {
                    EnterDefendHome(null, ConnectServer.BossEnterType.Auto);
                    break;
                }
            }
        }
        #endregion

        #region 角色流程
        /// <summary>
        /// 死亡角色移出活动角色列表
        /// </summary>
        /// <param name="deathPlayer"></param>
        private void RemoveFromActivityList(BasePlayer deathPlayer)
        {
            deathPlayer.OnRoleDead -= RemoveFromActivityList;
            FightingCamp currentCamp = deathPlayer.FightingCamp;
            // Neutral roles are never registered under a camp. When a camp's list becomes empty,
            // the camp leaves the battle lists and returns to the free pool.
            if (currentCamp != FightingCamp.Neutral && PlayersWithFightCamps[currentCamp].Contains(deathPlayer))
            {
                PlayersWithFightCamps[currentCamp].Remove(deathPlayer);
                if (PlayersWithFightCamps[currentCamp].Count == 0)
                {
                    if (BattleFightingCamps.Contains(currentCamp))
                    {
                        BattleFightingCamps.Remove(currentCamp);
                        PlayersWithFightCamps.Remove(currentCamp);
                    }
                    if (!_freeFightingCamps.Contains(currentCamp))
                    {
                        _freeFightingCamps.Add(currentCamp);
                    }
                }
            }

            // Looks for the owning uid starting from the newest; a uid of 0 means no list still
            // contains the role, so uids are expected to be positive.
            long uid = 0;
            for (int i = BattlePlayerUid.Count - 1; i > -1; i--)
            {
                if (_battlePlayer.ContainsKey(BattlePlayerUid[i]))
                {
                    if (_battlePlayer[BattlePlayerUid[i]] != null && _battlePlayer[BattlePlayerUid[i]].Contains(deathPlayer))
                    {
                        uid = BattlePlayerUid[i];
                        break;
                    }
                }
            }
            if (uid > 0)
            {
                // When a player's last role dies, that player's active id, monsters, role list and
                // uid are all removed.
                _battlePlayer[uid].Remove(deathPlayer);
                if (_battlePlayer[uid].Count == 0)
                {
                    if (ActivePlayerIds.Contains(uid))
                    {
                        ActivePlayerIds.Remove(uid);
                    }
                    RemoveMonster(uid);
                    _battlePlayer.Remove(uid);
                    BattlePlayerUid.Remove(uid);
                }
            }
            else
            {
                // A camp role has already been removed from the shared list above, so the search
                // fails for it. This sweep therefore cleans up every uid whose list is now empty.
                for (int i = BattlePlayerUid.Count - 1; i > -1; i--)
                {
                    if (_battlePlayer.ContainsKey(BattlePlayerUid[i]))
                    {
                        if (_battlePlayer[BattlePlayerUid[i]].Count == 0)
                        {
                            RemoveMonster(BattlePlayerUid[i]);
                            _battlePlayer.Remove(BattlePlayerUid[i]);
                            BattlePlayerUid.RemoveAt(i);
                        }
                    }
                }
            }
            Players.Remove(deathPlayer);
            deathPlayer.Recycle();
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not skip elements. Each monster owned by the uid is
        /// recycled and deregistered from EnemyManager.
        /// </summary>
        private void RemoveMonster(long uid)
        {
            for (int i = OtherPlayerMonsters.Count - 1; i > -1; i--)
            {
                if (OtherPlayerMonsters[i].OwnerPlayer.UserId == uid)
                {
                    OtherPlayerMonsters[i].Recycle();
                    EnemyManager.Instance.RemoveEnemy(OtherPlayerMonsters[i]);
                    OtherPlayerMonsters.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 重置剩余阵营
        /// </summary>
        private void ResetFreeFightingCamps()
        {
            _freeFightingCamps.Clear();
            for (int i = 0; i < 10; i++)
            {
                _freeFightingCamps.Add((FightingCamp)(100 + i));
            }
        }

        /// <summary>
        /// Removes and returns a random free camp; Range's upper bound is exclusive, so the pool
        /// must not be empty.
        /// </summary>
        private FightingCamp GetFreeFightingCamp()
        {
            int index = UnityEngine.Random.Range(0, _freeFightingCamps.Count);
            FightingCamp result = _freeFightingCamps[index];
            _freeFightingCamps.RemoveAt(index);
            return result;
        }

        /// <summary>
        /// 战斗角色回收
        /// </summary>
        private IEnumerator RecyclePlayers()
        {
            yield return new WaitForSeconds(10f);
            RecyclePlayersDirectly();
        }

        /// <summary>
        /// Recycles only roles whose data is EnemyPlayerData, then clears all battle tracking and
        /// refills the camp pool. The monster list is emptied here without recycling its entries.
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
            ActivePlayerIds.Clear();
            _battlePlayer.Clear();
            BattleFightingCamps.Clear();
            PlayersWithFightCamps.Clear();
            BattlePlayerUid.Clear();
            ResetFreeFightingCamps();
            OtherPlayerMonsters.Clear();
        }

        /// <summary>
        /// 隐藏战斗角色(角色回收)
        /// </summary>
        public void ClearActivityPlayers()
        {
            ActivePlayerData.Clear();
            for (int i = 0; i < Players.Count; i++)
            {
                Players[i].gameObject.SetActive(false);
                if (!ActivePlayerData.Contains(Players[i].PlayerData))
                {
                    ActivePlayerData.Add(Players[i].PlayerData);
                }
            }
            StartCoroutine("RecyclePlayers");
        }

        /// <summary>
        /// After 10 seconds, clears the pooled defence monster models unless ShowActiveMonster has
        /// cancelled it first.
        /// </summary>
        private IEnumerator RecycleDefenceMonsters()
        {
            yield return new WaitForSeconds(10f);
            GamePool.Instance.CleaDefenceMonsterModel();
        }

        /// <summary>
        /// 隐藏战斗魔物
        /// </summary>
        public void ClearDefenceMonsters()
        {
            for (int i = 0; i < OtherPlayerMonsters.Count; i++)
            {
                OtherPlayerMonsters[i].CacheGameObject.SetActive(false);
            }
            StartCoroutine("RecycleDefenceMonsters");
        }

        /// <summary>
        /// Cancels the pending model cleanup and shows the monsters again.
        /// </summary>
        public void ShowActiveMonster()
        {
            StopCoroutine("RecycleDefenceMonsters");
            for (int i = 0; i < OtherPlayerMonsters.Count; i++)
            {
                OtherPlayerMonsters[i].CacheGameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Cancels the pending recycle and reactivates each role. Only the first role matching a
        /// recorded player data respawns a monster, because the record is removed at that point;
        /// every role then resumes attacking.
        /// </summary>
        public void ShowActivityPlayers()
        {
            StopCoroutine("RecyclePlayers");
            for (int i = 0; i < Players.Count; i++)
            {
                Players[i].gameObject.SetActive(true);
                for (int j = 0; j < ActivePlayerData.Count; j++)
                {
                    if(ActivePlayerData[j] == Players[i].PlayerData)
                    {
                        SpawnOtherMonster(Players[i].PlayerData);
                        ActivePlayerData.Remove(ActivePlayerData[j]);
                        break;
                    }
                }
                Players[i].StartAttack();
            }
        }

        /// <summary>
        /// Ignores a uid that is already present. The role list is registered before loading, and
        /// one pet container is shared by all roles of this player.
        /// </summary>
        public void BornPlayer(EnemyPlayerData playerData, Vector3 randomBornPos, long temPlayerUid)
        {
            if (_battlePlayer.ContainsKey(temPlayerUid))
            {
                return;
            }
            List<BasePlayer> battleBasePlayers = new List<BasePlayer>();
            _battlePlayer.Add(temPlayerUid, battleBasePlayers);
            var petContainer = new PetContainer();
            petContainer.Init(playerData);
            LoadPlayer(battleBasePlayers, playerData, randomBornPos, temPlayerUid, petContainer);
        }

        /// <summary>
        /// Creates every role of the player, positions them around the born point, marks each
        /// invincible for 2.2 seconds and hooks its death handler. Its last step spawns that
        /// player's defence monster.
        /// </summary>
        private void LoadPlayer(List<BasePlayer> battleBasePlayers, EnemyPlayerData playerData, Vector3 randomBornPos, long temPlayerUid, PetContainer petContainer)
        {
            FightingCamp camp;
            // Range(0,100) yields 0 to 99, so a configured value of 30 gives a 30 percent chance
            // of joining a camp.
            bool isHasCamp = UnityEngine.Random.Range(0,100) < GameConfigConfig.Get(1909).Value;
            if (isHasCamp)
            {
                camp = GetFreeFightingCamp();
                BattleFightingCamps.Add(camp);
                PlayersWithFightCamps.Add(camp, battleBasePlayers);
            }
            else
            {
                camp = FightingCamp.Neutral;
            }

            for (int i = 0; i < playerData.RolesData.Count; i++)
            {
                BasePlayer basePlayer = PlayerFactory.CreatePlayer(playerData.RolesData[i].RoleOccupation);
                basePlayer.Init(playerData, playerData.RolesData[i], camp, petContainer);
                // The offset steps are 0, -1 and 1 for the first three roles, times 2, so they
                // stand at 0, -2 and +2 units along forward from the born point.
                basePlayer.CacheTransform.position = GameConst.Vector3Forward * (i % 2 * -1 + i / 2) * 2 + randomBornPos;
                basePlayer.MainPlayerStatus.SetRivalDamageRate(CombatSetting.GetPvEDamageRate());
                basePlayer.MainPlayerStatus.SetLcc(PlayerController.Instance.GetLcc());
                battleBasePlayers.Add(basePlayer);
                basePlayer.OnRoleDead += RemoveFromActivityList;
                Players.Add(basePlayer);
                basePlayer.AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff(2.2f));
            }
            // Assumes at least one role; only the first role shows the name and title and, in a
            // camp, enables killing mode.
            battleBasePlayers[0].MainPlayerStatus.ShowNameTitle();
            battleBasePlayers[0].MainPlayerStatus.SetTitle((int)playerData.MainTitleId, (int)battleBasePlayers[0].PlayerData.PlayerLevel);

            if (isHasCamp)
            {
                battleBasePlayers[0].MainPlayerStatus.EnableKillingMode(true);
            }

            if (GetDefenceProgress().PlayerData.IsKillingMode)
            {
                PlayerController.Instance.ResetTarget(null);
            }

            SpawnOtherMonster(playerData);
        }
        #endregion

        #region 怪物流程
        /// <summary>
        /// 生成自己的怪物
        /// </summary>
        public void SpawnMainPlayerMonster()
        {
            if (GetDefenceProgress() == null)
            {
                return;
            }

            if (!_defenceDic.ContainsKey(GetDefenceProgress().Level))
            {
                return;
            }

            if (GetDefenceProgress().PlayerData.Process - 1 >= 0 && GetDefenceProgress().PlayerData.Process - 1 <= DefendConfig.Get(GetDefenceProgress().Level).MonsterId.Length)
            {
                int enemyId = DefendConfig.Get(GetDefenceProgress().Level).MonsterId[GetDefenceProgress().PlayerData.Process - 1];
                EnemyManager.Instance.SpawnDefenceEnemy(enemyId, PlayerController.Instance.MainPlayer.PlayerData, OnMonsterLoad);    //加载怪物资源
            }
        }

        public void SpawnOtherPlayer(long uid)
        {
            ConnectServer.Instance.GetOtherUsetData(uid, GetUserDataBack);
        }

        /// <summary>
        /// A non-zero code is logged and dropped. Otherwise enemy data is built under TempPlayerUid
        /// at a random spawn point, and the player is spawned only if the game is still in
        /// DefendHome mode.
        /// </summary>
        private void GetUserDataBack(int code, JsonData jsonStr)
        {
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            if (jsonStr != null)
            {
                EnemyPlayerData playerData = PkManager.Instance.SetEnemyPlayerData(TempPlayerUid, jsonStr);
                Vector3 randomBornPos = GetRandomBornPos(UnityEngine.Random.Range(0, RandomBornVector3.Length));
                if (GameManager.Instance.IsInGameMode(GameMode.DefendHome))
                {
                    BornPlayer(playerData, randomBornPos, TempPlayerUid);
                }
            }
        }

        /// <summary>
        /// Does nothing without a progress, after the defence has ended, or without configuration
        /// for the level. It first re-initialises the first existing other-player monster that has
        /// no target, using the cached type's attributes. Only when none can be reused does it load
        /// a new model of the first configured monster.
        /// </summary>
        public void SpawnOtherMonster(BasePlayerData playerData)
        {
            if (GetDefenceProgress() == null)
            {
                return;
            }

            if (!GetDefenceProgress().IsEnd())
            {
                if (!DefendConfig.GetDictionary().ContainsKey(GetDefenceProgress().Level))
                {
                    return;
                }
                int enemyId = DefendConfig.Get(GetDefenceProgress().Level).MonsterId[0];
                for (int i = 0; i < OtherPlayerMonsters.Count; i++)
                {
                    if (OtherPlayerMonsters[i].Target == null && GetCombatAttributes(_cacheMonsterType) != null)
                    {
                        OtherPlayerMonsters[i].Init(GetCombatAttributes(_cacheMonsterType), playerData,
                            DefendConfig.Get(GetDefenceProgress().Level).Level,
                            DefendConfig.Get(GetDefenceProgress().Level).Skill[GetDefenceProgress().PlayerData.Process - 1], PlayerController.Instance.GetLcc());
                        return;
                    }
                }
                EnemyManager.Instance.SpawnDefenceEnemy(enemyId, playerData, OnMonsterLoad);    //加载怪物资源
            }
        }

        /// <summary>
        /// 怪物加载完成
        /// </summary>
        private void OnMonsterLoad(int enemyId, BasePlayerData owner)
        {
            DefenceMonster defenceMonster = EnemyManager.Instance.GetDefenceMonsterModel(enemyId);
            defenceMonster.transform.position = EnemyManager.Instance.RandomDefendSpawnPos();
            if (GetCombatAttributes(GetDefenceProgress().PlayerData.Process) != null)
            {
                defenceMonster.Init(GetCombatAttributes(GetDefenceProgress().PlayerData.Process), owner, DefendConfig.Get(GetDefenceProgress().Level).Level,
                    DefendConfig.Get(GetDefenceProgress().Level).Skill[GetDefenceProgress().PlayerData.Process - 1], PlayerController.Instance.GetLcc());
                DefenceMonster monster = defenceMonster.GetComponent<DefenceMonster>();
                if (monster.OwnerPlayer != PlayerController.Instance.MainPlayer.PlayerData)
                {
                    OtherPlayerMonsters.Add(monster);
                    MonsterConfig mConfig = MonsterConfig.Get(enemyId);
                    monster.Status.SetName(mConfig.MonsterName, mConfig.MonsterTitle);
                }
                else
                {
                    MonsterConfig mConfig = MonsterConfig.Get(enemyId);
                    monster.Status.SetName(mConfig.MonsterName, mConfig.MonsterTitle);
                    _mainPlayerDefenceMonster = monster;
                }
            }
        }


        /// <summary>
        /// 获取战斗属性
        /// </summary>
        /// <returns></returns>
        private CombatAttribute GetCombatAttributes(int monsterType)
        {
            List<Dictionary<int, string>> attrsList;
            Dictionary<int, string> attrs = null;

            if (monsterType == 0)
            {
                monsterType = _cacheMonsterType;
            }

            if (DefenceMonsterAttributes.TryGetValue(GetDefenceProgress().Level, out attrsList))
            {
                if (attrsList != null && (monsterType - 1) <= attrsList.Count)
                {
                    attrs = attrsList[monsterType - 1];
                }
            }
            else
            {
                attrsList = new List<Dictionary<int, string>>();

                string attr1 = DefendConfig.Get(GetDefenceProgress().Level).Attr1;
                Dictionary<int, string> attrDic1 = new Dictionary<int, string>();
                if (attr1 != null)
				{
					// Brackets are stripped and the text split into key/value pairs. For example,
					// "[1,200,2,300]" becomes {1:"200", 2:"300"}; because the loop runs Length/2
					// times, an odd trailing item is dropped.
					string[] attrs1 = attr1.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
					for (int i = 0; i < attrs1.Length / 2; i++)
					{
						attrDic1.Add(int.Parse(attrs1[2 * i]), attrs1[2 * i + 1]);
					}
				}
                attrsList.Add(attrDic1);

                string attr2 = DefendConfig.Get(GetDefenceProgress().Level).Attr2;
                Dictionary<int, string> attrDic2 = new Dictionary<int, string>();
                if (attr2 != null)
				{
					string[] attrs2 = attr2.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
					for (int i = 0; i < attrs2.Length / 2; i++)
					{
						attrDic2.Add(int.Parse(attrs2[2 * i]), attrs2[2 * i + 1]);
					}
				}
                attrsList.Add(attrDic2);

                string attr3 = DefendConfig.Get(GetDefenceProgress().Level).Attr3;
                Dictionary<int, string> attrDic3 = new Dictionary<int, string>();
                if (attr3 != null)
				{
					string[] attrs3 = attr3.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
					for (int i = 0; i < attrs3.Length / 2; i++)
					{
						attrDic3.Add(int.Parse(attrs3[2 * i]), attrs3[2 * i + 1]);
					}
				}
                attrsList.Add(attrDic3);

                if ((monsterType - 1) <= attrsList.Count)
                {
                    attrs = attrsList[monsterType - 1];
                }
                // Cached after parsing, so later calls for this level skip parsing and take the
                // first branch.
                DefenceMonsterAttributes.Add(GetDefenceProgress().Level, attrsList);
            }
            if (attrs != null)
            {
                CombatAttribute monsterCombat = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(long.Parse(attrs[3]),
                    int.Parse(attrs[1]), int.Parse(attrs[2]), int.Parse(attrs[6]), int.Parse(attrs[5]), int.Parse(attrs[7]), int.Parse(attrs[4]));
                return monsterCombat;
            }

            return null;
        }
        #endregion

        #region 获取防御数据
        /// <summary>
        /// 获取当前怪物名字
        /// </summary>
        public string GetCurrentEnemyName()
        {
            if (GetDefenceProgress() == null || !DefendConfig.GetDictionary().ContainsKey(GetDefenceProgress().Level))
            {
                return null;
            }
            int enemyId = DefendConfig.Get(GetDefenceProgress().Level).MonsterId[GetDefenceProgress().PlayerData.Process - 1];
            MonsterConfig config = MonsterConfig.Get(enemyId);
            string result = config.MonsterName;
            return result;
        }

        /// <summary>
        /// Falls back to the first point when the index is past the end; with four points, index 5
        /// returns point 0.
        /// </summary>
        public Vector3 GetRandomBornPos(int index)
        {
            return index < RandomBornVector3.Length ? RandomBornVector3[index] : RandomBornVector3[0];
        }
        #endregion    

        #region 校正关卡流程
        /// <summary>
        /// Unity calls this with true when the app pauses and false when it resumes.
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
        /// <summary>
        /// 记录往离开的时间
        /// </summary>
        private void RecordLevelTime()
        {
            _leaveTimeTick = DateTime.Now.Ticks;
        }

        /// <summary>
        /// 检查是否需要校正当前关卡
        /// </summary>
        private void CheckTime()
        {
            long tickDifference = DateTime.Now.Ticks - _leaveTimeTick;
            TimeSpan elapsedSpan = new TimeSpan(tickDifference);
            if (elapsedSpan.TotalSeconds > 3)
            {
                if (GameManager.Instance.IsInGameMode(GameMode.DefendHome))
                {
                    StartCoroutine(CorrectDefenceStatus());
                }
            }
        }

        /// <summary>
        /// 校正防守状态
        /// </summary>
        private IEnumerator CorrectDefenceStatus()
        {
            yield return null;

            GetDefenceProgress().GetDefendInfo();
            if (!GetDefenceProgress().IsEnd())
            {
                CheckPlayerStatus();
            }
            yield return GameConst.WaitOneSeconds;
        }

        /// <summary>
        /// If the tracked monster is dead, has no target and is inactive, its kill is reported
        /// again as a Victory through DefendFight.
        /// </summary>
        private void CheckPlayerStatus()
        {
            if (_mainPlayerDefenceMonster != null && _mainPlayerDefenceMonster.IsDeath() && _mainPlayerDefenceMonster.Target == null && !_mainPlayerDefenceMonster.isActiveAndEnabled)
            {
                Debug.Log("check player status");
                DefendFight(DefenceResult.Victory);
            }
        }

        #endregion
    }
}
