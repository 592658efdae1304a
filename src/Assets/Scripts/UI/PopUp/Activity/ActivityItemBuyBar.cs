/*
 * One row of the item-exchange activity form. It shows a reward item, its price in the form's
 * activity currency and how many exchanges remain, and it runs the exchange. OnClick checks the
 * remaining count and the parent form's ItemNum, then opens a confirm dialog whose confirm action
 * is Exchange. Exchange blocks the parent form and sends the request, and OnExchangeBack unblocks
 * it and applies the server's result. The parent form supplies the currency config, the held
 * amount and the activity id, and Recycle returns the pooled icon.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityItemBuyBar : MonoBehaviour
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

        /// <summary>
        /// Taken from the pool on the first Init and reused by later ones. Recycle gives it back
        /// and clears it, so the next Init fetches a fresh icon.
        /// </summary>
        private DisplayRewardItemIcon _itemIcon;
        private UIActivityItemBuyForm _parentForm;
        /// <summary>
        /// Row index sent to the server to say which exchange entry is being bought.
        /// </summary>
        private int _index;
        private int _price;
        /// <summary>
        /// Quantity of the reward item received per exchange, shown in the confirm text.
        /// </summary>
        private int _costCount;
        private int _leftCount;

        /// <summary>
        /// data is a positional array: [0] reward type, [1] reward id, [2] reward count, [3] price,
        /// [4] exchange limit. count is how many exchanges were already used.
        /// </summary>
        public void Init(JsonData data, int index, int count, UIActivityItemBuyForm parent)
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
            _costIcon.SetImage(ItemConfig.Get(_parentForm.Config.ItemId).ItemIcon, 0);
            _priceText.text = (_price = (int)data[3]).ToString();
            // Remaining exchanges are clamped at zero; for example, limit 5 with 7 used shows 0,
            // not -2.
            _leftCountText.text = (_leftCount = Mathf.Max(0, (int)data[4] - count)).ToString();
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
            // Affordability is judged against the parent form's cached ItemNum, not against the
            // inventory.
            if (_parentForm.ItemNum < _price)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem, true);
                return;
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                new object[] { string.Format(GameConst.StringActivityExchangeComfirm, _price, ItemConfig.Get(_parentForm.Config.ItemId).ItemName, _costCount, _itemIcon.GetItemName()),
                               GameConst.StringConfirm, GameConst.StringCancel, (Action)Exchange, null
            });

        }

        private void Exchange()
        {
            // Touch stays blocked until the server replies. OnExchangeBack re-enables it before
            // checking the code, so a failed request doesn't leave the form locked.
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetAcitivityAction(_parentForm.ActcData.ActivityId,
                UrlData.ActivityAction.Exchange,
                _index,
                OnExchangeBack);
        }

        private void OnExchangeBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError("item exchange error,code = " + code);
                return;
            }
            // 'y' carries the new currency amount at index 1. The local remaining count and the
            // inventory are adjusted here instead of being reloaded.
            if (data.Keys.Contains("y"))
            {
                _parentForm.ItemNum = (int)data["y"][1];
                _leftCount = Mathf.Max(0, _leftCount - 1);
                _leftCountText.text = _leftCount.ToString();
                MonoBehaviourSingleton<InventoryManager>.Instance.AddConsumableItem(_parentForm.Config.ItemId, -_price);
            }
            // 'd' holds the granted items, which are added to the inventory.
            if (data.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"], true);
            }
        }
    }
}
