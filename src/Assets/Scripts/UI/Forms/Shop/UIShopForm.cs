/*
 * Drives the shop window: six ShopItem slots show one page of the current tab's ShopItemData list
 * from PlayerShopData, with paging, currency readouts, a paid list refresh and purchases.
 * OnFormShow picks the tab and the target page from its arguments. It then either shows straight
 * away when equipment data is already loaded, or disables touch and asks the server first, and
 * RequestBack finishes the show. ShowForm hooks token changes, selects the tab toggle and jumps to
 * the target page; OnFormHide unhooks the events and returns each slot's pooled icon. Equipment
 * purchases go straight to the server and are applied in OnBuyBack, while the other tabs open a
 * confirm form.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Shop
{
	public class UIShopForm : BaseFormWithHelp
	{
		[Space(5)]
		public Transform ShopItemmParent;
		public ShopItem ShopItemIns;

		public Text PageText;

		[Space(5)]
		public GameObject LeftPage;
		public GameObject RightPage;

		[Space(5)]
		public Text CoinText;
		public Text DiamondText;
		public Text RefreshText;
		public Image RefreshCurrencyImage;

		private int _targetPage;
		[HideInInspector]
		public ShopTabs CurrenShopTab;
		[SerializeField]
		private GameObject[] _refreshGameObjects; 

		public ShopToggle[] Toggles;
		/// <summary>
		/// Holds six slots after Init: the scene instance plus five clones.
		/// </summary>
		private List<ShopItem> _shopItems;

		private int _pageNum;
		/// <summary>
		/// One-based; ChangePage keeps it between 1 and _pageNum.
		/// </summary>
		private int _currentPage = 1;

		/// <summary>
		/// The ShopRefreshConfig key that sets the next refresh price; RefreshCurrency sets it.
		/// </summary>
		private int _shopConfigId;
		private bool _needChangePage;

		[Space(5)]
		public GameObject RedDot;

		public override void Init()
		{
			base.Init();
			InitItems();
		}

		/// <summary>
		/// Set after an equipment purchase while better equipment is still offered, so that
		/// ShowForm checks the equipment dot again.
		/// </summary>
		private bool _isEquipDataDirty;

		/// <summary>
		/// Touch is turned back on before any branch. Success stores the returned shop data and
		/// finishes the show, code 830 closes the form, and other codes are only logged.
		/// </summary>
		private void RequestBack(int errorCode,JsonData jsonData)
		{
			EnableFormTouch();
			switch (errorCode)
			{
				case ErrorCode.ERROR_SUCCESS:
					MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshShopData(jsonData);
					ShowForm();
					break;
				case 830:
					CloseForm();
					break;
				default:
					Debug.LogError(errorCode);
					break;
			}
		}

		private void InitItems()
		{
			_shopItems = new List<ShopItem>(6);

			// The scene instance serves as slot 0, so the loop from 1 adds five copies;
			// RefreshItems uses slots 0 to 5.
			_shopItems.Add(ShopItemIns);

			for (int i = 1; i < 6; i++)
			{
				_shopItems.Add(Instantiate(ShopItemIns, ShopItemmParent));
			}
		}

		public override void OnFormShow(params object[] objects)
		{
			if (objects != null && objects.Length > 0)
			{
				// objects[0] must be a ShopTabs and objects[1], if given, an int page; with no
				// arguments the form opens on Equipment, page 1.
				CurrenShopTab = (ShopTabs) objects[0];
			}
			else
			{
				CurrenShopTab = ShopTabs.Equipment;
			}
			_targetPage = objects!=null && objects.Length>1 ? (int)objects[1] : 1;
			// Reset because OnTabChange in ShowForm moves back to page one; the later jump uses
			// the difference, so a target of 3 gives ChangePage(2).
			_currentPage = 1;
			_needChangePage = _targetPage != _currentPage;

			// An existing Equipment list is taken to mean shop data has been loaded; otherwise the
			// show waits for the GetShopEquip reply.
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas.ContainsKey(ShopTabs.Equipment))
			{
				MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshEquipDot();
				ShowForm();
			}
			else
			{
				DisableFormTouch();
				ConnectServer.Instance.GetShopEquip((int errorCode, JsonData jsonData) => { RequestBack(errorCode, jsonData); });
			}

			// Removed again in OnFormHide.
			MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.OnShopDataChanged += RefreshShopData;
		}

		private void RefreshShopData()
		{
			// Only the Equipment tab is redrawn on a data change; ChangePage(0) keeps the current
			// page and repaints it.
			if (CurrenShopTab == ShopTabs.Equipment)
			{
				ChangePage(0);
			}
		}

		public override void OnFormHide()
		{
			base.OnFormHide();

			MonoBehaviourSingleton<InventoryManager>.Instance.OnTokenChange -= OnTokenChange;
			for (int i = 0; i < _shopItems.Count; i++)
			{
				_shopItems[i].RecycleItemIcon();
			}

			MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.OnShopDataChanged -= RefreshShopData;
		}

		public override void OnFormDiscover()
		{
			base.OnFormDiscover();
			RefreshCurrency();
		}

		private void ShowForm()
		{
			// Calls the base show directly, because this class's own OnFormShow would load the
			// data again.
			base.OnFormShow();
			CloseForm(UIFormId.UIPlayerInfoForm);
			// Checks the equipment dot again only after a purchase set the flag; if no better
			// equipment remains, the global shop red dot is cleared.
			if (_isEquipDataDirty && MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment)
			{
				MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshEquipDot();
				_isEquipDataDirty = false;
				if (!MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment)
				{
					MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ShopRed, false);
				}
			}
			OnTabChange(CurrenShopTab);
			RefreshCurrency();

			// Each toggle compares against CurrenShopTab, so the toggle visuals match the tab that
			// was chosen.
			for (int i = 0; i < Toggles.Length; i++)
			{
				Toggles[i].OnToggleChange(CurrenShopTab);
			}

			MonoBehaviourSingleton<InventoryManager>.Instance.OnTokenChange += OnTokenChange;

			if (_needChangePage)
			{
				ChangePage(_targetPage - _currentPage);
			}
			CheckShopRedDot();
		}

		private void CheckShopRedDot()
		{
			// Limited by both the six slots and the Equipment list length, whichever tab is shown.
			// The form's own dot appears only on the Equipment tab when better equipment exists.
			for (int i = 0; i < _shopItems.Count && i < MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[ShopTabs.Equipment].Count; i++)
			{
				_shopItems[i].RefreshRedDot();
			}
			RedDot.SetActive(CurrenShopTab== ShopTabs.Equipment && MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment);
		}

		private void ResetRedTipItem()
		{
			for (int i = 0; i < _shopItems.Count; i++)
			{
				_shopItems[i].RefreshRedDot();
			}
		}

		/// <summary>
		/// Only the two header currencies are handled; other token ids are ignored.
		/// </summary>
		private void OnTokenChange(int tokenId)
		{
			switch (tokenId)
			{
				case 9001:
					UpdateCoins();
					break;
				case 9002:
					UpdateDiamonds();
					break;
			}
		}

		private void RefreshCurrency()
		{
			UpdateCoins();
			UpdateDiamonds();

			int[] keys = ShopRefreshConfig.GetKeys();
			// The refresh count picks a key by position and is capped at the last key: with three
			// keys and five refreshes used, keys[2] applies. Price[0] is the token id and Price[1]
			// the amount.
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopRefreshTimes >= keys.Length)
			{
				_shopConfigId = keys[keys.Length - 1];
			}
			else
			{
				_shopConfigId = keys[MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopRefreshTimes];
			}

			RefreshText.text = ShopRefreshConfig.Get(_shopConfigId).Price[1].ToString();
			RefreshCurrencyImage.sprite =
				MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(
					MonoBehaviourSingleton<InventoryManager>.Instance
						.GetTokenItem(ShopRefreshConfig.Get(_shopConfigId).Price[0])
						.ItemIconId);
		}

		private void UpdateDiamonds()
		{
			DiamondText.text =
				MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9002).ToString();
		}

		private void UpdateCoins()
		{
			CoinText.text =
				NumberFormater.FormatNumber(
					MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9001));
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
					CloseForm();
					ShowForm(UIFormId.UIPlayerInfoForm);
					break;
				case "Left":
					ChangePage(-1);
					break;
				case "Right":
					ChangePage(1);
					break;
				case "Refresh":
					// The refresh price is checked against the inventory first; if the player is
					// short, the obtain form for that token opens and no request is sent.
					if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(ShopRefreshConfig.Get(_shopConfigId).Price[0],(ulong)ShopRefreshConfig.Get(_shopConfigId).Price[1]))
					{
						// Blocks the form until ShopRefresh calls OnFormDiscover.
						OnFormCover();
						ConnectServer.Instance.GetShopRefresh((int errorCode, JsonData jsonData) =>
						{
							ShopRefresh(errorCode, jsonData);
						});
					}
					else
					{
						ShowForm(UIFormId.UIItemObtainForm,MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(ShopRefreshConfig.Get(_shopConfigId).Price[0]));
					}
					break;
			}
		}

		/// <summary>
		/// OnFormDiscover runs first on every reply, which also redraws the currency. On success
		/// the refresh counter goes up, tokens are read from "z" and the list is reloaded before
		/// redrawing. The higher counter makes RefreshCurrency pick the next refresh price.
		/// </summary>
		private void ShopRefresh(int code, JsonData jsonData)
		{
			OnFormDiscover();
			switch (code)
			{
				case ErrorCode.ERROR_SUCCESS:
					MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopRefreshTimes++;
					MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);

					MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshShopData(jsonData);

					RefreshItems();
					MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ShopRed, false);
					CheckShopRedDot();
					RefreshCurrency();
					break;
				case ErrorCode.ERROR_CODE_GOLD_NOT_ENOUGH:
					ShowForm(UIFormId.UIItemObtainForm,MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9001));
					break;
			}
		}

		public void OnTabChange(ShopTabs shopTab)
		{
			CurrenShopTab = shopTab;
			// Page count is count divided by six, rounded up: 13 entries give 12/6+1 = 3 pages and
			// 6 give 1. An empty list also gives 1, because -1/6 truncates to 0.
			_pageNum = (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[shopTab].Count-1) / 6 + 1;

			// Paging controls show only when there is more than one page.
			ActivePageGameObjects(MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[shopTab].Count>6);

			// Returns to page one from wherever the last tab stopped; when already on page one,
			// offset 0 still redraws.
			ChangePage(1 - _currentPage);

			// Refresh controls show only on the Equipment tab.
			ActiveEquipRefresh(CurrenShopTab== ShopTabs.Equipment);
		}

		private void ActiveEquipRefresh(bool active)
		{
			for (int i = 0; i < _refreshGameObjects.Length; i++)
			{
				_refreshGameObjects[i].SetActive(active);
			}
		}

		public void ChangePage(int offset)
		{
			// Only the sign of offset is checked, so callers must keep _currentPage plus offset
			// within 1 to _pageNum.
			if ((offset < 0 && _currentPage <= 1) || (offset > 0 && _currentPage >= _pageNum))
			{
				return;
			}
			_currentPage += offset;
			LeftPage.SetActive(_currentPage != 1);
			RightPage.SetActive(_currentPage != _pageNum);
			PageText.text = _currentPage + "/" + _pageNum;

			RefreshItems();
			RefreshCurrency();

			if (CurrenShopTab == ShopTabs.Equipment)
			{
				CheckShopRedDot();
			}
		}

		private void RefreshItems()
		{
			// Slot i shows entry (page-1)*6+i, so page 2 fills slots from entries 6 to 11 and
			// hides any slot past the end of the list.
			int dataIndex = (_currentPage - 1) * 6;
			int shopCount = MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[CurrenShopTab].Count;
			int currentDataIndex=0;
			for (int i = 0; i < 6; i++)
			{
				currentDataIndex = dataIndex + i;
				if (currentDataIndex >= shopCount)
				{
					if (_shopItems[i].isActiveAndEnabled)
					{
						_shopItems[i].gameObject.SetActive(false);
					}
				}
				else
				{
					if (!_shopItems[i].isActiveAndEnabled)
					{
						_shopItems[i].gameObject.SetActive(true);
					}
					_shopItems[i].Init(MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[CurrenShopTab][currentDataIndex]);
				}
			}

			// On other tabs each slot's dot is refreshed here; on Equipment, CheckShopRedDot does
			// it after paging.
			if (CurrenShopTab != ShopTabs.Equipment)
			{
				ResetRedTipItem();
			}
		}

		private void ActivePageGameObjects(bool isActive)
		{
			// Compares with activeSelf first so that SetActive runs only when the state changes.
			if (LeftPage.activeSelf != isActive)
			{
				LeftPage.SetActive(isActive);
			}
			if (RightPage.activeSelf != isActive)
			{
				RightPage.SetActive(isActive);
			}
			if (PageText.gameObject.activeSelf != isActive)
			{
				PageText.gameObject.SetActive(isActive);
			}
		}

		/// <summary>
		/// Buys the first Equipment-tab entry whose item Equals the given equipment; if nothing
		/// matches, nothing happens.
		/// </summary>
		public void Buy(Equipment equipment)
		{
			for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[ShopTabs.Equipment].Count; i++)
			{
				if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[ShopTabs.Equipment][i].Item
					.Equals(equipment))
				{
					Buy(MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[ShopTabs.Equipment][i]);
					break;
				}
			}
		}

		/// <summary>
		/// The entry last passed to Buy; OnBuyBack reads it to know what was bought.
		/// </summary>
		private ShopItemData _holdShopItemData;

		public void Buy(ShopItemData shopItemData)
		{
			// Data is acted on only if it is in the current tab's list. An equipment buy sends one
			// unit by ServerTabIndex and ItemIndex and covers the form until OnBuyBack.
			if (shopItemData == null || !MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas.ContainsKey(CurrenShopTab))
			{
				return;
			}
			_holdShopItemData = shopItemData;
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[CurrenShopTab].Contains(shopItemData))
			{
				if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(shopItemData.TokenId, (ulong)shopItemData.Price))
				{
					switch (CurrenShopTab)
					{
						case ShopTabs.Equipment:
							OnFormCover();
							ConnectServer.Instance.GetShopBuy(shopItemData.ServerTabIndex, shopItemData.ItemIndex,1, OnBuyBack);
							break;
						case ShopTabs.Consumable:
						case ShopTabs.Stone:
						case ShopTabs.Pet:
						case ShopTabs.Trump:
							ShowForm(UIFormId.ConfirmBuyForm,shopItemData);
							break;
					}
				}
				else
				{
					ShowForm(UIFormId.UIItemObtainForm,MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(shopItemData.TokenId));
				}
			}
			// The slots are redrawn on every path past the first guard, including when no purchase
			// was sent.
			RefreshItems();
		}

		private void OnBuyBack(int code, JsonData jsonData)
		{
			OnFormDiscover();
			switch (code)
			{
				// For Equipment the held entry is removed. A "d" field means the item went into
				// the bag, with its database id at d[0][3]; without it the bag-full mail tip
				// shows. For Consumable and Stone, d[0][0] is the item id and d[0][1] the count.
				case ErrorCode.ERROR_SUCCESS:
					MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.BuyItem);
					switch (CurrenShopTab)
					{
						case ShopTabs.Equipment:
							MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopItemDatas[CurrenShopTab].Remove(_holdShopItemData);
							if (jsonData.Keys.Contains("d"))
							{
								Equipment equipment = (Equipment) _holdShopItemData.Item;

								equipment.SetDataBaseId((int)jsonData["d"][0][3]);

								MonoBehaviourSingleton<InventoryManager>.Instance.AddEquipment(equipment);

								MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
								MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(QualityColor.TransToColor(equipment.ItemName, equipment.Quality), 1);
							}
							else
							{
								MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL);
								MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
							}

							if (jsonData.Keys.Contains(DataKey.Data_y))
							{
								MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshEquipData(jsonData[DataKey.Data_y]);
							}
							else
							{
								MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.RefreshEquipDot();
							}
							MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ShopRed, false);
							MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.RoleRed, true);
							MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.InventoryRed, true);
							// Tells ShowForm to check the equipment dot again next time while
							// better equipment is still offered.
							_isEquipDataDirty = MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.HasBetterEquipment;
							break;
						case ShopTabs.Consumable:
						case ShopTabs.Stone:
							MonoBehaviourSingleton<InventoryManager>.Instance.AddConsumableItem((int)jsonData["d"][0][0], (int)jsonData["d"][0][1]);
							ConsumableItem consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem((int)jsonData["d"][0][0]);
							MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
							MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(QualityColor.TransToColor(consumableItem.ItemName, consumableItem.Quality), (int)jsonData["d"][0][1]);
							MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.StrengthRed, true);
							break;
					}
					// Both purchase paths then update tokens from "z" and redraw the slots and
					// dots.
					MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
					RefreshItems();
					CheckShopRedDot();
					break;
				case ErrorCode.ERROR_CODE_GOLD_NOT_ENOUGH:
					ShowForm(UIFormId.UIItemObtainForm,MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9001));
					break;
				case ErrorCode.ERROR_CODE_DIAMOND_NOT_ENOUGH:
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
					break;
				// Other error codes are only logged.
				default:
					Debug.Log(" Shop Buy : " + code);
					break;
			}
		}
	}
}
