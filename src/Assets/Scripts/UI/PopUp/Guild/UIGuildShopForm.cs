/*
 * Shows the guild shop list, fetched again on each show, and the amount of token 9004 in the
 * reputation text. Each answer entry fills one GuildShopItem with its index, shop table id and
 * state. A failed request shows the error and closes the form. Items are recycled when the form
 * hides.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 公会商店：用公会声望购买商品，每件商品限购一次
    /// </summary>
    public class UIGuildShopForm : BaseForm
    {
        [SerializeField]
        private GuildShopItem _shopItem;

        [SerializeField]
        private Text _reputationText;

        private readonly List<GuildShopItem> _shopItems = new List<GuildShopItem>();

        public override void Init()
        {
            base.Init();
            _shopItems.Add(_shopItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            RefreshReputation();
            DisableFormTouch();
            ConnectServer.Instance.GetGuildShop(GuildShopBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _shopItems.Count; i++)
            {
                _shopItems[i].RecyleItem();
            }
        }

        /// <summary>
        /// 商店列表：每项[商店表ID, 状态(0可购买,1已售出)]
        /// </summary>
        private void GuildShopBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
                return;
            }
            // The answer is a bare array, so Count is the number of goods. For example,
            // [[3,0],[5,1]] gives item 0 with id 3 for sale and item 1 with id 5 sold.
            ShowListItems(_shopItems, _shopItem, jsonData.Count, (item, i) => item.Init(i, (int)jsonData[i][0], (int)jsonData[i][1]));
        }

        /// <summary>
        /// 刷新公会声望
        /// </summary>
        public void RefreshReputation()
        {
            _reputationText.text = MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9004).ToString();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }
    }
}
