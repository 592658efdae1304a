/*
 * Shows the player's guild panel and holds the client-side guild model that fills it. UIGuildForm
 * reads every value live from DataManager's PlayerData.GuildData and redraws everything each time
 * it is shown or discovered. Its public setters let other code redraw single fields. GuildData
 * parses positional server arrays for the guild, its battle state and its log events. It also
 * turns raw log entries into formatted GuildBattleLog text and filters them into attack, defend
 * and chest lists. Battle logs are fetched asynchronously, with the top pop-up blocked until the
 * reply arrives.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
	public class UIGuildForm : BaseForm
	{
		[Space(10)] [SerializeField] private Text _guildNameText;
		[SerializeField] private Image _guildIconImage;
		[SerializeField] private Text _guildNoticeText;
		[SerializeField] private Text _guildLeaderText;
		[SerializeField] private Text _guildNumberText;
		[SerializeField] private Text _guildMoneyText;
		[SerializeField] private Text _guildScoreText;
		[SerializeField] private Text _guildLevelText;
		[SerializeField] private Text _guildExpText;
		[SerializeField] private Image _guildExpImage;
		[SerializeField] private Text _reputationText;
		[SerializeField] private Text _contributionText;
		[SerializeField] private GameObject _changeNoticeBtn;
		[SerializeField] GuildLogPanel _guildLog;
		public GuildLogPanel GuildLog { get { return _guildLog; } }
		[HideInInspector]
		public int GuildAddminNum;
		[SerializeField]
		private GameObject _guildChangeIcon;
		[SerializeField] GuildContribution[] _contributions;
		[SerializeField] private GameObject _applyRedDot;

		/// <summary>
		/// A property rather than a cached field, so each read sees the current GuildData on
		/// PlayerData.
		/// </summary>
		private GuildData guildData
		{
			get { return DataManager.Instance.PlayerData.GuildData; }
		}

		public void SetGuildMoney()
		{
			_guildMoneyText.text = NumberFormater.FormatNumber(guildData.GuildMoney);
		}

		public void SetGuildContribution()
		{
			_contributionText.text = NumberFormater.FormatNumber(guildData.GuildContribution);
		}

		public void SetGuildExp()
		{
			// The bar's fill is current exp over the upgrade requirement of the current level. For
			// example, 250 exp with a requirement of 1000 gives 0.25.
			var max = GuildUpgradeConfig.Get(guildData.GuildLv).Upgrade;
			_guildExpText.text = NumberFormater.FormatNumber(guildData.GuildExp) + "/" + NumberFormater.FormatNumber(max);
			_guildExpImage.fillAmount = (float) guildData.GuildExp / (float) max;
		}

		public void SetGuildScore()
		{
			_guildScoreText.text = NumberFormater.FormatNumber(guildData.GuildScore);
		}

		public void SetGuildLevel()
		{
			_guildLevelText.text = guildData.GuildLv.ToString();
		}

		public void SetGuildNumber()
		{
			_guildNumberText.text = guildData.GuildNumber + "/" + GuildUpgradeConfig.Get(guildData.GuildLv).member;
		}
		public bool ApplyRedDot
	    {
	        get
	        {
	            return _applyRedDot.activeSelf;
	        }
	        set
	        {
				// SetActive is called only when the state actually changes.
				if (_applyRedDot.activeSelf != value)
					_applyRedDot.SetActive(value);
			}
	    }

		public override void Init()
		{
			base.Init();
			_guildLog.Init();

		}
		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);

			ShowGuildInFoData();

		}

		public override void OnFormDiscover()
		{
			base.OnFormDiscover();
			ShowGuildInFoData();
		}

		//获取帮会信息
		private void ShowGuildInFoData()
		{
			SetGuildContribution();
			SetGuildExp();
			SetGuildLevel();
			SetGuildMoney();
			SetGuildNumber();
			SetGuildScore();
			_guildNameText.text = guildData.GuildName;
			RefreshGuildIcon(guildData.GuildIcon);
			RefreshGuildNotice(guildData.GuildNotice);
			_guildLeaderText.text = guildData.GuildLeader;
			CheckButtonPower();
			// Rank numbers passed to each entry start at 1. ContributionData needs at least as
			// many entries as _contributions, and parsing with no server list fills it with four
			// zeros.
			for (int i = 0; i < _contributions.Length; i++)
			{
				_contributions[i].Init(i + 1, guildData.ContributionData[i]);
			}
			RefreshReputation();
			_guildLog.RefreshGuildLogo();
			ApplyRedDot = guildData.HasApply;
		}

		//刷新帮会图标
		public void RefreshGuildIcon(int iconId)
		{
			// Writes the id back into GuildData before drawing it, so the model and the panel stay
			// in step when the icon form confirms a change.
			guildData.GuildIcon = iconId;
			_guildIconImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(GuildIconConfig.Get(iconId).Icon);

		}

		public void CheckButtonPower()
		{
			// Only the Chairman title shows the icon and notice change buttons.
			_guildChangeIcon.SetActive(guildData.IsLeader);
			_changeNoticeBtn.SetActive(guildData.IsLeader);
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
					CloseForm();
					break;
				case "ChangeIcon":
					// The true flag puts the icon form into server-change mode, starting from the
					// current icon.
					ShowForm(UIFormId.UIGuildIconForm, guildData.GuildIcon, true);
					break;
				case "ChangeNotice":
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildNoticeForm);
					break;
				case "Guild_LogBtn":
					_guildLog.RefreshGuildLogo();
					break;
				case "MemberList":
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMemberListForm, guildData.GuildId);
					break;
			}
		}

		public void RefreshReputation()
		{
			_reputationText.text = guildData.GuildReputation.ToString();
		}

		public void CloseSelf()
		{
			CloseForm();
		}

		public void RefreshGuildNotice(int id)
		{
			guildData.GuildNotice = id;
			_guildNoticeText.text = GuildNoticeConfig.Get(id).Desc;
		}

		/// <summary>
		/// Returns true when no reward flags exist, and false when bossId appears in the list; this
		/// is the same check as GuildData.CanGetBossReward.
		/// </summary>
		public bool CanGetBossReward(int bossId)
		{

			if (guildData.BossRewardFlag == null)
			{
				return true;
			}
			for (int i = 0; i < guildData.BossRewardFlag.Count; i++)
			{
				if (bossId == (int) guildData.BossRewardFlag[i])
				{
					return false;
				}
			}
			return true;
		}

	}

	public class GuildData
	{
		public int GuildId { get; set; }

		public string GuildName { get; set; }

		public int GuildIcon { get; set; }

		public int GuildLv { get; set; }

		public int GuildExp { get; set; }

		public int GuildNumber { get; set; }

		public string GuildLeader { get; set; }

		public GuildTittle GuildTittle { get; set; }

		public bool IsLeader { get { return GuildTittle == GuildTittle.Chairman; } }

		/// <summary>
		/// Any title other than Normal counts as admin, so the Chairman counts as one too.
		/// </summary>
		public bool IsAddmin { get { return GuildTittle != GuildTittle.Normal; } }

		public int GuildMoney { get; set; }

		public int GuildContribution { get; set; }

		public ulong GuildReputation
		{
			// Not stored: it is read from the inventory amount of token 9004 on every access.
			get { return MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9004); }
		}

		public int GuildNotice { get; set; }

		public int GuildScore { get; set; }

		public int GuildWarScore { get; set; }

		public int GuildWarCount { get; set; }

		public JsonData GuildBox { get; set; }

		public GuildBattleState BattleState { get; set; }

		public LitJson.JsonData EnemyData { get; set; }

		public int BattleLeftTime { get; set; }

		public bool RewardsRecieveFlag { get; set; }

		public int MyRank { get; set; }

		public int Inspire { get; set; }

		public byte GuildAddminNum { get; set; }

		public List<int> ContributionData = new List<int>(4);

		public JsonData BossRewardFlag { get; set; }

		public byte BossChallengeTimes { get; set; }

		public byte BossPurchaseTimes;

		public bool HasApply { get; set; }

		public bool PopResult { get; set; }
		public bool Revenge { get; set; }

		public List<GuildBattleLog> BattleLogs = new List<GuildBattleLog>();

		public void AsynicsServerData(LitJson.JsonData jsonData)
		{
			// Fields come by array position, and index 8 is not read. GuildId is set before the
			// JoinInGuild call, which receives both the name (assigned inline) and this id.
			GuildId = (int) jsonData[0];
			MonoBehaviourSingleton<DataManager>.Instance.PlayerData.JoinInGuild(GuildName = (string) jsonData[1], GuildId);
			GuildIcon = (int) jsonData[2];
			// Parsed from the value's text, so either a JSON number or a numeric string is
			// accepted.
			GuildNotice = int.Parse(jsonData[3].ToString());
			GuildLeader = jsonData[4].ToString();
			GuildLv = (int) jsonData[6];
			GuildNumber = (int) jsonData[5];
			GuildExp = (int) jsonData[7];
			GuildContribution = (int) jsonData[9];
			GuildTittle = (GuildTittle) (int) jsonData[10];
			GuildMoney = (int) jsonData[11];
			GuildScore = (int) jsonData[12];
			ContributionData.Clear();
			if (jsonData[13] == null)
			{
				for (int i = 0; i < 4; i++)
				{
					ContributionData.Add(0);
				}
			}
			else
			{
				for (int i = 0; i < jsonData[13].Count; i++)
				{
					ContributionData.Add((int) jsonData[13][i]);
				}
			}
			BossRewardFlag = jsonData[14];
			// The unchecked byte casts wrap values above 255, so for example 256 becomes 0.
			BossChallengeTimes = (byte) (int) jsonData[15];
			BossPurchaseTimes = (byte) (int) jsonData[16];
		}

		public void AsynicsBattleServerData(LitJson.JsonData jsonData)
		{
			GuildWarCount = (int) jsonData[0];
			GuildWarScore = (int) jsonData[1];
			BattleState = (GuildBattleState) (int) jsonData[3];
			EnemyData = jsonData[2];
			GuildBox = jsonData[4];
			// The difference in seconds between the timestamps at index 5 and index 7, plus 30.
			// For example, 1000 and 400 give 630.
			BattleLeftTime =(int) ( GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[5].ToString())) -
			                           GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[7].ToString()))).TotalSeconds + 30;
			RewardsRecieveFlag = (int) jsonData[8] == 1;
			MyRank = (int) jsonData[9];
			Inspire = (int) jsonData[10];
			// The comparisons run opposite ways: PopResult is true when the value is 0, while
			// Revenge and RewardsRecieveFlag are true when it is 1.
			PopResult = (int) jsonData[11]==0;
			Revenge = (int)jsonData[12] == 1;
		}

		/// <summary>
		/// 解析战斗日志
		/// </summary>
		private void AsynicsBattleLogs(LitJson.JsonData data)
		{
			// The old list is always cleared, so a null payload leaves no logs.
			BattleLogs.Clear();
			if (data != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					BattleLogs.Add(AsynicsLog(data[i]));
				}
			}
		}

		public GuildBattleLog AsynicsLog(LitJson.JsonData data)
		{
			// Each entry is [type, argument array, unix timestamp], and the type also selects the
			// GuildMsgConfig message template.
			GuildBattleLog log = new GuildBattleLog();
			log.Type =(int) data[0];
			GuildMsgConfig cfg = GuildMsgConfig.Get((int) data[0]);
			long timeUnix = long.Parse(data[2].ToString());
			DateTime tmLog = GameConst.UnixTimeStampToDateTime(timeUnix);

			// Placeholders {0}-{3} are month, day, hour and minute, and the server arguments
			// follow from {4}. For example, two arguments give six slots.
			string[] args = new string[data[1].Count + 4];
			args[0] = tmLog.Month.ToString();
			args[1] = tmLog.Day.ToString();
			args[2] = tmLog.Hour.ToString();
			args[3] = tmLog.Minute.ToString();
			for (int j = 4; j < args.Length; j++)
			{
				// For type 101 the first argument is a dungeon id shown by name, and for type 26
				// the second is a token id shown by item name.
				if (j-4==0 && log.Type == 101)
				{
					args[j] = GuildDungeonConfig.Get((int)data[1][j - 4]).Name;
				}
				else if (j - 4 == 1 && log.Type == 26)
				{
					args[j] = ItemTokenConfig.Get((int)data[1][j - 4]).ItemName;
				}
				else
				{
					args[j] = data[1][j - 4].ToString();
				}
			}
	        try
	        {
			    log.Content = string.Format(cfg.Msg, args);

			} catch (Exception)
	        {
				// Logs the config id of the failing template, then rethrows so the error still
				// reaches the caller.
				Debug.LogError(cfg.Id);
	            throw;
	        }

			return log;
		}

		private Action _logAction;
		private BaseForm _currentForm;

		public void GetGuildBattleLogs(Action action)
		{
			// Both fields are overwritten on each call, so a later request before the reply
			// replaces the earlier callback and form.
			_logAction = action;
			_currentForm = MonoBehaviourSingleton<UIManager>.Instance.GetTopPopUpForm();
			if (_currentForm != null)
				_currentForm.DisableFormTouch();
			ConnectServer.Instance.GetGuildEvent(1, GuildBattleLogServerBack);
		}

		private void GuildBattleLogServerBack(int code, LitJson.JsonData data)
		{
			// Re-enables the same form that was blocked, even if another form is on top by now.
			if (_currentForm != null)
				_currentForm.EnableFormTouch();
			if (code == ErrorCode.ERROR_SUCCESS)
			{
				AsynicsBattleLogs(data);
				if (_logAction != null)
					_logAction();
				MonoBehaviourSingleton<Assets.Scripts.UI.Notice.NoticeControl>.Instance.CheckGuildNoticeList();
			}
			else
			{
				ErrorCode.GuildOperateErrorTips(code);
			}
		}

		public List<GuildBattleLog> GetAttackLogs()
		{
			List<GuildBattleLog> logs = new List<GuildBattleLog>();

			for (int i = 0; i < BattleLogs.Count; i++)
			{
				// Attack logs are type 102 plus any type whose config category is 2. Each call
				// builds a new list.
				if (BattleLogs[i].Type == 102 || GuildMsgConfig.Get(BattleLogs[i].Type).Type == 2)
				{
					logs.Add(BattleLogs[i]);
				}
			}

			return logs;
		}

		public List<GuildBattleLog> GetDefendLogs()
		{
			List<GuildBattleLog> logs = new List<GuildBattleLog>();

			for (int i = 0; i < BattleLogs.Count; i++)
			{
				// Type 33 is picked up both here and by GetGuildBoxLogs, so it appears in both
				// lists.
				if (BattleLogs[i].Type == 33 || GuildMsgConfig.Get(BattleLogs[i].Type).Type == 3)
				{
					logs.Add(BattleLogs[i]);
				}
			}

			return logs;
		}

		public List<GuildBattleLog> GetGuildBoxLogs()
		{
			List<GuildBattleLog> logs = new List<GuildBattleLog>();

			for (int i = 0; i < BattleLogs.Count; i++)
			{
				if (BattleLogs[i].Type == 33 || GuildMsgConfig.Get(BattleLogs[i].Type).Type == 4)
				{
					logs.Add(BattleLogs[i]); ;
				}
			}

			return logs;
		}

		public bool CanGetBossReward(int bossId)
		{
			if (BossRewardFlag == null)
			{
				return true;
			}
			for (int i = 0; i < BossRewardFlag.Count; i++)
			{
				if (bossId == (int) BossRewardFlag[i])
				{
					return false;
				}
			}
			return true;
		}
	}

	public class GuildBattleLog
	{
		public int Type;
		public string Content;
	}
}
