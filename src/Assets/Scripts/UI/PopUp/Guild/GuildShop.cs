/*
 * Builds one row of the guild shop pop-up and handles buying it. Init reads the item and the price
 * from GuildShopConfig as JSON arrays, shows a pooled reward icon and, when the row is still for
 * sale, wires the buy button to check the token balance before sending the purchase request.
 * ServerBack unlocks the parent form, then either marks the row sold and applies the returned
 * token and item data, or shows an error and closes the shop. RecyleItem hands the pooled icon
 * back, and the row reuses that icon across Init calls until it does.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildShopItem : MonoBehaviour
    {
        [SerializeField]
        private Text _price;
        [SerializeField]
        private GameObject _buyBtn;
        [SerializeField]
        private GameObject _selloffObj;
        [SerializeField]
        private Transform _iconParent;
        [SerializeField]
        private Text _nameText;
        private GuildShopConfig _config;
        private UIGuildShopForm _parentForm;
        private DisplayRewardItemIcon _itemIcon;
        /// <summary>
        /// The state value selects the row's look through RefreshState: 0 shows the buy button, 1
        /// shows the sold-off marker, and any other value hides both.
        /// </summary>
        public void Init(int index, int itemid, int state)
        {
            // The parent form is looked up once and cached, because ServerBack needs it to unlock
            // touch and refresh reputation.
            if (_parentForm == null)
            {
                _parentForm = ((UIGuildShopForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIGuildShopForm));
            }
            // An icon is taken from the pool only when the row holds none, so calling Init again
            // on the same row reuses it. RecyleItem returns it and clears the field.
            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_iconParent);
            }
            _config = GuildShopConfig.Get(itemid);
            // The config's Item text is a JSON array of three integers, passed in order to
            // ItemTransformer to build the displayed item.
            JsonData itemIndexData = JsonMapper.ToObject(_config.Item);
            BaseItem item = ItemTransformer.TransformItem((int)itemIndexData[0], (int)itemIndexData[1], (int)itemIndexData[2]);
            _itemIcon.Init(item, ItemIconOption.HideNameEnableTouch, ShowType.Display);
            _nameText.text = item.GetItemName();
            // Element 2 of the price array is the amount. The closure below captures the parsed
            // array, so the amount shown and the amount checked on click are the same value.
            JsonData priceItemIndexData = JsonMapper.ToObject(_config.Price);
            _price.text = priceItemIndexData[2].ToString();
            if (state == 0)
            {
                // OnClick is assigned rather than added, so initialising the row again replaces
                // the old handler instead of stacking a second one.
                EventTriggerListener.Get(_buyBtn).OnClick = delegate
                {
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9004, (ulong)((long)((int)priceItemIndexData[2]))))
                    {
                        // Touch is blocked until the reply arrives. ServerBack re-enables it on
                        // both success and error, so a request cannot be sent twice.
                        _parentForm.DisableFormTouch();
                        ConnectServer.Instance.GetGuildShopBuy(index, ServerBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildReputationIsNotEnough, true);
                    }
                };
            }
            RefreshState(state);
        }
        private void RefreshState(int state)
        {
            _selloffObj.SetActive(state == 1);
            _buyBtn.SetActive(state == 0);
        }
        public void RecyleItem()
        {
            if (_itemIcon != null)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
                _itemIcon = null;
            }
        }
        private void ServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code == 0)
            {
                RefreshState(1);
                // Both "z" (token balance) and "d" (granted items) are optional in the reply, and
                // each is applied only when present.
                if (data.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                }
                if (data.Keys.Contains("d"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(data["d"], true);
                }
                _parentForm.RefreshReputation();
            }
            else
            {
                ErrorCode.GuildOperateErrorTips(code);
                MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIGuildShopForm);
            }
        }
    }
}
