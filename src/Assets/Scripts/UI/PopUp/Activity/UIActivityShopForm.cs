/*
 * Shows an activity exchange shop whose goods come from the activity config's ShopList. OnFormShow
 * requests activity info with touch disabled. OnActivityInfoBack then pairs each ShopList entry
 * with the count already bought from the reply and fills one pooled shop item per entry. Each item
 * gets this form, which exposes ActcData, and items can call RefreshItemNums to update prices
 * after an exchange.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    /// <summary>
    /// 活动商店：用活动道具兑换商品，每个商品限购
    /// </summary>
    public class UIActivityShopForm : BaseFormWithHelp
    {
        [SerializeField]
        private ActivityBar _activityBar;

        [SerializeField]
        private Text _activityTimeText;

        [SerializeField]
        private Text _activityRuleText;

        [SerializeField]
        private ActivityShopItem _shopItem;

        /// <summary>
        /// Pool of shop items whose first entry is the serialized template, added in Init.
        /// </summary>
        private readonly List<ActivityShopItem> _shopItems = new List<ActivityShopItem>();

        /// <summary>
        /// 当前活动
        /// </summary>
        public ActivityData ActcData { get; private set; }

        private Actv10StoreConfig _config;

        public override void Init()
        {
            base.Init();
            _shopItems.Add(_shopItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The first parameter must be the ActivityData; otherwise the form closes.
            ActcData = param[0] as ActivityData;
            if (ActcData == null)
            {
                CloseForm();
                return;
            }
            _config = Actv10StoreConfig.Get(ActcData.ConfigId);
            _activityBar.Init(ActcData);
            _activityTimeText.text = ActcData.ActivityTimeString;
            _activityRuleText.text = _config.Desc;
            DisableFormTouch();
            ConnectServer.Instance.GetActivityInfo(ActcData.ActivityId, OnActivityInfoBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _shopItems.Count; i++)
            {
                // Every pooled item is recycled, whether it is shown or not.
                _shopItems[i].Recycle();
            }
        }

        /// <summary>
        /// 活动信息：[4]为各商品已兑换次数
        /// </summary>
        private void OnActivityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                CloseForm();
                return;
            }
            JsonData bought = jsonData[4];
            JsonData shopList = JsonMapper.ToObject(_config.ShopList);
            ShowListItems(_shopItems, _shopItem, shopList.Count, (item, i) =>
            {
                // A missing or null count means nothing has been bought yet; e.g. a reply array of
                // length 2 gives the third item onward a count of 0.
                int count = bought != null && i < bought.Count && bought[i] != null ? (int)bought[i] : 0;
                // Goods are numbered from 1, so the first ShopList entry gets id 1.
                item.Init(shopList[i], i + 1, count, this);
                EventTriggerListener.Get(item.gameObject).OnClick = OnClick;   // the copies too
            });
        }

        /// <summary>
        /// 兑换后刷新各商品的道具数量
        /// </summary>
        public void RefreshItemNums()
        {
            for (int i = 0; i < _shopItems.Count; i++)
            {
                // Inactive pooled copies are skipped.
                if (_shopItems[i].gameObject.activeSelf)
                {
                    _shopItems[i].UpdatePriceText();
                }
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                default:
                    // Other buttons are routed to the shop item that contains them.
                    ActivityShopItem item = button.GetComponentInParent<ActivityShopItem>();
                    if (item != null)
                    {
                        item.OnClick();
                    }
                    break;
            }
        }
    }
}
