/*
 * Drives one arena shop slot. Init binds a config entry and builds its item, LoadIcon attaches a
 * pooled icon, and Buy checks the token balance before opening the purchase dialog. A confirmed
 * purchase is forwarded, with the slot index, to the open arena shop form. Recycle returns the
 * icon to the pool.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class ArenaShopItem : MonoBehaviour
    {
        [SerializeField]
        private Transform _itemParentTransform;

        private DisplayRewardItemIcon _itemIcon;

        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _priceText;

        private int _index;
        private BaseItem _item;
        private ShopArenaConfig _shopArenaConfig;

        /// <summary>
        /// Price is read as a pair: element 0 is the token id checked in Buy, and element 1 is the
        /// amount that is shown and compared.
        /// </summary>
        public void Init(int index, ShopArenaConfig shopArenaConfig)
        {
            _index = index;
            _shopArenaConfig = shopArenaConfig;
            _item = ItemTransformer.TransformItem(shopArenaConfig.Item);
            _nameText.text = _item.ItemName;
            _priceText.text = shopArenaConfig.Price[1].ToString();
        }

        /// <summary>
        /// Kept apart from Init so the icon can be fetched later. An icon already held is reused; a
        /// new one is taken from the pool only on first use or after Recycle.
        /// </summary>
        public void LoadIcon()
        {
            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_itemParentTransform);
            }

            _itemIcon.InitInShop(_item, ItemIconOption.HideNameEnableTouch, ShowType.Display);
        }

        public void Buy()
        {
            // If the balance is short, a tip is shown and the method stops before the dialog
            // opens.
            if (MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(_shopArenaConfig.Price[0]) < (ulong)(long)_shopArenaConfig.Price[1])
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedToken);
                return;
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBuyItemForm, new ShopItemData(_item, _index, _shopArenaConfig.Price, 0), new Action<int>(OnShopBuy));
        }

        /// <summary>
        /// Callback from the buy dialog with the chosen count. If the arena shop form is no longer
        /// shown, nothing is bought.
        /// </summary>
        private void OnShopBuy(int count)
        {
            var arenaShopForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIArenaShopForm) as UIArenaShopForm;
            if (arenaShopForm != null)
            {
                arenaShopForm.Buy(_index,count);
            }
        }

        public void Recycle()
        {
            // Clearing the field makes the next LoadIcon take a fresh icon instead of reusing one
            // that has already gone back to the pool.
            MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
            _itemIcon = null;
        }
    }
}
