/*
 * Owns the party of player characters: builds one from each role in the saved player data, keeps
 * them in order, and picks which one is the main player. Init has to run first, because it creates
 * the pet container before the roles (role setup and the main player both use it) and hooks data
 * events for reincarnation level and waves. _players holds the party order, with index 0 as
 * captain. _alivePlayers is refilled on transfer, wave supply and restart, and shrinks as players
 * die. When the last one leaves, the pet is hidden and the game manager is told that the player
 * died. Combat power, the HP display and skill popups are passed on to listeners through events.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    public class PlayerController : MonoBehaviourSingleton<PlayerController>
    {
        [HideInInspector]
        public BasePlayer MainPlayer;
        [HideInInspector]
        private List<BasePlayer> _players;
        private List<BasePlayer> _alivePlayers;
        private Dictionary<Occupation, BasePlayer> _playerDictionary;
        /// <summary>
        /// Experience needed for the current level. RefreshMaxLevel derives it from the level and
        /// reincarnation config tables.
        /// </summary>
        [HideInInspector]
        public ObscuredLong MaxExp;
        [HideInInspector]
        public ObscuredLong CombatPower;
        private PlayerServerData _playerData;
        private PetContainer _petContainer;
        /// <summary>
        /// Level cap, replaced by the reborn config value in RefreshMaxLevel.
        /// </summary>
        [HideInInspector]
        public int MaxLevel = 65535;
        public event Action OnCombatPowerChanged;
        public event Action<string, float> OnHpChange;
        public event Action OnAllPlayerDead;
        public event Action OnMainPlayerChanged;
        /// <summary>
        /// Arguments: icon id, a number read from the skill JSON, and the skill name. Transfer
        /// raises it with (0, 0, null) after a transfer out.
        /// </summary>
        public event Action<int, int, string> OnInvincibleSkillShow;

        public void Init()
        {
            _playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // The handler stays subscribed, so each reincarnation level change recomputes MaxLevel
            // and MaxExp.
            _playerData.OnReincarnationLevelChanged += RefreshMaxLevel;
            RefreshMaxLevel();

            // Each collection is sized to the role count. _alivePlayers starts empty and is filled
            // only by transfer, wave supply or StartOver.
            _players = new List<BasePlayer>(_playerData.RolesData.Count);
            _alivePlayers = new List<BasePlayer>(_playerData.RolesData.Count);
            _playerDictionary = new Dictionary<Occupation, BasePlayer>(_playerData.RolesData.Count);

            // Must come before SetUpRoles, since each player's Init gets _petContainer and
            // SetMainPlayer calls SetHost on it.
            InitPet();
            SetUpRoles();
            // Runs once all roles exist, undoing the per-role SetLcc(GetLcc()) copy made during
            // setup.
            ReSetLcc();
            CalculateCombatPower();

            _playerData.OnPlayerWaveChanged += SupplyPlayer;
            _petContainer.InitActivePet();
        }

        private void InitPet()
        {
            _petContainer = new PetContainer();
            _petContainer.Init(_playerData);
        }

        public void SetUpRoles()
        {
            // Roles are created in the order of RolesData, so the first role becomes captain and
            // main player.
            for (int i = 0; i < _playerData.RolesData.Count; i++)
            {
                ActiveOccuption(_playerData.RolesData[i]);
            }
            // Throws when RolesData is empty, because _players has no element 0.
            SetMainPlayer(_players[0]);
            _playerData.OnMainTittleChanged += RefreshTitle;
        }

        private void RefreshTitle()
        {
            MainPlayer.MainPlayerStatus.SetTitle((int)_playerData.MainTitleId, (int)MainPlayer.PlayerData.PlayerLevel);
        }

        /// <summary>
        /// Dictionary.Add throws when an occupation is already present, so each role must have a
        /// distinct occupation.
        /// </summary>
        public void ActiveOccuption(RoleData roleData)
        {
            BasePlayer basePlayer = PlayerFactory.CreatePlayer(roleData.RoleOccupation);
            _players.Add(basePlayer);
            _playerDictionary.Add(roleData.RoleOccupation, basePlayer);
            basePlayer.Init(_playerData, roleData, FightingCamp.Justice, _petContainer);
            // The player's index in the party is passed as its position slot.
            basePlayer.ResetPos(true, _players.Count - 1);
            basePlayer.OnRoleDead += OnPlayerDeath;
            basePlayer.MainPlayerStatus.OnCombatPowerChanged += ChangeCombatPower;
            // GetLcc reads _players[0], which exists by now because this player was just added.
            // The first player therefore copies its own value, and later ones copy the captain's.
            basePlayer.MainPlayerStatus.SetLcc(GetLcc());
            basePlayer.MainPlayerStatus.SetRivalDamageRate(CombatSetting.GetPvEDamageRate());
            basePlayer.MainPlayerStatus.OnInvincibleSkill += OnInvincibleSkill;
        }

        public float GetLcc()
        {
            return _players[0].MainPlayerStatus.GetLcc();
        }

        public void SetLcc(float lcc)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].MainPlayerStatus.SetLcc(lcc);
            }
        }

        public void ReSetLcc()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].MainPlayerStatus.ResetLcc();
            }
        }

        public void ResetDamageRate()
        {
            Vector2 pveDamageRate = CombatSetting.GetPvEDamageRate();
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].MainPlayerStatus.SetRivalDamageRate(pveDamageRate);
            }
        }

        public void SetDamageRate(float combatRate)
        {
            Vector2 pvpDamageRate = CombatSetting.GetPvPDamageRate(combatRate);
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].MainPlayerStatus.SetRivalDamageRate(pvpDamageRate);
            }
        }

        /// <summary>
        /// Moves the chosen player to the front, then makes the first player in the new order who
        /// is in _alivePlayers the main player. Example: [A, B, C] with index 2 gives [C, A, B],
        /// and if C is dead, A becomes main. If no player is in _alivePlayers, MainPlayer stays the
        /// same.
        /// </summary>
        public void SetCaptain(int index)
        {
            BasePlayer player = _players[index];
            _players.Remove(player);
            _players.Insert(0, player);
            for (int i = 0; i < _players.Count; i++)
            {
                if (_alivePlayers.Contains(_players[i]))
                {
                    SetMainPlayer(_players[i]);
                    break;
                }
            }
            // Only the main player keeps a title; the others have theirs recycled.
            ResetMainPlayerTitle();
        }

        public void ResetMainPlayerTitle()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i] != MainPlayer)
                {
                    _players[i].MainPlayerStatus.RecycleTitle();
                }
            }
        }

        private void SetMainPlayer(BasePlayer player)
        {
            // Unhooks the previous main player so that its HP changes no longer reach OnHpChange,
            // and hides its name title.
            if (MainPlayer != null)
            {
                MainPlayer.MainPlayerStatus.HideNameTitle();
                MainPlayer.MainPlayerStatus.OnHpChange -= OnHpChanged;
            }
            MainPlayer = player;
            MainPlayer.MainPlayerStatus.OnHpChange += OnHpChanged;
            // Pushes the new main player's current HP at once, so listeners update without waiting
            // for the next change.
            OnHpChanged(MainPlayer.MainPlayerStatus.GetHpStr(), MainPlayer.MainPlayerStatus.GetHpPercent());
            MainPlayer.MainPlayerStatus.ShowNameTitle();
            RefreshTitle();
            if (OnMainPlayerChanged != null)
            {
                OnMainPlayerChanged();
            }
            // The pet follows the new main player.
            _petContainer.SetHost(MainPlayer);
        }

        private void OnHpChanged(string hpStr, float persent)
        {
            if (OnHpChange != null)
            {
                OnHpChange(hpStr, persent);
            }
        }

        private void ChangeCombatPower()
        {
            // Recomputes the whole sum instead of applying a change, so any player's change gives
            // a correct party total.
            CalculateCombatPower();
            if (OnCombatPowerChanged != null)
            {
                OnCombatPowerChanged();
            }
        }

        protected void CalculateCombatPower()
        {
            CombatPower = 0;
            for (int i = 0; i < _players.Count; i++)
            {
                CombatPower += _players[i].MainPlayerStatus.CombatPower;
            }
        }

        public void ShowCollectParticle()
        {
            MainPlayer.ShowCollectParticle();
        }

        public void StopAction()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].IsAlive())
                {
                    _players[i].StopAction();
                }
            }
            _petContainer.StopAction();
        }

        /// <summary>
        /// True only when someone is alive and the main player is not already transforming.
        /// </summary>
        public bool CanTransform()
        {
            return IsAlive() && !MainPlayer.IsTranforming;
        }

        public void TransferOut()
        {
            // Every player goes back into _alivePlayers, dead or not, though only the living ones
            // show the transfer-out particle.
            _alivePlayers.Clear();
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].IsAlive())
                {
                    MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.TransferOut, _players[i].CacheTransform.position, null);
                }
                _alivePlayers.Add(_players[i]);
            }
            _petContainer.TransferOut();
            StartCoroutine(Transfer(false));
        }

        public void TransferIn()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.TransferIn, _players[i].CacheTransform.position, null);
            }
            // The pet is placed at the main player's position plus GameConst.Vector3Back before
            // its transfer-in.
            _petContainer.ResetPetPos(MainPlayer.GeTransform().position + GameConst.Vector3Back);
            _petContainer.TransferIn();
            StartCoroutine(Transfer(true));
        }

        public void SetPlayersVisible(bool isIn)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].TransEnd(isIn);
            }
        }

        /// <summary>
        /// Yields GameConst.TransOutDelay before changing visibility, so the transfer particles
        /// play first.
        /// </summary>
        private IEnumerator Transfer(bool isIn)
        {
            yield return GameConst.TransOutDelay;
            SetPlayersVisible(isIn);
            if (isIn)
            {
                ShowPet();
            }
            else
            {
                HidePet();                
            }
            if (!isIn && OnInvincibleSkillShow != null)
            {
                OnInvincibleSkillShow(0, 0, null);
            }
        }

        public void SetInvisiable(float time)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff(time));
            }
        }

        /// <summary>
        /// configLevel[0] is the TrumpConfig id and configLevel[1] indexes both the skill JSON
        /// array and SkillName. Example: {5, 1} reads config 5, shows element 2 of skill entry 1
        /// and SkillName[1]. Ids not in the config dictionary are ignored.
        /// </summary>
        private void OnInvincibleSkill(int[] configLevel)
        {
            if (TrumpConfig.GetDictionary().ContainsKey(configLevel[0]))
            {
                TrumpConfig TrumpConfig = TrumpConfig.Get(configLevel[0]);
                JsonData skillConfig = JsonMapper.ToObject(TrumpConfig.Skill);
                if (OnInvincibleSkillShow != null)
                {
                    OnInvincibleSkillShow(TrumpConfig.ItemIcon, (int)skillConfig[configLevel[1]][2], TrumpConfig.SkillName[configLevel[1]]);
                }
            }
        }

        /// <summary>
        /// Raises the skill popup only in the listed game modes. index selects the icon, name and
        /// skill JSON entry, and element 3 of that entry is passed as the number.
        /// </summary>
        public void ShowPetSkill(int petId, int index)
        {
            switch (MonoBehaviourSingleton<GameManager>.Instance.CurrentGameMode)
            {
                case GameMode.LevelBoss:
                case GameMode.EquipDungeon:
                case GameMode.PlayerKilling:
                case GameMode.Arena:
                case GameMode.CrossServerArena:
                case GameMode.VipDungeon:
                case GameMode.GoldDungeon:
                case GameMode.FeatherDungon:
                case GameMode.ItemDungeon:
                case GameMode.OtherDungeon:
                case GameMode.EndlessTower:
                case GameMode.RobTransport:
                case GameMode.DefendHome:
                case GameMode.GuildBattle:
                case GameMode.KingBattle:
                    PetConfig petConfig = PetConfig.Get(petId);
                    if (OnInvincibleSkillShow != null)
                    {
                        OnInvincibleSkillShow(petConfig.SkillIcon[index], (int)JsonMapper.ToObject(petConfig.Skill)[index][3], petConfig.SkillName[index]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on each wave change, but only in LevelNormal: living players get full HP, dead ones
        /// are revived, and all are alive again.
        /// </summary>
        private void SupplyPlayer()
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                _alivePlayers.Clear();
                for (int i = 0; i < _players.Count; i++)
                {
                    if (_players[i].IsAlive())
                    {
                        _players[i].ResetHp();
                    }
                    else
                    {
                        _players[i].RevivePlayer();                        
                    }
                    _alivePlayers.Add(_players[i]);
                }
            }
        }

        /// <summary>
        /// Resets every player to its party index, restores the full alive list and makes player 0
        /// the main player. The pet is hidden and its skill cooldowns cleared.
        /// </summary>
        public void StartOver(bool isNormalLevel)
        {
            _petContainer.ResetSkillCd();
            HidePet();
            _alivePlayers.Clear();
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].StartOver(isNormalLevel, i);
                _alivePlayers.Add(_players[i]);
            }
            SetMainPlayer(_players[0]);
            ResetMainPlayerTitle();
        }

        private void HidePet()
        {
            _petContainer.HidePet();
        }

        private void ShowPet()
        {
            _petContainer.ShowPet();
        }

        /// <summary>
        /// True if at least one player is alive; false for an empty party.
        /// </summary>
        public bool IsAlive()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].IsAlive())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Experience is set on every call, but the level only ever rises. Example: at level 10,
        /// (12, exp) sets level 12 and runs LevelUp once, while (9, exp) only changes the
        /// experience.
        /// </summary>
        public void SetLevelAndExp(int level, long exp)
        {
            _playerData.SetPlayerExp(exp);
            if (level > (int)_playerData.PlayerLevel)
            {
                _playerData.SetPlayerLevel(level);
                LevelUp();
            }
        }

        /// <summary>
        /// Level tables are read at the lower of the current level and MaxLevel. Example: level 70
        /// with MaxLv 60 uses row 60, and its Exp times ExpPer is truncated into MaxExp.
        /// </summary>
        private void RefreshMaxLevel()
        {
            RebornConfig rebornData = RebornConfig.Get((int)_playerData.ReincarnationLevel);
            MaxLevel = rebornData.MaxLv;
            int level = (int)_playerData.PlayerLevelMute;
            MaxExp = (long)(RoleUpgradeConfig.Get(level < MaxLevel ? level : MaxLevel).Exp * rebornData.ExpPer);
        }

        private void LevelUp()
        {
            RefreshMaxLevel();
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].LevelUp();
            }
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.PlayerLevelUp);
            // Acts on _players[0], the captain, which may differ from MainPlayer after a death.
            _players[0].MainPlayerStatus.ShowNameTitle();
            // The title is set only when CheckLvOpenOnly(UnlockCheckType.Title) returns false.
            if (!SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.Title))
            {
                _players[0].MainPlayerStatus.SetTitle((int)_playerData.MainTitleId, (int)_playerData.PlayerLevel);
            }
        }

        public BasePlayer GetPlayer(Occupation occupation)
        {
            if (!_playerDictionary.ContainsKey(occupation))
            {
                return null;
            }
            return _playerDictionary[occupation];
        }

        public BasePlayer GetPlayer(int playerIndex)
        {
            return _players[playerIndex];
        }

        /// <summary>
        /// Only living players count. The strict comparison keeps the earlier player on a tie, and
        /// the result is null when no one is alive.
        /// </summary>
        public BasePlayer GetNearestPlayer(Vector3 pos)
        {
            BasePlayer nearestPlayer = null;
            float dis = float.PositiveInfinity;
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].IsAlive())
                {
                    float distance = Vector3.Distance(pos, _players[i].CacheTransform.position);
                    if (distance < dis)
                    {
                        nearestPlayer = _players[i];
                        dis = distance;
                    }
                }
            }
            return nearestPlayer;
        }

        public List<IDamageable> GetPlayers()
        {
            List<IDamageable> result = new List<IDamageable>();
            for (int i = 0; i < _players.Count; i++)
            {
                result.Add((IDamageable)_players[i]);
            }
            return result;
        }

        /// <summary>
        /// Includes dead players; the distance test is strict, so a player exactly at the limit is
        /// left out.
        /// </summary>
        public List<IDamageable> GetPlayersInDis(Vector3 pos, float distance)
        {
            List<IDamageable> result = new List<IDamageable>();
            for (int i = 0; i < _players.Count; i++)
            {
                if (Vector3.Distance(pos, _players[i].GeTransform().position) < distance)
                {
                    result.Add((IDamageable)_players[i]);
                }
            }
            return result;
        }

        public Vector3 GetMainPlayerPos()
        {
            return MainPlayer.CacheTransform.position;
        }

        /// <summary>
        /// Only players still in _alivePlayers count, so a second death report for the same player
        /// does nothing. The main player is compared by occupation, and the replacement is the
        /// first remaining entry that reports IsAlive.
        /// </summary>
        public void OnPlayerDeath(BasePlayer deathPlayer)
        {
            if (_alivePlayers.Contains(deathPlayer))
            {
                _alivePlayers.Remove(deathPlayer);
                if(_alivePlayers.Count > 0)
                {
                    if(deathPlayer.RoleOccupation == MainPlayer.RoleOccupation)
                    {
                        for (int i = 0; i < _alivePlayers.Count; i++)
                        {
                            if (_alivePlayers[i].IsAlive())
                            {
                                SetMainPlayer(_alivePlayers[i]);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The last living player is gone: the pet is hidden, listeners are told, and
                    // the game manager handles the defeat.
                    HidePet();
                    if (OnAllPlayerDead != null)
                    {
                        OnAllPlayerDead();
                    }
                    MonoBehaviourSingleton<GameManager>.Instance.OnPlayerDie();
                }
            }
        }

        public void CheckBetterEquipment()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].MainPlayerStatus.EquipmentSlots.CheckHasBetterEquip();
            }
        }

        public float[] GetDefendPlayerHpRatio()
        {
            // Sized for three players; slots past the party size stay 0.
            float[] result = new float[3];
            for (int i = 0; i < _players.Count; i++)
            {
                result[i] = _players[i].GetComponent<PlayerStatus>().GetHpPercent();
            }
            return result;
        }

        public void SetDefendPlayerHp(float[] hpRatio)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                PlayerStatus playerStatus = _players[i].GetComponent<PlayerStatus>();
                // Ratios whose absolute value is below 0.1 are raised to 0.1 in the caller's
                // array. Example: 0.05 and -0.05 both become 0.1, so no player is restored with
                // zero HP.
                if(Math.Abs(hpRatio[i]) < 0.1f)
                {
                    hpRatio[i] = 0.1f;
                }
                playerStatus.SetHp(hpRatio[i]);
                // Raised for each player, not just the main one, so listeners get the last
                // player's HP last.
                OnHpChanged(playerStatus.GetHpStr(), playerStatus.GetHpPercent());
            }
        }

        public void AddPlayer(BasePlayer player)
        {
            // Appends only to _players; the occupation dictionary, the alive list and event hooks
            // are left as they are.
            if (!_players.Contains(player))
            {
                _players.Add(player);
            }
        }

        public List<BasePlayer> GetAlivePlayers()
        {
            // Returns the internal list itself, so callers see later changes and can change it.
            return _alivePlayers;
        }

        public void ResetTarget(IDamageable enemy)
        {
            for (int i = 0; i < _alivePlayers.Count; i++)
            {
                _alivePlayers[i].ResetTarget(enemy);
            }
        }

        public void EnableKillingMode(bool active)
        {
            MainPlayer.MainPlayerStatus.EnableKillingMode(active);
        }

        public void StartAttack()
        {
            for (int i = 0; i < _players.Count; i++)
            {
                if(_players[i].IsAlive())
                {
                    _players[i].StartAttack();
                }
            }
        }
    }
}
