/*
 * Fills one row of the server arena ranking, either from a server JSON array or, for the local
 * player's own row, from PlayerData. Both paths set the rank label, level and name, avatar, VIP
 * badge, score, rank sprites, month card icon, guild name and super card effect. They share the
 * fields read by CheckGuildName and CheckSuperCardPartical. The month card checks must run before
 * CheckSuperCardPartical because they set monthCardType.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.PopUp.Recharge;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Items;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
	/// <summary>
	/// UI排行榜单条
	/// </summary>
	public class ServerArenaRankBar : MonoBehaviour
	{
		/// <summary>
		/// 玩家ID
		/// </summary>
		[HideInInspector]
		public int _uid;
		/// <summary>
		/// 服务器ID
		/// </summary>
		[HideInInspector]
		public int _serverid;
		/// <summary>
		/// vip组
		/// </summary>
		[SerializeField]
		private GameObject _vipGameObject;
		/// <summary>
		/// 无排名组
		/// </summary>
		[SerializeField]
		private GameObject _noRankGameObject;
		/// <summary>
		/// 玩家头像
		/// </summary>
		[SerializeField]
		private AsynchronousImage _heroIcon;
		/// <summary>
		/// 玩家头像框
		/// </summary>
		[SerializeField]
		private AsynchronousImage _heroBgImage;
		/// <summary>
		/// 玩家排行类型
		/// </summary>
		[SerializeField]
		private Image _rankFrameImage;
		/// <summary>
		/// 玩家排行图片
		/// </summary>
		[SerializeField]
		private Image _rankImage;
		/// <summary>
		/// 月卡
		/// </summary>
		[SerializeField]
		private Image _monthCardImage;
		/// <summary>
		/// VIP文字显示
		/// </summary>
		[SpaceAttribute(5)]
		[SerializeField]
		private Text _vipLevelText;
		/// <summary>
		/// 玩家排行名字
		/// </summary>
		[SerializeField]
		private Text _rankLevelText;
		/// <summary>
		/// 战斗力
		/// </summary>
		[SerializeField]
		private Text _scoreText;
		/// <summary>
		/// 名字
		/// </summary>
		[SerializeField]
		private Text _nameInfoText;
		/// <summary>
		/// 公会名字
		/// </summary>
		[SerializeField]
		private Text _guildNameText;
		/// <summary>
		/// 月卡
		/// </summary>
		[SerializeField]
		private Image _rankMonthCardImage;
		/// <summary>
		/// 月卡类型
		/// </summary>
		private MonthCardType monthCardType;
		/// <summary>
		/// 至尊月卡粒子
		/// </summary>
		private GameObject SuperCardPartical;
		/// <summary>
		/// 排行
		/// </summary>
		private int rankLevel;
		/// <summary>
		/// 玩家等级
		/// </summary>
		private int _playerLevel;
		/// <summary>
		/// 名字
		/// </summary>
		private string _nameText;
		/// <summary>
		/// 公会名字
		/// </summary>
		private string _guildName;
		/// <summary>
		/// 显示VIP
		/// </summary>
		private bool showVip = true;

		/// <summary>
		/// 初始化排名条目 
		/// </summary>
		/// <param name="jsonData"></param>
		public void InitRankBar(JsonData jsonData)
		{
			// The row is a positional array: 0 rank, 1 uid, 2 level, 3 name, 4 VIP, 5 avatar
			// value, 6 score, 7 month card times, 8 guild name, 9 server ID.
			rankLevel = (int)jsonData[0];
			_rankLevelText.text = jsonData[0].ToString();
			_uid = int.Parse(jsonData[1].ToString());
			_playerLevel = (int)jsonData[2];
			_nameText = jsonData[3].ToString();
			_guildName = jsonData[8].ToString();
			_serverid = (int)jsonData[9];
			// Levels of 10000 and above carry an order; for example 20035 gives order 2 and level
			// 35 through StringOrderLv, while 85 shows as just "85".
			var order = _playerLevel / 10000;
			_nameInfoText.text = string.Format(GameConst.StringLevelAndNameModel, order > 0 ? string.Format(GameConst.StringOrderLv, order, _playerLevel % 10000) : _playerLevel.ToString(), _nameText);
			// The value at index 5 is resolved into an avatar and a frame ID, each looked up in
			// its own head config.
			var id = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarFrame((int)jsonData[5]);
			_heroIcon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(id)).Icon, 0);
			_heroBgImage.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerFrameId(id)).Icon, 0);
			// A VIP level of zero hides both the VIP text and its group.
			showVip = (int)jsonData[4] > 0;
			_vipLevelText.text = jsonData[4].ToString();
			_vipLevelText.gameObject.SetActive(showVip);
			_vipGameObject.SetActive(showVip);
			_scoreText.text = NumberFormater.FormatNumber(long.Parse(jsonData[6].ToString()));
			// Only ranks 1 to 3 get a dedicated rank image; the frame sprite below is set for
			// every rank.
			if (rankLevel > 3)
			{
				
				_rankImage.gameObject.SetActive(false);
			}
			else
			{
				_rankImage.gameObject.SetActive(true);
				_rankImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetArenaBgSprite(rankLevel);
			}
			_rankFrameImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankBgSprite(rankLevel);
			// Must run before CheckSuperCardPartical, because it sets monthCardType.
			CheckMonthCard(jsonData[7], _monthCardImage);
			CheckGuildName();
			CheckSuperCardPartical(monthCardType);
			if (_rankMonthCardImage != null)
			{
				_rankMonthCardImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankMonthCardSprite(monthCardType);
			}
		}

		/// <summary>
		/// 检查工会名字
		/// </summary>
		private void CheckGuildName()
		{
			// An empty name or the string "0" both count as having no guild and hide the text.
			if (string.IsNullOrEmpty(_guildName) || _guildName.Equals("0"))
			{
				_guildNameText.gameObject.SetActive(false);
			}
			else
			{
				_guildNameText.gameObject.SetActive(true);
				_guildNameText.text = string.Format(GameConst.StringRankGuildName, _guildName);
			}
		}

		private void CheckSuperCardPartical(MonthCardType type)
		{
			if (type == MonthCardType.SuperCard)
			{
				// The effect is created once under this row, reset to local origin and unit scale,
				// and reused on later refreshes; for other card types it is only hidden.
				if (SuperCardPartical == null)
				{
					SuperCardPartical = Instantiate(MonoBehaviourSingleton<ResourcesManager>.Instance.LoadResource<GameObject>("Effects/SuperCardBanner", false), transform) as GameObject;
					SuperCardPartical.transform.localPosition = GameConst.Vector3Zero;
					SuperCardPartical.transform.localScale = GameConst.Vector3One;
				}
				SuperCardPartical.SetActive(true);
			}
			else if (SuperCardPartical != null)
			{
				SuperCardPartical.SetActive(false);
			}
		}

		private void CheckMonthCard(JsonData cardJson, Image monthCard)
		{
			var monthCardValue = 0;

			if (cardJson != null)
			{
				monthCard.gameObject.SetActive(true);
				var nowTime = GameConst.SwitchUTCTime(DateTime.Now);
				// The highest index whose expiry is later than now wins; for example, with card 1
				// expired and card 2 still running, the value is 2.
				for (int i = 0; i < cardJson.Count; i++)
				{
					if (long.Parse(cardJson[i].ToJson()) > nowTime)
					{
						monthCardValue = i + 1;
					}
				}
				// A value of 0 means no active card and hides the icon; the value also becomes
				// monthCardType.
				if (monthCardValue <= cardJson.Count && monthCardValue > 0)
				{
					monthCard.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetMonthCardSprite(monthCardValue);
				}
				else
				{
					monthCard.gameObject.SetActive(false);
				}

			}
			else
			{
				monthCard.gameObject.SetActive(false);
			}
			monthCardType = (MonthCardType)monthCardValue;
		}

		/// <summary>
		/// 初始化排名条目 
		/// </summary>
		/// <param name="jsonData"></param>
		public void InitMyRankBar(JsonData jsonData)
		{
			// Only the rank at index 0 and the score at index 2 come from JSON; every other field
			// comes from the local PlayerData.
			rankLevel = (int)jsonData[0];
			_rankLevelText.text = jsonData[0].ToString();
			_playerLevel = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel;
			_nameText = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName;
			var order = _playerLevel / 10000;
			_nameInfoText.text = string.Format(GameConst.StringLevelAndNameModel, order > 0 ? string.Format(GameConst.StringOrderLv, order, _playerLevel % 10000) : _playerLevel.ToString(), _nameText);
			_heroIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId).Icon);
			_heroBgImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerFrameId).Icon);
			showVip = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip > 0;
			_vipLevelText.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip.ToString();
			_vipLevelText.gameObject.SetActive(showVip);
			_vipGameObject.SetActive(showVip);
			_scoreText.text = NumberFormater.FormatNumber(long.Parse(jsonData[2].ToString()));
			// Ranks above 3 are checked first; rank 0 then shows the no-rank group and hides the
			// rank number and rank image.
			if (rankLevel > 3)
			{
				_rankImage.gameObject.SetActive(false);
			}
			else if (rankLevel == 0)
			{
				_noRankGameObject.SetActive(true);
				_rankLevelText.gameObject.SetActive(false);
				_rankImage.gameObject.SetActive(false);
			}
			else
			{
				_rankImage.gameObject.SetActive(true);
				_rankImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetArenaBgSprite(rankLevel);
			}
			_rankFrameImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankBgSprite(rankLevel);
			// Same highest-active-index rule as the JSON version, but read from
			// PlayerData.MonthCardTime.
			CheckMonthCard();
			_guildName = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuilDName;
			CheckGuildName();
			CheckSuperCardPartical(monthCardType);
			if (_rankMonthCardImage != null)
			{
				_rankMonthCardImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetRankMonthCardSprite(monthCardType);
			}
		}

		private void CheckMonthCard()
		{
			var monthCardValue = 0;
			_monthCardImage.gameObject.SetActive(true);
			var nowTime = GameConst.SwitchUTCTime(DateTime.Now);
			var colMax = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MonthCardTime.Length;
			for (int i = 0; i < colMax; i++)
			{
				// An entry counts only if it is positive and later than now; each entry is cast to
				// int before the comparison.
				if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MonthCardTime[i] > 0 && (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MonthCardTime[i] > nowTime)
				{
					monthCardValue = i + 1;
				}
			}
			if (monthCardValue <= colMax && monthCardValue > 0)
			{
				_monthCardImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetMonthCardSprite(monthCardValue);
			}
			else
			{
				_monthCardImage.gameObject.SetActive(false);
			}
			monthCardType = (MonthCardType)monthCardValue;
		}
	}
}
