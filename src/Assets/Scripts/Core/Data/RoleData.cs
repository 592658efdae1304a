/*
 * Holds one character's progression state, parsed from a positional JSON array. It covers
 * equipment slots, skills, wings, special rings, owned and equipped suits and artifacts, the king
 * weapon, and treasures. The constructor takes three pooled CombatAttribute objects and then
 * parses the array through Reset, which rebuilds the artifact and suit totals. Treasure state is
 * separate and needs InitTreasure (directly or through InitTreasureLevel) before any other
 * treasure method, because that call creates every treasure collection. SuperTreasureAttribute is
 * kept equal to the sum of the per-treasure attributes. Treasure stars are mirrored into
 * BasePlayerData, whose AllActiveTreasure drives resonance, and events report model or attribute
 * changes to listeners.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Data
{
    public class RoleData
    {
        /// <summary>
        /// Owning player data; it receives each treasure's star through AddActiveTreasure and
        /// supplies AllActiveTreasure to RefreshResonance.
        /// </summary>
        private BasePlayerData _basePlayerData;

        public ObscuredInt DataBaseId;
        public Occupation RoleOccupation;
        public int Gender;

        /// <summary>
        /// Eight equipment slots read from element 3; they stay zero when that element is null.
        /// </summary>
        public int[] SlotEquipments;

        /// <summary>
        /// These three arrays run parallel to SlotEquipments, eight entries each, read from
        /// elements 4, 5 and 6.
        /// </summary>
        public ObscuredShort[] SlotStonesLevel;
        public ObscuredShort[] SlotStarsLevel;
        public ObscuredShort[] SlotIntensitysLevel;

        /// <summary>
        /// Five skill levels indexed 0-4; SkillsEvolution holds three evolution values for each of
        /// the same five skills.
        /// </summary>
        public ObscuredShort[] SkillsLevel;
        public ObscuredByte[][] SkillsEvolution;

        public ObscuredByte WingStar;
        public ObscuredByte WingOrder;
        public ObscuredInt WingWalue;

        public ObscuredByte[] SpecialRingsLevel;

        public bool HandKingWeapon;
        public ObscuredInt KingWeaponLevel;

        public int SuitId;
        public int ArtifactId;

        /// <summary>
        /// Ids of owned suits and artifacts, as opposed to the single equipped SuitId and
        /// ArtifactId; the attribute totals are built only from these arrays.
        /// </summary>
        public int[] ActiveSuits;
        public int[] ActiveArtifacts;

        /// <summary>
        /// Sum of ArtifactAttribute and SuitAttribute, rebuilt from zero by
        /// RefreshArtifactAndSuitCombatAttribute.
        /// </summary>
        public CombatAttribute ArtifactAndSuitCombatAttribute;
        protected CombatAttribute ArtifactAttribute;
        protected CombatAttribute SuitAttribute;

        /// <summary>
        /// Every treasure id whose config Class matches RoleOccupation, filled by InitTreasure.
        /// </summary>
        public List<int> AllTreasureKeys;
        /// <summary>
        /// Treasure ids waiting for activation; AddDisActiveTreasure skips ids already active or
        /// queued, and ActiveTreasure removes them.
        /// </summary>
        public List<int> DisActiveTreasure = new List<int>(1);
        public int EquipedTreasureId;
        public List<int> ActiveTreasureKeys;
        /// <summary>
        /// Level and star per active treasure id; the keys match ActiveTreasureKeys because every
        /// insertion adds to all three together.
        /// </summary>
        public Dictionary<int, ObscuredByte> ActiveTreasureLevel;
        public Dictionary<int, ObscuredByte> ActiveTreasureStar;
        /// <summary>
        /// Attribute of each active treasure (base plus level growth); SuperTreasureAttribute is
        /// their running sum.
        /// </summary>
        private Dictionary<int, CombatAttribute> _activeTreasureAttributes;
        /// <summary>
        /// Resonance ids for this occupation that are not yet active; RefreshResonance moves them
        /// into _activeResonanceKeys.
        /// </summary>
        private List<int> _resonanceKeys;
        public List<int> ResonanceKeys { get { return _resonanceKeys; } }
        private List<int> _activeResonanceKeys;
        public List<int> ActiveResonanceKeys { get { return _activeResonanceKeys; } }
        /// <summary>
        /// Unlocked treasure skill entries, keyed treasureId * 10 + entry index in the config Skill
        /// array, so an entry is never granted twice by RefreshActiveSkill.
        /// </summary>
        public List<int> ActiveTreasureSkillKeys;
        /// <summary>
        /// Skill id to accumulated value; AddSkill decides whether values add or take the maximum.
        /// </summary>
        public Dictionary<int, int> ActiveTreasureSkills;
        public CombatAttribute SuperTreasureAttribute;
        /// <summary>
        /// Holds [treasureId, skill entry index] of the latest grant of skill 902; InitTreasure
        /// starts it at {1, 1}.
        /// </summary>
        public int[] InvisableLevel;

        /// <summary>
        /// The three attributes must exist before Reset, since its refresh calls reset and fill
        /// them in place rather than allocating.
        /// </summary>
        public RoleData(JsonData roleData, BasePlayerData basePlayer)
        {
            ArtifactAndSuitCombatAttribute =
                SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            ArtifactAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            SuitAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            Reset(roleData, basePlayer);
        }

        public event Action<int> OnSuitChanged;
        public event Action<int> OnArtifactChanged;
        public event Action OnArtifactAndSuitChanged;
        public event Action OnSuperTreasureChanged;
        public event Action<int> OnSuerperTreasureSkillChanged;
        public event Action<int, int> OnSkillEvolutionChanged;
        public event Action OnKingWeaponLevelChanged;

        /// <summary>
        /// Expected layout: 0 id, 1 occupation, 2 gender, 3-6 slot arrays, 7 skills, 8-10 wing, 11
        /// suit, 12 artifact, 13-14 owned suits and artifacts, 15 rings, 16-18 optional trailing
        /// values.
        /// </summary>
        private void Reset(JsonData roleData, BasePlayerData basePlayer)
        {
            _basePlayerData = basePlayer;
            // Drops any existing subscribers, so the refreshes at the end of Reset raise nothing.
            OnArtifactAndSuitChanged = null;
            // JSON numbers are cast to int and then narrowed; narrowing to short or byte wraps in
            // an unchecked context, so a value of 300 stored as a byte becomes 44.
            DataBaseId = (int) roleData[0];
            RoleOccupation = (Occupation) (int) roleData[1];
            Gender = (int) roleData[2];

            SlotEquipments = new int[8];
            // A non-null element must hold at least eight numbers, or the indexer throws.
            if (roleData[3] != null)
                for (var i = 0; i < 8; i++)
                    SlotEquipments[i] = (int) roleData[3][i];

            SlotStonesLevel = new ObscuredShort[8];
            if (roleData[4] != null)
                for (var i = 0; i < 8; i++)
                    SlotStonesLevel[i] = (short) (int) roleData[4][i];

            SlotStarsLevel = new ObscuredShort[8];
            if (roleData[5] != null)
                for (var i = 0; i < 8; i++)
                    SlotStarsLevel[i] = (short) (int) roleData[5][i];

            SlotIntensitysLevel = new ObscuredShort[8];
            if (roleData[6] != null)
                for (var i = 0; i < 8; i++)
                    SlotIntensitysLevel[i] = (short) (int) roleData[6][i];

            // Allocated before ResetEvolveSkill, which indexes every inner array, and before
            // element 7 overwrites the values.
            SkillsEvolution = new ObscuredByte[5][];
            for (var i = 0; i < SkillsEvolution.Length; i++) SkillsEvolution[i] = new ObscuredByte[3];
            ResetEvolveSkill();

            SkillsLevel = new ObscuredShort[5];
            if (roleData[7] != null)
                for (var i = 0; i < 5; i++)
                {
                    // Each skill entry is [level, evolution0, evolution1, evolution2].
                    SkillsLevel[i] = (short) (int) roleData[7][i][0];
                    SkillsEvolution[i][0] = (byte) (int) roleData[7][i][1];
                    SkillsEvolution[i][1] = (byte) (int) roleData[7][i][2];
                    SkillsEvolution[i][2] = (byte) (int) roleData[7][i][3];
                }

            WingStar = (byte) (int) roleData[8];
            WingOrder = (byte) (int) roleData[9];
            WingWalue = (int) roleData[10];

            SuitId = (int) roleData[11];
            ArtifactId = (int) roleData[12];
            SetActiveSuit(roleData[13]);
            SetActiveArtifact(roleData[14]);

            SetSpecialRing(roleData[15]);
            // Trailing elements are optional: a shorter array gives treasure 0, king weapon not
            // held, and king weapon level 0; element 17 counts as held only when it equals 1.
            SetEuqipedTreasure(roleData.Count < 17 || roleData[16] == null ? 0 : (int) roleData[16]);

            HandKingWeapon = roleData.Count >= 18 && ((int) roleData[17] == 1);
            KingWeaponLevel = roleData.Count < 19 ? 0 : (int) roleData[18];

            // Artifact and suit totals are refreshed before the combined total, because the
            // combined total reads both.
            RefresArtifactAttribute();
            RefreshSuitAttribute();
            RefreshArtifactAndSuitCombatAttribute();
        }

        public BasePlayerData GetBasePlayerData()
        {
            return _basePlayerData;
        }

        /// <summary>
        /// skillId here is the zero-based index 0-4, not the skill id built in EvolveSkill.
        /// </summary>
        public void SetPlayerSkillLevel(int skillId, short skillLevel)
        {
            SkillsLevel[skillId] = skillLevel;
        }

        public int GetWingId()
        {
            // Order 3 and star 7 give 307; the result stays unique while the star is below 100.
            return WingOrder * 100 + WingStar;
        }

        public int GetWingModelId()
        {
            var modelId = 0;
            // Order 0 means no wing, so the model stays 0 and no config is read.
            if (WingOrder > 0)
            {
                var config = ForgeWingEvolutionConfig.Get(WingOrder);
                modelId = config.Model;
            }

            return modelId;
        }

        public bool HasUpgradabiltySkill()
        {
            // The skill cap is the lower of player level and TopSkill at reincarnation 0,
            // otherwise TopSkill alone. For example, level 40 and TopSkill 60 give 40, so a skill
            // at 39 costing 500 with 600 of token 9001 makes this true.
            ulong goldAmout = InventoryManager.Instance.GetTokenAmount(9001);
            var reLevel = (int) DataManager.Instance.PlayerData.ReincarnationLevel;
            var skillTopLevel = reLevel == 0?Mathf.Min((int) DataManager.Instance.PlayerData.PlayerLevelMute, RebornConfig.Get(reLevel).TopSkill):RebornConfig.Get(reLevel).TopSkill;
            // Only learned skills (level above 0) below the cap count, and the cost is looked up
            // by the skill's current level.
            for (var i = 0; i < 5; i++)
                if (SkillsLevel[i] > 0 && SkillsLevel[i] < skillTopLevel &&
                    goldAmout >= (ulong) SkillUpgradeConfig.Get(SkillsLevel[i]).Gold)
                    return true;
            return false;
        }

        public void EvolveSkill(int skillId, int evoIndex, int value = 1)
        {
            SkillsEvolution[skillId][evoIndex] = (byte) value;
            // Listeners get a global skill id of 100 * (occupation - 1) + skillId + 1; for
            // example, occupation 2 and skillId 0 give 101.
            if (OnSkillEvolutionChanged != null) OnSkillEvolutionChanged(100 * ((int) RoleOccupation - 1) + skillId + 1, evoIndex);
        }

        public void ResetEvolveSkill()
        {
            for (var i = 0; i < 5; i++)
            for (var j = 0; j < 3; j++)
                SkillsEvolution[i][j] = (byte) 0;
        }

        private void SetSpecialRing(JsonData jsonData)
        {
            // A non-null element must supply four values; null gives four zero levels.
            SpecialRingsLevel = new ObscuredByte[4];
            if (jsonData != null)
            {
                for (var i = 0; i < SpecialRingsLevel.Length; i++)
                    SpecialRingsLevel[i] = (byte) (int) jsonData[i];
            }
            else
            {
                for (var i = 0; i < SpecialRingsLevel.Length; i++)
                    SpecialRingsLevel[i] = (byte) 0;
            }
        }

        public int GetWeaponModelId()
        {
            int model;
            // Priority: a held king weapon with a level above 0, then the equipped artifact, then
            // the suit's weapon, then the class default. The king weapon Model array is indexed by
            // occupation - 1.
            if (HandKingWeapon && KingWeaponLevel > 0)
                model = ExcaliburConfig.Get(KingWeaponLevel).Model[((int) RoleOccupation) - 1];
            else if (ArtifactId > 0)
                model = GodWeaponConfig.Get(ArtifactId).Model;
            else if (SuitId > 0)
                model = GodSuitConfig.Get(SuitId).WeaponModel;
            else
                model = RoleClassConfig.Get((int) RoleOccupation).DefaultWeapon;
            return model;
        }

        public int GetSuitModelId()
        {
            return SuitId > 0 ? GodSuitConfig.Get(SuitId).SuitModel : RoleClassConfig.Get((int) RoleOccupation).DefaultModel;
        }

        public bool IsArtifactActive(int id)
        {
            // Linear scans over arrays that Reset always sets (empty when the JSON is null), so
            // these never see null after construction.
            for (var i = 0; i < ActiveArtifacts.Length; i++)
                if (id == ActiveArtifacts[i])
                    return true;
            return false;
        }

        public bool IsSuitActive(int id)
        {
            for (var i = 0; i < ActiveSuits.Length; i++)
                if (id == ActiveSuits[i])
                    return true;
            return false;
        }

        public void SetActiveArtifact(JsonData jsonData)
        {
            // The null branch only empties the array and leaves the stored totals as they were.
            if (jsonData != null)
            {
                ActiveArtifacts = new int[jsonData.Count];
                for (var i = 0; i < ActiveArtifacts.Length; i++)
                    ActiveArtifacts[i] = (int) jsonData[i];

                RefresArtifactAttribute();
                RefreshArtifactAndSuitCombatAttribute();
            }
            else
            {
                ActiveArtifacts = new int[0];
            }
        }

        public void SetActiveSuit(JsonData jsonData)
        {
            if (jsonData != null)
            {
                ActiveSuits = new int[jsonData.Count];
                for (var i = 0; i < ActiveSuits.Length; i++)
                    ActiveSuits[i] = (int) jsonData[i];
                RefreshSuitAttribute();
                RefreshArtifactAndSuitCombatAttribute();
            }
            else
            {
                ActiveSuits = new int[0];
            }
        }

        public void EquipSuit(int id)
        {
            // Changes only the equipped id and reports the new body model; attribute totals depend
            // on ActiveSuits, not on SuitId.
            SuitId = id;
            if (OnSuitChanged != null)
                OnSuitChanged(GetSuitModelId());
        }

        public void EquipArtifact(int id)
        {
            // The reported model can still be the king weapon's while HandKingWeapon is set,
            // because GetWeaponModelId checks that first.
            ArtifactId = id;
            if (OnArtifactChanged != null)
                OnArtifactChanged(GetWeaponModelId());
        }

        public bool IsEquipArtifact(int artifactId)
        {
            return ArtifactId == artifactId;
        }

        public bool IsEquipSuit(int suitId)
        {
            return SuitId == suitId;
        }

        protected void RefresArtifactAttribute()
        {
            // Zeroed first so repeated calls rebuild rather than accumulate. Attr is a flat list
            // of [type, value] pairs, so {1, 50, 3, 20} adds 50 to type 1 and 20 to type 3; an odd
            // trailing value is ignored by Length / 2.
            ArtifactAttribute.ResetValue(0L, 0, 0, 0, 0, 0, 0);
            GodWeaponConfig config;
            for (var i = 0; i < ActiveArtifacts.Length; i++)
            {
                config = GodWeaponConfig.Get(ActiveArtifacts[i]);
                for (var j = 0; j < config.Attr.Length / 2; j++)
                    ArtifactAttribute.AddEquipAttribute((AttributeType) config.Attr[2 * j], config.Attr[2 * j + 1]);
            }
        }

        protected void RefreshSuitAttribute()
        {
            // Same pair layout and rebuild as the artifact total, over ActiveSuits.
            SuitAttribute.ResetValue(0L, 0, 0, 0, 0, 0, 0);
            GodSuitConfig config;
            for (var i = 0; i < ActiveSuits.Length; i++)
            {
                config = GodSuitConfig.Get(ActiveSuits[i]);
                for (var j = 0; j < config.Attr.Length / 2; j++)
                    SuitAttribute.AddEquipAttribute((AttributeType) config.Attr[2 * j], config.Attr[2 * j + 1]);
            }
        }

        public void RefreshArtifactAndSuitCombatAttribute()
        {
            // Recomputed from zero on every call, so stale parts cannot remain; the event fires
            // afterwards.
            ArtifactAndSuitCombatAttribute.ResetValue(0L, 0, 0, 0, 0, 0, 0);
            ArtifactAndSuitCombatAttribute.CombineAttribute(ArtifactAttribute);
            ArtifactAndSuitCombatAttribute.CombineAttribute(SuitAttribute);
            if (OnArtifactAndSuitChanged != null) OnArtifactAndSuitChanged();
        }

        public void SetEuqipedTreasure(int treasureId)
        {
            // Stores the id only and raises no event.
            EquipedTreasureId = treasureId;
        }

        public void InitTreasureLevel(List<JsonData> treasureData)
        {
            // InitTreasure replaces every treasure collection, so earlier treasure state is
            // discarded. Each entry is [id, level, star], and a repeated id throws from
            // Dictionary.Add.
            InitTreasure(treasureData.Count);
            int treasureId;
            for (var i = 0; i < treasureData.Count; i++)
            {
                treasureId = (int) treasureData[i][0];
                ActiveTreasureKeys.Add(treasureId);
                ActiveTreasureLevel.Add(treasureId, (byte)(int)treasureData[i][1]);
                ActiveTreasureStar.Add(treasureId, (byte)(int)treasureData[i][2]);
                _basePlayerData.AddActiveTreasure(treasureId, (int)treasureData[i][2]);
            }

            // Skills are granted before the attribute rebuild, which then raises
            // OnSuperTreasureChanged once.
            RefreshActiveSkills();
            RefresTreasureAttribute();
        }

        public void InitTreasure(int count)
        {
            // Must run before any other treasure method. It also takes a fresh
            // SuperTreasureAttribute from the pool, and the list sizes are only capacity hints.
            InvisableLevel = new int[] {1, 1};
            AllTreasureKeys = new List<int>(11);
            ActiveTreasureKeys = new List<int>(count);
            ActiveTreasureLevel = new Dictionary<int, ObscuredByte>(count);
            ActiveTreasureStar = new Dictionary<int, ObscuredByte>(count);

            _activeTreasureAttributes = new Dictionary<int, CombatAttribute>(count);
            ActiveTreasureSkillKeys = new List<int>();
            _activeResonanceKeys = new List<int>();
            _resonanceKeys = new List<int>();
            foreach (var config in TrumpConfig.GetDictionary().Values)
            {
                if (config.Class == (int) RoleOccupation)
                    AllTreasureKeys.Add(config.Id);
            }

            foreach (var config in TrumpLinkConfig.GetDictionary().Values)
            {
                if (config.Class == (int) RoleOccupation)
                    _resonanceKeys.Add(config.Id);
            }

            ActiveTreasureSkills = new Dictionary<int, int>();
            SuperTreasureAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
        }

        public bool HasActiveTreasure()
        {
            return ActiveTreasureKeys.Count > 0;
        }

        public int GetActiveTreasureAmount()
        {
            return ActiveTreasureKeys.Count;
        }

        public int GetActiveTreasureSkillAmount()
        {
            return ActiveTreasureSkillKeys.Count;
        }

        public int GetActiveTreasureResonanceAmount()
        {
            return _activeResonanceKeys.Count;
        }

        public void UpdateTreasureLevel(int treasureId, byte level)
        {
            // Subtracts the old contribution, rebuilds it at the new level and adds it back, so
            // the total stays correct without a full rebuild. The treasure must already have an
            // attribute entry, or the indexer throws.
            SuperTreasureAttribute.SeparateAttibute(_activeTreasureAttributes[treasureId]);
            ActiveTreasureLevel[treasureId] = level;
            CombineActiveTreasureAttribute(treasureId);
            SuperTreasureAttribute.CombineAttribute(_activeTreasureAttributes[treasureId]);
            SuperTreasureChanged();
        }

        public void UpdateTreasureStar(int treasureId, byte grad)
        {
            // Attributes depend on level alone, so only stars, resonance and skills are updated
            // here; BasePlayerData is updated before its resonance refresh reads it.
            ActiveTreasureStar[treasureId] = grad;
            _basePlayerData.AddActiveTreasure(treasureId, grad);
            _basePlayerData.RefresTreasureResonance();
            // Grants only skill entries that the new star unlocks and that are not yet in
            // ActiveTreasureSkillKeys.
            RefreshActiveSkill(treasureId);
        }

        public CombatAttribute GetActiveTreasureAttribute(int treasureId)
        {
            // Three cases: an existing entry is returned; an active treasure without one has it
            // built and added to the total without an event; an inactive id gets a separate pooled
            // attribute that this class does not keep.
            if (_activeTreasureAttributes.ContainsKey(treasureId)) return _activeTreasureAttributes[treasureId];

            if (ActiveTreasureKeys.Contains(treasureId))
            {
                Debug.LogError("Treasure " + treasureId + " leave out!");
                CombineActiveTreasureAttribute(treasureId);
                SuperTreasureAttribute.CombineAttribute(_activeTreasureAttributes[treasureId]);
                return _activeTreasureAttributes[treasureId];
            }
            else
            {
                Debug.LogError("Treasure " + treasureId + " is not active!");
                return SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            }
        }

        public bool HasDisActiveTreasure()
        {
            return DisActiveTreasure.Count > 0;
        }

        public void ActiveTreasure(int treasureId)
        {
            // A new treasure starts at level 1 and star 0. Adding an id that is already active
            // throws from the dictionaries.
            if (DisActiveTreasure.Contains(treasureId))
                DisActiveTreasure.Remove(treasureId);
            ActiveTreasureKeys.Add(treasureId);
            _basePlayerData.AddActiveTreasure(treasureId, 0);
            ActiveTreasureLevel.Add(treasureId, (byte) 1);
            ActiveTreasureStar.Add(treasureId, (byte) 0);
            CombineActiveTreasureAttribute(treasureId);
            SuperTreasureAttribute.CombineAttribute(_activeTreasureAttributes[treasureId]);
            SuperTreasureChanged();
        }

        public bool HasNewOrCanIntensityTreasure()
        {
            // Checks in order: pending activation, then any possible level upgrade, then any
            // possible star break.
            if (HasDisActiveTreasure()) return true;
            if (ActiveTreasureKeys.Count == 0) return false;
            int treasureId;
            for (var i = 0; i < ActiveTreasureKeys.Count; i++)
            {
                treasureId = ActiveTreasureKeys[i];
                if (CanIntensityTreasure(treasureId)) return true;
            }

            for (var i = 0; i < ActiveTreasureKeys.Count; i++)
            {
                treasureId = ActiveTreasureKeys[i];
                if (CanUpgradeStarTreasure(treasureId)) return true;
            }

            return false;
        }

        public bool IsActiveTreasure(int treasureId)
        {
            return ActiveTreasureKeys.Contains(treasureId);
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public bool CanIntensityTreasure(int treasureId)
        {
            // At a multiple of 10, a level needs a star above level / 10 - 1 first; level 20 with
            // star 1 is blocked, and with star 2 it proceeds. The caps are the config MaxLevel and
            // the reincarnation TopTrump.
            var config = TrumpConfig.Get(treasureId);
            int level = ActiveTreasureLevel[treasureId];
            int grad = ActiveTreasureStar[treasureId];
            if (level%10 == 0 && grad <= ((level/10) - 1)) return false;
            if (level >= config.MaxLevel || level >= RebornConfig.Get((int)DataManager.Instance.PlayerData.ReincarnationLevel).TopTrump)
                return false;
            // Both costs are indexed by current level. The first is paid in the treasure's own
            // item and the second in item 102; a zero cost skips its check.
            var costConfig = TrumpCostConfig.Get(config.UpgradeCost[0]);
            if (costConfig.CostList[level] > 0 &&
                InventoryManager.Instance.GetConsumableItem(config.Item).CurrentAmount <
                costConfig.CostList[level])
                return false;

            costConfig = TrumpCostConfig.Get(config.UpgradeCost[1]);
            if (costConfig.CostList[level] > 0 &&
                InventoryManager.Instance.GetConsumableItem(102).CurrentAmount <
                costConfig.CostList[level])
                return false;
            return true;
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public bool CanUpgradeStarTreasure(int treasureId)
        {
            // Star breaks happen only at a level that is a multiple of 10. The star must be below
            // both MaxLevel / 10 and level / 10: level 30 with star 2 passes, and star 3 does not.
            // Level 0 always fails.
            ObscuredByte lv = ActiveTreasureLevel[treasureId];
            if (lv%10 != 0) return false;
            var config = TrumpConfig.Get(treasureId);
            int grad = ActiveTreasureStar[treasureId];
            if (grad >= config.MaxLevel/10 || grad >= lv/10) return false;
            // Break costs are indexed by the current star and paid in the treasure's item and in
            // item 103.
            var costConfig = TrumpCostConfig.Get(config.BreakCost[0]);
            if (costConfig.CostList[grad] > 0 &&
                InventoryManager.Instance.GetConsumableItem(config.Item).CurrentAmount <
                costConfig.CostList[grad])
                return false;

            costConfig = TrumpCostConfig.Get(config.BreakCost[1]);
            if (costConfig.CostList[grad] > 0 &&
                InventoryManager.Instance.GetConsumableItem(103).CurrentAmount <
                costConfig.CostList[grad])
                return false;
            return true;
        }

        public bool IsResonanceActive(int key)
        {
            return _activeResonanceKeys.Contains(key);
        }

        public void AddDisActiveTreasure(int treasureId)
        {
            // Ignores ids that are already active or already queued, so the list holds no
            // duplicates.
            if (!ActiveTreasureKeys.Contains(treasureId) && !DisActiveTreasure.Contains(treasureId))
                DisActiveTreasure.Add(treasureId);
        }

        private void RefresTreasureAttribute()
        {
            // Full rebuild: each active treasure's attribute is recomputed and added to a zeroed
            // total.
            SuperTreasureAttribute.ResetValue(0L, 0, 0, 0, 0, 0, 0);
            for (var i = 0; i < ActiveTreasureKeys.Count; i++)
            {
                CombineActiveTreasureAttribute(ActiveTreasureKeys[i]);
                SuperTreasureAttribute.CombineAttribute(_activeTreasureAttributes[ActiveTreasureKeys[i]]);
            }

            SuperTreasureChanged();
        }

        private void SuperTreasureChanged()
        {
            if (OnSuperTreasureChanged != null) OnSuperTreasureChanged();
        }

        private void RefreshActiveSkills()
        {
            for (var i = 0; i < ActiveTreasureKeys.Count; i++)
            {
                // Each config Skill entry is [required star, skill id, value]. The loop stops at
                // the first unmet entry, so entries are read in order. For example, star 2 with
                // requirements 1, 2, 3 on treasure 5 unlocks keys 50 and 51.
                var star = ActiveTreasureStar[ActiveTreasureKeys[i]];
                if (star > 0)
                {
                    var config = TrumpConfig.Get(ActiveTreasureKeys[i]);
                    var skills = JsonMapper.ToObject(config.Skill);
                    for (var j = 0; j < skills.Count; j++)
                    {
                        if (star >= (int) skills[j][0])
                        {
                            // Keys are not checked for duplicates here, since this runs right
                            // after InitTreasure empties the list.
                            ActiveTreasureSkillKeys.Add(ActiveTreasureKeys[i] * 10 + j);
                            var skillId = (int) skills[j][1];
                            AddSkill(skillId, (int) skills[j][2]);
                            if (skillId == 902)
                            {
                                InvisableLevel[0] = ActiveTreasureKeys[i];
                                InvisableLevel[1] = j;
                            }
                        }
                        else
                            break;
                    }
                }
            }
        }

        private void AddSkill(int skillId, int value)
        {
            // Skills 901 and 902 keep the larger value, and others add: 3 then 5 on 901 gives 5,
            // while 10 then 4 on any other skill gives 14. The event fires on every call.
            if (ActiveTreasureSkills.ContainsKey(skillId))
                if (skillId == 901 || skillId == 902)
                    ActiveTreasureSkills[skillId] = Mathf.Max(value, ActiveTreasureSkills[skillId]);
                else
                    ActiveTreasureSkills[skillId] += value;
            else
                ActiveTreasureSkills.Add(skillId, value);
            if (OnSuerperTreasureSkillChanged != null) OnSuerperTreasureSkillChanged(skillId);
        }

        private void RefreshActiveSkill(int treasureId)
        {
            var star = ActiveTreasureStar[treasureId];
            var config = TrumpConfig.Get(treasureId);
            var skills = JsonMapper.ToObject(config.Skill);
            // Unlike the bulk refresh, this loop has no break and checks the key, so only entries
            // newly reached and not yet granted are applied.
            for (var i = 0; i < skills.Count; i++)
            {
                var key = treasureId * 10 + i;
                if (star >= (int) skills[i][0] && !ActiveTreasureSkillKeys.Contains(key))
                {
                    ActiveTreasureSkillKeys.Add(key);
                    var skillId = (int) skills[i][1];
                    AddSkill(skillId, (int) skills[i][2]);
                    if (skillId == 902)
                    {
                        InvisableLevel[0] = treasureId;
                        InvisableLevel[1] = i;
                    }
                }
            }
        }

        public void RefreshResonance()
        {
            var allTreasureDic = _basePlayerData.AllActiveTreasure;
            // Resonance is checked only when the owner has more than three active treasures.
            if (allTreasureDic.Count > 3)
            {
                // Iterates backwards because matched ids are removed from _resonanceKeys during
                // the loop, which keeps the unvisited indexes valid.
                for (var i = _resonanceKeys.Count - 1; i > -1; i--)
                {
                    var config = TrumpLinkConfig.Get(_resonanceKeys[i]);
                    var treasures = JsonMapper.ToObject(config.Trumps);
                    var active = true;
                    for (var j = 0; j < treasures.Count; j++)
                    {
                        // Each Trumps entry is [treasure id, minimum star]; every entry must be
                        // met for the resonance to activate.
                        if (!allTreasureDic.ContainsKey((int) treasures[j][0]) ||
                            allTreasureDic[(int) treasures[j][0]] < (int) treasures[j][1])
                        {
                            active = false;
                            break;
                        }
                    }

                    if (active)
                    {
                        // Activation is one-way: the id moves to the active list, and its skill
                        // (Skill[0] id, Skill[1] value) goes through AddSkill.
                        _resonanceKeys.Remove(config.Id);
                        _activeResonanceKeys.Add(config.Id);
                        AddSkill(config.Skill[0], config.Skill[1]);
                    }
                }
            }
        }

        private void CombineActiveTreasureAttribute(int treasureId)
        {
            var config = TrumpConfig.Get(treasureId);
            // An existing attribute is reset in place rather than replaced, so references held
            // elsewhere stay valid.
            if (_activeTreasureAttributes.ContainsKey(treasureId))
                _activeTreasureAttributes[treasureId].ResetValue(config.Attr);
            else
                _activeTreasureAttributes.Add(treasureId,
                    SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(config.Attr));
            // The result is base Attr plus AttrAdd times the level, so level 5 gives base + 5 ×
            // AttrAdd. The temporary growth attribute is recycled to the pool, and
            // SuperTreasureAttribute is left for the caller to update.
            if (ActiveTreasureLevel[treasureId] > 0)
            {
                var levelAttr =
                    SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(config.AttrAdd);
                _activeTreasureAttributes[treasureId].CombineAttribute(levelAttr *
                                                                       (byte) ActiveTreasureLevel[
                                                                           treasureId]);
                levelAttr.Recycle();
            }
        }

        public void UpdateKingWeaponLevel(int level)
        {
            // Raises OnKingWeaponLevelChanged but leaves HandKingWeapon as it is.
            KingWeaponLevel = level;
            if (OnKingWeaponLevelChanged != null) OnKingWeaponLevelChanged();
        }

        public void HandKingWeaponModle(bool handOn)
        {
            // Sets only the flag and raises no event; GetWeaponModelId reads it on its next call.
            HandKingWeapon = handOn;
        }
    }
}
