/*
 * Builds an equipment item either from a server JSON array or from its config id, then derives its
 * stats. Both paths set identity and level fields, fill a list of pooled attributes and sum them
 * into a pooled CombatAttribute. That sum is scored into a combat power used for sorting. Recycle
 * hands the combat attribute, every attribute and the item itself back to their pools.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using LitJson;
using System;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Manager;
using UnityEngine;

namespace Assets.Scripts.Core.Items {

    /// <summary>
    /// Sorting with this comparer puts higher combat power first.
    /// </summary>
    public class Equipment : BaseItem, IComparable<Equipment> {

        public int DataBaseId;
        public CombatAttribute EquipCombatAttribute;
        /// <summary>
        /// In the config path, index 0 is the main attribute and the rest are deputy attributes.
        /// GetMainAttribute and GetDeputyAttribute rely on this layout.
        /// </summary>
        private System.Collections.Generic.List<EquipAttribute> _attribute;
        private long _equipCombatPower;
        public bool IsLocked;
        /// <summary>
        /// Set only when the config level reaches the threshold from config 3103. It is the excess
        /// divided by 10, truncated by the byte cast: a threshold of 100 and a level of 125 give 25
        /// / 10, which stores 2.
        /// </summary>
        private byte _reinLevel;
        private int _itemId;
        private int _equipLevel;
        public Occupation EquipOccupation;
        public int RequiredLevel;
        public EquipmentType EquipType;

        public Equipment() {
            _attribute = new System.Collections.Generic.List<EquipAttribute>(5);
        }

        #region 共用方法

        public override string GetAmountText() {
            return GetLevelText();
        }

        public override string GetLevelText() {
            // A nonzero reincarnation level replaces the plain level in the text.
            if (_reinLevel > 0) {
                return string.Format(GameConst.StringOrder, _reinLevel);
            }
            return _equipLevel + GameConst.StringLv;
        }

        public override string GetShopText() {
            return GameConst.StringEquipmentSlot + ":" + GetSlotName();
        }

        public override string GetCustomText() {
            return GetLevelText();
        }

        public override void ShowOnForm(ShowType display, bool hideAttribute = false) {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIEquipInfoForm, this, display, hideAttribute);
        }

        /// <summary>
        /// The combat attribute is nulled after it goes back to its pool, so this item no longer
        /// points at an object the pool may hand out again.
        /// </summary>
        public override void Recycle() {
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(EquipCombatAttribute);
            EquipCombatAttribute = null;
            RecycleAttribute();
            SingletonObject<ItemPool>.Instance.RecycleEquipment(this);
        }

        /// <summary>
        /// Intentionally empty; pooled objects are released only through Recycle.
        /// </summary>
        public override void TryRecycle() {
        }

        public override Occupation GetOccupation() {
            return EquipOccupation;
        }
        #endregion


        #region 后端用方法

        /// <summary>
        /// Array layout: [0] database id, [1] item id, [2] quality, [3] attribute pairs. [5] equal
        /// to 1 marks the item locked, and it is read only when there are more than five entries.
        /// [4] is not read.
        /// </summary>
        public Equipment Init(JsonData equipData) {
            return Generate((int)equipData[1], (int)equipData[0], (ItemQuality)(int)equipData[2], equipData[3],
                equipData.Count > 5 && (int)equipData[5] == 1);
        }

        public void SetDataBaseId(int databaseId) {
            DataBaseId = databaseId;
        }

        #endregion

        #region 前端专用方法
        public Equipment Init(int itemId, ItemQuality quality, JsonData attributeJsonData) {
            return Generate(itemId, 0, quality, attributeJsonData);
        }

        public Equipment Init(int itemId, int databaseId, ItemQuality quality, JsonData attributeJsonData) {
            return Generate(itemId, databaseId, quality, attributeJsonData);
        }

        /// <summary>
        /// Logs and rethrows when the item id has no equipment config, so callers get the lookup
        /// exception.
        /// </summary>
        private Equipment Generate(int itemId, int databaseId, ItemQuality quality, JsonData attributeJsonData, bool isLock = false) {
            _itemId = ItemId = itemId;
            SetDataBaseId(databaseId);
            EquipmentConfig equipConfig;
            try {
                equipConfig = EquipmentConfig.Get(_itemId);
                _equipLevel = equipConfig.EqpLevel;
                RequiredLevel = equipConfig.NeedLevel;
                EquipOccupation = (Occupation)equipConfig.EqpClass;
            } catch (Exception) {
                Debug.LogError("EquipmentConfig not Contains " + itemId);
                throw;
            }
            if (equipConfig.EqpLevel >= GameConfigConfig.Get(3103).Value) {
                _reinLevel = (byte)((equipConfig.EqpLevel - GameConfigConfig.Get(3103).Value) / 10);
            } else {
                _reinLevel = 0;
            }
            // Items with an id above 100000 are always locked, whatever the flag says.
            InitProperty(ItemId, equipConfig.EqpIcon, equipConfig.EqpName, quality, (EquipmentType) equipConfig.EqpSlot, isLock || _itemId > 100000);
            GenerateAttribute(attributeJsonData);
            // This must run after the attributes are built because it sums them, and the grade in
            // turn needs the summed combat attribute.
            CalculateCombatAttribute();
            CalculateGrade();
            return this;
        }

        private void InitProperty(int equipId, int iconId, string equipName, ItemQuality quality, EquipmentType type, bool isLock = false) {
            ItemId = equipId;
            ItemIconId = iconId;
            ItemName = equipName;
            Quality = quality;
            EquipType = type;
            IsLocked = isLock;
        }

        /// <summary>
        /// A config quality of 1 lets the caller's targetQuality apply; any other config quality
        /// overrides it.
        /// </summary>
        public Equipment Init(int itemId, ItemQuality targetQuality = ItemQuality.Normal) {
            SetDataBaseId(0);
            EquipmentConfig equipConfig;
            try {
                equipConfig = EquipmentConfig.Get(itemId);
                _equipLevel = equipConfig.EqpLevel;
                RequiredLevel = equipConfig.NeedLevel;
                EquipOccupation = (Occupation)equipConfig.EqpClass;
            } catch (Exception) {
                Debug.LogError("EquipmentConfig not Contains " + itemId);
                throw;
            }
            if (equipConfig.EqpLevel >= GameConfigConfig.Get(3103).Value) {
                _reinLevel = (byte) ((equipConfig.EqpLevel - GameConfigConfig.Get(3103).Value)/10);
            } else {
                _reinLevel = 0;
            }
            _itemId = itemId;
            targetQuality = equipConfig.EqpQuality == 1 ? targetQuality : (ItemQuality)equipConfig.EqpQuality;
            float mainAttribute = equipConfig.MainAttrValue;
            // The cast to int truncates any fractional part of the main attribute value.
            return Generate(equipConfig.Id, equipConfig.EqpIcon, equipConfig.EqpName, targetQuality, (EquipmentType) equipConfig.EqpSlot, (int) mainAttribute, equipConfig.DeputyAttrValue);
        }

        private Equipment Generate(int equipId, int iconId, string equipName, ItemQuality quality,
            EquipmentType type, int mainAttributeValue, int deputyAttributeValue) {
            InitProperty(equipId, iconId, equipName, quality, type, equipId > 100000);
            // InitProperty has already set Quality from quality, so this lookup and the one below
            // read the same config row.
            float qualityMul = EquipmentQualityConfig.Get((int)quality).AttrScore;
            RecycleAttribute();
            var equipQualityConfig = EquipmentQualityConfig.Get((int)Quality);
            // Two floors happen in sequence: a main value of 40 with AttrScore 1.2 gives floor(48)
            // = 48, then floor(72) = 72.
            int mainAttrValueFinal = Mathf.FloorToInt(mainAttributeValue * qualityMul);
            mainAttrValueFinal = Mathf.FloorToInt(mainAttrValueFinal*1.5f);
            // The main attribute's type comes from the slot config.
            _attribute.Add(SingletonObject<EquipAttributePool>.Instance.GetEquipAttribute((AttributeType)EquipmentSlotConfig.Get((int)EquipType).ToAttrId, mainAttrValueFinal));
            GenerateDeputy(equipQualityConfig.DeputyAttrNum, Mathf.FloorToInt(deputyAttributeValue*qualityMul));
            CalculateCombatAttribute();
            CalculateGrade();
            return this;
        }

        /// <summary>
        /// Takes the first deputyNum types from the slot's ToDeptAttrId, so deputyNum must not
        /// exceed that array's length. With DeputyAttr 0.5 and deputyValue 30, each value is
        /// floor(15) = 15, then floor(22.5) = 22.
        /// </summary>
        private void GenerateDeputy(int deputyNum, int deputyValue) {
            var equipSlotConfig = EquipmentSlotConfig.Get((int)EquipType);
            for (int i = 0; i < deputyNum; i++) {
                var attributeType = (AttributeType) equipSlotConfig.ToDeptAttrId[i];
                int deputyAttrValue = Mathf.FloorToInt(EquipmentAttrConfig.Get((int) attributeType).DeputyAttr*deputyValue);
                deputyAttrValue = Mathf.FloorToInt(deputyAttrValue*1.5f);
                _attribute.Add(SingletonObject<EquipAttributePool>.Instance.GetEquipAttribute(attributeType, deputyAttrValue));
            }
        }

        /// <summary>
        /// Returns each attribute to the pool and then clears the list, so the list can be refilled
        /// by either generation path.
        /// </summary>
        private void RecycleAttribute() {
            if (_attribute.Count > 0) {
                for (int i = 0; i < _attribute.Count; i++) {
                    SingletonObject<EquipAttributePool>.Instance.RecycleEquipAttribute(_attribute[i]);
                }
                _attribute.Clear();
            }
        }

        /// <summary>
        /// Each element is a [type, value] pair, both read as int.
        /// </summary>
        private void GenerateAttribute(JsonData attData) {
            RecycleAttribute();
            for (int i = 0; i < attData.Count; i++) {
                _attribute.Add(SingletonObject<EquipAttributePool>.Instance.GetEquipAttribute((AttributeType)(int)attData[i][0], (int)attData[i][1]));
            }
        }

        private void CalculateCombatAttribute() {
            EquipCombatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            for (int i = 0; i < _attribute.Count; i++) {
                EquipCombatAttribute.AddEquipAttribute(_attribute[i]);
            }
        }

        private void CalculateGrade() {
            _equipCombatPower = GradeManager.GradeCombatArritbute(EquipCombatAttribute);
        }

        public string GetRequiredLevelText() {
            if (_reinLevel > 0) {
                return string.Format(GameConst.StringOrder, _reinLevel);
            }
            return RequiredLevel + GameConst.StringLevel;
        }

        /// <summary>
        /// Never returns 0. Equal powers give -1, and a lower power than other gives 1.
        /// </summary>
        public int CompareTo(Equipment other) {
            int result = 0;
            if (_equipCombatPower < other._equipCombatPower) {
                result = 1;
            } else {
                result = -1;
            }
            return result;
        }

        public bool IsBetterEquipment(Equipment other) {
            return CompareTo(other) == 1;
        }

        /// <summary>
        /// Throws if no attributes have been generated.
        /// </summary>
        public string GetMainAttribute() {
            return _attribute[0].ToString();
        }

        public string GetDeputyAttribute() {
            string str = string.Empty;
            // Starts at 1 to skip the main attribute and concatenates the deputy texts with no
            // separator.
            for (int i = 1; i < _attribute.Count; i++) {
                str += _attribute[i].ToString();
            }
            return str;
        }

        public int GetEquipGradeOnForm() {
            return (int)(_equipCombatPower * 1f);
        }

        public void SetLock(bool isLock) {
            IsLocked = isLock;
        }

        public string GetSlotName() {
            return EquipmentSlotConfig.Get((int) EquipType).SlotName;
        }

        /// <summary>
        /// A required level of 0 always passes. If the player is reincarnated or the item has a
        /// reincarnation level, only the reincarnation levels are compared: an item at 2 fails for
        /// a player at 1. Otherwise the player level must reach RequiredLevel.
        /// </summary>
        public bool CanEquip() {
            if (RequiredLevel == 0) {
                return true;
            }
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsReincarnation || _reinLevel > 0) {
                int reinLevel = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel;
                if (reinLevel >= _reinLevel) {
                    return true;
                }
                return false;
            } else {
                return (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelMute >= RequiredLevel;
            }
        }

        /// <summary>
        /// The config StrengthenAttr is scaled by the quality's StrengthenAttrScore and floored, so
        /// 10 × 1.5 gives 15. The config is looked up again on each read.
        /// </summary>
        public long Strengthen {
            get {
                float strengtheAttribute = EquipmentConfig.Get(ItemId).StrengthenAttr;
                return Mathf.FloorToInt(strengtheAttribute*EquipmentQualityConfig.Get((int)Quality).StrengthenAttrScore);
            }
        }
        #endregion
    }
}
