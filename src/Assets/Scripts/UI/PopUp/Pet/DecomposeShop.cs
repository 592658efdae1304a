/*
 * Exchange shop panel shown inside another form. OnFormShow clears earlier goods and adds one
 * pooled icon per entry of the Pet or Trump exchange table. It keeps the price currency of the
 * first entry added, and RefreshItemNum shows how much of that currency the player holds. Any
 * other type adds no goods, and the count reads 0.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Pet
{
    /// <summary>
    /// 转化商店面板（跟宠/神器/称号界面内）：显示可兑换的商品和兑换货币数量
    /// </summary>
    public class DecomposeShop : MonoBehaviour
    {
        [SerializeField]
        private Text _exchangeDiscribeText;

        [SerializeField]
        private Text _decomposeDiscribeText;

        /// <summary>
        /// 兑换货币的数量
        /// </summary>
        [SerializeField]
        private Text _itemNumText;

        [SerializeField]
        private Transform _goodsParent;

        private readonly List<DisplayRewardItemIcon> _goodsIcons = new List<DisplayRewardItemIcon>();

        /// <summary>
        /// 兑换货币 [物品类型, 物品ID]
        /// </summary>
        private int[] _price;

        public void OnFormShow(DecomposeType type, BaseForm parentForm)
        {
            _exchangeDiscribeText.text = GameConst.GetExchangeDiscribe(type);
            _decomposeDiscribeText.text = GameConst.GetDecomposeDiscribe(type);

            // Recycling first and clearing the price let the panel be shown again, even with a
            // different type, without leftover icons or currency.
            Recycle();
            _price = null;
            switch (type)
            {
                case DecomposeType.Pet:
                    foreach (KeyValuePair<int, PetExchangeConfig> pair in PetExchangeConfig.GetDictionary())
                    {
                        AddGoods(pair.Value.Goods, pair.Value.Price);
                    }
                    break;
                case DecomposeType.Trump:
                    foreach (KeyValuePair<int, TrumpExchangeConfig> pair in TrumpExchangeConfig.GetDictionary())
                    {
                        AddGoods(pair.Value.Goods, pair.Value.Price);
                    }
                    break;
            }
            RefreshItemNum();
        }

        private void AddGoods(int[] goods, int[] price)
        {
            DisplayRewardItemIcon icon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_goodsParent);
            icon.InitInShop(ItemTransformer.TransformItem(goods), ItemIconOption.ShowNameEnableTouch, ShowType.Display);
            _goodsIcons.Add(icon);
            // Only the first entry's price is kept, so the count shown is for that entry's
            // currency alone.
            if (_price == null)
            {
                _price = price;
            }
        }

        /// <summary>
        /// 刷新兑换货币的数量
        /// </summary>
        public void RefreshItemNum()
        {
            // Public so the parent form can update the count after an exchange changes the
            // inventory.
            _itemNumText.text = _price == null ? "0" : MonoBehaviourSingleton<InventoryManager>.Instance.GetItemCount(_price[0], _price[1]).ToString();
        }

        /// <summary>
        /// 回收商品图标
        /// </summary>
        public void Recycle()
        {
            for (int i = 0; i < _goodsIcons.Count; i++)
            {
                _goodsIcons[i].Recycle();
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_goodsIcons[i]);
            }
            // Clearing the list makes a second Recycle call do nothing.
            _goodsIcons.Clear();
        }
    }
}
