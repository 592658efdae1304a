/*
 * One entry of the king shop. It shows an item and its price from KingShopConfig and buys it with
 * token 9007. Init fills the entry for a shop slot, and the click handler either opens the buy
 * form or, when the balance can't cover one unit, sends the player to the parent panel's obtain
 * form. The buy callback updates tokens and items, then asks the parent panel to redraw the
 * displayed balance.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingShopItem : CacheGameObjectMonoBehaviour
    {
        [SerializeField] private Text _price;
        [SerializeField] private Transform _iconParent;
        [SerializeField] private Text _nameText;

        private KingShopPanel _parentForm;
        private KingShopConfig _config;
        private DisplayRewardItemIcon _itemIcon;
        private int itemPrice;
        private int currentIndex;
        private BaseItem _item;
        public void Init(int index, int itemid, KingShopPanel parent)
        {
            CacheGameObject.SetActive(true);
            _parentForm = parent;
            currentIndex = index;
            // The icon is taken from the pool once and reused across Init calls until Recycle
            // returns it.
            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_iconParent);
            }
            _config = KingShopConfig.Get(itemid);
            // Item is a JSON array of three ints passed to TransformItem. Of the Price array, only
            // the third element is used, as the unit price.
            JsonData itemdata =  JsonMapper.ToObject(_config.Item);
            _item = ItemTransformer.TransformItem((int)itemdata[0], (int)itemdata[1], (int)itemdata[2]);
            _itemIcon.Init(_item, ItemIconOption.HideNameEnableTouch, ShowType.Display);

            _nameText.text = _item.GetItemName();

            JsonData price = JsonMapper.ToObject(_config.Price);

            itemPrice = (int)price[2];
            _price.text = itemPrice.ToString();
        }

        public void BuyBtnOnClick()
        {
            // The balance must cover at least one unit. The quantity is chosen in the buy form,
            // which calls Buy with the count.
            if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9007, (ulong)itemPrice))
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBuyItemForm, new object[]
					{
						new ShopItemData(_item, currentIndex, 9007, itemPrice, 0, 10),
						new System.Action<int>(Buy)
					});
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipKingWorshipIsNotEnough);
                // When the balance is short, the player sees a tip and then the parent panel's
                // obtain form for the token.
                _parentForm.BuyWorship();
            }
        }
        private void Buy(int count)
        {
            _parentForm.DisableFormTouch();
            // currentIndex is the slot's absolute position across all pages, set by the panel as
            // page offset plus row, and it is what the server receives.
            ConnectServer.Instance.GetKingBattleShopBuy(currentIndex,count,ServerBack);
        }

        private void ServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                // Any error closes the whole shop form instead of just showing a tip.
                MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIKingShopForm);
                return;
            }

            // "z" refreshes token balances and "d" adds bought items; either key may be missing.
            if (data.Keys.Contains("z"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
            }
            if (data.Keys.Contains("d"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"]);
            }

            _parentForm.RefreshWorship();
        }

        /// <summary>
        /// Safe to call repeatedly; the icon is returned only once, then cleared.
        /// </summary>
        public void Recycle()
        {
            if (_itemIcon != null)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
                _itemIcon = null;
            }
        }
    }
}
