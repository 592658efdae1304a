/*
 * Represents a stack of one kind of chest in the inventory, filled from ItemChestConfig by Init
 * and counted in an obscured amount. Whether it can be opened depends on both the config and the
 * player: the chest must need no key and have no open time, and the player's level must be high
 * enough; only then does it show its red dot. Chests sort by item id, and a stack goes back to the
 * item pool once its count is zero.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Items
{
    /// <summary>
    /// 宝箱物品
    /// </summary>
    public class ChestItem : BaseItem, IComparable<ChestItem>
    {
        //宝箱数量
        public ObscuredInt CurrentAmount;

        /// <summary>
        /// 宝箱类型
        /// </summary>
        public int ChestType;

        //解锁需要的Key的Id
        public int NeedKeyId
        {
            // Read from the config on every access, not cached.
            get { return ItemChestConfig.Get(ItemId).NeedKeyId; }
        }

        //解锁需要的Key的数量
        public int NeedKeyNum
        {
            get { return ItemChestConfig.Get(ItemId).NeedKeyNum; }
        }

        public ObscuredInt OpenLevel;

        /// <summary>
        /// Returns this for chaining; an id missing from the config is logged and the exception is
        /// rethrown, so no half-filled chest is returned.
        /// </summary>
        public ChestItem Init(int itemId, int amount)
        {
            ItemId = itemId;
            ItemChestConfig config;
            try
            {
                config = ItemChestConfig.Get(itemId);
            }
            catch (Exception)
            {
                Debug.LogError("ItemChest do not contains " + itemId);
                throw;
            }
            ItemIconId = config.ChestIcon;
            ItemName = config.ChestName;
            Quality = (ItemQuality)config.Grade;
            Discribe = config.ChestDesc;
            OpenLevel = config.Level;
            CurrentAmount = amount;
            ChestType = config.ChestType;
            return this;
        }

        public void AddChest(int num)
        {
            CurrentAmount += num;
        }

        public bool IsLevelEnough()
        {
            return DataManager.Instance.PlayerData.PlayerLevel >= OpenLevel;
        }

        public override string GetAmountText()
        {
            return CurrentAmount.ToString();
        }

        public override string GetLevelText()
        {
            // The level text shows the amount as well.
            return CurrentAmount.ToString();
        }

        public override string GetShopText()
        {
            return GetCustomText();
        }

        public override string GetCustomText()
        {
            return string.Empty;
        }

        public override void ShowOnForm(ShowType display, bool b = false)
        {
            UIManager.Instance.ShowForm(UIFormId.UIChestInfoForm, this, display);
        }
        /// <summary>
        /// 回收宝箱
        /// </summary>
        public override void Recycle()
        {
            SingletonObject<ItemPool>.Instance.RecycleChestItem(this);
        }

        /// <summary>
        /// 尝试回收宝箱
        /// </summary>
        public override void TryRecycle()
        {
            // Only an amount of exactly zero triggers recycling.
            if(CurrentAmount == 0)
            {
                Recycle();
            }
        }

        public virtual bool CanOpen()
        {
            int neekKeyId = NeedKeyId;
            // A chest that needs a key or has an open time is never openable here, whatever the
            // level or count.
            if(neekKeyId >0 || ItemChestConfig.Get(ItemId).OpenTime > 0)
            {
                return false;
            }

            // Otherwise the player's level must reach the config's Level, the same value Init
            // copied into OpenLevel, and at least one chest must be held.
            return DataManager.Instance.PlayerData.PlayerLevel >= ItemChestConfig.Get(ItemId).Level && CurrentAmount > 0;
        }

        public override bool IsRedDotActive()
        {
            return CanOpen();
        }

        public int CompareTo(ChestItem other)
        {
            // Orders by item id only; equal ids compare as 0.
            int result = 0;
            if (this.ItemId > other.ItemId)
            {
                result = 1;
            }
            else if (this.ItemId < other.ItemId)
            {
                result = -1;
            }
            return result;
        }
    }
}
