/*
 * Counted item holding an unsigned 64-bit amount, set up from ItemTokenConfig. Every amount
 * change, including the one Init makes, goes through a method that then calls
 * InventoryManager.ChangeToken with this item's id. Only items created as free are pooled, and
 * TryRecycle pools them once the amount is 0.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Items
{
    public class TokenItem : BaseItem
    {
        protected ObscuredULong Amount;

        private bool _isFree;

        #region Excution

        public TokenItem Init(int itemId, ulong amount, bool free)
        {
            ItemId = itemId;
            ItemTokenConfig config;
            // A missing config entry is logged with the id and the exception is rethrown.
            try
            {
                config = ItemTokenConfig.Get(itemId);
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError("ItemTokenConfig not Contains " + itemId);
                throw;
            }
            ItemIconId = config.ItemIcon;
            ItemName = config.ItemName;
            Quality = (ItemQuality)config.Grade;
            Discribe = config.ItemDesc;
            // Init also notifies the inventory, because SetAmount always calls ChangeToken.
            SetAmount(amount);
            IsInShop = false;
            Obtains = config.GetWay;
            _isFree = free;
            return this;
        }

        public override string GetAmountText()
        {
            return Amount.ToString();
        }

        public override string GetLevelText()
        {
            return Amount.ToString();
        }

        public override string GetShopText()
        {
            return string.Empty;
        }

        public override string GetCustomText()
        {
            return GetShopText();
        }

        public override void ShowOnForm(ShowType display, bool b = false)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITokenItemInfoForm, this);
        }

        public override void Recycle()
        {
            // Items not created as free stay out of the pool even when Recycle is called directly.
            if (_isFree)
            {
                SingletonObject<Core.Pools.ItemPool>.Instance.RecycleTokenItem(this);
            }
        }

        public override void TryRecycle()
        {
            if (Amount == 0)
            {
                Recycle();
            }
        }

        #endregion

        #region PublicMethod

        /// <summary>
        /// True when a MinusToken with the same amount would leave 0 or more; holding 50 and asking
        /// for 50 gives true.
        /// </summary>
        public bool IsEnough(ulong amount)
        {
            return Amount >= amount;
        }

        public void AddToken(ulong amount)
        {
            // Each change reports only the item id to the inventory, not the amount added or
            // removed.
            Amount += amount;
            MonoBehaviourSingleton<InventoryManager>.Instance.ChangeToken(ItemId);
        }

        public void MinusToken(ulong amount)
        {
            Amount -= amount;
            MonoBehaviourSingleton<InventoryManager>.Instance.ChangeToken(ItemId);
        }

        public void SetAmount(ulong amount)
        {
            Amount = amount;
            MonoBehaviourSingleton<InventoryManager>.Instance.ChangeToken(ItemId);
        }

        public ulong GetAmount()
        {
            return Amount;
        }

        #endregion
    }
}
