/*
 * Represents an amount of gold coins as an item whose id, icon, name and quality are fixed by the
 * constructor; Init only sets the amount and returns the object. It opens no info form, and once
 * the amount reaches zero TryRecycle returns it to the item pool.
 */
using Assets.Scripts.General;
using UnityEngine;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.Core.Pools;

namespace Assets.Scripts.Core.Items
{
    //金币
    public class CoinItem : BaseItem
    {
        //数量
        public ulong Amount;

        public CoinItem()
        {
            ItemId = 888888;

            ItemIconId = 8004;

            ItemName = "金币";

            Quality = ItemQuality.Improved;
        }

        public CoinItem Init(ulong num)
        {
            // Amount is an unsigned long, so it cannot hold a negative count.
            Amount = num;
            return this;
        }
        /// <summary>
        /// 物品名展示
        /// </summary>
        /// <returns></returns>
        public override string GetItemName()
        {
            return ItemName;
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
            return GetCustomText();
        }

        public override string GetCustomText()
        {
            return string.Empty;
        }

        public override void ShowOnForm(ShowType display, bool b = false)
        {

        }

        public override void Recycle()
        {
            SingletonObject<ItemPool>.Instance.RecycleCoinItem(this);
        }

        public override void TryRecycle()
        {
            // Only an amount of exactly zero recycles.
            if(Amount == 0)
            {
                Recycle();
            }
        }
    }
}
