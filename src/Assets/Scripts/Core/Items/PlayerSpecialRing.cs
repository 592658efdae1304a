/*
 * Models one of four special rings whose PvP stats depend only on its level. Init reads display
 * data from EmblemConfig, using the ring type's numeric value as the item id, and fills a
 * PvPAttribute from the ring's own column of the EmblemLevelConfig entry for that level. SetLevel
 * rewrites that same attribute object in place and raises OnAttributeChange. CanUpgrade,
 * GetNextLevelAttribute and GetUpgradeItemAmount all read the entry one level above the current
 * one. Level 0 means inactive: no entry is read and the attribute stays empty.
 */
using System;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Items
{
    public class PlayerSpecialRing : BaseItem
    {
        private PvPAttribute _pvPAttribute;
        /// <summary>
        /// Current level; 0 means the ring is inactive and has no stats.
        /// </summary>
        private ObscuredByte _level;
        public SpecialRingType RingType;
        public int UpgradeItmeId;

        /// <summary>
        /// Count of EmblemLevelConfig keys, used as the top level: with 10 entries, a ring at level
        /// 10 counts as max.
        /// </summary>
        private int _maxLevel;

        /// <summary>
        /// Raised by ResetAttribute only when the new level is above 0; neither Init nor a drop to
        /// level 0 raises it.
        /// </summary>
        public event Action OnAttributeChange;

        public PlayerSpecialRing Init(SpecialRingType type, ObscuredByte level)
        {
            RingType = type;
            ItemId = (int)type;
            var config = EmblemConfig.Get(ItemId);
            ItemIconId = config.Icon;
            ItemName = config.Name;
            Discribe = config.Desc;
            Quality = (ItemQuality)config.Quality;
            UpgradeItmeId = config.Item;
            _level = level;
            _maxLevel = EmblemLevelConfig.GetKeys().Length;
            // The attribute object is kept across re-inits, so holders of GetAttribute() see the
            // new values; an existing one is cleared for level 0, and a new one starts empty.
            if (_pvPAttribute == null)
            {
                _pvPAttribute = new PvPAttribute();
                if (_level > 0)
                {
                    _pvPAttribute.ResetValue(GetAttributeArr(level));
                }
            }
            else
            {
                if (_level > 0)
                {
                    _pvPAttribute.ResetValue(GetAttributeArr(level));
                }
                else
                {
                    _pvPAttribute.ResetValue();
                }
            }
            return this;
        }

        /// <summary>
        /// Each ring type reads its own column of the level entry, from Ring1 with AttrList1 to
        /// Ring4 with AttrList4; any other type logs an error and returns null.
        /// </summary>
        private int[] GetAttributeArr(int level)
        {
            switch (RingType)
            {
                case SpecialRingType.Ring1:
                    return EmblemLevelConfig.Get(level).AttrList1;

                case SpecialRingType.Ring2:
                    return EmblemLevelConfig.Get(level).AttrList2;

                case SpecialRingType.Ring3:
                    return EmblemLevelConfig.Get(level).AttrList3;

                case SpecialRingType.Ring4:
                    return EmblemLevelConfig.Get(level).AttrList4;

                default:
                    Debug.LogError("no this ring " + RingType);
                    break;
            }
            return null;
        }

        public void SetLevel(byte level)
        {
            // Setting the same level does nothing and raises no event.
            if (_level == level)
            {
                return;
            }
            _level = level;
            ResetAttribute();
        }

        /// <summary>
        /// Builds a separate attribute for previews, leaving the ring's own one untouched; a level
        /// of 0 or less gives an empty one.
        /// </summary>
        private PvPAttribute GetAttribute(int level)
        {
            PvPAttribute att = new PvPAttribute();
            if (level > 0)
            {
                att.ResetValue(GetAttributeArr(level));
            }
            return att;
        }

        private void ResetAttribute()
        {
            if (_pvPAttribute == null)
            {
                _pvPAttribute = new PvPAttribute();
            }
            if (_level > 0)
            {
                _pvPAttribute.ResetValue(GetAttributeArr(_level));
                if (OnAttributeChange != null)
                {
                    OnAttributeChange();
                }
            }
            else
            {
                _pvPAttribute.ResetValue();
            }
        }

        public bool IsActive()
        {
            return _level > 0;
        }

        public bool IsMaxLevel()
        {
            return _level >= _maxLevel;
        }

        public bool CanUpgrade()
        {
            var itm = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(UpgradeItmeId);
            // IsMaxLevel short-circuits first, so no entry past the last level is read; at level
            // 3, for example, the cost comes from entry 4 and is compared with the upgrade item's
            // count.
            var result = !IsMaxLevel() && itm.CurrentAmount >= EmblemLevelConfig.Get(_level + 1).Cost;
            // When the upgrade is refused, the consumable fetched from the inventory gets a chance
            // to recycle.
            if (!result)
            {
                itm.TryRecycle();
            }
            return result;
        }

        public override string GetAmountText()
        {
            return string.Empty;
        }

        public override string GetLevelText()
        {
            return _level + GameConst.StringLevel;
        }

        public override string GetShopText()
        {
            return string.Empty;
        }

        public override string GetCustomText()
        {
            return string.Empty;
        }

        public override void ShowOnForm(ShowType showType, bool b = false)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISpecialRingForm, this, showType, b);
        }

        public override void Recycle()
        {
        }

        public override void TryRecycle()
        {
        }

        /// <summary>
        /// Returns the live object that ResetAttribute rewrites in place.
        /// </summary>
        public PvPAttribute GetAttribute()
        {
            return _pvPAttribute;
        }

        public PvPAttribute GetNextLevelAttribute()
        {
            return GetAttribute(_level + 1);
        }

        public int GetUpgradeItemAmount()
        {
            return EmblemLevelConfig.Get(_level + 1).Cost;
        }
    }
}
