/*
 * Shows one shop consumable with a quantity bar, buys it from the server and adds the result to
 * the inventory. OnFormShow takes the ShopItemData from its first argument, stores it and fills
 * the form through SetItem, which caps the bar at what the current token balance affords. While
 * the form is shown, Refresh keeps the total price in step with the bar. A Buy click checks the
 * balance, covers the form and sends the request. OnBuyBack then uncovers the form, adds the
 * bought item according to the shop tab, shows a gain tip, refreshes tokens and closes.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Shop
{
    public class UIBuyConsumableForm : BaseFormWithPureItemIcon
    {
        public Text NameText;
        public Text PriceText;
        public Text DiscribeText;
        public Text TotoalPriceText;
        public NumberBar BuyNumberBar;
        /// <summary>
        /// Set in OnFormShow and read by SetItem, the buy click, OnBuyBack and Refresh. SetItem
        /// reads the token id and price for its cap from this field, so the field has to be
        /// assigned first, as OnFormShow does.
        /// </summary>
        private ShopItemData _shopItemData;

        public void SetItem(ShopItemData shopItemData)
        {
            var item = shopItemData.Item;
            SetItem(item);
            NameText.text = QualityColor.TransToColor(item.ItemName, item.Quality);
            DiscribeText.text = item.Discribe;
            PriceText.text = shopItemData.Price.ToString();
            // The max quantity is the whole number of units the balance buys, capped at 9999: 250
            // tokens at price 30 gives 8.33, which is truncated to 8.
            int max =
                Mathf.Min(
                    (int) (
                          InventoryManager.Instance.GetTokenAmount(_shopItemData.TokenId)/(float) _shopItemData.Price),
                    9999);
            BuyNumberBar.Init(1, max, 1, 1);
        }

        public override void OnFormShow(params object[] objects)
        {
            if (objects == null)
            {
                CloseForm();
                return;
            }
            base.OnFormShow();
            // Subscribed on every show and removed in OnFormHide, so the handler is not added
            // twice.
            BuyNumberBar.OnNumberChange += Refresh;
            _shopItemData = objects[0] as ShopItemData;
            if (_shopItemData != null)
                SetItem(_shopItemData);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            BuyNumberBar.OnNumberChange -= Refresh;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Buy":
                    if (InventoryManager.Instance.IsTokenEnough(_shopItemData.TokenId,
                        (ulong) _shopItemData.Price*(ulong) BuyNumberBar.GetAmount()))
                    {
                        // Covers the form until OnBuyBack uncovers it, whatever the result code.
                        OnFormCover();
                        ConnectServer.Instance.GetShopBuy(_shopItemData.ServerTabIndex, _shopItemData.ItemIndex,
                            BuyNumberBar.GetAmount(), OnBuyBack);
                    }
                    else
                        ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem(_shopItemData.TokenId));
                    break;
            }
        }

        private void OnBuyBack(int code, JsonData jsonData)
        {
            OnFormDiscover();
            if (code != ErrorCode.ERROR_SUCCESS)
            {
                Debug.Log("Error" + code);
                return;
            }
            BaseItem item;
            // Cases are the server tab index minus one, so tabs 2 to 6 are handled; ServerTabIndex
            // 4 reaches case 3, which adds a chest only when the good is a ChestItem.
            switch (_shopItemData.ServerTabIndex - 1)
            {
                case 1:
                case 2:
                    // The first entry of d[0] is the item id, used for both the add and the
                    // lookup; the second is passed as the amount and is also shown in the tip.
                    InventoryManager.Instance.AddConsumableItem((int) jsonData["d"][0][0], (int) jsonData["d"][0][1]);
                    item = InventoryManager.Instance.GetConsumableItem((int) jsonData["d"][0][0]);
                    break;
                case 3:
                    if (!(_shopItemData.Item is ChestItem))
                        goto case 4;   // the pet tab's goods are consumables; a consumable-tab chest good comes here too
                    InventoryManager.Instance.AddChestItem((int) jsonData["d"][0][0], (int) jsonData["d"][0][1]);
                    item = InventoryManager.Instance.GetChestItem((int) jsonData["d"][0][0]);
                    break;
                case 4:
                    InventoryManager.Instance.AddConsumableItem((int) jsonData["d"][0][0], (int) jsonData["d"][0][1]);
                    item = InventoryManager.Instance.GetConsumableItem((int) jsonData["d"][0][0]);
                    break;
                case 5:
                    InventoryManager.Instance.AddConsumableItem((int) jsonData["d"][0][0], (int) jsonData["d"][0][1]);
                    item = InventoryManager.Instance.GetConsumableItem((int) jsonData["d"][0][0]);
                    break;
                default:
                    // Any other tab returns here, so no tip, token refresh or close happens and
                    // the form stays open.
                    Debug.LogError("new tap");
                    return;
            }
            MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
            MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(
                QualityColor.TransToColor(item.ItemName, item.Quality),
                (int) jsonData["d"][0][1], true);
            // The z entry carries the server's token amounts, which replace the local ones after
            // the purchase.
            InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            CloseForm();
        }

        private void Refresh()
        {
            // The total shown is the unit price times the bar's current amount.
            TotoalPriceText.text = (_shopItemData.Price*BuyNumberBar.GetAmount()).ToString();
        }
    }
}
