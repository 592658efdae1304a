/*
 * Each bar is one "where to get this" entry in the item-obtain popup, built from a
 * SystemGotoConfig row found by source id. Init must run before any click, because it stores the
 * config row that both the label and the click handler read. A click checks every condition pair
 * in the row's Condition array and only opens the goto page when all of them pass. When a check
 * fails, the player gets either a short tip or a confirm dialog that can jump to the page named by
 * the failed condition's own config.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.Obtain
{
	public class ObtainBar : MonoBehaviour,IPointerClickHandler
	{
		[SerializeField]
		private Text _obtainText;
		
		private SystemGotoConfig systemGotoConfig;

        /// <summary>
        /// Looks up the goto row for this source id and shows its name; the row is kept for later
        /// clicks.
        /// </summary>
        public void Init(int sourceId)
        {
			systemGotoConfig = SystemGotoConfig.Get(sourceId);
			_obtainText.text = systemGotoConfig.Name;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
			if(CheckCondition())
			{
				SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)systemGotoConfig.Goto);
			}
        }

        /// <summary>
        /// Condition is a flat array of (condition id, value) pairs, read two at a time; for
        /// example {101, 20, 111, 3} checks level 20 and then VIP 3. A trailing odd element is
        /// ignored by the integer division, and an empty array passes.
        /// </summary>
        private bool CheckCondition()
		{
			var conditions = systemGotoConfig.Condition;

			for (int i = 0; i < conditions.Length / 2; i++)
			{
				// The check stops at the first failed pair, so at most one tip or dialog appears
				// per click.
				if (!CheckCondition((Condition)conditions[2 * i], conditions[2 * i + 1]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true when the player meets one condition. The level cases show a tip on failure
		/// and return without a dialog. Every other failed or unmatched case falls through to the
		/// confirm dialog below.
		/// </summary>
		private bool CheckCondition(Condition condition,int value)
		{
			// The condition's config is fetched before the switch because its Desc format string
			// and its Goto page are both used on failure.
			var conditionConfig = SystemGotoConditionConfig.Get((int)condition);
			
			string desc = string.Empty;

			switch (condition)
			{
				case Condition.None:
					return true;
				case Condition.Level1:
				case Condition.Level2:
				case Condition.Level3:
					if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= value)
					{
						return true;
					}
					else
					{
						// Desc is a format string whose {0} is filled with the required value.
						desc = string.Format(conditionConfig.Desc, value);
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(desc,true);
						return false;
					}
				case Condition.VipDungeon:
				case Condition.VipFunction:
				case Condition.VipActivity:
					if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip >= value)
					{
						return true;
					}
					else
					{
						desc = string.Format(conditionConfig.Desc, value);
					}
					break;
				case Condition.LevelId1:
				case Condition.LevelId2:
				case Condition.LevelId3:
					if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId >= value)
					{
						return true;
					}
					else
					{
						desc = string.Format(conditionConfig.Desc, value);
					}
					break;
				case Condition.ServerDay1:
				case Condition.ServerDay2:
				case Condition.ServerDay3:
					if (MonoBehaviourSingleton<DataManager>.Instance.ServerDay >= value)
					{
						return true;
					}
					else
					{
						desc = string.Format(conditionConfig.Desc, value);
					}
					break;
				case Condition.ChestItem1:
					// Passes if the inventory holds any chest item with an id from 5401 to 5419;
					// the loop stops at the first one found.
					for (int i = 5401; i < 5420; i++)
					{
						if(MonoBehaviourSingleton<InventoryManager>.Instance.HasChestItem(i))
						{
							return true;
						}
					}
					break;
				case Condition.ChestItem2:
					for (int i = 5501; i < 5520; i++)
					{
						if(MonoBehaviourSingleton<InventoryManager>.Instance.HasChestItem(i))
						{
							return true;
						}
					}
					break;
				case Condition.ChestItem3:
					for (int i = 5601; i < 5620; i++)
					{
						if(MonoBehaviourSingleton<InventoryManager>.Instance.HasChestItem(i))
						{
							return true;
						}
					}
					break;
				// Conference and unknown ids have no check of their own, so they always reach the
				// dialog and fail.
				case Condition.Conference:

					break;
				default:
					break;
			}

			// The chest cases and Conference reach this dialog without setting desc. Choosing Go
			// opens the page named by the failed condition's Goto, not the bar's own target.
			MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, desc, GameConst.StringGo, GameConst.StringCancel, () =>
			{
				SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)conditionConfig.Goto);
			}, null);

			return false;
		}

		/// <summary>
		/// The values are the condition ids stored in SystemGotoConfig.Condition and used as keys
		/// for SystemGotoConditionConfig.
		/// </summary>
		enum Condition
		{
			None = 0,

			Level1 = 101,
			Level2 = 102,
			Level3 = 103,

			VipDungeon = 111,
			VipFunction = 112,
			VipActivity = 113,

			LevelId1 = 121,
			LevelId2 = 122,
			LevelId3 = 123,

			ServerDay1 = 131,
			ServerDay2 = 132,
			ServerDay3 = 133,

			ChestItem1 = 201,
			ChestItem2 = 202,
			ChestItem3 = 203,

			Conference = 301,
		}
		enum PageId
		{
			None = 0,
			GoldCardPage = 101,
			PlatinumCardPage = 102,
			RainBowCardPage = 103,
			PayPage = 105,
			InventoryChestPage = 111,
			MapPage = 121,
			InventoryEquipment = 122,
			RiftPage = 123,
			PvpPage = 124,
			ArenaPage = 125,
			VipDungeonPage = 126,
			ServerArenaPage = 152,
			ArenaShopPage = 153,
			DailyTaskPage = 161,
			Vip1Page = 201,
			Vip2Page = 202,
			Vip3Page = 203,
			Vip4Page = 204,
			Vip5Page = 205,
			Vip6Page = 206,
			Vip7Page = 207,
			Vip8Page = 208,
			Vip9Page = 209,
			Vip10Page = 210,
			Vip11Page = 211,
			Vip12Page = 212,
			Vip13Page = 213,
			Vip14Page = 214,
			Vip15Page = 215,
			Vip16Page = 216,
			Vip17Page = 217,
			Vip18Page = 218,
			Vip19Page = 219,
			Vip20Page = 220,
			ActivityPage = 301,
			ShopEquipPage = 401,
			ShopStonePage = 402,
			ShopItem1Page = 411,
			ShopItem2Page = 412,
		}
	}

}
