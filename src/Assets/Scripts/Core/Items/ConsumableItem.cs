/*
 * Represents a stack of one consumable, filled from ItemConfig and kept in an obscured count that
 * using, adding and selling change. Whenever one of those paths leaves the count at exactly zero,
 * CheckAmount removes the item's entry from the inventory manager. An item linked to a treasure or
 * pet through the player data gets that link's occupation and a special info form. The _isFree
 * flag, set by Init and cleared by Recycle, stops TryRecycle from recycling the same stack again
 * before another Init.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Items
{
    //消耗品
    public class ConsumableItem : BaseItem, IComparable<ConsumableItem>
    {
        //外部不能直接访问数量
        private ObscuredInt _currentAmount;

        public int CurrentAmount
        {
            get { return _currentAmount; }
            // Setting the amount runs CheckAmount, so assigning 0 removes the item from the
            // inventory.
            set
            {
                _currentAmount = value;
                CheckAmount();
            }
        }

        //价格
        public int Price;

        //显示方式
        private int _showType;

        //是否可被回收标志，一旦使用的物品不再回收，主要用在战斗中
        private bool _isFree = false;

        //消耗品的职业
        private Occupation _occupation;

        public ConsumableItem Init(int itemId, int amount)
        {
            ItemId = itemId;
            ItemConfig config;
            try
            {
                config = ItemConfig.Get(itemId);
            }
            catch (Exception)
            {
                Debug.LogError("ItemConfig do not contains" + itemId);
                throw;
            }
            ItemIconId = config.ItemIcon;
            ItemName = config.ItemName;
            Quality = (ItemQuality)config.Grade;
            Discribe = config.ItemDesc;
            Price = config.Price;
            _showType = config.Operation;
            // Set on the field rather than the property, so a stack created with 0 is not removed
            // during Init.
            _currentAmount = amount;

            //获取方式需要初始化数据
            IsInShop = config.QuicklyBuy == 1;
            Obtains = config.GetWay;
            // Init arms the flag; Recycle clears it.
            _isFree = true;
            // A positive treasure id means the item belongs to a treasure, and that treasure's
            // Class from TrumpConfig becomes the occupation; otherwise the occupation is None.
            int treasureId = DataManager.Instance.PlayerData.GetTreasureIdByItem(itemId);
            if (treasureId > 0)
            {
                _occupation = (Occupation) TrumpConfig.Get(treasureId).Class;
            }
            else
            {
                _occupation = Occupation.None;
            }
            return this;
        }

        /// <summary>
        /// 使用物品
        /// </summary>
        /// <param name="num"></param>
        public bool UseItem(int num)
        {
            // Holding 3, UseItem(3) leaves 0, removes the item and returns true; UseItem(5)
            // changes nothing and returns false.
            if (_currentAmount >= num)
            {
                _currentAmount -= num;
                CheckAmount();
                return true;
            }
            else
            {
                CheckAmount();
                return false;
            }
        }

        /// <summary>
        /// 添加物品
        /// </summary>
        /// <param name="num"></param>
        public void AddItem(int num)
        {
            _currentAmount += num;
            CheckAmount();
        }

        /// <summary>
        /// Only exactly zero counts; the inventory entry is removed by item id.
        /// </summary>
        private void CheckAmount()
        {
            if (_currentAmount == 0)
            {
                InventoryManager.Instance.RemoveConsumable(ItemId);
            }
        }

        public override string GetAmountText()
        {
            return _currentAmount.ToString();
        }

        public override string GetLevelText()
        {
            return _currentAmount.ToString();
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
            // The pet link is checked first, then the treasure link; the special form receives 0
            // for a pet or 1 for a treasure, along with the linked id.
            var petId = DataManager.Instance.PlayerData.GetPetIdByItem(ItemId);
            if (petId > 0)
            {
                UIManager.Instance.ShowForm(UIFormId.UIConsumableInfoSPForm, this, 0, petId);
            }
            else
            {
                var trumpId = DataManager.Instance.PlayerData.GetTreasureIdByItem(ItemId);
                if (trumpId > 0)
                {
                    UIManager.Instance.ShowForm(UIFormId.UIConsumableInfoSPForm, this, 1, trumpId);
                }
                else
                {
                    // With display 0 that value is passed on; any other display is replaced by the
                    // show type from the config.
                    UIManager.Instance.ShowForm(UIFormId.UIConsumableInfoForm, this,
                        display == 0 ? display : (ShowType) _showType);
                }
            }
        }

        public override void Recycle()
        {
            _isFree = false;
            SingletonObject<Pools.ItemPool>.Instance.RecycleComsuableItem(this);
        }

        public override void TryRecycle()
        {
            if (_isFree)
            {
                // Only a stack that is still marked free and is empty gets recycled.
                if (CurrentAmount == 0)
                {
                    Recycle();
                }
            }
        }

        public override bool IsRedDotActive()
        {
            // True only for show type 2, a player level under 41 and an item id from 893 to 899
            // inclusive.
            return _showType == 2 && DataManager.Instance.PlayerData.PlayerLevel < 41 &&
                ItemId >= 893 &&
                ItemId <= 899;
        }

        public override Occupation GetOccupation()
        {
            return _occupation;
        }

        public int CompareTo(ConsumableItem other)
        {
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

        //出售物品
        public void Sell(int sellAmout)
        {
            // There is no sufficiency check as in UseItem; the entry is removed only if the count
            // ends at exactly zero.
            _currentAmount -= sellAmout;
            CheckAmount();
        }
    }
}
