/*
 * Renders one shop slot and keeps the ShopItemData behind it. UIShopForm calls Init each time the
 * slot shows a new entry. Init borrows an icon from PoolHandler once and reuses it, fills the
 * name, price, currency and discount widgets, and adds or removes a quality particle. Buy passes
 * the held data to the shop form that is currently shown, and RefreshRedDot looks up the shop
 * red-dot table by the entry's ItemIndex. RecycleItemIcon returns the icon and the effect to their
 * pools, so the next Init fetches new ones.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Shop
{
	public class ShopItem : MonoBehaviour
	{
		public Transform IconParenTransform;
		/// <summary>
		/// Comes from PoolHandler and stays across Init calls until RecycleItemIcon hands it back.
		/// </summary>
		private DisplayRewardItemIcon _itemIcon;
		public Text NameText;
		public Text PriceText;
		public Text DescribeText;
		public GameObject CoinGameObject;
		public GameObject DiamondGameObject;
		public GameObject DiscountGameObject;
		public Text DiscountText;
		/// <summary>
		/// Non-null only while the shown item's quality is Artifact or higher; RecycleEffect clears
		/// it.
		/// </summary>
		private EquipQualityEffect _effect;

		private ShopItemData _shopItemData;

		public GameObject RedDot;

		public void Init(ShopItemData itemData)
		{
			_shopItemData = itemData;
			// The icon is fetched only on the first Init or after a recycle, so refilling the same
			// slot reuses one pooled icon.
			if (_itemIcon == null)
			{
				_itemIcon =
					MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(IconParenTransform);
			}

			// Equipment opens its touch popup in Buy mode; any other item opens in Tip mode.
			_itemIcon.InitInShop(itemData.Item, ItemIconOption.HideNameEnableTouch,
				itemData.Item is Equipment ? ShowType.Buy : ShowType.Tip);
			NameText.text = itemData.Item.ItemName;
			NameText.color = itemData.Item.GetColor();
			DescribeText.text = (itemData.Item.GetShopText());

			PriceText.text = NumberFormater.FormatNumber(itemData.Price);
			// TokenId 9001 lights the coin icon and 9002 the diamond icon; any other id leaves
			// both hidden.
			CoinGameObject.SetActive(itemData.TokenId == 9001);
			DiamondGameObject.SetActive(itemData.TokenId == 9002);

			// The constructors' default of 10, or any higher value, hides the badge; for example 7
			// shows it with GameConst.GetDiscountString(7).
			if (itemData.DiscountIndex < 10)
			{
				DiscountGameObject.SetActive(true);
				DiscountText.gameObject.SetActive(true);
				DiscountText.text = GameConst.GetDiscountString(itemData.DiscountIndex);
			}
			else
			{
				DiscountGameObject.SetActive(false);
				DiscountText.gameObject.SetActive(false);
			}

			// The particle is created once and afterwards only retuned to the new quality. Its
			// sorting layer is copied from the shop form's canvas each time so it draws with that
			// form.
			if (itemData.Item.Quality >= ItemQuality.Artifact)
			{
				if (_effect==null)
				{
					_effect = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(
						ParticleType.EquipQulityEffect, IconParenTransform.position, IconParenTransform)
						.GetComponent<EquipQualityEffect>();
					_effect.transform.localScale = GameConst.Vector3One;
				}
				_effect.ResetQuality(itemData.Item.Quality);
				_effect.SetLayer(MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIShopForm)
					.FormCanvas.sortingLayerID);
			}
			else
			{
				RecycleEffect();
			}
		}
		public void Buy()
		{
			MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);

			// Does nothing before the first Init, and drops the request if the shop form is not
			// the one currently shown.
			if (_shopItemData != null)
			{
				UIShopForm shopForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIShopForm) as UIShopForm;

				if (shopForm != null)
				{
					shopForm.Buy(_shopItemData);
				}
			}
		}

		public void RefreshRedDot()
		{
			Equipment equipment = _shopItemData.Item as Equipment;
			if (equipment == null)
			{
				RedDot.SetActive(false);
			}
			else
			{
				// Non-equipment entries never show the dot; for equipment the flag is read by
				// ItemIndex, so the dictionary must hold that key.
				RedDot.SetActive(MonoBehaviourSingleton<DataManager>.Instance.PlayerShopData.ShopRedDictionary[_shopItemData.ItemIndex]);
			}
		}

		public void RecycleItemIcon()
		{
			RecycleEffect();

			// Uses Unity's object truth test, so a destroyed icon is skipped as well.
			if (_itemIcon)
			{
				MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
				_itemIcon = null;
			}
		}

		public void RecycleEffect()
		{
			if (_effect != null)
			{
				MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_effect.transform);
				_effect = null;
			}
		}

	}

	public class ShopItemData
	{
		public BaseItem Item;
		public long Price;
		public int DiscountIndex;
		public int TokenId;
		public int ItemIndex;
		public int ServerTabIndex;

		public ShopItemData(BaseItem item, int itemIndex, int tokenId, long price, int tabIndex, int discountIndex = 10)
		{
			Init(item, itemIndex, tokenId, price, tabIndex, discountIndex);
		}

		/// <summary>
		/// tokenIdAndPrice holds the token id at index 0 and the price at index 1.
		/// </summary>
		public ShopItemData(BaseItem item, int itemIndex, int[] tokenIdAndPrice, int tabIndex, int discountIndex = 10)
		{
			Init(item, itemIndex, tokenIdAndPrice[0], tokenIdAndPrice[1], tabIndex, discountIndex);
		}

		private void Init(BaseItem item, int itemIndex, int tokenId, long price, int tabIndex, int discountIndex)
		{
			Item = item;
			Price = price;
			DiscountIndex = discountIndex;
			TokenId = tokenId;
			ItemIndex = itemIndex;
			// The server takes a one-based tab number, so for example tabIndex 0 is sent as 1 in
			// GetShopBuy.
			ServerTabIndex = tabIndex + 1;
		}

		/// <summary>
		/// Keeps the current Item, overwrites every other field and works out ServerTabIndex again.
		/// </summary>
		public void Reset(int itemIndex, int tokenId, long price, int tabIndex, int discountIndex = 10)
		{
			Init(Item, itemIndex, tokenId, price, tabIndex, discountIndex);
		}
	}
}
