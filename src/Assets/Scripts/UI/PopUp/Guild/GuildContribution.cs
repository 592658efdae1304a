/*
 * Shows one guild contribution option: the cost token and amount, the contribution gained, and the
 * remaining times. Clicking it checks the remaining times and token balance, then sends the
 * contribution to the server. On success it updates GuildData, refreshes the parent UIGuildForm's
 * guild stats and log, and shows a tip for each reward from the config. On failure it closes the
 * form.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Event;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.Guild
{
	public class GuildContribution : MonoBehaviour
	{
		[SerializeField]
		private Image _costIcon;
		[SerializeField]
		private Text _costNum;
		[SerializeField]
		private Text _rewardNum;
		[SerializeField]
		private Text _leftCount;
		[SerializeField]
		private GameObject _contributeBtn;

		private GuildData guildData
		{
			get { return DataManager.Instance.PlayerData.GuildData; }
		}

		private GuildTributeConfig _config;
		private JsonData _price;
		private UIGuildForm _parentForm;
		private int _leftTimes;
		private int _index;

		public void Init(int index, int leftCount)
		{
			// index is the config id. _index is that value minus one, the slot in
			// ContributionData. For example, config 1 uses slot 0.
			_index = index - 1;
			_config = GuildTributeConfig.Get(index);
			// Price is a JSON array: element 1 is the token id and element 2 is the amount.
			_price = JsonMapper.ToObject(_config.Price);
			_parentForm = (UIGuildForm)UIManager.Instance.GetForm(UIFormId.UIGuildForm);
			_costIcon.sprite = SpriteManager.Instance.GetSprite(ItemTokenConfig.Get((int) _price[1]).ItemIcon);
			_costNum.text = NumberFormater.FormatNumber((int)_price[2]);
			_rewardNum.text = NumberFormater.FormatNumber(_config.Contribution);
			//逻辑值转换为显示值
			_leftTimes = _config.Time - leftCount;
			UpdateLeftTimes();
			// Assigning the handler instead of adding it means a repeat Init replaces the old
			// handler rather than stacking it.
			EventTriggerListener.Get(_contributeBtn).OnClick = (go) =>
			{
				if (_leftTimes > 0)
				{
					
					if (InventoryManager.Instance.IsTokenEnough((int) _price[1], (ulong) (int) _price[2]))
					{
						_parentForm.DisableFormTouch();
						ConnectServer.Instance.GetGuildContrubute(index, ContributeServerBack);
					}
					else
					{
						UIManager.Instance.ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem((int)_price[1]));
					}
				}
				else
				{
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildContributeTimesNotEnough,true);
				}
			};
		}

		public void UpdateLeftTimes()
		{
			_leftCount.text = string.Format(GameConst.StringBracketNumber, _leftTimes, _config.Time);
		}

		private void ContributeServerBack(int code, JsonData data)
		{
			_parentForm.EnableFormTouch();
			switch (code)
			{
				case 0:
					// The used count and the remaining count move together, so a later Init with
					// the stored data shows the same remaining value.
					guildData.ContributionData[_index]++;
					_leftTimes--;
					UpdateLeftTimes();
					if (data.Keys.Contains("z"))
					{
						InventoryManager.Instance.RefreshServerToken(data["z"]);
						_parentForm.RefreshReputation();
					}
					if (data.Keys.Contains("y"))
					{
						// The guild info array holds level, exp, money, score and contribution at
						// indexes 0, 1, 2, 3 and 5. Index 4 is not read here.
						var info = data["y"];
						guildData.GuildLv = (int) info[0];
						guildData.GuildExp = (int) info[1];
						guildData.GuildMoney = (int) info[2];
						guildData.GuildScore = (int) info[3];
						guildData.GuildContribution = (int) info[5];
						_parentForm.SetGuildContribution();
						_parentForm.SetGuildExp();
						_parentForm.SetGuildLevel();
						_parentForm.SetGuildMoney();
						_parentForm.SetGuildNumber();
						_parentForm.SetGuildScore();
					}
					MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
					MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringGuildReputation, _config.Reputation,false);
					MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringGuildFund, _config.Fund, false);
					MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringGuildExp, _config.Exp, false);
					MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringGuildScore, _config.Score, false);
					MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringGuildContribution, _config.Contribution, false);
					_parentForm.GuildLog.RefreshGuildLogo();
					break;
				default:
					ErrorCode.GuildOperateErrorTips(code);
					_parentForm.CloseSelf();
					break;
			}
		}
	}
}
