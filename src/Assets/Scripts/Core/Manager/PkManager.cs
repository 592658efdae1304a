/*
 * Tracks arena PK attempts and runs guild battles. RefreshPkData asks the server for PK info, and
 * PkDataBack stores the attempt count, the purchase count and the regeneration timer. It then
 * places pooled virtual players, plus a special group for low-level players, at distinct random
 * points and gives each a stage monster to fight. PkPlayer asks for a paid extra attempt when none
 * are left, then requests entry and switches the game mode on success. The guild battle half loads
 * two camps from JSON, spawns them with a shared Lcc and a combat-power damage ratio, and ends the
 * fight through death callbacks. Init must run first, because it allocates the lists the refresh
 * path uses.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    public class PkManager : MonoBehaviourSingleton<PkManager>
    {
        /// <summary>
        /// RefreshVirtualPlayerInScene sets this to 3 at player level 40 or above, or to 2
        /// otherwise, before reading it.
        /// </summary>
        [SerializeField, Range(1, 3)] private int _virtualPlayerAmount = 2;
        /// <summary>
        /// Candidate spawn points, handed out without repeats through _positionIndex. A refresh can
        /// draw up to three virtual players plus one special player.
        /// </summary>
        [SerializeField] private Vector3[] _randomPlayerPos = null;

        /// <summary>
        /// Set false by RefreshPkData and true only when the server answers with code 0, so it
        /// stays false after a failed request.
        /// </summary>
        [HideInInspector] public bool IsDataReady = false;

        [HideInInspector] public bool IsArenaWin = false;
        [HideInInspector] public bool IsCrossServerArenaWin = false;
        [HideInInspector] public ObscuredInt ArenaRank = 0;
        [HideInInspector] public ObscuredInt CrossServerArenaRank = 0;
        [HideInInspector] public ObscuredInt ServerArenaKillNum = 0;

        private JsonData _pkJsonData;
        /// <summary>
        /// One-shot callback for the pending refresh. A second RefreshPkData before the reply
        /// replaces it, and PkDataBack clears it after calling it.
        /// </summary>
        private Action<int> _refreshDataAction;

        public event Action OnEnemyPlayerChanged;

        private Action<int> _pkEnterAction;
        private ObscuredInt _pkCount = 0;
        private ObscuredInt _pkPurchaseCount = 0;
        /// <summary>
        /// Absolute Time.time, in whole seconds, at which the next attempt regenerates.
        /// GetPkCountTime turns it back into a remaining duration.
        /// </summary>
        private ObscuredInt _pkCountTime = 0;
        private EnemyPlayerData _playerData;
        private long _playerId;

        private List<VirtualPlayer> _virtualPlayers;
        /// <summary>
        /// Indices into _randomPlayerPos not yet handed out since the last ResetPositionPool.
        /// </summary>
        private List<int> _positionIndex;
        /// <summary>
        /// Number of pooled virtual players in use. The pool can be longer, because it only grows.
        /// </summary>
        private int _virtualPlayerCount;

        private bool _isShowVirtualPlayer;

        private SpecialVirtualPlayer _specailVirtualPlayer;

        /// <summary>
        /// Rebuilt by ResetSpecialPlayerClass with every occupation value from Warrior up to, but
        /// not including, Max.
        /// </summary>
        [HideInInspector] public List<int> SpecialPlayerClass = new List<int>(3);

        /// <summary>
        /// Level bucket (a multiple of 5) the special player was last set up for. 0 means none, and
        /// any change forces a rebuild.
        /// </summary>
        private int _specailLevel;

        /// <summary>
        /// Each level pass rerolls the virtual players' enemies. PK data is fetched here only when
        /// the player level is above 0.
        /// </summary>
        public void Init()
        {
            IsArenaWin = false;
            IsCrossServerArenaWin = false;
            _isShowVirtualPlayer = false;
            LevelManager.Instance.OnPassLevel += RefreshVirtualEnemies;
            _positionIndex = new List<int>(_randomPlayerPos.Length);
            _virtualPlayers = new List<VirtualPlayer>();
            if (DataManager.Instance.PlayerData.PlayerLevel > 0)
            {
                RefreshPkData(null);
            }
        }

        public void RefreshPkData(Action<int> callBack)
        {
            IsDataReady = false;
            _refreshDataAction = callBack;
            ConnectServer.Instance.GetPKInFo(PkDataBack);
        }

        /// <summary>
        /// On success the steps run in order. Virtual players are placed first so the position pool
        /// is reset before the special player draws from it, and RefreshVirtualEnemies runs last to
        /// set enemies and visibility. The callback gets the code even on failure.
        /// </summary>
        private void PkDataBack(int code, JsonData jsonData)
        {
            if (code == 0)
            {
                IsDataReady = true;
                _pkJsonData = jsonData;
                RefreshPkParam(jsonData["y"]);
                RefreshVirtualPlayerInScene(jsonData["d"]);
                RandomSpecialPlayer();
                RefreshVirtualEnemies();
                if (OnEnemyPlayerChanged != null)
                {
                    OnEnemyPlayerChanged();
                }
            }
            else
            {
                Debug.Log(code);
            }

            if (_refreshDataAction != null)
            {
                _refreshDataAction(code);
                _refreshDataAction = null;
            }
        }

        private void ResetSpecialPlayerClass()
        {
            SpecialPlayerClass.Clear();
            for (int i = (int) RoleOccupationType.Warrior; i < (int) RoleOccupationType.Max; i++)
            {
                SpecialPlayerClass.Add(i);
            }
        }

        /// <summary>
        /// Buckets the level up to the next multiple of 5. Level 7 gives ceil(1.4)*5 = 10, and
        /// level 10 stays 10. At level 0 the bucket is 0, which equals the initial _specailLevel,
        /// so no setup happens.
        /// </summary>
        private void RandomSpecialPlayer()
        {
            ObscuredInt playerLv = DataManager.Instance.PlayerData.PlayerLevel;
            // A new special player is only built if a spawn point is still free after the ordinary
            // virtual players took theirs.
            if (playerLv < GameConfig.SpecialPlayerShowLvLimit && _positionIndex.Count > 0)
            {
                int sLv = Mathf.CeilToInt((int) playerLv/5.0f)*5;
                if (sLv != _specailLevel)
                {
                    _specailLevel = sLv;
                    VirtualPlayerShowConfig vpsConfig = VirtualPlayerShowConfig.Get(sLv);
                    ResetSpecialPlayerClass();
                    Vector3 mainPlayerPos;
                    Vector3 followedPlayerPos;
                    // When the group is reused, it keeps its previous spots. This reads the first
                    // follower, so it relies on a follower having been added at creation.
                    if (_specailVirtualPlayer != null)
                    {
                        mainPlayerPos = _specailVirtualPlayer.OriginPos;
                        followedPlayerPos = _specailVirtualPlayer._followedPlayers[0].OriginPos;
                        //clear
                        _specailVirtualPlayer.Clear();
                    }
                    else
                    {
                        // On first creation, RoleNum - 1 followers are attached. The group shares
                        // one spot drawn from the pool, and all followers stand one unit nearer z
                        // = 0: main z = 3 puts followers at z = 2, and z = -2 puts them at z = -1.
                        _specailVirtualPlayer =
                            ResourcesManager.Instance.LoadAsset<SpecialVirtualPlayer>("Player/SpecialVirtualPlayer");
                        //followed
                        for (int j = 1; j < vpsConfig.RoleNum; j++)
                        {
                            var specialFollowedPlayer =
                                ResourcesManager.Instance.LoadAsset<SpecialFollowedVirtualPlayer>(
                                    "Player/SpecialFollowedVirtualPlayer");
                            _specailVirtualPlayer.AddFollowedPlayer(specialFollowedPlayer);
                        }
                        mainPlayerPos = GetRandomPosition();
                        followedPlayerPos = mainPlayerPos.z > 0
                            ? mainPlayerPos - Vector3.forward
                            : mainPlayerPos + Vector3.forward;
                    }
                    //init
                    _specailVirtualPlayer.Init(vpsConfig, mainPlayerPos);
                    // Tops up followers when the new config has more roles than before. With 1
                    // follower and RoleNum 3, j = 1 reuses [0], and j = 2 exceeds Count 1, so a
                    // follower is added and then [1] is initialised.
                    for (int j = 1; j < vpsConfig.RoleNum; j++)
                    {
                        if (j > _specailVirtualPlayer._followedPlayers.Count)
                        {
                            var specialFollowedPlayer =
                                ResourcesManager.Instance.LoadAsset<SpecialFollowedVirtualPlayer>(
                                    "Player/SpecialFollowedVirtualPlayer");
                            _specailVirtualPlayer.AddFollowedPlayer(specialFollowedPlayer);
                        }
                        _specailVirtualPlayer._followedPlayers[j - 1].Init(vpsConfig, followedPlayerPos);
                    }
                }
                // Runs on every call, not just on a bucket change, so the special player's enemy
                // is rerolled from the current stage's monsters. The stage id is PlayerLevelId %
                // 10000, so 20015 gives 15.
                if (_specailVirtualPlayer != null)
                {
                    if (DataManager.Instance.PlayerData.PlayerLevel < GameConfig.SpecialPlayerShowLvLimit)
                    {
                        int[] monsters = StageConfig.Get((int)DataManager.Instance.PlayerData.PlayerLevelId % 10000).MonsterId;
                        MonsterConfig mConfig = MonsterConfig.Get(monsters[UnityEngine.Random.Range(0, monsters.Length)]);
                        _specailVirtualPlayer.RefreshEnemy(mConfig);
                    }
                    if (_isShowVirtualPlayer)
                    {
                        _specailVirtualPlayer.Show();
                    }
                }
            }
            else
            {
                // Above the level limit the object is hidden and cleared but kept. Resetting the
                // bucket to 0 makes the next qualifying call set it up again.
                if (_specailVirtualPlayer != null)
                {
                    _specailVirtualPlayer.Hide();
                    _specailVirtualPlayer.Clear();
                    _specailLevel = 0;
                }
            }
        }

        private void HideSpecialVirtualPlayer()
        {
            if (_specailVirtualPlayer != null)
            {
                _specailVirtualPlayer.Hide();
            }
        }

        /// <summary>
        /// Showing goes through RandomSpecialPlayer, so it also rerolls the enemy and may rebuild
        /// the group. It appears only because ReShowVirtualPlayer sets _isShowVirtualPlayer first.
        /// </summary>
        private void ShowSpecialVirtualPlayer()
        {
            RandomSpecialPlayer();
        }

        /// <summary>
        /// Hides every pooled player, including ones beyond _virtualPlayerCount.
        /// </summary>
        public void HideVirtualPlayer()
        {
            _isShowVirtualPlayer = false;
            for (int i = 0; i < _virtualPlayers.Count; i++)
            {
                _virtualPlayers[i].Hide();
            }
            HideSpecialVirtualPlayer();
        }

        public void ReShowVirtualPlayer()
        {
            _isShowVirtualPlayer = true;
            for (int i = 0; i < _virtualPlayerCount; i++)
            {
                _virtualPlayers[i].Show();
            }
            ShowSpecialVirtualPlayer();
        }

        /// <summary>
        /// The pool only grows, and extra instances are cleared and left hidden. Each player in use
        /// takes a distinct spawn point.
        /// </summary>
        private void RefreshVirtualPlayerInScene(JsonData jsonData)
        {
            ResetPositionPool();
            if (DataManager.Instance.PlayerData.PlayerLevel >= 40)
            {
                _virtualPlayerAmount = 3;
            }
            else
            {
                _virtualPlayerAmount = 2;
            }
            // With 5 server entries at level 45 this gives min(5, 3) = 3, and with 1 entry it
            // gives 1.
            _virtualPlayerCount = Mathf.Min(jsonData.Count, _virtualPlayerAmount);
            for (int i = _virtualPlayers.Count; i < _virtualPlayerCount; i++)
            {
                _virtualPlayers.Add(ResourcesManager.Instance.LoadAsset<VirtualPlayer>("Player/VirtualPlayer"));
                _virtualPlayers[i].Hide();
            }

            for (int i = 0; i < _virtualPlayers.Count; i++)
            {
                _virtualPlayers[i].Clear();
                if (i < _virtualPlayerCount)
                {
                    _virtualPlayers[i].Init(jsonData[i], GetRandomPosition());
                    if (_isShowVirtualPlayer)
                    {
                        _virtualPlayers[i].Show();
                    }
                }
                // Every pooled player ends this method hidden. PkDataBack sets the final
                // visibility afterwards through RefreshVirtualEnemies.
                _virtualPlayers[i].Hide();
            }
        }

        /// <summary>
        /// Each pooled player gets its own random monster from the current stage's list. Only the
        /// first _virtualPlayerCount are shown, and only while _isShowVirtualPlayer is set.
        /// </summary>
        public void RefreshVirtualEnemies()
        {
            int[] configIndex = StageConfig.Get((int)DataManager.Instance.PlayerData.PlayerLevelId%10000).MonsterId;
            for (int i = 0; i < _virtualPlayers.Count; i++)
            {
                MonsterConfig mConfig = MonsterConfig.Get((configIndex[UnityEngine.Random.Range(0, configIndex.Length)]));
                _virtualPlayers[i].RefreshEnemy(mConfig);
                if (_isShowVirtualPlayer && i < _virtualPlayerCount)
                {
                    _virtualPlayers[i].Show();
                }
                else
                {
                    _virtualPlayers[i].Hide();
                }
            }
        }

        private void ResetPositionPool()
        {
            _positionIndex.Clear();
            for (int i = 0; i < _randomPlayerPos.Length; i++)
            {
                _positionIndex.Add(i);
            }
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so the pick is uniform over
        /// the remaining indices. From [0,1,2,3], drawing value 1 leaves [0,2,3]. An empty pool
        /// makes the index lookup throw.
        /// </summary>
        private Vector3 GetRandomPosition()
        {
            int index = _positionIndex[UnityEngine.Random.Range(0, _positionIndex.Count)];
            _positionIndex.Remove(index);
            return _randomPlayerPos[index];
        }

        /// <summary>
        /// Expects an array of [attempts left, purchases made, seconds until the next
        /// regeneration], and turns the seconds into an absolute deadline.
        /// </summary>
        public void RefreshPkParam(JsonData jsonData)
        {
            _pkCount = (int) jsonData[0];
            _pkPurchaseCount = (int) jsonData[1];
            _pkCountTime = (int) Time.time + (int) jsonData[2];
        }

        public JsonData GetPkJsonData()
        {
            return _pkJsonData;
        }

        /// <summary>
        /// Becomes negative once the deadline has passed. After the cap sets the stored time to 0,
        /// it returns -Time.time.
        /// </summary>
        public int GetPkCountTime()
        {
            return _pkCountTime - (int) Time.time;
        }

        public int GetPkCount()
        {
            return _pkCount;
        }

        public int GetPkPurchaseCount()
        {
            return _pkPurchaseCount;
        }

        /// <summary>
        /// Price of one extra attempt. 0 purchases cost 10, and 3 purchases cost 25.
        /// </summary>
        public int GetPkCoust()
        {
            return GetPkPurchaseCount()*5 + 10;
        }

        /// <summary>
        /// When normal is false, the attempt check is skipped. Otherwise, with no attempts left, a
        /// confirm dialog offers a purchase for EnergyStone tokens, and a shortfall opens the
        /// item-obtain form. The callback is never reached on cancel, on a token shortfall or when
        /// the mode cannot change.
        /// </summary>
        public void PkPlayer(long playerId, ConnectServer.PvPPlayerType pvPPlayerType, Action<int> callBack, bool normal = true)
        {
            _playerId = playerId;
            _pkEnterAction = callBack;
            if (_pkCount > 0 || normal == false)
            {
                PkPlayer(pvPPlayerType);
            }
            else
            {
                UIManager.Instance.ShowForm(UIFormId.UIConfirmForm,
                    string.Format(GameConst.StringPkBuyCount, GetPkCoust(), _pkPurchaseCount),
                    GameConst.StringConfirm,
                    GameConst.StringCancel,
                    new Action(delegate
                    {
                        if (InventoryManager.Instance.IsTokenEnough((int) Token.EnergyStone, (ulong) GetPkCoust()))
                        {
                            PkPlayer(pvPPlayerType);
                        }
                        else
                        {
                            UIManager.Instance.ShowForm(UIFormId.UIItemObtainForm,
                                InventoryManager.Instance.GetTokenItem((int) Token.EnergyStone));
                        }
                    }),
                    null);
            }
        }

        /// <summary>
        /// RequestFight is made before the server call and is balanced by RequestFightBack in
        /// PkEnterCallBack.
        /// </summary>
        private void PkPlayer(ConnectServer.PvPPlayerType pvPPlayerType)
        {
            if (GameManager.Instance.CanChangeMode(true))
            {
                GameManager.Instance.RequestFight();
                ConnectServer.Instance.GetPKEnter(_playerId, pvPPlayerType, PkEnterCallBack);
            }
        }

        /// <summary>
        /// RequestFightBack runs before the code is checked. On success the fight headers come from
        /// "t", the optional "z" and "y" refresh tokens and counts, the enemy is loaded for the
        /// stored _playerId, and then the mode switches. Code 861 shows a tip through ErrorCode.
        /// The callback is kept, not cleared, after each call.
        /// </summary>
        private void PkEnterCallBack(int code, JsonData jsonData)
        {
            GameManager.Instance.RequestFightBack();
            switch (code)
            {
                case 0:
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"] + "");
                    if (jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }
                    if (jsonData.Keys.Contains("y"))
                    {
                        RefreshPkParam(jsonData["y"]);
                    }
                    SetEnemyPlayerData(_playerId, jsonData["d"]);
                    GameManager.Instance.SetGameMode(GameMode.PlayerKilling);
                    break;
                case 861:
                    ErrorCode.ErrorTip(code);
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
            if (_pkEnterAction != null)
            {
                _pkEnterAction(code);
            }
        }

        /// <summary>
        /// Reuses one instance, so references returned earlier see the newly loaded data.
        /// </summary>
        public EnemyPlayerData SetEnemyPlayerData(long playerId, JsonData jsonData)
        {
            if (_playerData == null)
            {
                _playerData = new EnemyPlayerData();
            }
            _playerData.Load(playerId, jsonData);
            return _playerData;
        }

        public EnemyPlayerData GetEnemyPlayerData()
        {
            return _playerData;
        }

        /// <summary>
        /// Estimates regeneration locally with integer division, which truncates toward zero. With
        /// PkTime 30 the period is 1800 s: countTime 3000 gives rC 0, -1000 gives rC -1 (one
        /// attempt gained, deadline +1800), and -4000 gives rC -3. At 10 or more the count is
        /// capped and the timer zeroed, and the server reply then overwrites both.
        /// </summary>
        public void CheckCountAndTime()
        {
            int countTime = GetPkCountTime();
            int rC = countTime/(GameConfigConfig.Get((int) ConfigType.PkTime).Value*60) - 1;
            _pkCount = _pkCount - rC;
            if (_pkCount >= 10)
            {
                _pkCount = 10;
                _pkCountTime = 0;
            }
            else
            {
                _pkCountTime = _pkCountTime - rC*GameConfigConfig.Get((int) ConfigType.PkTime).Value*60;
            }
            ConnectServer.Instance.GetPKTime(RefreshServerTime);
        }

        /// <summary>
        /// Expects [attempts left, seconds until the next regeneration]. A failure keeps the local
        /// estimate.
        /// </summary>
        private void RefreshServerTime(int code, JsonData jsonData)
        {
            if (code == 0)
            {
                _pkCount = (int) jsonData[0];
                _pkCountTime = (int) Time.time + (int) jsonData[1];
            }
            else
            {
                Debug.Log(code);
            }
        }

        #region guild battle

        /// <summary>
        /// Arguments are the trump item icon, the value at index 2 of the level's skill entry, and
        /// that level's skill name.
        /// </summary>
        public event Action<int, int, string> OnInvincibleSkillShow;

        /// <summary>
        /// Index 0 of each camp list is its captain. Justice members fight as Amicable and evil
        /// members as Evils.
        /// </summary>
        private List<BasePlayerData> _justicePlayerDatas = new List<BasePlayerData>(5);
        private List<BasePlayerData> _evilPlayerDatas = new List<BasePlayerData>(5);
        private List<BasePlayer> _justicePlayers = new List<BasePlayer>(5);
        private List<BasePlayer> _evilPlayers = new List<BasePlayer>(5);
        public BasePlayer JusticeMainPlayer;

        public BasePlayerData GetEnemyCaptain()
        {
            return _evilPlayerDatas.Count > 0 ? _evilPlayerDatas[0] : null;
        }

        /// <summary>
        /// Members come from "p" (justice) and "e" (evil), each with the id in "i" or a default of
        /// 1 or 2. A top-level "i" sets the inspire level for the justice damage buff; without it
        /// the previous value stays.
        /// </summary>
        public void InitBattleMemberDatas(JsonData datas)
        {
            _justicePlayerDatas.Clear();
            _evilPlayerDatas.Clear();
            if (datas.Keys.Contains("p"))
            {
                JsonData justiceDatas = datas["p"];
                for (int i = 0; i < justiceDatas.Count; i++)
                {
                    EnemyPlayerData enemyPlayerData = new EnemyPlayerData();
                    enemyPlayerData.Load(justiceDatas[i].Keys.Contains("i") ? (int) justiceDatas[i]["i"] : 1, justiceDatas[i]);
                    _justicePlayerDatas.Add(enemyPlayerData);
                }
            }

            if (datas.Keys.Contains("e"))
            {
                JsonData evilDatas = datas["e"];
                for (int i = 0; i < evilDatas.Count; i++)
                {
                    EnemyPlayerData enemyPlayerData = new EnemyPlayerData();
                    enemyPlayerData.Load(evilDatas[i].Keys.Contains("i") ? (int) evilDatas[i]["i"] : 2, evilDatas[i]);
                    _evilPlayerDatas.Add(enemyPlayerData);
                }
            }

            if (datas.Keys.Contains("i"))
            {
                this.guildBattleInspire = GameConst.GetInspireLv((int) datas["i"])[0];
            }
        }

        private int guildBattleInspire;

        /// <summary>
        /// The handler is removed from the old main player first, so it is never attached twice.
        /// BattleLcc starts at 0, and SpawnBattleMember raises it to the highest member value,
        /// which SetMembersLcc then applies to everyone. With evil power 12000 and justice power
        /// 10000, the rate is 1.2. A zero total on either side gives 1.
        /// </summary>
        public void SpawnBattleMembers()
        {
            if (JusticeMainPlayer != null)
            {
                JusticeMainPlayer.GetComponent<PlayerStatus>().OnInvincibleSkill -= OnInvincibleSkill;
            }
            _justicePlayers.Clear();
            BattleLcc = 0;
            long justiceTotalCombatPower = 0;
            long evilTotalCombatPower = 0;
            for (int i = 0; i < _justicePlayerDatas.Count; i++)
            {
                BasePlayer player = SpawnBattleMember(_justicePlayerDatas[i], FightingCamp.Amicable, i);
                justiceTotalCombatPower += player.MainPlayerStatus.CombatPower;
                _justicePlayers.Add(player);
            }

            _evilPlayers.Clear();
            for (int i = 0; i < _evilPlayerDatas.Count; i++)
            {
                BasePlayer player = SpawnBattleMember(_evilPlayerDatas[i], FightingCamp.Evils, i);
                evilTotalCombatPower += player.MainPlayerStatus.CombatPower;
                _evilPlayers.Add(player);
            }
            SetMembersLcc();
            SetMemberPvpRate(evilTotalCombatPower*justiceTotalCombatPower == 0
                ? 1f
                : (float) evilTotalCombatPower/justiceTotalCombatPower);

            if (_justicePlayers.Count > 0)
            {
                GameManager.Instance.ChangeMainPlayer(_justicePlayers[0]);
                JusticeMainPlayer = _justicePlayers[0];
                JusticeMainPlayer.GetComponent<PlayerStatus>().OnInvincibleSkill += OnInvincibleSkill;
            }
        }

        /// <summary>
        /// configLevel[0] is a trump id and configLevel[1] a level index into its skill JSON and
        /// names. Unknown ids are ignored.
        /// </summary>
        private void OnInvincibleSkill(int[] configLevel)
        {
            if(TrumpConfig.GetDictionary().ContainsKey(configLevel[0]))
            {
                TrumpConfig config = TrumpConfig.Get(configLevel[0]);
                JsonData jsonData = JsonMapper.ToObject(config.Skill);
                if (OnInvincibleSkillShow != null)
                {
                    OnInvincibleSkillShow(config.ItemIcon, (int)jsonData[configLevel[1]][2], config.SkillName[configLevel[1]]);
                }
            }
        }

        private float BattleLcc;

        private void SetMembersLcc()
        {
            for (int i = 0; i < _justicePlayers.Count; i++)
            {
                _justicePlayers[i].MainPlayerStatus.SetLcc(BattleLcc);
            }
            for (int i = 0; i < _evilPlayers.Count; i++)
            {
                _evilPlayers[i].MainPlayerStatus.SetLcc(BattleLcc);
            }
        }

        /// <summary>
        /// The justice camp uses the damage rate for the power ratio and the evil camp uses its
        /// inverse, so 1.2 pairs with about 0.833.
        /// </summary>
        private void SetMemberPvpRate(float rate)
        {
            for (int i = 0; i < _justicePlayers.Count; i++)
            {
                _justicePlayers[i].MainPlayerStatus.SetRivalDamageRate(CombatSetting.GetPvPDamageRate(rate));
            }
            for (int i = 0; i < _evilPlayers.Count; i++)
            {
                _evilPlayers[i].MainPlayerStatus.SetRivalDamageRate(CombatSetting.GetPvPDamageRate(1f/rate));
            }
        }

        /// <summary>
        /// Transfer particles show only at a target frame rate of High or above. The captain's pet
        /// particle shows only at Extreme and only when a pet is equipped, behind the captain on
        /// each side.
        /// </summary>
        public void BattleMembersTransIn()
        {
            for (int i = 0; i < _justicePlayerDatas.Count; i++)
            {
                if (Application.targetFrameRate >= (int) AppQuality.High)
                {
                    Vector3 pos = GameConst.GetGuildPlayerPos(i, FightingCamp.Amicable);
                    MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.TransferIn, pos);
                    if (Application.targetFrameRate >= (int) AppQuality.Extreme && i == 0 && _justicePlayerDatas[i].EquipedPetId > 0)
                    {
                        MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.PetTransIn, pos + GameConst.Vector3Back);
                    }
                }
            }
            
            for (int i = 0; i < _evilPlayerDatas.Count; i++)
            {
                if (Application.targetFrameRate >= (int) AppQuality.High)
                {
                    Vector3 pos = GameConst.GetGuildPlayerPos(i, FightingCamp.Evils);
                    MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.TransferIn, pos);
                    if (Application.targetFrameRate >= (int) AppQuality.Extreme && i == 0 && _evilPlayerDatas[i].EquipedPetId > 0)
                    {
                        MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.PetTransIn, pos - GameConst.Vector3Back);
                    }
                }
            }
        }

        /// <summary>
        /// posIndex 0 marks the captain, the only member whose pet is spawned and shown. Justice
        /// members get a permanent damage bonus of DmgAdd / 100, so 15 gives 0.15.
        /// </summary>
        private BasePlayer SpawnBattleMember(BasePlayerData playerData, FightingCamp camp, int posIndex)
        {
            bool mainPlayer = posIndex == 0;
            BasePlayer player = PlayerFactory.CreatePlayer(playerData.RolesData[0].RoleOccupation);
            PetContainer petContainer = new PetContainer();
            petContainer.Init(playerData);
            player.Init(playerData, playerData.RolesData[0], camp, petContainer);
            player.MainPlayerStatus.ShowNameTitle();
            player.MainPlayerStatus.SetTitle(playerData.MainTitleId, player.PlayerData.PlayerLevel);
            player.MainPlayerStatus.ResetLcc();
            if (player.MainPlayerStatus.GetLcc() > BattleLcc)
            {
                BattleLcc = player.MainPlayerStatus.GetLcc();
            }
            if (camp == FightingCamp.Amicable)
            {
                player.OnRoleDead += OnJusticePlayerDead;
                player.AddBuff(SingletonObject<Pools.BuffPool>.Instance.GetDamageBonusBuff(float.PositiveInfinity, (float)GuildBattleInspireConfig.Get(guildBattleInspire).DmgAdd/100));
            }
            else if (camp == FightingCamp.Evils)
            {
                player.OnRoleDead += OnEvilPlayerDead;
            }
            player.ResetGuildBattlePos(posIndex);
            if (mainPlayer)
            {
                petContainer.InitActivePet();
                //显示出战宠物
                if (camp == FightingCamp.Evils)
                {
                    player.MainPlayerStatus.PetContainer.ResetPetPos(player.CacheTransform.position - GameConst.Vector3Back);
                }
                else
                {
                    player.MainPlayerStatus.PetContainer.ResetPetPos(player.CacheTransform.position + GameConst.Vector3Back);
                }
                player.MainPlayerStatus.PetContainer.SetHost(player);
                player.MainPlayerStatus.PetContainer.ShowPet();
            }
            return player;
        }

        /// <summary>
        /// The dead member is recycled. If no justice members remain, the fight is lost and control
        /// returns to the normal main player; otherwise the next member takes control.
        /// </summary>
        private void OnJusticePlayerDead(BasePlayer player)
        {
            _justicePlayers.Remove(player);
            player.MainPlayerStatus.PetContainer.Recycle();
            player.Recycle();
            if (_justicePlayers.Count <= 0)
            {
                LevelManager.Instance.PlayerFailed();
                GameManager.Instance.ChangeMainPlayer(PlayerController.Instance.MainPlayer);
            }
            else
            {
                GameManager.Instance.ChangeMainPlayer(_justicePlayers[0]);
            }
        }

        public Vector3 GetGuildBattleMainPlayerPos()
        {
            if (_justicePlayers.Count > 0)
            {
                return _justicePlayers[0].CacheTransform.position;
            }
            return PlayerController.Instance.GetMainPlayerPos();
        }

        /// <summary>
        /// Victory needs every evil member dead while a justice member is still alive, and is
        /// placed at the last victim's position.
        /// </summary>
        private void OnEvilPlayerDead(BasePlayer player)
        {
            _evilPlayers.Remove(player);
            if (_evilPlayers.Count <= 0 && _justicePlayers.Count > 0)
            {
                LevelManager.Instance.PlayerWin(player.CacheTransform.position);
            }
            player.MainPlayerStatus.PetContainer.Recycle();
            player.Recycle();
        }

        /// <summary>
        /// Returns the nearest member of the opposing camp, or null when that camp is empty or the
        /// camp is neither value.
        /// </summary>
        public Core.Damage.IDamageable GetNearestEnemy(Transform trans, FightingCamp fightingCamp)
        {
            switch (fightingCamp)
            {
                case FightingCamp.Amicable:
                    if (_evilPlayers.Count > 0)
                    {
                        return GetNearsetMember(trans.position, _evilPlayers);
                    }
                    break;
                case FightingCamp.Evils:
                    if (_justicePlayers.Count > 0)
                    {
                        return GetNearsetMember(trans.position, _justicePlayers);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Linear scan by distance. On a tie the earlier list entry wins, and an empty list yields
        /// null.
        /// </summary>
        private Core.Damage.IDamageable GetNearsetMember(Vector3 pos, List<BasePlayer> players)
        {
            float selDistance = float.PositiveInfinity;
            Core.Damage.IDamageable selTarget = null;
            for (int i = 0; i < players.Count; i++)
            {
                float distance = Vector3.Distance(pos, players[i].GeTransform().position);
                if (distance < selDistance)
                {
                    selTarget = players[i];
                    selDistance = distance;
                }
            }
            return selTarget;
        }

        /// <summary>
        /// Returns the live list of the camp opposing the given one, not a copy, so later deaths
        /// change it.
        /// </summary>
        public List<BasePlayer> GetPlayers(FightingCamp selFightingCamp)
        {
            switch (selFightingCamp)
            {
                case FightingCamp.Evils:
                    return _justicePlayers;
                case FightingCamp.Amicable:
                    return _evilPlayers;
            }
            return null;
        }

        /// <summary>
        /// Recycles the pets and players of both camps and empties the lists. The data lists are
        /// left intact for another spawn.
        /// </summary>
        public void RecycleBattleMembers()
        {
            for (int i = 0; i < _justicePlayers.Count; i++)
            {
                _justicePlayers[i].MainPlayerStatus.PetContainer.Recycle();
                _justicePlayers[i].Recycle();
            }
            _justicePlayers.Clear();

            for (int i = 0; i < _evilPlayers.Count; i++)
            {
                _evilPlayers[i].MainPlayerStatus.PetContainer.Recycle();
                _evilPlayers[i].Recycle();
            }
            _evilPlayers.Clear();
        }

        public void StopAllMembersAction()
        {
            for (int i = 0; i < _justicePlayers.Count; i++)
            {
                _justicePlayers[i].StopAction();
            }
            for (int i = 0; i < _evilPlayers.Count; i++)
            {
                _evilPlayers[i].StopAction();
            }
        }

        public void Record()
        {
            for (int i = 0; i < _justicePlayers.Count; i++)
            {
                _justicePlayers[i].MainPlayerStatus.Record();
            }
            for (int i = 0; i < _evilPlayers.Count; i++)
            {
                _evilPlayers[i].MainPlayerStatus.Record();
            }
        }
        #endregion
    }
}
