/*
 * Shows one guild chest as a tile with an icon, quality frame, name, and either a plain count or a
 * countdown. In countdown mode a once-per-second timer counts down the time until the chest can be
 * opened, and then the time until it expires. On expiry the tile asks its UIGuildBoxForm to remove
 * it. A click opens the info form; in inventory mode this also offers to open the chest through
 * the server, and success adds the items and removes the tile.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Items;
using LitJson;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Tools;

namespace Assets.Scripts.UI.PopUp.Guild
{
	public class GuildBox : MonoBehaviour
	{
		[SerializeField]
		private AsynchronousImage _icon;
		[SerializeField]
		private Image _quality;
		[SerializeField]
		private Text _name;
		[SerializeField]
		private Text _count;
		[SerializeField]
		private GameObject _revengeFlag;

		private int boxServerId;
		private int boxId;
		private int leftTime = 0;
		private int overTime = 0;
		private ShowType boxShowType;
		private BaseForm parentForm;

		public void Init(int id, int box, int count, int over = 0, BaseForm form = null, bool showCount = false, ShowType type = ShowType.InventoryUse)
		{
			Recycle();
			boxServerId = id;
			boxShowType = type;
			if (_revengeFlag)
			{
				// The thousands part of box marks the revenge flag, and the remainder is the
				// config id. So 1003 shows the flag with config 3, and 3 shows no flag.
				_revengeFlag.SetActive(box / 1000 != 0 ? true : false);
			}
			boxId = box % 1000;
			var guildBox = GuildBattleChestConfig.Get(boxId);
			_icon.sprite = SpriteManager.Instance.GetSprite(guildBox.Icon);
			_quality.sprite = SpriteManager.Instance.GetQualitySprite((ItemQuality)guildBox.Grade);
			_name.gameObject.SetActive(!showCount);
			_name.text = guildBox.Name;
			// In countdown mode, count is the number of seconds until the chest can be opened. The
			// timer starts at once with no delay.
			leftTime = count;
			overTime = over;
			parentForm = form;
			if (showCount)
				_count.text = leftTime.ToString();
			else
				InvokeRepeating("TimeCount",0, 1);
		}

		/// <summary>
		/// overTime drops on every tick, but removal is only checked after leftTime has already
		/// reached zero. With count 5 and over 8, the chest becomes openable on tick 5 and is
		/// removed on tick 8.
		/// </summary>
		private void TimeCount()
		{
			overTime--;
			if (leftTime > 0)
			{
				leftTime--;
			}
			else
			{
				if (overTime <= 0)
				{
					RemoveSelf();
				}
			}
			SetTimeStr();
		}

		/// <summary>
		/// The timer is stopped first so no tick runs after removal. Parents that are not
		/// UIGuildBoxForm keep the tile.
		/// </summary>
		private void RemoveSelf()
		{
			Recycle();
			if(parentForm!=null)
			{
				var guildBoxForm = parentForm as UIGuildBoxForm;
				if (guildBoxForm != null)
				{
					guildBoxForm.RemoveBox(boxServerId);
				}
			}
		}

		private void SetTimeStr()
		{
			if (leftTime > 0)
			{
				_count.text = GameConst.GetFormatTimeHourMinSecLit(leftTime);
			}
			else
			{
				_count.text = string.Format(GameConst.StringGreenContent, GameConst.StringCanOpen);
			} 
		}	

		public void Recycle()
		{
			CancelInvoke("TimeCount");
		}

		public void OnClick()
		{
			if (boxShowType == ShowType.InventoryUse)
			{
				// The use callback is passed only in inventory mode. Other modes open the info
				// view without it.
				UIManager.Instance.ShowForm(UIFormId.UIGuildBoxInfoForm, boxId, new System.Action(() =>
					{
						if (parentForm != null)
						{
							parentForm.DisableFormTouch();
						}
						ConnectServer.Instance.GetGuildBoxUse(boxServerId, UseBoxServerBack);
					}), leftTime, overTime);
			}
			else
			{
				UIManager.Instance.ShowForm(UIFormId.UIGuildBoxInfoForm, boxId);
			}
		}

		private void UseBoxServerBack(int code, JsonData jsonData)
		{
			if (parentForm != null)
			{
				parentForm.EnableFormTouch();
			}
			switch (code)
			{
				case 0:
					// Key "f" means the bag was full, so a tip is shown and the mail red dot is
					// set. The items are then added and the tile is removed.
					if (jsonData.Keys.Contains("f"))
					{
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL, true);
						MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
					}
					InventoryManager.Instance.AddItemByJson(jsonData["d"], true);
					RemoveSelf();
					break;
				default:
					ErrorCode.GuildOperateErrorTips(code);
					break;
			}
		}
	}
}
