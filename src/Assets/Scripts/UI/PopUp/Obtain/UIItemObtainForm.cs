/*
 * This popup shows an item together with the bars listing where it can be obtained. When the item
 * is sold in the shop, it also offers a purchase panel with a quantity bar and price totals.
 * OnFormShow picks one of two layouts. Shop items are looked up first in ShopItemConfig and then
 * in ShopGemConfig to get the tab, index, currency and unit price. Obtain bars come from a small
 * pool that OnFormShow draws on and OnFormHide refills. A purchase covers the form while the
 * server request runs, and OnBuyBack uncovers it, updates the inventory and closes the form.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.UI.Forms.Shop;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Obtain
{
	public class UIItemObtainForm : BaseFormWithPureItemIcon
	{
		[SerializeField]
		private Text _shopBuyItemNameText;
		[SerializeField]
		private GameObject _shopBuyGameObject;//购买栏
		[SerializeField]
		private NumberBar _numberBar;//数量栏
		[SerializeField]
		private Text _priceText;//单价
		[SerializeField]
		private Text _totalPriceText;//总价
		[SerializeField]
		private ScrollRect _shopBuyScrollRect;//购买栏
		/// <summary>
		/// The grid components are taken from the scroll rects in Init rather than serialized.
		/// </summary>
		private GridLayoutGroup _shopBuyGridLayoutGroup;
		private RectTransform _shopBuyGridRectTransform;

		[SerializeField]
		private GameObject _normalGameObject;//普通栏
		[SerializeField]
		private PureItemIcon _normalItemIcon;//物品栏
		[SerializeField]
		private Text _normalItemNameText;//物品名称
		[SerializeField]
		private ScrollRect _normalScrollRect;
		private GameObject _normalScrollRectGameObject;
		private GridLayoutGroup _normalGridLayoutGroup;
		private RectTransform _normalGridRectTransform;

		/// <summary>
		/// These three are set only on the shop path and are used by the quantity limit, the price
		/// text and the purchase.
		/// </summary>
		private int _tokenId;//货币Id(购买货币)
		private int _itemPrice;//物品单价
		private int _itemTotalPrice;//物品总价

        [SerializeField]
        private ObtainBar _obtainBar;
		[SerializeField]
		private Transform _obtainPoolTransform;
		/// <summary>
		/// Pool of inactive bars; it starts out holding the serialized template bar itself.
		/// </summary>
		private List<ObtainBar> _obtainBars;

		private BaseItem _item;//当前物品

		/// <summary>
		/// _shopTap and _itemIndex together identify the shop entry sent in the purchase request.
		/// </summary>
		private ShopTabs _shopTap;//类型ID(购买索引)
		private int _itemIndex;//品ID("物品"索引)



		public override void Init()
		{
       		base.Init();
           // Seeding the pool with the template means the first bar shown reuses the template
           // instead of cloning it.
           _obtainBars = new List<ObtainBar>(5) {_obtainBar};
   
			_shopBuyGridLayoutGroup = _shopBuyScrollRect.GetComponentInChildren<GridLayoutGroup>();
			_shopBuyGridRectTransform = _shopBuyGridLayoutGroup.GetComponent<RectTransform>();
			_normalGridLayoutGroup = _normalScrollRect.GetComponentInChildren<GridLayoutGroup>();
			_normalGridRectTransform = _normalGridLayoutGroup.GetComponent<RectTransform>();
            _normalScrollRectGameObject = _normalScrollRect.gameObject;
		}

		/// <summary>
		/// param[0] must be a BaseItem, otherwise the form closes at once. An optional int in
		/// param[1] gives the requested quantity in single units.
		/// </summary>
		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
			_item = param[0] as BaseItem;
			if (_item == null)
			{
				CloseForm();
				return;
			}
			string itemName = _item.ItemName;

			if (_item.IsInShop)
			{
				_shopBuyGameObject.SetActive(true);
				_normalGameObject.SetActive(false);
				SetItem(_item);
				bool isFind = false;
				float num = 1f;

				//遍历字典查找消耗品
				for (int i = 0; i < ShopItemConfig.GetDictionary().Count; i++)
				{
					//查找(Key==消耗品Id)
					if (ShopItemConfig.Get(i+1).Buy[1] == _item.ItemId)
					{
						isFind = true;
						// _itemIndex stores the zero-based loop position, while the config itself
						// is fetched with key i + 1.
						_itemIndex = i;
						ShopItemConfig config = ShopItemConfig.Get(i + 1);
						_shopTap = ShopTabs.Consumable;
						_tokenId = config.Price[0];
						_itemPrice = config.Price[1];
						//物品数量

						if (config.Buy[2] != 1)
						{
							itemName = _item.ItemName + "*" + config.Buy[2];
						}
						// num is the number of units in one shop bundle and is used below to turn
						// the requested units into bundle purchases.
						num = config.Buy[2];
						break;
					}
				}
				_shopBuyItemNameText.text = itemName;
				//遍历宝石转换查找宝石(物品名称转换)
				if (!isFind)
				{
					int[] keys = ShopGemConfig.GetKeys();
					for (int i = 0; i < keys.Length; i++)
					{
						if (keys[i] == _item.ItemId)
						{
							isFind = true;
							// For gems, the index is the key's position in the key array.
							_itemIndex = i;
							ShopGemConfig config = ShopGemConfig.Get(_item.ItemId);
							_shopTap = ShopTabs.Stone;
							_tokenId = config.Price[0];
							_itemPrice = config.Price[1];
							num = 1f;
							break;
						}
					}
				}

				if (!isFind)
				{
					Debug.LogError(_item.ItemId + "is not in shop list!");
					// Returning here leaves the purchase panel active but never subscribes
					// RefreshPrice or fills the obtain bars.
					return;
				}
				_priceText.text = _itemPrice.ToString();
				// Subscribed on every shop show and removed in OnFormHide, so repeated shows do
				// not stack the handler.
				_numberBar.OnNumberChange += RefreshPrice;
				// The maximum quantity is how many the player can afford, capped at 9999 and never
				// below 1. For example, 250 tokens at a price of 30 gives floor(8.33) = 8; 0
				// tokens gives 1.
				int maxNumber = Mathf.Max(1, Mathf.Min(Mathf.FloorToInt((float)MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(_tokenId) / _itemPrice), 9999));
				// The requested units are rounded up to whole bundles. For example, param[1] = 5
				// with a bundle of 3 gives ceil(1.67) = 2. A result of 0 or a missing param gives
				// 1.
				_numberBar.Init(param.Length > 1 && Mathf.CeilToInt(((int)param[1] / num)) > 0 ? Mathf.CeilToInt(((int)param[1] / num)) : 1, maxNumber, 1, 1);
				for (int i = 0; i < _item.Obtains.Length; i++)
				{
					GetObtainBar(_shopBuyGridRectTransform).Init(_item.Obtains[i]);
				}

				// The grid is at least four rows tall and grows by one row height (cell height
				// plus spacing) per bar above four.
				if (_item.Obtains.Length > 4)
				{
					_shopBuyGridRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,_item.Obtains.Length * (_normalGridLayoutGroup.cellSize.y + _normalGridLayoutGroup.spacing.y));
				}
				else
				{
					_shopBuyGridRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 4 * (_normalGridLayoutGroup.cellSize.y + _normalGridLayoutGroup.spacing.y));
				}

				// Scrolls back to the top, since the bars are refilled on every show.
				_shopBuyScrollRect.verticalNormalizedPosition = 1f;
			}
			else
			{
				_shopBuyGameObject.SetActive(false);
				_normalGameObject.SetActive(true);
				_normalItemIcon.Init(_item);
				_normalItemNameText.text = _item.GetItemName();

				for (int i = 0; i < _item.Obtains.Length; i++)
				{
					GetObtainBar(_normalGridRectTransform).Init(_item.Obtains[i]);
				}

				// The list is hidden when there are no sources or when the only source id is 0.
				if(_item.Obtains.Length == 0 || (_item.Obtains.Length == 1 && _item.Obtains[0] == 0))
				{
					_normalScrollRectGameObject.SetActive(false);
				}
				else
				{
					if(!_normalScrollRectGameObject.activeSelf)
					{
						_normalScrollRectGameObject.SetActive(true);
					}
					// Up to seven bars fit a fixed seven-row grid with scrolling turned off. Above
					// seven, the grid grows with the count and scrolling is enabled.
					if (_item.Obtains.Length > 7)
					{
						_normalGridRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,_item.Obtains.Length * (_normalGridLayoutGroup.cellSize.y + _normalGridLayoutGroup.spacing.y));
                        _normalScrollRect.verticalNormalizedPosition = 1f;
						_normalScrollRect.enabled = true;
					}
					else
					{
						_normalGridRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 7 * (_normalGridLayoutGroup.cellSize.y + _normalGridLayoutGroup.spacing.y));
                        _normalScrollRect.verticalNormalizedPosition = 1f;
						_normalScrollRect.enabled = false;
					}
				}
				
			}
		}

        /// <summary>
        /// Also runs after a purchase reply and as the callback from the insufficient-currency
        /// form. It resets the quantity bar's maximum to what the current tokens can afford,
        /// keeping the chosen amount.
        /// </summary>
        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            //单品购买时宝石充值没建立事件
            if (_item != null && _item.IsInShop)
            {
                //刷新数量控制条
                _numberBar.Init(_numberBar.GetAmount(), Mathf.FloorToInt((float)MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(_tokenId) / _itemPrice), 1, 1);
            }
        }

		//刷新价格
		private void RefreshPrice()
		{
			// Called on every quantity change. The total is the unit price times the bundle count,
			// so it is a cost in _tokenId currency.
			_totalPriceText.text = (_itemPrice * _numberBar.GetAmount()).ToString();
		}


		/// <summary>
		/// Undoes what OnFormShow did for the matching layout, returning the bars to the pool and
		/// clearing _item so a later show starts fresh.
		/// </summary>
		public override void OnFormHide()
		{
			base.OnFormHide();
			if (_item != null)
			{
				if (_item.IsInShop)
				{
					RecycleItem();
					_numberBar.OnNumberChange -= RefreshPrice;
					RecycleObtainBars(_shopBuyGridRectTransform);
					
				}
				else
				{
					RecycleObtainBars(_normalGridRectTransform);
					_normalItemIcon.RecycleItemIcon(true);
				}
				_item = null;
			}

			_shopBuyGameObject.SetActive(false);
			_normalGameObject.SetActive(false);
		}

        /// <summary>
        /// Takes the first pooled bar or clones the template when the pool is empty, then activates
        /// it under the given grid. Passing false to SetParent keeps its local layout values.
        /// </summary>
        private ObtainBar GetObtainBar(Transform gridTransform)
        {
            ObtainBar obtainBar = null;
            if (_obtainBars.Count > 0)
            {
                obtainBar = _obtainBars[0];
                _obtainBars.RemoveAt(0);
            }
            else
            {
                obtainBar = Instantiate(_obtainBar);
            }
            obtainBar.gameObject.SetActive(true);
            obtainBar.transform.SetParent(gridTransform, false);
            return obtainBar;
        }

        /// <summary>
        /// Moves every child of the grid back to the pool container, so the grid must contain
        /// nothing but obtain bars. Reparenting removes child 0 each time, which is what ends the
        /// loop.
        /// </summary>
        private void RecycleObtainBars(Transform gridTransform)
        {
            while (gridTransform.childCount > 0)
            {
                Transform t = gridTransform.GetChild(0);
                t.SetParent(_obtainPoolTransform);
                t.gameObject.SetActive(false);
                _obtainBars.Add(t.GetComponent<ObtainBar>());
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
				case "Buy":
					//检查货币
					if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(_tokenId, (ulong)(_itemPrice * _numberBar.GetAmount())))
					{
						// The form stays covered until OnBuyBack calls OnFormDiscover. The request
						// sends the tab as its enum value plus one, the shop index and the bundle
						// count.
						OnFormCover();
						ConnectServer.Instance.GetShopBuy((int)_shopTap + 1, _itemIndex, _numberBar.GetAmount(), OnBuyBack);
					}
					else
					{
						// OnFormDiscover is passed so that the quantity limit is recomputed when
						// that form hands control back.
						ShowForm(UIFormId.UInsufficientForm, GameConst.GetTokenNeed(_tokenId), (Action)OnFormDiscover);//充值界面
					}
					break;
				case "Pay":
					ShowForm(UIFormId.UIPayForm);//充值界面
					break;
			}
		}


		/// <summary>
		/// 购买反馈
		/// </summary>
		/// <param name="jsonData"></param>
		private void OnBuyBack(int code, JsonData jsonData)
		{
			OnFormDiscover();
			if (code == 0)
			{
				MonoBehaviourSingleton<InventoryManager>.Instance.AddConsumableItem((int)jsonData["d"][0][0], (int)jsonData["d"][0][1]);
				ConsumableItem item = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem((int)jsonData["d"][0][0]);


				// The item tip index is reset before the tip that names the received item in its
				// quality color.
				MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
				MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(QualityColor.TransToColor(item.ItemName, item.Quality), (int)jsonData["d"][0][1], true);

				MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
				CloseForm();
			}
			else
			{
				Debug.Log("Error" + code);
			}
		}
	}
}
