/*
 * Title item counted by amount, with stats and limits taken from ItemTitleConfig. Changing the
 * amount through CurrentAmount or AddItem asks InventoryManager to remove the title when the
 * amount reaches 0, while Init sets the amount directly without that check. An item created with
 * amount 0 is marked free, and only such an item is returned to the pool by TryRecycle once its
 * amount is 0.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Items
{
    public class TitleItem : BaseItem
    {
        public ObscuredInt MaxLevel;

        /// <summary>
        /// True only when Init was given amount 0; Recycle clears it before pooling.
        /// </summary>
        private bool _isFree;

        private ObscuredInt _currentAmount;

        private ItemTitleConfig _itemTitleConfig;

        public string GetDiscribe
        {
            get
            {
                return _itemTitleConfig.GetDesc;
            }
        }

        public int CurrentAmount
        {
            get
            {
                return _currentAmount;
            }
            set
            {
                _currentAmount = value;
                CheckAmount();
            }
        }

        public int[] BaseAttribute
        {
            get
            {
                return _itemTitleConfig.Attr;
            }
        }

        public int[] AddAttribute
        {
            get
            {
                return _itemTitleConfig.AttrAdd;
            }
        }

        #region Excution

        public TitleItem Init(int itemId, int amount)
        {
            ItemId = itemId;
            // A missing config entry is logged with the id and the exception is rethrown, so Init
            // never returns a half-filled item.
            try
            {
                _itemTitleConfig = ItemTitleConfig.Get(itemId);
            }
            catch (System.Exception)
            {
                Debug.LogError("ItemTitleConfig not Contains " + itemId);
                throw;
            }
            ItemIconId = _itemTitleConfig.Icon;
            ItemName = _itemTitleConfig.Name;
            Quality = (ItemQuality)_itemTitleConfig.Quality;
            Discribe = _itemTitleConfig.Desc;
            MaxLevel = (int)_itemTitleConfig.MaxLevel;
            // Written straight to the field, bypassing CheckAmount, so initialising with 0 does
            // not remove the title from the inventory.
            _currentAmount = amount;
            _isFree = amount == 0;
            return this;
        }

        public override string GetAmountText()
        {
            return CurrentAmount.ToString();
        }

        public override string GetLevelText()
        {
            // The level text shows the owned amount.
            return GetAmountText();
        }

        public override string GetShopText()
        {
            return GetCustomText();
        }

        public override string GetCustomText()
        {
            return string.Empty;
        }

        public override void ShowOnForm(ShowType showType, bool b = false)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPlayerTitleInfoForm, this);
        }

        public override void Recycle()
        {
            _isFree = false;
            SingletonObject<Core.Pools.ItemPool>.Instance.RecycleTitleItem(this);
        }

        public override void TryRecycle()
        {
            if (CurrentAmount == 0 && _isFree)
            {
                Recycle();
            }
        }

        #endregion

        #region publicMethod

        /// <summary>
        /// A negative num lowers the amount, and landing on exactly 0 triggers removal through
        /// CheckAmount.
        /// </summary>
        public void AddItem(int num)
        {
            _currentAmount += num;
            CheckAmount();
        }

        #endregion

        #region private

        private void CheckAmount()
        {
            if (_currentAmount == 0)
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RemoveTitleItem(ItemId);
            }
        }

        #endregion
    }
}
