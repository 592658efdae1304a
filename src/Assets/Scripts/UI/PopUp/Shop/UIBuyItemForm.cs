/*
 * Quantity picker for a shop item that leaves the actual purchase to a callback supplied by the
 * caller. OnFormShow reads the item, an Action<int> callback and an optional quantity cap from its
 * arguments. SetItem fills the texts, limits the bar by what the token balance affords and shows
 * the token's icon. A Buy click checks the balance for price times quantity, closes the form and
 * passes the chosen quantity to the callback. Refresh keeps the total price current while the bar
 * changes.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Shop;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Shop
{
    public class UIBuyItemForm : BaseFormWithPureItemIcon
    {
        #region serializeField

        [SerializeField] private Text _nameText;
        [SerializeField] private Text _priceText;
        [SerializeField] private Text _discribeText;
        [SerializeField] private Text _totoalPriceText;
        [SerializeField] private NumberBar _buyNumberBar;
        [SerializeField] private Image[] _tokenImages;

        #endregion

        #region Private field

        private ShopItemData _shopItemData;

        /// <summary>
        /// Receives the chosen quantity; when it is null, an affordable Buy click does nothing.
        /// </summary>
        private event Action<int> OnItemBuy;

        /// <summary>
        /// Set from the optional third argument and clamped to 9999, before SetItem narrows it
        /// further by balance.
        /// </summary>
        private int _maxBuyCount;

        #endregion

        #region Public Methods

        public void SetItem(ShopItemData shopItemData)
        {
            SetItem(shopItemData.Item);
            _nameText.text = QualityColor.TransToColor(shopItemData.Item.ItemName, shopItemData.Item.Quality);
            _discribeText.text = shopItemData.Item.Discribe;
            _priceText.text = shopItemData.Price.ToString();
            // Example: 250 tokens at price 30 afford 8; with a cap of 5 the bar tops out at 5.
            _maxBuyCount = Mathf.Min((int)(InventoryManager.Instance.GetTokenAmount(_shopItemData.TokenId) / (float)_shopItemData.Price), _maxBuyCount);
            _buyNumberBar.Init(1, _maxBuyCount, 1, 1);
            // Every token image shows the icon from the token's ItemTokenConfig entry.
            var sprite = SpriteManager.Instance.GetSprite(ItemTokenConfig.Get(shopItemData.TokenId).ItemIcon);
            for (int i = 0; i < _tokenImages.Length; i++)
            {
                _tokenImages[i].sprite = sprite;
            }
        }

        #endregion

        #region UI Interface

        public override void OnFormShow(params object[] param)
        {
            if (param == null)
            {
                CloseForm();
                return;
            }
            base.OnFormShow();
            _buyNumberBar.OnNumberChange += Refresh;
            _shopItemData = param[0] as ShopItemData;
            // The second argument is read unconditionally, while the third is optional.
            OnItemBuy = param[1] as Action<int>;
            if (param.Length > 2)
                _maxBuyCount = Mathf.Min((int)param[2], 9999);
            else
                _maxBuyCount = 9999;
            if (_shopItemData != null)
                SetItem(_shopItemData);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _buyNumberBar.OnNumberChange -= Refresh;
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
                        (ulong)_shopItemData.Price * (ulong)_buyNumberBar.GetAmount()))
                    {
                        if(OnItemBuy!=null)
                        {
                            // The form closes first, then the callback receives the bar's amount;
                            // no server call is made here.
                            CloseForm();
                            OnItemBuy(_buyNumberBar.GetAmount());
                        } 
                    }
                    else
                        ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem(_shopItemData.TokenId));
                    break;
            }
        }

        private void Refresh()
        {
            _totoalPriceText.text = (_shopItemData.Price*_buyNumberBar.GetAmount()).ToString();
        }

        #endregion
    }
}
