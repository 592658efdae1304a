/*
 * One goods row of the activity shop form. Unlike the item-exchange row, each goods row names its
 * own cost item, so price checks and the cost display read the inventory for that item rather than
 * a form-wide currency. Init reads the row from a positional JSON array, and OnClick checks
 * remaining purchases and funds before opening a confirm dialog. Exchange blocks the parent form
 * and sends a buy request for _index. OnExchangeBack unblocks the form and applies the granted
 * items, the spent cost and the lower remaining count.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Tools;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityShopItem : MonoBehaviour
    {
        [SerializeField]
        private Text _itemName;
        [SerializeField]
        private Text _leftCountText;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private AsynchronousImage _costIcon;
        [SerializeField]
        private Transform _itemParent;
        [SerializeField]
        private GameObject _saleFlag;
        [SerializeField]
        private Text _saleNum;

        /// <summary>
        /// Pooled icon fetched on the first Init, reused afterwards, and returned by Recycle.
        /// </summary>
        private DisplayRewardItemIcon _itemIcon;
        private UIActivityShopForm _parentForm;
        private int _index;
        private int _price;
        /// <summary>
        /// Discount value from the server; at 10 or more, no sale flag is shown.
        /// </summary>
        private int _saleCount;
        private int _costCount;
        private int _leftCount;
        /// <summary>
        /// Built with count 1 only to read the cost item's icon and name.
        /// </summary>
        private BaseItem _costItem;
        private int _costItemType;
        private int _costItemId;

        /// <summary>
        /// data layout: [0] goods type, [1] goods id, [2] goods count, [3] purchase limit, [4] cost
        /// item type, [5] cost item id, [6] price, [7] discount. count is the number of purchases
        /// already made.
        /// </summary>
        public void Init(JsonData data, int index, int count, UIActivityShopForm parent)
        {
            _parentForm = parent;
            _index = index;
            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_itemParent);
            }
            int type = (int)data[0];
            int id = (int)data[1];
            BaseItem item = ItemTransformer.TransformItem(type, id, _costCount = (int)data[2]);
            _itemIcon.Init(item, ItemIconOption.HideNameEnableTouch, ShowType.Display);
            _itemName.text = item.GetItemName();
            _costItemType = (int)data[4];
            _costItemId = (int)data[5];
            _costItem = ItemTransformer.TransformItem(_costItemType, _costItemId, 1);
            _costIcon.SetImage(_costItem.ItemIconId, 0);
            _price = (int)data[6];
            // Remaining purchases clamp at zero; for example, limit 3 with 4 bought shows 0.
            _leftCountText.text = (_leftCount = Mathf.Max(0, (int)data[3] - count)).ToString();

            _saleCount = (int)data[7];
            _saleFlag.SetActive(_saleCount < 10);
            if (_saleCount < 10)
            {
                _saleNum.text = GameConst.GetDiscountString(_saleCount);
            }

            UpdatePriceText();
        }

        /// <summary>
        /// Public so the form can refresh it after holdings change. The held amount is formatted
        /// with StringGreenContent when it covers the price and StringRedContent otherwise, then
        /// followed by "/price". For example, 120 held at price 100 picks the green format for 120,
        /// then appends /100.
        /// </summary>
        public void UpdatePriceText()
        {
            var c = MonoBehaviourSingleton<InventoryManager>.Instance.GetItemCount(_costItemType, _costItemId);
            _priceText.text = string.Format(c >= _price ?
                                GameConst.StringGreenContent : GameConst.StringRedContent,
                                NumberFormater.FormatNumber(c)) +
                                "/" + NumberFormater.FormatNumber(_price);
        }

        public void Recycle()
        {
            if (_itemIcon != null)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
                _itemIcon = null;
            }
        }

        public void OnClick()
        {
            if (_leftCount <= 0)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringExchangeTimeNotEnough, true);
                return;
            }
            // Funds are checked against the live inventory count of this row's cost item.
            if (MonoBehaviourSingleton<InventoryManager>.Instance.GetItemCount(_costItemType, _costItemId) < _price)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem, true);
                return;
            }

            // The confirm dialog gets the message, the two button labels and Exchange as the
            // confirm action; the last slot is null.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                new object[] { string.Format(GameConst.StringActivityExchangeComfirm, _price, _costItem.ItemName, _costCount, _itemIcon.GetItemName()),
                               GameConst.StringConfirm, GameConst.StringCancel, (Action)Exchange, null
            });
        }

        private void Exchange()
        {
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetAcitivityAction(_parentForm.ActcData.ActivityId,
                UrlData.ActivityAction.Buy,
                _index,
                OnExchangeBack);
        }

        private void OnExchangeBack(int code, JsonData data)
        {
            // Touch is restored before the result code is checked, so an error doesn't leave the
            // form locked.
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError("item exchange error,code = " + code);
                return;
            }
            if (data.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"], true);
            }
            // On 'y', the remaining count drops by one, the cost is deducted from the inventory
            // locally, and the form is asked to refresh its item numbers.
            if (data.Keys.Contains("y"))
            {
                _leftCount = Mathf.Max(0, _leftCount - 1);
                _leftCountText.text = _leftCount.ToString();
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItem(_costItemType, _costItemId, -_price);
                _parentForm.RefreshItemNums();
            }
        }
    }
}
