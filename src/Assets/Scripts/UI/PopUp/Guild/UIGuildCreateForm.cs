/*
 * Lets a player name a new guild, choose an icon and a notice, and pay the creation cost. It
 * validates the name locally and then asks the server to create the guild. The icon is chosen in
 * UIGuildIconForm and read back from that form when this one is discovered again. The notice id is
 * kept through the public RefreshGuildNotice. A successful server reply closes the no-guild screen
 * and jumps to the guild map.
 */
using System.Text.RegularExpressions;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
	public class UIGuildCreateForm : BaseForm
	{
		[Space(10)]
		[SerializeField] private InputField _nameInputField;
		[SerializeField] private Text _guildNameText;
		[SerializeField] private Text _guildManifastoText;
		[SerializeField] private Text _needItemText;
		[SerializeField] private Image _guildIcon;
		private int _iconId;
		private int _noticeId;

		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
			// Each showing starts from notice 1, which InitGuildCreatUI then displays.
			_noticeId = 1;
			InitGuildCreatUI();
		}

		public override void OnFormDiscover()
		{
			base.OnFormDiscover();
			RefreshIcon();


		}

		private void RefreshIcon()
		{
			// If the icon form is found, its _selectIconId is taken as the chosen icon; otherwise
			// the choice falls back to icon 1.
			var formIcon = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIGuildIconForm);
			if (formIcon != null)
			{
				var icon = ( formIcon ) as UIGuildIconForm;
				_iconId = icon._selectIconId;
			}
			else
			{
				_iconId = 1;
			}
			_guildIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(GuildIconConfig.Get(_iconId).Icon);

		}

		private void InitGuildCreatUI()
		{
			_nameInputField.text = string.Empty;

			RefreshGuildNotice(_noticeId);

			var diamond = MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9002);

			var price = GameConfigConfig.Get(1601).Value;

			// The result reads "owned/price". When the owned amount of token 9002 is below the
			// price in config entry 1601, it is number-formatted and wrapped in red; otherwise the
			// raw amount is shown.
			_needItemText.text = string.Format("{0}/{1}", diamond >= (ulong) price ? diamond.ToString() : string.Format(GameConst.StringRedContent, NumberFormater.FormatNumber(diamond)), price);

			// The icon choice is reset to 1 on every show, so an earlier selection does not carry
			// over.
			_iconId = 1;
			_guildIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(GuildIconConfig.Get(_iconId).Icon);


		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
					CloseForm();
					break;
				case "Confirm":
					CreateGuild();
					break;
				case "Change":
					// The icon form is opened without arguments, so it starts with icon 1
					// highlighted.
					ShowForm(UIFormId.UIGuildIconForm);
					break;
				case "Notice":
					ShowForm(UIFormId.UIGuildNoticeForm, 1);
					break;
			}
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure. For example, "" fails as
		/// empty, "a" as too short, "123" as all digits, and "a b" on the space. "ab" passes. The
		/// all-digit test has to come first, because digits alone would pass the character test.
		/// </summary>
		private void CreateGuild()
		{
			_guildNameText.text = _nameInputField.text;
			if (string.IsNullOrEmpty(_guildNameText.text))
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildNameError);
				return;
			}
			if (_guildNameText.text.Length<2)
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildName+GameConst.StringLackCharacter);
				return;
			}
			if (Regex.IsMatch(_guildNameText.text, @"^[0-9]+$"))
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildName + GameConst.StringNotPureNumber);
				return;
			}
			// Allowed characters are ASCII letters, digits and CJK ideographs from U+4E00 to
			// U+9FA5.
			if (!Regex.IsMatch(_guildNameText.text, @"^[a-zA-Z0-9\u4e00-\u9fa5]+$"))
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildNameError);
				return;
			}
			if (!MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough((ulong) (GameConfigConfig.Get(1601).Value)))
			{
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDiamondNotEnough);
				SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.PayPage);
				return;
			}

			// Touch stays disabled until GetCreateBack runs, which blocks a second create request
			// from being sent.
			DisableFormTouch();
	        ConnectServer.Instance.GetGuildCreate(_guildNameText.text, _iconId, _noticeId.ToString(), GetCreateBack);
	    }

		private void GetCreateBack(int code, JsonData jsonData)
		{
			// Touch is re-enabled before the code is checked, so the form responds again after
			// both success and failure.
			EnableFormTouch();
			switch (code)
			{
				case ErrorCode.ERROR_SUCCESS:
					// The "z" field is optional; when present, the client's token amounts are
					// refreshed from it.
					if (jsonData.Keys.Contains("z"))
						MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
					CloseForm();
					RefreshGuildInfo();
					break;
				// Code 810 gets the same diamond-shortage handling as the local check, including
				// the jump to the pay page.
				case 810:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDiamondNotEnough);
					SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.PayPage);
					break;
				case 963:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCreateGuildFailure);
					break;
				default:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildNameError);
					Debug.Log(code);
					ErrorCode.ErrorTip(code);
					break;
			}
		}

		private void RefreshGuildInfo()
		{
			MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UINoGuildForm);
			SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildMap);
		}

		public void RefreshGuildNotice(int id)
		{
			_noticeId = id;
			_guildManifastoText.text = GuildNoticeConfig.Get(id).Desc;
		}
	}
}
