/*
 * Tracks one equipment slot for one occupation: the equipped item, its intensity, star and stone
 * levels, and a combined SlotAttribute that sums the item's base stats with each active bonus.
 * Levels belong to the slot, not the item, so they persist across swaps. Each level setter
 * rebuilds its own pooled bonus attribute and then calls ResetSlotAttribute, which re-sums
 * everything and raises OnAttributeChange. The same config-driven formulas are reused on scratch
 * attributes to score inventory items as if they sat in this slot. Attribute objects come from
 * CombatAttributePool; Reset takes them and Recycle returns them, so Reset must run before the
 * slot is used again.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Core.Items
{
    public class EquipmentSlot
    {
        /// <summary>
        /// Delegates to Reset so that pooled slots and new ones initialise the same way.
        /// </summary>
        public EquipmentSlot(Player.Occupation occupation, SlotType slotType, Equipment equipment = null, int starLevel = 0, int intensityLevel = 0, int stoneLevel = 0)
        {
            this.Reset(occupation, slotType, equipment, starLevel, intensityLevel, stoneLevel);
        }

        /// <summary>
        /// The equipment category is looked up from ForgeConfig by slot type, so IsRightSlot and
        /// the inventory queries depend on that table. Levels are applied only when an item is
        /// present, because the intensity and star rebuilds read the equipped item's stats. Each
        /// Set* call returns early when its level already matches.
        /// </summary>
        public void Reset(Player.Occupation occupation, SlotType slotType, Equipment equipment, int starLevel, int intensityLevel, int stoneLevel)
        {
            this.SlotOccupation = occupation;
            this.Type = slotType;
            this._equipmentType = (EquipmentType)ForgeConfig.Get((int)this.Type).EquipSlot;
            this.EquipedEquipment = equipment;
            this.SlotAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            this._tempAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            this._totalAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            if(this.EquipedEquipment != null)
            {
                this.SetStarLevel(starLevel);
                this.SetIntensityLevel(intensityLevel);
                this.SetStoneLevel(stoneLevel);
            }
            // Runs even without an item, so SlotAttribute starts at zero and listeners get one
            // notification.
            this.ResetSlotAttribute();
        }

        /// <summary>
        /// Returns the item and every pooled attribute, and zeroes each level whose bonus attribute
        /// existed. Clearing both events drops subscribers so a recycled slot cannot call into old
        /// listeners.
        /// </summary>
        public void Recycle()
        {
            if (this.EquipedEquipment != null)
            {
                SingletonObject<ItemPool>.Instance.RecycleEquipment(this.EquipedEquipment);
                this.EquipedEquipment = null;
            }
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(this.SlotAttribute);
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(this._tempAttribute);
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(this._totalAttribute);
            this.SlotAttribute = null;
            this._tempAttribute = null;
            this._totalAttribute = null;
            if (this.IntensityAttribute != null)
            {
                SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(this.IntensityAttribute);
                this.IntensityAttribute = null;
                this.IntensityLevel = 0;
            }
            if (this.StarAttribute != null)
            {
                SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(this.StarAttribute);
                this.StarAttribute = null;
                this.StarLevel = 0;
            }
            if (this.StoneAttribute != null)
            {
                SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(this.StoneAttribute);
                this.StoneAttribute = null;
                this.StoneLevel = 0;
            }
            this.OnAttributeChange = null;
            this.OnEquipmentChange = null;
        }

        /// <summary>
        /// Moves the new item out of the inventory and puts any current item back into it.
        /// OnEquipmentChange fires before the bonuses are rebuilt, so its handlers still see the
        /// old SlotAttribute. OnAttributeChange follows from ResetSlotAttribute. A null argument
        /// does nothing.
        /// </summary>
        public void Equip(Equipment equipment)
        {
            if (equipment == null)
            {
                return;
            }
            InventoryManager.Instance.RemoveEquip(equipment);
            if (this.HasEquipment())
            {
                InventoryManager.Instance.AddEquipment(this.EquipedEquipment);
            }
            this.EquipedEquipment = equipment;
            if (this.OnEquipmentChange != null)
            {
                this.OnEquipmentChange(equipment);
            }
            this.ResetIntensityAttribute();
            this.ResetStartAttribute();
            this.ResetSlotAttribute();
        }

        /// <summary>
        /// Same as Equip but leaves the inventory untouched.
        /// </summary>
        public void EquipDirectly(Equipment equipment)
        {
            this.EquipedEquipment = equipment;
            if (this.OnEquipmentChange != null)
            {
                this.OnEquipmentChange(equipment);
            }
            // Intensity and star bonuses scale with the item's own stats, so they are rebuilt for
            // the new item. The stone bonus comes only from config and is kept as is.
            this.ResetIntensityAttribute();
            this.ResetStartAttribute();
            this.ResetSlotAttribute();
        }

        public string GetSlotName()
        {
            return EquipmentSlotConfig.Get((int)this._equipmentType).SlotName + GameConst.StringSlotPart;
        }

        /// <summary>
        /// Levels and their bonus attributes stay on the slot, so the rebuilt SlotAttribute still
        /// adds the intensity, star and stone bonuses last computed.
        /// </summary>
        public Equipment UnEquip()
        {
            Equipment readyDown = this.EquipedEquipment;
            this.EquipedEquipment = null;
            this.ResetSlotAttribute();
            return readyDown;
        }

        public void ReplaceEquipment(Equipment equipment)
        {
            this.Equip(equipment);
        }

        public bool HasEquipment()
        {
            return this.EquipedEquipment != null;
        }

        public bool IsRightSlot(Equipment equipment)
        {
            return equipment.EquipType == this._equipmentType;
        }

        public EquipmentType GetEquipmentType()
        {
            return this._equipmentType;
        }

        /// <summary>
        /// Picks the equippable inventory item with the highest in-slot power. With an item already
        /// equipped, the search starts from that item and returns null unless some candidate wins
        /// IsBetterEquipmentInSlot, which needs a margin above 1. With the slot empty, the first
        /// equippable item is the starting pick; the result is null only when no item can be
        /// equipped.
        /// </summary>
        public Equipment GetBestEquipInInventory()
        {
            List<Equipment> equipments = InventoryManager.Instance.GetEquipments(this.SlotOccupation, this._equipmentType);
            Equipment equipment = null;
            if (this.HasEquipment())
            {
                equipment = this.EquipedEquipment;
                for (int i = 0; i < equipments.Count; i++)
                {
                    if (equipments[i].CanEquip() && this.IsBetterEquipmentInSlot(equipments[i], equipment))
                    {
                        equipment = equipments[i];
                    }
                }
                if (equipment.Equals(this.EquipedEquipment))
                {
                    return null;
                }
                return equipment;
            }
            else
            {
                for (int j = 0; j < equipments.Count; j++)
                {
                    if (equipments[j].CanEquip())
                    {
                        if (equipment == null)
                        {
                            equipment = equipments[j];
                        }
                        else if (this.IsBetterEquipmentInSlot(equipments[j], equipment))
                        {
                            equipment = equipments[j];
                        }
                    }
                }
                return equipment;
            }
        }

        /// <summary>
        /// An empty slot treats any item as better.
        /// </summary>
        public bool IsBetterEquipmentInSlot(Equipment equipment)
        {
            if (this.HasEquipment())
            {
                return this.IsBetterEquipmentInSlot(equipment, this.EquipedEquipment);
            }
            return true;
        }

        /// <summary>
        /// A candidate wins only when it is more than 1 point ahead. For example, 1001 against 1000
        /// is not better (1001 &gt; 1001 is false), but 1002 is.
        /// </summary>
        public bool IsBetterEquipmentInSlot(Equipment equipment1, Equipment equipment2)
        {
            return this.EquipCombatPowerInSlot(equipment1) > this.EquipCombatPowerInSlot(equipment2) + 1L; // 1为误差值
        }

        /// <summary>
        /// Builds pooled attributes for both items, applies SeparateAttibute to the first using the
        /// second, grades the result and returns both attributes to the pool.
        /// </summary>
        public long CompareEquipInSlot(Equipment goodEquipment, Equipment lessEquipment)
        {
            CombatAttribute combatAttribute = this.EquipCombatAttributeInSlot(goodEquipment);
            CombatAttribute combatAttribute2 = this.EquipCombatAttributeInSlot(lessEquipment);
            combatAttribute.SeparateAttibute(combatAttribute2);
            long result = GradeManager.GradeCombatArritbute(combatAttribute);
            combatAttribute.Recycle();
            combatAttribute2.Recycle();
            return result;
        }

        /// <summary>
        /// Scores an item using this slot's current intensity and star levels, not the levels
        /// stored with the item. It reuses the _totalAttribute and _tempAttribute scratch objects,
        /// so it allocates nothing. Nested or concurrent calls would overwrite each other.
        /// </summary>
        public long EquipCombatPowerInSlot(Equipment equipment)
        {
            _totalAttribute.ResetValue(equipment.EquipCombatAttribute);
            if (IntensityLevel > 0)
            {
                _tempAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
                // Intensity adds one attribute type from ForgeConfig. For example, level 5 with
                // Strengthen 12 adds 60.
                _tempAttribute.AddEquipAttribute((AttributeType)ForgeConfig.Get((int)this.Type).StrengthenAttr, (int)IntensityLevel * equipment.Strengthen);
                _totalAttribute.CombineAttribute(_tempAttribute);
            }
            if (StarLevel > 0)
            {
                // The star bonus is a fraction of the item's base stats only, not of the intensity
                // bonus.
                _tempAttribute.ResetValue(equipment.EquipCombatAttribute);
                _tempAttribute *= ForgeStarConfig.Get((int)this.StarLevel).StarAttrPer;
                _totalAttribute.CombineAttribute(_tempAttribute);
            }
            return GradeManager.GradeCombatArritbute(_totalAttribute);
        }

        /// <summary>
        /// Same formula as EquipCombatPowerInSlot, but it returns a fresh pooled attribute that the
        /// caller owns and must recycle, as CompareEquipInSlot does. Stone bonuses are left out of
        /// both.
        /// </summary>
        public CombatAttribute EquipCombatAttributeInSlot(Equipment equipment)
        {
            CombatAttribute combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(equipment.EquipCombatAttribute);
            if (this.IntensityLevel > 0)
            {
                _tempAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
                _tempAttribute.AddEquipAttribute((AttributeType)ForgeConfig.Get((int)this.Type).StrengthenAttr, (int)this.IntensityLevel * equipment.Strengthen);
                combatAttribute.CombineAttribute(this._tempAttribute);
            }
            if (this.StarLevel > 0)
            {
                _tempAttribute.ResetValue(equipment.EquipCombatAttribute);
                _tempAttribute *= ForgeStarConfig.Get((int)this.StarLevel).StarAttrPer;
                combatAttribute.CombineAttribute(this._tempAttribute);
            }
            return combatAttribute;
        }

        /// <summary>
        /// This is the only place SlotAttribute is rebuilt. It starts from zero and adds each bonus
        /// only when its level is positive, so a bonus attribute left over from a higher level is
        /// ignored once that level drops to 0.
        /// </summary>
        private void ResetSlotAttribute()
        {
            this.SlotAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            if (this.HasEquipment())
            {
                this.SlotAttribute.CombineAttribute(this.EquipedEquipment.EquipCombatAttribute);
            }
            if (this.IntensityLevel > 0)
            {
                this.SlotAttribute.CombineAttribute(this.IntensityAttribute);
            }
            if (this.StarLevel > 0)
            {
                this.SlotAttribute.CombineAttribute(this.StarAttribute);
            }
            if (this.StoneLevel > 0)
            {
                this.SlotAttribute.CombineAttribute(this.StoneAttribute);
            }
            if (this.OnAttributeChange != null)
            {
                this.OnAttributeChange();
            }
        }

        /// <summary>
        /// If the slot already holds a red or better item, the target id is derived from its id.
        /// For example, ItemId 12345 gives 12345 % 100000 + 100 = 12445. Otherwise the id is built
        /// from occupation × 10000, plus a level step, plus the equipment type. With reincarnation
        /// level 2 the step is (10 + 2) × 10 × 10 = 1200. Without reincarnation, a player level of
        /// 57 gives min(100, 57) / 10 × 100 = 500, and any level of 100 or more caps the step at
        /// 1000.
        /// </summary>
        public Equipment GetTargetRedEquip()
        {
            Equipment reEquipment = null;
            if (this.HasEquipment() && this.EquipedEquipment.Quality >= ItemQuality.Red)
            {
                reEquipment = SingletonObject<ItemPool>.Instance.GetEquipment(EquipedEquipment.ItemId % 100000 + 100, ItemQuality.Red);
            }
            else
            {
                int itemLevel = 0;
                ObscuredInt reincarnationLevel = DataManager.Instance.PlayerData.ReincarnationLevel;
                ObscuredInt playerLevelMute = DataManager.Instance.PlayerData.PlayerLevelMute;
                if (reincarnationLevel > 0)
                {
                    itemLevel = ((10 + reincarnationLevel) * 10) * 10;
                }
                else
                {
                    itemLevel = Mathf.Min(100, playerLevelMute) / 10 * 100;
                }
                reEquipment = SingletonObject<ItemPool>.Instance.GetEquipment((int)this.SlotOccupation * 10000 + itemLevel + (int)this._equipmentType, ItemQuality.Red);
            }
            return reEquipment;
        }

        public bool HasTargetRedEquip()
        {
            return this.GetTargetRedEquip() != null;
        }

        /// <summary>
        /// Needs the feature unlock, a positive cost, enough of consumable 34 and a player level at
        /// or above the target's NeedLevel. A missing target gives a cost of -1, so the method
        /// returns false before reading the target.
        /// </summary>
        public bool TargetRedEquipCanMake()
        {
            if (!UIGotoManager.Instance.CheckLvOpenOnly(UnlockCheckType.RedEquipMake))
            {
                return false;
            }
            Equipment targetRedEquip = this.GetTargetRedEquip();
            int targetRedEquipMakeCost = this.GetTargetRedEquipMakeCost(targetRedEquip);
            if (targetRedEquipMakeCost > 0)
            {
                return InventoryManager.Instance.GetConsumableItem(34).CurrentAmount >= targetRedEquipMakeCost && EquipmentConfig.Get(targetRedEquip.ItemId).NeedLevel <= (int)DataManager.Instance.PlayerData.PlayerLevel;
            }
            return false;
        }

        /// <summary>
        /// An equipped red item is credited by its Decompose value, so upgrading costs Compose
        /// minus Decompose. The result can be zero or negative, which TargetRedEquipCanMake treats
        /// as not makeable.
        /// </summary>
        private int GetTargetRedEquipMakeCost(Equipment target)
        {
            if (target != null)
            {
                if (this.HasEquipment() && this.EquipedEquipment.Quality >= ItemQuality.Red)
                {
                    return EquipmentConfig.Get(target.ItemId).Compose - EquipmentConfig.Get(this.EquipedEquipment.ItemId).Decompose;
                }
                return EquipmentConfig.Get(target.ItemId).Compose;
            }
            return -1;
        }

        public CombatAttribute GetAttribute()
        {
            return this.SlotAttribute;
        }

        /// <summary>
        /// Setting the current level again is a no-op. The rebuild reads EquipedEquipment, so a
        /// positive level needs an item in the slot.
        /// </summary>
        public void SetIntensityLevel(int intensityLevel)
        {
            if (this.IntensityLevel == intensityLevel)
            {
                return;
            }
            this.IntensityLevel = intensityLevel;
            this.ResetIntensityAttribute();
            this.ResetSlotAttribute();
        }

        /// <summary>
        /// Level 0 leaves any existing attribute untouched; ResetSlotAttribute skips it at that
        /// level.
        /// </summary>
        private void ResetIntensityAttribute()
        {
            if (this.IntensityLevel > 0)
            {
                if (this.IntensityAttribute == null)
                {
                    this.IntensityAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                }
                this.IntensityAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
                this.IntensityAttribute.AddEquipAttribute((AttributeType)ForgeConfig.Get((int)this.Type).StrengthenAttr, (int)this.IntensityLevel * this.EquipedEquipment.Strengthen);
            }
        }

        public bool IsIntensityMax()
        {
            return this.IntensityLevel >= DataManager.Instance.IntensityMaxLevel;
        }

        /// <summary>
        /// Costs are read at the current level from ForgeStrengthenConfig: stones of the slot's
        /// StrengthenID item and an amount of token 9001.
        /// </summary>
        public bool CanIntensity()
        {
            if (this.HasEquipment() && !this.IsIntensityMax())
            {
                ConsumableItem consumableItem = InventoryManager.Instance.GetConsumableItem((int)ForgeConfig.Get((int)this.Type).StrengthenID);
                if (consumableItem.CurrentAmount >= ForgeStrengthenConfig.Get((int)this.IntensityLevel).UpgradeNeedStone
                    && InventoryManager.Instance.IsTokenEnough(9001, (ulong)ForgeStrengthenConfig.Get((int)this.IntensityLevel).UpgradeNeedMoney))
                {
                    return true;
                }
            }
            return false;
        }

        public string GetSlotIntensityString()
        {
            return "+" + this.IntensityLevel;
        }

        public string GetIntensityDescribe()
        {
            if (this.HasEquipment())
            {
                return EquipmentAttrConfig.Get((int)ForgeConfig.Get((int)this.Type).StrengthenAttr).AttrName + " +" + (int)this.IntensityLevel * this.EquipedEquipment.Strengthen;
            }
            return EquipmentAttrConfig.Get((int)ForgeConfig.Get((int)this.Type).StrengthenAttr).AttrName + " +?";
        }

        /// <summary>
        /// Previews the next level. For example, level 5 with Strengthen 12 reads +72.
        /// </summary>
        public string GetNextIntensityDescribe()
        {
            if (this.HasEquipment())
            {
                return EquipmentAttrConfig.Get((int)ForgeConfig.Get((int)this.Type).StrengthenAttr).AttrName + " +" + (this.IntensityLevel + 1) * this.EquipedEquipment.Strengthen;
            }
            return EquipmentAttrConfig.Get((int)ForgeConfig.Get((int)this.Type).StrengthenAttr).AttrName + " +?";
        }

        /// <summary>
        /// Like SetIntensityLevel, an equal level returns early, and a positive level needs an
        /// equipped item.
        /// </summary>
        public void SetStarLevel(int starLevel)
        {
            if (this.StarLevel == starLevel)
            {
                return;
            }
            this.StarLevel = starLevel;
            this.ResetStartAttribute();
            this.ResetSlotAttribute();
        }

        /// <summary>
        /// Replaces the star attribute with the item's base stats scaled by the level's
        /// StarAttrPer.
        /// </summary>
        private void ResetStartAttribute()
        {
            if (this.StarLevel > 0)
            {
                if (this.StarAttribute == null)
                {
                    this.StarAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                }
                this.StarAttribute.ResetValue(this.EquipedEquipment.EquipCombatAttribute);
                this.StarAttribute *= ForgeStarConfig.Get((int)this.StarLevel).StarAttrPer;
            }
        }

        public bool IsStarMax()
        {
            return this.StarLevel >= DataManager.Instance.StarMaxLevel;
        }

        /// <summary>
        /// Uses the costs of the current star level from ForgeStarConfig, paid in the slot's StarID
        /// item and token 9001.
        /// </summary>
        public bool CanIntensityStar()
        {
            if (this.HasEquipment() && !this.IsStarMax())
            {
                ConsumableItem consumableItem = InventoryManager.Instance.GetConsumableItem((int)ForgeConfig.Get((int)this.Type).StarID);
                if (consumableItem.CurrentAmount >= ForgeStarConfig.Get((int)this.StarLevel).StarNeedStone
                    && InventoryManager.Instance.IsTokenEnough(9001, (ulong)ForgeStarConfig.Get((int)this.StarLevel).StarNeedMoney))
                {
                    return true;
                }
            }
            return false;
        }

        public string GetSlotStarString()
        {
            return this.StarLevel + GameConst.StringStar;
        }

        public string GetStarDescribe()
        {
            return this.GetStarDescribe(this.StarLevel);
        }

        public string GetNextStarDescribe()
        {
            return this.GetStarDescribe(this.StarLevel + 1);
        }

        /// <summary>
        /// The P0 format shows StarAttrPer as a whole-number percent, so 0.15 reads as about 15%.
        /// </summary>
        private string GetStarDescribe(int level)
        {
            return GameConst.StringSlotStarDes + string.Format("{0:P0}", ForgeStarConfig.Get(level).StarAttrPer);
        }

        /// <summary>
        /// The stone level is split at StoneMaxLevel (40). Anything above it goes into
        /// StonePeakLevel, so 47 becomes 40 plus peak 7. Below the cap, each of the four gems
        /// covers ten levels; at level 25 gems 0 and 1 give 10 × their value and gem 2 gives 5 ×,
        /// and the loop breaks at gem 3. At the cap, all four gems give 10 × and the peak attribute
        /// is multiplied by StonePeakLevel. An unchanged level below the cap returns early. At
        /// level 0 nothing is rebuilt and ResetSlotAttribute is not called.
        /// </summary>
        public void SetStoneLevel(int stoneLevel)
        {
            if (stoneLevel < this.StoneMaxLevel)
            {
                if (this.StoneLevel == stoneLevel)
                {
                    return;
                }
                this.StoneLevel = stoneLevel;
                this.StonePeakLevel = 0;
            }
            else
            {
                this.StoneLevel = this.StoneMaxLevel;
                this.StonePeakLevel = stoneLevel - this.StoneMaxLevel;
            }
            if (this.StoneLevel > 0)
            {
                if (this.StoneAttribute == null)
                {
                    this.StoneAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                }
                this.StoneAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
                ForgeConfig forgeConfig = ForgeConfig.Get((int)this.Type);
                if (this.StoneLevel < this.StoneMaxLevel)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (this.IsStoneActive(i))
                        {
                            int value = (int)this.StoneLevel <= (i + 1) * 10 ? this.StoneLevel - i * 10 : 10;
                            this.StoneAttribute.AddEquipAttribute((AttributeType)EquipmentSlotConfig.Get((int)forgeConfig.GemList[i]).ToAttrId, forgeConfig.GemAttrList[i] * value);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        this.StoneAttribute.AddEquipAttribute((AttributeType)EquipmentSlotConfig.Get((int)forgeConfig.GemList[i]).ToAttrId, forgeConfig.GemAttrList[i] * 10);
                    }
                    this.StoneAttribute.AddEquipAttribute((AttributeType)EquipmentSlotConfig.Get((int)forgeConfig.GemPeak).ToAttrId, forgeConfig.GemPeakAttr * this.StonePeakLevel);
                }
                this.ResetSlotAttribute();
            }
        }

        public bool IsStoneMax()
        {
            return this.StoneLevel >= DataManager.Instance.StoneMaxLevel;
        }

        /// <summary>
        /// GetActiveStoneId picks what to pay with. Below 4 it uses that gem's item and the
        /// ForgeGemConfig costs for StoneLevel. At 4, reached at level 40, it uses the peak gem and
        /// the ForgeGemPeakConfig costs for StonePeakLevel. Every check also needs token 9001.
        /// </summary>
        public bool CanIntensityStone()
        {
            if (HasEquipment() && !IsStoneMax())
            {
                ConsumableItem consumableItem = InventoryManager.Instance.GetConsumableItem(this.GetActiveStoneId() < 4 ? ForgeConfig.Get((int)Type).GemID[this.GetActiveStoneId()] : (ForgeConfig.Get((int)Type).GemPeakID));
                if (consumableItem.CurrentAmount >= (this.GetActiveStoneId() < 4 ? ForgeGemConfig.Get((int)StoneLevel).UpgradeNeedGem : ForgeGemPeakConfig.Get((int)StonePeakLevel).UpgradeNeedGem))
                {
                    if (InventoryManager.Instance.IsTokenEnough(9001, (ulong)(this.GetActiveStoneId() < 4 ? ForgeGemConfig.Get((int)StoneLevel).UpgradeNeedMoney : ForgeGemPeakConfig.Get((int)StonePeakLevel).UpgradeNeedMoney)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the combined total, so 40 plus peak 7 reads +47.
        /// </summary>
        public string GetSlotStoneString() { return "+" + ((int)this.StoneLevel + (int)this.StonePeakLevel); }

        /// <summary>
        /// Indexes 0 to 3 are the four gems; any higher index means the peak gem.
        /// </summary>
        public Sprite GetStoneSprite(int index)
        {
            if (index < 4)
            {
                return SpriteManager.Instance.GetStoneSprite((int)ForgeConfig.Get((int)this.Type).GemList[index]);
            }
            return SpriteManager.Instance.GetStoneSprite((int)ForgeConfig.Get((int)this.Type).GemPeak);
        }

        public string GetStoneDescribe(int index)
        {
            ForgeConfig forgeConfig = ForgeConfig.Get((int)this.Type);
            string itemName = ItemConfig.Get(index < 4 ? forgeConfig.GemID[index] : forgeConfig.GemPeakID).ItemName;
            if (index < 4)
            {
                // The gem's share of the current level, capped at 10. At level 25, index 2 gets 25
                // - 20 = 5.
                int value = (int)this.StoneLevel > (index + 1) * 10 ? 10 : this.StoneLevel - index * 10;
                return this.IsStoneActive(index) ? value + GameConst.StringLevel + " " + itemName + " " + EquipmentAttrConfig.Get((int)forgeConfig.GemList[index]).AttrName + "+" + forgeConfig.GemAttrList[index] * value : (itemName + " " + GameConst.StringDisActive);
            }
            else
            {
                string result;
                if (this.StoneLevel < this.StoneMaxLevel)
                {
                    result = "巅峰等级未激活";
                }
                else
                {
                    int value = this.StonePeakLevel;
                    result = value + GameConst.StringLevel + " " + itemName + " " + EquipmentAttrConfig.Get((int)forgeConfig.GemPeak).AttrName + "+" + forgeConfig.GemPeakAttr * value;
                }
                return result;
            }
        }

        /// <summary>
        /// Gem i counts as active once the level reaches its first point: (level + 9) / 10 rounds
        /// up. Level 21 gives 3, so gems 0 to 2 are active.
        /// </summary>
        public bool IsStoneActive(int index)
        {
            if (index < 4)
            {
                return (this.StoneLevel + 9) / 10 >= index + 1;
            }
            return this.StoneLevel >= this.StoneMaxLevel;
        }

        /// <summary>
        /// This includes the next gem to unlock. At level 20 it allows indexes 0 to 2, while
        /// IsStoneActive marks only 0 and 1.
        /// </summary>
        public bool CanActiveStone(int index)
        {
            if (index < 4)
            {
                return this.StoneLevel / 10 + 1 > index;
            }
            return this.StoneLevel >= this.StoneMaxLevel;
        }

        /// <summary>
        /// The gem currently being levelled. For example, level 25 gives 2, and level 40 gives 4,
        /// which the callers treat as the peak gem.
        /// </summary>
        public int GetActiveStoneId()
        {
            return this.StoneLevel / 10;
        }

        public event Action OnAttributeChange;

        public event Action<Equipment> OnEquipmentChange;

        public SlotType Type;

        public Equipment EquipedEquipment;

        /// <summary>
        /// ObscuredInt comes from the anti-cheat library. It keeps the value masked in memory and
        /// converts implicitly to int.
        /// </summary>
        public ObscuredInt StarLevel;

        public ObscuredInt StoneLevel;

        public ObscuredInt StonePeakLevel;

        public ObscuredInt IntensityLevel;

        private EquipmentType _equipmentType;

        public Player.Occupation SlotOccupation;

        protected CombatAttribute StarAttribute;

        protected CombatAttribute IntensityAttribute;

        protected CombatAttribute StoneAttribute;

        protected CombatAttribute SlotAttribute;

        /// <summary>
        /// Four gems of ten levels each, after which levelling moves to StonePeakLevel.
        /// </summary>
        public ObscuredInt StoneMaxLevel = 40;

        public ObscuredInt StonePeakMaxLevel = 100;

        /// <summary>
        /// Scratch attributes shared by the in-slot scoring methods. They are reused on every call
        /// and never returned to callers.
        /// </summary>
        private CombatAttribute _tempAttribute;

        private CombatAttribute _totalAttribute;
    }
    
}
