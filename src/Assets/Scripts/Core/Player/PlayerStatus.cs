/*
 * Builds and maintains a player's combat numbers: it sums level, reincarnation, wing, equipment,
 * treasure, pet, guild, king weapon and overlord bonuses into BaseAttribute, then layers PvP ring
 * stats and buffs on top to get MainAttribute. Init must run first; it prepares every source and
 * then builds the totals, the HP and the title bar, and Recycle undoes it and returns pooled
 * attributes. For the Justice camp, data-change events call UpdateMainAttribute, which rebuilds
 * the totals, recomputes CombatPower and shows the change as a tip. ResetStatus arms the one-shot
 * invincibility and revive abilities that ApplyPvPDamage then uses up.
 */
namespace Assets.Scripts.Core.Player
{
    using Assets.Scripts.Core;
    using Assets.Scripts.Core.Buffs;
    using Assets.Scripts.Core.Combat;
    using Assets.Scripts.Core.Data;
    using Assets.Scripts.Core.Guild;
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.Core.Pet;
    using Assets.Scripts.Core.Pools;
    using Assets.Scripts.General;
    using Assets.Scripts.UI.PopUp.Recharge;
    using Assets.Scripts.UI.Tips;
    using Assets.Scripts.UI.TitleBar;
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using UnityEngine;

    public class PlayerStatus : BaseStatus
    {
        /// <summary>
        /// Cached from the player in Init; supplies occupation, treasure skills, wing id and king
        /// weapon level for every attribute rebuild.
        /// </summary>
        private RoleData _roleData;
        /// <summary>
        /// Duration passed to the invincible buff; AddAttach keeps the largest value seen and
        /// UpdateAttachAttribute clears it to 0, which disarms invincibility at the next
        /// ResetStatus.
        /// </summary>
        private ObscuredInt _invincibleTime = 0;
        [HideInInspector]
        public ObscuredLong CombatPower;
        private PlayerTitleBar _titleBar;
        private TitleBarHub _titleBarHub;
        /// <summary>
        /// Last value given to SetLcc, reapplied by UpdateLcc while in PvP; ResetLcc overwrites it
        /// with _levelLcc.
        /// </summary>
        private float _pvpLcc;
        /// <summary>
        /// Lcc from the level table plus the reincarnation share, written by ResetLevelAttribute.
        /// </summary>
        private float _levelLcc;
        private float _minRivalAttackRate;
        private float _maxRivalAttackRate;
        /// <summary>
        /// Snapshot of BaseAttribute taken just before a rebuild so UpdateMainAttribute can report
        /// the difference; only allocated for the Justice camp.
        /// </summary>
        private CombatAttribute _oldAttribute;
        /// <summary>
        /// Stat bonuses from active treasure skills, rebuilt by UpdateAttachAttribute.
        /// </summary>
        private CombatAttribute _attachAttribute;
        /// <summary>
        /// Level and reincarnation stats; the starting point each BaseAttribute rebuild copies
        /// from.
        /// </summary>
        private CombatAttribute _levelBaseaAttribute;
        private CombatAttribute _wingAttribute;
        /// <summary>
        /// PvP values at the last tip, so UpdatePvpAttribute shows only the change since then.
        /// </summary>
        private PvPAttribute _oldPvPAttribute;
        [HideInInspector]
        public PlayerEquipmentSlot EquipmentSlots;
        [HideInInspector]
        public PlayerSpecialRingSlot SpecialRingSlot;
        private PlayerGuildSkillContainer _playerGuildSkill;
        private BasePlayer _player;
        public BasePlayerData _playerData;
        /// <summary>
        /// Fraction of max HP restored on revive, e.g. a skill value of 30 gives 0.3.
        /// </summary>
        private ObscuredFloat _reviveRate;
        /// <summary>
        /// Set when any active treasure skill grants revive; copied into _hasReviveAbility by
        /// ResetStatus.
        /// </summary>
        private ObscuredBool _hasReviveTimes;
        /// <summary>
        /// Armed revive for the current fight; ApplyPvPDamage clears it on first use.
        /// </summary>
        private ObscuredBool _hasReviveAbility;
        /// <summary>
        /// Armed invincibility for the current fight, cleared the first time ApplyPvPDamage
        /// triggers it.
        /// </summary>
        private ObscuredBool _hasInvincibleAbility;
        /// <summary>
        /// True after invincibility triggers and false after a revive, so callers can tell which of
        /// the two happened last.
        /// </summary>
        private bool _canShowInvincibleText;
        private PetContainer _petContainer;
        [HideInInspector]
        public float AttackSpeed = 1.5f;
        private OverlordAttributeBuff _overlordBuff;
        private KingWeaponBuff _kingWeaponBuff;

        #region Attribute

        public float MinRivalAttackRate => _minRivalAttackRate;
        public float MaxRivalAttackRate => _maxRivalAttackRate;

        /// <summary>
        /// Comes from the special ring slot, so InitSpecialRing must run before anything reads it.
        /// </summary>
        public PvPAttribute PvPAttribute => SpecialRingSlot.PvPAttribute;

        public event Action OnCombatPowerChanged;

        public PetContainer PetContainer => _petContainer;

        #endregion

        #region Revive

        /// <summary>
        /// Raised with the role's InvisableLevel when invincibility triggers, only for a player in
        /// the alive list or the PK main Justice player.
        /// </summary>
        public event Action<int[]> OnInvincibleSkill;

        #endregion

        #region Init&Recycle

        /// <summary>
        /// Wires events, builds every attribute source in order, then the totals, full HP and the
        /// title bar. The id is UserId * 10 plus the occupation value, e.g. user 1234 with
        /// occupation 2 gives 12342. The attribute sources must be initialised before
        /// InitMainStatus because UpdateBaseStatus reads all of them.
        /// </summary>
        public void Init(BasePlayer player, PetContainer petContainer)
        {
            Init(player.PlayerData.UserId * 10L + (int)player.RoleData.RoleOccupation);
            // Removing before adding keeps a reused instance from holding the buff handler twice.
            Buffs.OnAttributeBuffChange -= ResetMainAttribute;
            Buffs.OnAttributeBuffChange += ResetMainAttribute;
            _player = player;
            _roleData = player.RoleData;
            _playerData = player.PlayerData;
            Camp = player.FightingCamp;
            _petContainer = petContainer;
            ResetDamageBonus();
            ResetDamageAddtion();
            // Only Justice players follow live data changes; other camps get their stats computed
            // once here.
            if (Camp == FightingCamp.Justice)
            {
                _playerData.OnShareCombatAttributeChange += UpdateMainAttribute;
                _playerData.OnGuildSkillChanged += RefreshGuildSkill;
                _playerData.OnGuildChanged += RefreshGuildSkill;
                _roleData.OnArtifactAndSuitChanged += UpdateMainAttribute;
                _roleData.OnSuperTreasureChanged += UpdateMainAttribute;
                _roleData.OnSuerperTreasureSkillChanged += SuperTreasureSkillChanged;
                _roleData.OnKingWeaponLevelChanged += RefreshKingWeaponAttribute;
                petContainer.OnPetCombateAttributeChanged += UpdateMainAttribute;
                _playerData.OnOverlordStateChanged += RefreshOverlordAttribute;
                _oldAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                // Has to exist before InitSpecialRing, which copies the current PvP values into
                // it.
                _oldPvPAttribute = new PvPAttribute();
            }
            InitLevelAttribute();
            InitWingAttribute();
            InitEquipAttribute();
            InitSpecialRing();
            InitAttachAttribute();
            InitGuildData();
            InitKingWeaponAttribute();
            InitOverlordAttribute();
            // Runs after every source is ready, and before ResetStatus so full HP uses the final
            // MaxHp.
            InitMainStatus();
            ResetStatus();
            InitTitleBar(Camp);
        }   

        /// <summary>
        /// Undoes Init: unsubscribes the same Justice events, resets combat state and returns the
        /// pooled attributes. Fields are nulled after recycling so later code does not keep using
        /// returned pool objects.
        /// </summary>
        public void Recycle()
        {
            if (Camp == FightingCamp.Justice)
            {
                _playerData.OnShareCombatAttributeChange -= UpdateMainAttribute;
                _playerData.OnGuildSkillChanged -= RefreshGuildSkill;
                _playerData.OnGuildChanged -= RefreshGuildSkill;
                _roleData.OnArtifactAndSuitChanged -= UpdateMainAttribute;
                _roleData.OnSuperTreasureChanged -= UpdateMainAttribute;
                _roleData.OnSuerperTreasureSkillChanged -= SuperTreasureSkillChanged;
                _roleData.OnKingWeaponLevelChanged -= RefreshKingWeaponAttribute;
                _petContainer.OnPetCombateAttributeChanged -= UpdateMainAttribute;
                _playerData.OnOverlordStateChanged -= RefreshOverlordAttribute;
            }
            Reset();
            _invincibleTime = 0;
            _hasReviveTimes = false;
            Buffs.OnAttributeBuffChange -= ResetMainAttribute;
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(_levelBaseaAttribute);
            _levelBaseaAttribute = null;
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(_wingAttribute);
            _wingAttribute = null;
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(_attachAttribute);
            _attachAttribute = null;
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(BaseAttribute);
            BaseAttribute = null;
            MainAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            EquipmentSlots.Recycle();
            SpecialRingSlot.Recycle();
            _playerGuildSkill.Recycle();
            _overlordBuff.Recycle();
            _kingWeaponBuff.Recycle();
            // Unhooked before the title bar goes back to its pool so later HP changes do not
            // update a reused bar.
            OnHpChange -= _titleBar.UpdateHp;
            _titleBar.Recycle();
        }

        /// <summary>
        /// Remembers the value so UpdateLcc can apply it again after an attribute rebuild in PvP.
        /// </summary>
        public override void SetLcc(float lcc)
        {
            base.SetLcc(lcc);
            _pvpLcc = lcc;
        }

        /// <summary>
        /// Goes through the override, so _pvpLcc also becomes the level value.
        /// </summary>
        public void ResetLcc()
        {
            SetLcc(_levelLcc);
        }

        /// <summary>
        /// Outside PvP it does nothing; in PvP it reapplies the stored lcc and regenerates the
        /// combat rate from the current attributes.
        /// </summary>
        private void UpdateLcc()
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInPvP())
            {
                SetLcc(_pvpLcc);
                GenerateCombatRate();
            }
        }
        /// <summary>
        /// x is stored as the minimum rate and y as the maximum.
        /// </summary>
        public void SetRivalDamageRate(Vector2 rate)
        {
            _minRivalAttackRate = rate.x;
            _maxRivalAttackRate = rate.y;
        }
        #endregion

        #region Attribute

        /// <summary>
        /// Restores full HP and re-arms invincibility (only if a duration is set) and revive (only
        /// if a skill grants it) for a new fight.
        /// </summary>
        public void ResetStatus()
        {
            _hp = MainAttribute.MaxHp;
            ChangeHp();
            _hasInvincibleAbility = _invincibleTime > 0;
            _hasReviveAbility = _hasReviveTimes;
        }

        /// <summary>
        /// First build of BaseAttribute and MainAttribute; HP starts at the new MaxHp and combat
        /// power is computed and announced.
        /// </summary>
        private void InitMainStatus()
        {
            BaseAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            UpdateBaseStatus();
            MainAttribute.ResetValue(BaseAttribute);
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInPvP())
            {
                MainAttribute.CombineAttribute(PvPAttribute);
            }
            _hp = MainAttribute.MaxHp;
            UpdateLcc();
            ChangeCombatPower();
        }

        #region change attribute

        /// <summary>
        /// Copies the old BaseAttribute before the rebuild, because UpdateBaseStatus assigns a new
        /// instance and the copy is the only record left for the difference. The tip gets the
        /// changed stats and the grade difference, e.g. grades 5200 before and 5450 after show
        /// +250.
        /// </summary>
        private void UpdateMainAttribute()
        {
            _oldAttribute.ResetValue(BaseAttribute);
            UpdateBaseStatus();
            ResetMainAttribute();
            ChangeCombatPower();
            var attribute = BaseAttribute - _oldAttribute;
            MonoBehaviourSingleton<TipControl>.Instance.ShowAttributeTip(_roleData.RoleOccupation, attribute.GetChangeAttributeString(), GradeManager.GradeCombatArritbute(BaseAttribute) - GradeManager.GradeCombatArritbute(_oldAttribute));
        }

        /// <summary>
        /// Ring changes only affect the PvP layer, so combat power is recomputed and the tip shows
        /// the change since the last call; the baseline is updated last so the next tip starts from
        /// here.
        /// </summary>
        private void UpdatePvpAttribute()
        {
            ChangeCombatPower();
            var attribute = PvPAttribute - _oldPvPAttribute;
            MonoBehaviourSingleton<TipControl>.Instance.ShowAttributeTip(_roleData.RoleOccupation, attribute.GetChangeAttributeString(), GradeManager.GradeCombatArritbute(PvPAttribute) - GradeManager.GradeCombatArritbute(_oldPvPAttribute));
            _oldPvPAttribute.ResetValue(PvPAttribute);
        }

        /// <summary>
        /// Rebuilds MainAttribute as base, then PvP ring stats in PvP, then buff stats if any,
        /// keeping the HP ratio. Example: 500 of 1000 HP is 0.5, so with a new MaxHp of 1200 HP
        /// becomes 600. The ratio is taken before ResetValue because that changes MaxHp.
        /// </summary>
        private void ResetMainAttribute()
        {
            var hpPercent = Hp / (double)(long)MainAttribute.MaxHp;
            MainAttribute.ResetValue(BaseAttribute);
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInPvP())
            {
                MainAttribute.CombineAttribute(PvPAttribute);
            }
            if (HasBuff())
            {
                MainAttribute.CombineAttribute(Buffs.BuffAttribute);
            }
            UpdateLcc();
            _hp = (long)((long)MainAttribute.MaxHp * hpPercent);
        }

        /// <summary>
        /// Takes a pooled attribute, copies the level stats into it, then adds each source. Pet
        /// stats count only with an active pet, king weapon only above level 0 and overlord only
        /// while overlord. The buff calls take BaseAttribute by ref, so they may replace the
        /// instance as well as change its values.
        /// </summary>
        private void UpdateBaseStatus()
        {
            BaseAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            BaseAttribute.ResetValue(_levelBaseaAttribute);
            BaseAttribute.CombineAttribute(_playerData.ShareCombatAttribute);
            BaseAttribute.CombineAttribute(_roleData.ArtifactAndSuitCombatAttribute);
            BaseAttribute.CombineAttribute(_roleData.SuperTreasureAttribute);
            BaseAttribute.CombineAttribute(_attachAttribute);
            BaseAttribute.CombineAttribute(EquipmentSlots.EquipAttribute);
            BaseAttribute.CombineAttribute(_wingAttribute);
            if (_playerData.HasAcitvePet)
            {
                BaseAttribute.CombineAttribute(_petContainer.PetCombatAttribute);
            }
            if (_roleData.KingWeaponLevel > 0)
            {
                _kingWeaponBuff.DotBuff(ref BaseAttribute);
            }
            _playerGuildSkill.DotAttribute(ref BaseAttribute);
            if (_roleData.GetBasePlayerData().IsOverlord)
            {
                _overlordBuff.DotBuff(ref BaseAttribute);
            }
        }

        #endregion

        #region KingWeapon

        /// <summary>
        /// The buff object is made once and reused by later Init calls, but is filled only when the
        /// king weapon level is above 0.
        /// </summary>
        private void InitKingWeaponAttribute()
        {
            if (_kingWeaponBuff == null)
            {
                _kingWeaponBuff = new KingWeaponBuff();
            }
            if (_roleData.KingWeaponLevel > 0)
            {
                _kingWeaponBuff.Init(_roleData);
            }
        }

        /// <summary>
        /// Fills the buff without checking the level, then rebuilds the totals.
        /// </summary>
        private void RefreshKingWeaponAttribute()
        {
            _kingWeaponBuff.Init(_roleData);
            UpdateMainAttribute();
        }

        #endregion

        #region Overlord

        /// <summary>
        /// Unlike the king weapon buff, a new overlord buff is created on every Init.
        /// </summary>
        private void InitOverlordAttribute()
        {
            _overlordBuff = new OverlordAttributeBuff();
            if (_roleData.GetBasePlayerData().IsOverlord)
            {
                _overlordBuff.Init(_roleData);
            }
        }

        private void RefreshOverlordAttribute()
        {
            _overlordBuff.Init(_roleData);
            UpdateMainAttribute();
        }

        #endregion

        #region Wing

        /// <summary>
        /// Takes a pooled attribute before UpdateWingAttribute writes into it.
        /// </summary>
        private void InitWingAttribute()
        {
            _wingAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            UpdateWingAttribute();
        }

        #endregion

        #region LevelAttribute

        private void InitLevelAttribute()
        {
            _levelBaseaAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            ResetLevelAttribute();
        }

        /// <summary>
        /// Loads stats, lcc and critical damage from the occupation's table at PlayerLevelMute.
        /// With a reincarnation level above 0 it scales the current stats by StandLvPer and adds a
        /// reincarnation block. That block is the table row at StandLv times StandLvList factors (0
        /// lcc, 1 atk, 2 def, 3 hp, 4 crit defence, 5 agi, 6 dex, 7 crit), each floored, plus the
        /// flat pairs in Data. Example: Atk 1000 with factor 0.5 adds 500. Any other occupation
        /// leaves everything as it was.
        /// </summary>
        private void ResetLevelAttribute()
        {
            var rebornLevel = (int)_playerData.ReincarnationLevel;
            switch (_roleData.RoleOccupation)
            {
                case Occupation.Warrior:
                    var data = RoleAttributeConfig.Get(_playerData.PlayerLevelMute);
                    _levelBaseaAttribute.ResetValue(data.Hp, data.Atk, data.Def, data.DexNum, data.AgiNum, data.CrtNum, data.CrtDefNum);
                    _levelLcc = data.Lcc;
                    SetCriticalDamage(data.CrtDmg);
                    if (rebornLevel > 0)
                    {
                        CombatAttribute rebornAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                        var rData = RebornConfig.Get(rebornLevel);
                        data = RoleAttributeConfig.Get(rData.StandLv);
                        _levelLcc = _levelLcc + (data.Lcc * rData.StandLvList[0]);
                        rebornAttribute.ResetValue(Convert.ToInt64(Mathf.Floor(data.Hp * rData.StandLvList[3])), Mathf.FloorToInt(data.Atk * rData.StandLvList[1]), Mathf.FloorToInt(data.Def * rData.StandLvList[2]), Convert.ToInt32(Math.Floor(data.DexNum * rData.StandLvList[6])), Mathf.FloorToInt(data.AgiNum * rData.StandLvList[5]), Convert.ToInt32(Math.Floor(data.CrtNum * rData.StandLvList[7])), Mathf.FloorToInt(data.CrtDefNum * rData.StandLvList[4]));
                        // Scaling happens before the reincarnation block is combined, so
                        // StandLvPer only touches the level stats.
                        _levelBaseaAttribute *= rData.StandLvPer;
                        // Data holds (attribute type, value) pairs; a length of 6 gives 3 pairs,
                        // and with an odd length the last element is skipped by the integer
                        // division.
                        for (int i = 0; i < rData.Data.Length / 2; i++)
                        {
                            rebornAttribute.AddEquipAttribute((AttributeType)rData.Data[i * 2], rData.Data[(i * 2) + 1]);
                        }
                        _levelBaseaAttribute.CombineAttribute(rebornAttribute);
                        // The temporary block has been merged, so it goes straight back to the
                        // pool.
                        rebornAttribute.Recycle();
                    }
                    break;
                // Same steps as the warrior branch, using the second role attribute table.
                case Occupation.Wizard:
                    var data2 = RoleAttribute2Config.Get(_playerData.PlayerLevelMute);
                    _levelBaseaAttribute.ResetValue(data2.Hp, data2.Atk, data2.Def, data2.DexNum, data2.AgiNum, data2.CrtNum, data2.CrtDefNum);
                    _levelLcc = data2.Lcc;
                    SetCriticalDamage(data2.CrtDmg);
                    if (rebornLevel > 0)
                    {
                        CombatAttribute rebornAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                        var rData = RebornConfig.Get(rebornLevel);
                        var temp = RoleAttribute2Config.Get(rData.StandLv);
                        _levelLcc = _levelLcc + (temp.Lcc * rData.StandLvList[0]);
                        rebornAttribute.ResetValue(Convert.ToInt64(Mathf.Floor(temp.Hp * rData.StandLvList[3])), Mathf.FloorToInt(temp.Atk * rData.StandLvList[1]), Mathf.FloorToInt(temp.Def * rData.StandLvList[2]), Convert.ToInt32(Math.Floor(temp.DexNum * rData.StandLvList[6])), Mathf.FloorToInt(temp.AgiNum * rData.StandLvList[5]), Convert.ToInt32(Math.Floor(temp.CrtNum * rData.StandLvList[7])), Mathf.FloorToInt(temp.CrtDefNum * rData.StandLvList[4]));
                        _levelBaseaAttribute *= rData.StandLvPer;
                        for (int i = 0; i < rData.Data.Length / 2; i++)
                        {
                            rebornAttribute.AddEquipAttribute((AttributeType)rData.Data[i * 2], rData.Data[(i * 2) + 1]);
                        }
                        _levelBaseaAttribute.CombineAttribute(rebornAttribute);
                        rebornAttribute.Recycle();
                    }
                    break;
                // Same steps as the warrior branch, using the third role attribute table.
                case Occupation.WitchHunter:
                    var data3 = RoleAttribute3Config.Get(_playerData.PlayerLevelMute);
                    _levelBaseaAttribute.ResetValue(data3.Hp, data3.Atk, data3.Def, data3.DexNum, data3.AgiNum, data3.CrtNum, data3.CrtDefNum);
                    _levelLcc = data3.Lcc;
                    SetCriticalDamage(data3.CrtDmg);
                    if (rebornLevel > 0)
                    {
                        CombatAttribute rebornAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                        var rData = RebornConfig.Get(rebornLevel);
                        var temp = RoleAttribute3Config.Get(rData.StandLv);
                        _levelLcc = _levelLcc + (temp.Lcc * rData.StandLvList[0]);
                        rebornAttribute.ResetValue(Convert.ToInt64(Mathf.Floor(temp.Hp * rData.StandLvList[3])), Mathf.FloorToInt(temp.Atk * rData.StandLvList[1]), Mathf.FloorToInt(temp.Def * rData.StandLvList[2]), Convert.ToInt32(Math.Floor(temp.DexNum * rData.StandLvList[6])), Mathf.FloorToInt(temp.AgiNum * rData.StandLvList[5]), Convert.ToInt32(Math.Floor(temp.CrtNum * rData.StandLvList[7])), Mathf.FloorToInt(temp.CrtDefNum * rData.StandLvList[4]));
                        _levelBaseaAttribute *= rData.StandLvPer;
                        for (int i = 0; i < rData.Data.Length / 2; i++)
                        {
                            rebornAttribute.AddEquipAttribute((AttributeType)rData.Data[i * 2], rData.Data[(i * 2) + 1]);
                        }
                        _levelBaseaAttribute.CombineAttribute(rebornAttribute);
                        rebornAttribute.Recycle();
                    }
                    break;
                // Same steps as the warrior branch, using the fourth role attribute table.
                case Occupation.Crusader:
                    var data4 = RoleAttribute4Config.Get(_playerData.PlayerLevelMute);
                    _levelBaseaAttribute.ResetValue(data4.Hp, data4.Atk, data4.Def, data4.DexNum, data4.AgiNum, data4.CrtNum, data4.CrtDefNum);
                    _levelLcc = data4.Lcc;
                    SetCriticalDamage(data4.CrtDmg);
                    if (rebornLevel > 0)
                    {
                        CombatAttribute rebornAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                        var rData = RebornConfig.Get(rebornLevel);
                        var temp = RoleAttribute4Config.Get(rData.StandLv);
                        _levelLcc = _levelLcc + (temp.Lcc * rData.StandLvList[0]);
                        rebornAttribute.ResetValue(Convert.ToInt64(Mathf.Floor(temp.Hp * rData.StandLvList[3])), Mathf.FloorToInt(temp.Atk * rData.StandLvList[1]), Mathf.FloorToInt(temp.Def * rData.StandLvList[2]), Convert.ToInt32(Math.Floor(temp.DexNum * rData.StandLvList[6])), Mathf.FloorToInt(temp.AgiNum * rData.StandLvList[5]), Convert.ToInt32(Math.Floor(temp.CrtNum * rData.StandLvList[7])), Mathf.FloorToInt(temp.CrtDefNum * rData.StandLvList[4]));
                        _levelBaseaAttribute *= rData.StandLvPer;
                        for (int i = 0; i < rData.Data.Length / 2; i++)
                        {
                            rebornAttribute.AddEquipAttribute((AttributeType)rData.Data[i * 2], rData.Data[(i * 2) + 1]);
                        }
                        _levelBaseaAttribute.CombineAttribute(rebornAttribute);
                        rebornAttribute.Recycle();
                    }
                    break;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Wing stats must be refreshed before the rebuild reads them.
        /// </summary>
        public void UpdateWing()
        {
            UpdateWingAttribute();
            UpdateMainAttribute();
        }

        /// <summary>
        /// Only a wing id above 0 writes hp, atk and def; the other four values are written as 0.
        /// </summary>
        private void UpdateWingAttribute()
        {
            var wingId = _roleData.GetWingId();
            if(wingId > 0)
            {
                var wingData = ForgeWingConfig.Get(wingId);
                _wingAttribute.ResetValue(wingData.Hp, wingData.Atk, wingData.Def, 0, 0, 0, 0);
            }
        }

        #region EquipAttribute

        /// <summary>
        /// The slot object is created once and reinitialised on every Init; Justice players rebuild
        /// their totals whenever equipment attributes change.
        /// </summary>
        private void InitEquipAttribute()
        {
            if (EquipmentSlots == null)
            {
                EquipmentSlots = new PlayerEquipmentSlot();
            }
            EquipmentSlots.Init(_playerData, _roleData);
            // Set true here and false in LevelUp; TipControl reads the flag.
            TipControl.ISEQUIPCHANGE = true;
            if (Camp == FightingCamp.Justice)
            {
                EquipmentSlots.OnAttributeChange += UpdateMainAttribute;
            }
        }

        #endregion

        #region SpecialAttribute

        /// <summary>
        /// For Justice, ring changes go to UpdatePvpAttribute and the baseline is copied now, so
        /// the first tip shows only real changes.
        /// </summary>
        private void InitSpecialRing()
        {
            if (SpecialRingSlot == null)
            {
                SpecialRingSlot = new PlayerSpecialRingSlot();
            }
            SpecialRingSlot.Init(_roleData);
            if (Camp == FightingCamp.Justice)
            {
                SpecialRingSlot.OnAttributeChange += UpdatePvpAttribute;
                _oldPvPAttribute.ResetValue(PvPAttribute);
            }
        }

        #endregion

        #region skill attribute

        /// <summary>
        /// Skills change only the skill grade, so the tip has no attribute text, just the combat
        /// power difference, e.g. 9000 to 9120 shows +120.
        /// </summary>
        public void UpdateSkillLevel()
        {
            long power = CombatPower;
            ChangeCombatPower();
            MonoBehaviourSingleton<TipControl>.Instance.ShowAttributeTip(_roleData.RoleOccupation, string.Empty, (long)CombatPower - power);
        }

        private void ChangeCombatPower()
        {
            CalculateCombatPower();
            if (OnCombatPowerChanged != null)
            {
                OnCombatPowerChanged();
            }
        }

        private void CalculateCombatPower()
        {
            CombatPower = GradeManager.GradeCombatArritbute(BaseAttribute) + GradeManager.GetSkillGrade(_roleData) + GradeManager.GradeCombatArritbute(PvPAttribute);
        }

        #endregion

        #region super treausre skill attribute

        /// <summary>
        /// Ids 901 and 902 are passed to AddAttach on top of the current state without a rebuild or
        /// a main attribute update. Any other id rebuilds the whole attach attribute and then the
        /// totals.
        /// </summary>
        void SuperTreasureSkillChanged(int skillId)
        {
            if (skillId == 901 || skillId == 902)
            {
                AddAttach((AttachAbilityType)skillId, _roleData.ActiveTreasureSkills[skillId]);
            }
            else
            {
                UpdateAttachAttribute();
                UpdateMainAttribute();
            }
        }

        #endregion

        #region attach attribute

        private void InitAttachAttribute()
        {
            _attachAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            UpdateAttachAttribute();
        }

        /// <summary>
        /// Keys are copied into an array first; then invincibility, the revive flag and the stat
        /// bonuses are cleared and every active skill is added back. Changes to the armed abilities
        /// take effect at the next ResetStatus.
        /// </summary>
        private void UpdateAttachAttribute()
        {
            var keys = new int[_roleData.ActiveTreasureSkills.Count];
            _roleData.ActiveTreasureSkills.Keys.CopyTo(keys, 0);
            _invincibleTime = 0;
            _hasReviveTimes = false;
            _attachAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                AddAttach((AttachAbilityType)keys[i], _roleData.ActiveTreasureSkills[keys[i]]);
            }
        }

        /// <summary>
        /// The seven stat types are cast straight to AttributeType, so those values must match
        /// between the two enums. Revive turns a percentage into a rate, and invincible keeps the
        /// largest duration, e.g. 3 then 5 gives 5. Other types only log an error.
        /// </summary>
        private void AddAttach(AttachAbilityType abilityType, int value)
        {
            switch (abilityType)
            {
                case AttachAbilityType.Attack:
                case AttachAbilityType.Defence:
                case AttachAbilityType.Hp:
                case AttachAbilityType.CriticalDefence:
                case AttachAbilityType.Agi:
                case AttachAbilityType.Dex:
                case AttachAbilityType.Critical:
                    _attachAttribute.AddEquipAttribute((AttributeType)abilityType, value);
                    break;
                case AttachAbilityType.Revive:
                    _hasReviveTimes = true;
                    _reviveRate = value * 0.01f;
                    break;
                case AttachAbilityType.Invincible:
                    _invincibleTime = Mathf.Max((int)_invincibleTime, value);
                    break;
                default:
                    Debug.LogError("新附加属性，请添加");
                    break;
            }
        }

        #endregion

        #region guild

        private void InitGuildData()
        {
            if (_playerGuildSkill == null)
            {
                _playerGuildSkill = new PlayerGuildSkillContainer();
            }
            _playerGuildSkill.Init(_playerData, _roleData);
        }

        /// <summary>
        /// Occupation.None refreshes every role; otherwise only the matching role reacts.
        /// </summary>
        private void RefreshGuildSkill(Occupation occupation)
        {
            if (occupation == Occupation.None || occupation == _roleData.RoleOccupation)
            {
                RefreshGuildSkill();
            }
        }


        private void RefreshGuildSkill()
        {
            _playerGuildSkill.RefresAttribute();
            UpdateMainAttribute();
        }

        #endregion

        #region title

        /// <summary>
        /// Spawns a pooled bar, parents it under the hub without keeping its world position and
        /// sets its scale to one. The hub component is looked up only once. The bar starts with an
        /// empty name and the current HP, and follows HP changes until Recycle unhooks it.
        /// </summary>
        private void InitTitleBar(FightingCamp fightingCamp)
        {
            Transform title = MonoBehaviourSingleton<PoolHandler>.Instance.GetTitleBarPool().Spawn("PTB");
            title.SetParent(TitleBarHubTransform, false);
            title.localScale = GameConst.Vector3One;
            if(_titleBarHub == null)
            {
                _titleBarHub = TitleBarHubTransform.GetComponent<TitleBarHub>();
            }
            _titleBar = title.GetComponent<PlayerTitleBar>();
            _titleBar.InitTitle(fightingCamp, string.Empty, GetHpStr(), _playerData.Appellation, GetHpPercent(), (int)_playerData.PlayerLevel, 0);
            OnHpChange += _titleBar.UpdateHp;
        }

        public void UpdateTileBarRotation()
        {
            _titleBarHub.Update();
        }

        public void EnableKillingMode(bool active)
        {
            _titleBar.SetKillingMode(active);
        }

        #endregion

        #region Heal

        /// <summary>
        /// Only Justice players get the floating cure text.
        /// </summary>
        public override void LeechHp(long hp)
        {
            base.LeechHp(hp);
            if (Camp == FightingCamp.Justice)
            {
                MonoBehaviourSingleton<DamageTextManager>.Instance.ShowPlayerCure(_player.GetTextPos(), "+" + hp);
            }
        }
        #endregion

        #region Pvp

        /// <summary>
        /// Applies damage capped at current HP; _tempDamage counts only HP actually lost, e.g. 500
        /// damage at 300 HP adds 300 and kills. Below 20% HP, armed invincibility triggers once,
        /// adds the buff and turns a lethal hit into 1 HP. Otherwise a kill with revive armed gives
        /// a 2-second invincible buff and heals MaxHp times the rate (10000 at 0.3 gives 3000).
        /// Because these are if/else-if, one hit never uses both. Returns true when the player is
        /// dead.
        /// </summary>
        public bool ApplyPvPDamage(long damage)
        {
            long currentHp = _hp;
            if (damage > currentHp)
            {
                _hp = 0;
                _tempDamage += currentHp;
                Alive = false;
            }
            else
            {
                _hp = currentHp - damage;
                _tempDamage += damage;
                Alive = true;
            }
            if (_hasInvincibleAbility && GetHpPercent() < 0.2f)
            {
                _hasInvincibleAbility = false;
                _canShowInvincibleText = true;
                AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff((int)_invincibleTime));
                if (MonoBehaviourSingleton<PlayerController>.Instance.GetAlivePlayers().Contains(_player) || MonoBehaviourSingleton<PkManager>.Instance.JusticeMainPlayer == _player)
                {
                    if (OnInvincibleSkill != null)
                    {
                        OnInvincibleSkill(_roleData.InvisableLevel);
                    }
                }
                if (!Alive)
                {
                    Alive = true;
                    _hp = 1;
                }
            }
            else if (!Alive && _hasReviveAbility)
            {
                _hasReviveAbility = false;
                _canShowInvincibleText = false;
                AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff(2f));
                CureHp((long)(MainAttribute.MaxHp * (float)_reviveRate));
                Alive = true;
                // After a revive the damage and healing counters start again from zero.
                _tempDamage = _tempCureHp = 0;
                MonoBehaviourSingleton<DamageTextManager>.Instance.ShowRevive(_player.GetTextPos());
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.PlayerReborn, _player.CacheTransform.position, null);
            }
            ChangeHp();
            return !Alive;
        }

        /// <summary>
        /// ClearBuff runs before ResetHp, so the rebuilt MainAttribute and the full HP no longer
        /// include buff stats.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ClearBuff();
            ResetHp();
            ResetShield();
            ResetDamageAddtion();
            _tempDamage = _tempCureHp = 0;
        }
        #endregion

        #region buff

        /// <summary>
        /// Called by the base class when buff attributes change; rebuilds the totals and keeps the
        /// HP ratio.
        /// </summary>
        protected override void RefreshAttributeBuff()
        {
            ResetMainAttribute();
        }

        #endregion

        /// <summary>
        /// Recomputes power first so the damage record has the current value next to this fight's
        /// damage.
        /// </summary>
        public override void Record()
        {
            CalculateCombatPower();
            MonoBehaviourSingleton<DamageManager>.Instance.AddData(GetId(), CombatPower, TempDamage);
        }

        #region other

        private void ResetShield()
        {
            PvPAttribute.ResetShield();
        }

        /// <summary>
        /// Rebuilds MainAttribute first so ResetStatus fills HP to the current MaxHp.
        /// </summary>
        public void ResetHp()
        {
            ResetMainAttribute();
            ResetStatus();
        }

        /// <summary>
        /// Starts at full HP and scales down, e.g. 0.25 of 8000 gives 2000; a percent of 1 or more
        /// stays at full.
        /// </summary>
        public void SetHp(float percent)
        {
            ResetHp();
            if (percent < 1f)
            {
                _hp = (long)(Hp * percent);
                ChangeHp();
            }
        }
        /// <summary>
        /// Level stats are recomputed before the totals are rebuilt, so the tip shows the level-up
        /// gain.
        /// </summary>
        public void LevelUp()
        {
            TipControl.ISEQUIPCHANGE = false;
            ResetLevelAttribute();
            UpdateMainAttribute();
        }

        public override string ToString()
        {
            return BaseAttribute.toString() + PvPAttribute.ToString();
        }

        public PlayerTitleBar GetPlayerTitleBar()
        {
            return _titleBar;
        }

        public void SetTitle(int titleId, int level)
        {
            _titleBar.UpdateTitle(titleId, level);
        }

        public void RecycleTitle()
        {
            _titleBar.RecycleTitleHub();
        }

        public void ShowNameTitle()
        {
            _titleBar.UpdateNameAndLevel(_playerData.GetLevelString() + " " + _playerData.PlayerName);
        }

        /// <summary>
        /// Also turns killing mode off on the bar.
        /// </summary>
        public void HideNameTitle()
        {
            _titleBar.UpdateNameAndLevel(string.Empty);
            _titleBar.SetKillingMode(false);
        }

        /// <summary>
        /// An active super month card sets damage addition to 1.1 and damage reduction to 0.9;
        /// otherwise both are 1. The current and base values are set together.
        /// </summary>
        private void ResetDamageAddtion()
        {
            if (_playerData.IsMonthCardActive(MonthCardType.SuperCard))
            {
                DamageAddition = BaseDamageAddition = 1.1f;
                DamageReduction = BaseReductionAddition = 0.9f;
            }
            else
            {
                DamageAddition = BaseDamageAddition = 1;
                DamageReduction = BaseReductionAddition = 1;
            }
        }

        public bool IsInvincible()
        {
            return Buffs.IsInvincible;
        }

        public CombatAttribute GetBaseAttribute()
        {
            return BaseAttribute;
        }

        public bool CanShowInvincibleText()
        {
            return _canShowInvincibleText;
        }

        public override string GetHpStr()
        {
            return _hp.ToString();
        }

        /// <summary>
        /// Current HP divided by MaxHp as a float, e.g. 2000 of 8000 gives 0.25; ApplyPvPDamage
        /// checks this against 0.2.
        /// </summary>
        public override float GetHpPercent()
        {
            return (float)(long)_hp / (long)MainAttribute.MaxHp;
        }

        #endregion
    }
}
