/*
 * Represents an amount of diamonds as an item whose id, icon, name and quality are fixed by the
 * constructor, with the amount kept as an ObscuredInt set by Init. It opens no info form and goes
 * back to the item pool through TryRecycle once the amount is zero.
 */
using Assets.Scripts.General;
using UnityEngine;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.Core.Pools;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Items
{
    //钻石
    public class DiamondItem : BaseItem
    {
        //数量
        public ObscuredInt Amount;

        public DiamondItem()
        {
            ItemId = 666666;

            ItemIconId = 8005;

            ItemName = "钻石";

            Quality = ItemQuality.Artifact;
        }

        public DiamondItem Init(int num)
        {
            Amount = num;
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
            SingletonObject<ItemPool>.Instance.RecycleDiamondItem(this);
        }
        public override void TryRecycle()
        {
            // Only an amount of exactly zero recycles.
            if (Amount == 0)
            {
                Recycle();
            }
        }
    }
}
