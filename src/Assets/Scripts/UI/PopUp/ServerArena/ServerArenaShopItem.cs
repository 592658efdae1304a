/*
 * Displays one purchasable shop entry and runs its purchase. The panel calls Init with the entry's
 * list index, config id and remaining stock. Init resolves the config's JSON item and price arrays
 * into items and fills the labels and icons. A click checks the cost token and opens the buy
 * dialog with Buy as its callback. Buy sends the request, and ServerBack applies the returned
 * token and item changes and reports the new stock back to the panel by index.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class ServerArenaShopItem : CacheMonoBehaviour
    {
        [SerializeField] private Text _price;

        [SerializeField] private Transform _iconParent;
        [SerializeField] private Text _nameText;

        [SerializeField]
        private AsynchronousImage _priceIcon;

        [SerializeField] 
        private Text _inventoryText;

        private ServerArenaShopPanel _parentForm;

        private PeakShopConfig _config;

        /// <summary>
        /// Pooled icon that is kept across Init calls and only returned to the pool by Recycle.
        /// </summary>
        private DisplayRewardItemIcon _itemIcon;

        private int itemPrice = 0;
        private int currentIndex = 0;
        private int currentInventory = 0;

        private BaseItem _item;
        private BaseItem _priceItem;

        /// <summary>
        /// Quantity of the pending request, stored by Buy so that ServerBack can subtract it once
        /// the server accepts.
        /// </summary>
        private int buyCount = 0;

        public void Init(int index, int itemid, int inventory, ServerArenaShopPanel parent)
        {
            CacheGameObject.SetActive(true);
            _parentForm = parent;
            currentIndex = index;
            currentInventory = inventory;
            _inventoryText.text = currentInventory.ToString();
            // Reuses the icon from an earlier Init; after Recycle it is null, so a fresh pooled
            // icon is fetched under _iconParent.
            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_iconParent);
            }
            _config =  PeakShopConfig.Get(itemid);
            // The config's Item string is a JSON array whose first three entries are passed as
            // ints to TransformItem.
            var array = LitJson.JsonMapper.ToObject(_config.Item);
            _item = ItemTransformer.TransformItem((int) array[0], (int) array[1], (int) array[2]);
            _itemIcon.Init(_item, ItemIconOption.HideNameEnableTouch, ShowType.Display);
            _nameText.text = _item.GetItemName();
            // Price is also a JSON array: its first two entries build the cost item with a count
            // of 1, and its third is the unit price, which is stored in itemPrice and shown.
            var priceArray = LitJson.JsonMapper.ToObject(_config.Price);
            _priceItem = ItemTransformer.TransformItem((int) priceArray[0], (int) priceArray[1],1);
            _priceIcon.SetImage(_priceItem.ItemIconId);
            _price.text =(itemPrice = (int)priceArray[2]).ToString();
        }

        public void BuyBtnOnClick()
        {
            // Affordability is checked against one unit's price here; stock is checked later in
            // Buy against the count the dialog returns.
            if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(_priceItem.ItemId, (ulong)itemPrice))
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBuyItemForm,
                    new ShopItemData(_item, currentIndex, _priceItem.ItemId, itemPrice, 0), new Action<int>(Buy), currentInventory);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringSomethingIsNotEnough, QualityColor.TransToColor(_priceItem.ItemName, _priceItem.Quality)));
                // After the tip, the panel opens the obtain form for the missing cost token.
                _parentForm.BuyWorship(_priceItem.ItemId);

            }
        }

        private void Buy(int count)
        {
            
            // A count above the locally known stock is rejected without contacting the server.
            if (count > currentInventory)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingShopInventoryNoEnough);
                return;
            }

            // Touch stays disabled until ServerBack re-enables it, which keeps buyCount tied to
            // this one request.
            _parentForm.DisableFormTouch();
            buyCount = count;
            ConnectServer.Instance.GetKingShopBuy(_config.Id, count,ServerBack);

        }

        private void ServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            // On any non-zero code the error tip is shown and the shop form is closed, and local
            // stock is left unchanged.
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIKingShopForm);
                return;
            }
            // Both reply keys are optional, and each is applied only when present.
            if (data.Keys.Contains("z"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
            }
            if (data.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"],true);
            }

            _parentForm.RefreshWorship();
            // Local stock drops by the stored count: with 5 in stock and 2 bought, it becomes 3.
            // The panel's cached entry is then updated, so redrawing the page later shows 3.
            currentInventory -= buyCount;
            _inventoryText.text = currentInventory.ToString();
            _parentForm.RefreshInventory(currentIndex, currentInventory);
        }

        public void Recycle()
        {
            // The null check and reset mean repeated Recycle calls return the icon to the pool
            // only once.
            if (_itemIcon != null)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
                _itemIcon = null;
            }

        }
    }
}
