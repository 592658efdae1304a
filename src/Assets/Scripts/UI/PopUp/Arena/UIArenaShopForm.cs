/*
 * Sells the goods listed by ShopArenaConfig for token 9011. Init builds one ArenaShopItem per
 * config entry, once. Each show refreshes the honour text and loads icons, and each hide recycles
 * the items. A purchase sends the config index and count. On success it applies any returned
 * tokens and items, then subtracts the cost from the local balance.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    /// <summary>
    /// 竞技场商店：用荣誉购买商品
    /// </summary>
    public class UIArenaShopForm : BaseForm
    {
        [SerializeField]
        private ArenaShopItem _shopItem;

        [SerializeField]
        private Text _honorText;

        private readonly List<ArenaShopItem> _shopItems = new List<ArenaShopItem>();

        public override void Init()
        {
            // After AddListItems, _shopItems is indexed like configs: item i is initialised with
            // config i's Id and entry.
            _shopItems.Add(_shopItem);
            ShopArenaConfig[] configs = ShopArenaConfig.GetValues();
            AddListItems(_shopItems, _shopItem, configs.Length);
            for (int i = 0; i < configs.Length; i++)
            {
                _shopItems[i].Init(configs[i].Id, configs[i]);
            }
            base.Init();    // after the goods are made, so that their buttons are handed to OnClick too
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            RefreshHonor();
            for (int i = 0; i < _shopItems.Count; i++)
            {
                _shopItems[i].LoadIcon();
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _shopItems.Count; i++)
            {
                _shopItems[i].Recycle();
            }
        }

        private void RefreshHonor()
        {
            _honorText.text = MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9011).ToString();
        }

        /// <summary>
        /// 购买第index个商品count个
        /// </summary>
        public void Buy(int index, int count)
        {
            DisableFormTouch();
            // The cost is fixed when the callback is built, as Price[1] of that config times
            // count. For example, Price[1] = 50 and count 3 give 150. The same index goes to the
            // server and to ShopArenaConfig.Get.
            ConnectServer.Instance.GetArenaShopBuy(index, count, (code, jsonData) => BuyBack(code, jsonData, ShopArenaConfig.Get(index).Price[1] * count));
        }

        private void BuyBack(int code, JsonData jsonData, int price)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            if (jsonData.Keys.Contains("z"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
            }
            if (jsonData.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            }
            MonoBehaviourSingleton<InventoryManager>.Instance.MinusItem(4, 9011, price);   // the tokens the answer carries hold no honour
            RefreshHonor();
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
                    // Any other button is treated as a buy button if it or one of its parents
                    // carries an ArenaShopItem, and that item's Buy runs. Other buttons are
                    // ignored.
                    ArenaShopItem item = button.GetComponentInParent<ArenaShopItem>();
                    if (item != null)
                    {
                        item.Buy();
                    }
                    break;
            }
        }
    }
}
