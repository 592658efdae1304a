/*
 * Shows one guild dungeon boss as a row in the boss form: its name, icon, rewards, HP bar and
 * state, plus buttons to summon it, challenge it, view its ranking or claim its reward. Both
 * public Init overloads lead into the private Init. That method works out a GuildBossState from
 * the config's open level, the server state, the damage and the close time. RefreshState and
 * InitBossInfo then draw the row. Each server request disables touch on the parent form, and its
 * callback re-enables touch before updating GuildData or the state. _bossId and _bossProgress tie
 * the row to ActivityBossManager for entering the fight and for cooldown checks.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.General;
using Assets.Scripts.UI.Event;
using UnityEngine.UI;
using LitJson;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.Tools;
using System;

namespace Assets.Scripts.UI.PopUp.Guild
{
	public class GuildBossBar : MonoBehaviour
	{
		[SerializeField]
		private Image _bossIcon;
		[SerializeField]
		private Text _bossName;
		[SerializeField]
		private Text _bossState;
		[SerializeField]
		private GameObject _bossKillBtn;
		[SerializeField]
		private GameObject _bossLocked;
		[SerializeField]
		private GameObject _bossGetReward;
		[SerializeField]
		private GameObject _bossHpBarGameObject;
		[SerializeField]
		private RewardListBar _bossRewards;
		[SerializeField]
		private Text _bossOpenLevel;
		[SerializeField]
		private GameObject _noOpenFlag;
		[SerializeField]
		private Text _bossHpPercent;
		[SerializeField]
		private Image _bossHpBar;

		private GuildData guildData
		{
			get { return DataManager.Instance.PlayerData.GuildData; }
		}

		private GuildBossState _guildBossState;
		private GuildDungeonConfig _config;
		private int _bossTime;
		private UIGuildBossForm _parenForm;
		private long _damage;
		private int _bossId;
		private int _toggleIndex;
		private BossProgress _bossProgress;
		/// <summary>
		/// Expects an array of [bossId, configId, serverState, damage, closeTime]. Damage and close
		/// time are parsed from their text form, so the JSON can hold them as int or long.
		/// </summary>
		public void Init(JsonData bossJsonData, long serverTime)
		{
			_bossId = (int) bossJsonData[0];
			_bossProgress = ActivityBossManager.Instance.GetBossProgress(_bossId);
			Init((int) bossJsonData[1], (int) bossJsonData[2], long.Parse(bossJsonData[3].ToString()),
				long.Parse(bossJsonData[4].ToString()), serverTime);
			_noOpenFlag.SetActive(false);
		}

		/// <summary>
		/// Used when there is no server record, so there is no boss id and no progress. With flag
		/// false, the server state -1 gives UnOpen, unless the guild level locks the boss. With
		/// flag true, the private Init is skipped: config, state and texts are not set here, the
		/// reward button is hidden and the no-open flag is shown.
		/// </summary>
		public void Init(int configId, long serverTime, bool flag = false)
		{
			_bossId = -1;
			_bossProgress = null;
			if (!flag)
				Init(configId, -1, 0, -1, serverTime);
			else
			{
				_bossGetReward.SetActive(false);
			}
			_noOpenFlag.SetActive(flag);
		}

		private void Init(int configId, int serverState, long damage, long closeTime, long currentServerTime)
		{
			// Everything below reads _config, so it must be loaded before the state is derived.
			_config = GuildDungeonConfig.Get(configId);
			_bossTime = 0;
			CancelCountDown();
			if (_parenForm == null)
				_parenForm = (UIGuildBossForm) UIManager.Instance.GetForm(UIFormId.UIGuildBossForm);
			//未开启
			if (_config.OpenLevel > guildData.GuildLv)
				_guildBossState = GuildBossState.Locked;
			else
			{
				switch (serverState)
				{
					case -1:
						_guildBossState = GuildBossState.UnOpen;
						break;
					//开启，不确定是否击杀
					case 0:
					case 1:
						// A positive close time means a timed challenge is running. _bossTime is
						// the number of seconds from server time until the close time.
						if (closeTime > 0)
						{
							//普通挑战中，计时
							_bossTime =
								(int)
									(GameConst.UnixTimeStampToDateTime(closeTime) -
									 GameConst.UnixTimeStampToDateTime(currentServerTime)).TotalSeconds;
							//超出定时，判定Boss死亡或正常状态
							if (_config.Time - _bossTime >= GameConfig.GuildBossLiveTime && serverState == 1)
							{
								// If 600 seconds remain of a 3600 second config time, 3000 seconds
								// have passed. Once that elapsed time reaches GuildBossLiveTime
								// and the server reports 1, the boss counts as dead and the damage
								// is clamped to Hp.
								_damage = damage >= _config.Hp ? _config.Hp : damage;
								_guildBossState = GuildBossState.Dead;
							}
							else
							{
								// While the boss is open, damage is capped just under Hp so the
								// bar never empties. For example, Hp 1000000 caps the damage at
								// 999900.
								_damage = damage >= _config.Hp ? (long) (_config.Hp*0.9999) : damage;
								_guildBossState = GuildBossState.Opened;
								ActivityBossManager.Instance.AddNewGuildBoss(_bossId);
							}
						}
						else
						{
							//判定Boss死亡或逃脱
							_guildBossState = damage >= _config.Hp ? GuildBossState.Dead : GuildBossState.Escaped;
							_damage = damage >= _config.Hp ? _config.Hp : damage;
						}
						break;
					//击杀
					case 2:
					// For server states 2 and 3, the outcome comes only from whether the damage
					// reached Hp. The bar is always drawn empty.
					case 3:
						//判定Boss死亡或逃脱
						_guildBossState = damage < _config.Hp ? GuildBossState.Escaped : GuildBossState.Dead;
						_damage = _config.Hp;
						break;
				}
			}
			// RefreshState needs _state and _damage from above, and InitBossInfo needs _config.
			RefreshState();
			InitBossInfo();
		}

		private void InitBossInfo()
		{
			_bossName.text = _config.Name;
			_bossIcon.sprite = SpriteManager.Instance.GetSprite(_config.BossIcon);
			_bossRewards.Init(Core.Items.ItemTransformer.TransformItems(GuildDungeonConfig.Get(_config.Id).WinReward));
		}

		/// <summary>
		/// Invoke names are strings, so they must match the method names exactly. Stopping both
		/// timers here keeps them from firing on a recycled row.
		/// </summary>
		public void RecycleItems()
		{
			_bossRewards.RecycleItems(true);
			CancelCountDown();
			CancelInvoke("RefreshCd");
		}

		/// <summary>
		/// The open-level text is filled only while the guild level is below the config's open
		/// level. For the Opened case it is overwritten below with the challenge count.
		/// </summary>
		public void RefreshState()
		{
			//未开启
			_bossOpenLevel.text = (guildData.GuildLv < _config.OpenLevel
				? string.Format(GameConst.StringGuildOpenLvLimit, _config.OpenLevel)
				: string.Empty);
			_bossKillBtn.SetActive(_guildBossState == GuildBossState.Opened);
			_bossLocked.SetActive(_guildBossState == GuildBossState.UnOpen);
			_bossGetReward.SetActive(_guildBossState == GuildBossState.Dead || _guildBossState == GuildBossState.Escaped);
			switch (_guildBossState)
			{
				case GuildBossState.Locked:
					_bossState.text = GameConst.StringLocked;
					_bossState.color = Color.grey; ;
					// Locked does not call SetBossHp, so the bar keeps whatever it showed before.
					_damage = 0;
					break;
				case GuildBossState.UnOpen:
					_bossState.text = GameConst.StringGuildBossUnOpen;
					_bossState.color = Color.white;
					_damage = 0;
					SetBossHp();
					break;
				case GuildBossState.Opened:
					_bossState.text = GameConst.StringGuildBossOpened;
					_bossState.color = Color.green;
					SetBossHp();
					// Remaining free challenges are clamped at zero. With 3 allowed and 4 used, it
					// shows 0 of 3.
					_bossOpenLevel.text = string.Format(GameConst.StringChallengeTimeText, Mathf.Max(0, GameConfig.GuildBossChallengeTimes - guildData.BossChallengeTimes), GameConfig.GuildBossChallengeTimes);
					break;
				case GuildBossState.Dead:
				case GuildBossState.Escaped:
					_bossState.text = GameConst.StringBossHasDead;
					SetBossHp();
					_bossState.color = Color.red;
					// Replaces the earlier toggle, so the reward button appears only if the guild
					// data says this boss's reward can still be claimed.
					_bossGetReward.SetActive((guildData.CanGetBossReward(_config.Id)));
					break;
			}
		}

		/// <summary>
		/// An untouched or fully damaged boss shows a whole percent. Otherwise one decimal is
		/// shown, with a floor of 0.1. For example, Hp 100000 with damage 99990 gives 0.01, which
		/// is shown as 0.1%.
		/// </summary>
		private void SetBossHp()
		{
			if (_damage == 0 || _damage == _config.Hp)
			{
				_bossHpPercent.text = (((float)(_config.Hp - _damage) / _config.Hp) * 100).ToString("f0") + "%";
			}
			else
			{
				float showHp = ((float)(_config.Hp - _damage) / _config.Hp) * 100;
				if (showHp < 0.1f && showHp > 0)
					showHp = 0.1f;
				_bossHpPercent.text = showHp.ToString("f1") + "%";
			}
			_bossHpBar.fillAmount = (float)(_config.Hp - _damage) / _config.Hp;
		}

		/// <summary>
		/// Restarts the once-per-second RepeatCountDown only while time remains.
		/// </summary>
		private void BossTimeCountDown()
		{
			CancelCountDown();
			if (_bossTime > 0)
			{
				InvokeRepeating("RepeatCountDown", 0, 1);
			}
		}

		private void RepeatCountDown()
		{
		}
		private void CancelCountDown()
		{
			CancelInvoke("RepeatCountDown");
		}

		/// <summary>
		/// While progress exists, is in cooldown and the boss is Opened, RefreshCd runs every
		/// second. RefreshCd stops itself once the cooldown ends.
		/// </summary>
		private void CheckCoolDown()
		{
			if (_bossProgress != null && _bossProgress.IsInCd() && _guildBossState == GuildBossState.Opened)
			{
				InvokeRepeating("RefreshCd", 0, 1);
			}
			else
			{
				CancelInvoke("RefreshCd");
			}
		}

		private void RefreshCd()
		{
			if (_bossProgress == null || !_bossProgress.IsInCd())
			{
				CancelInvoke("RefreshCd");
			}
		}

		//召唤Boss（未开启时）
		public void CallBoss()
		{
			// Touch stays off until ServerBack runs.
			_parenForm.DisableFormTouch();
			ConnectServer.Instance.GetGuildBossCall(_config.Id, ServerBack);
		}

		private void ServerBack(int code, JsonData data)
		{
			_parenForm.EnableFormTouch();
			switch (code)
			{
				case 0:
					// On success, key "y" holds [guild money, new boss id]. The new boss starts at
					// zero damage and is registered with ActivityBossManager.
					_guildBossState = GuildBossState.Opened;
					if (data.Keys.Contains("y"))
					{
						guildData.GuildMoney = (int) data["y"][0];
						_bossId = (int) data["y"][1];
					}
					_damage = 0;
					RefreshState();
					ActivityBossManager.Instance.AddNewGuildBoss(_bossId);
					break;
				// This code closes the form without the error tip that other failure codes show.
				case 986:
					UIManager.Instance.HideForm(UIFormId.UIGuildBossForm);
					break;
				default:
					ErrorCode.GuildOperateErrorTips(code);
					UIManager.Instance.HideForm(UIFormId.UIGuildBossForm);
					break;
			}
		}

		public void ShowRank()
		{
			if (_parenForm)
				_parenForm.DisableFormTouch();
			// ShowRank passes 0 and ShowReward passes 1. OnBossRankBack hands this on so the rank
			// form opens on the matching tab.
			_toggleIndex = 0;
			ConnectServer.Instance.GetBossRecord(_bossId, OnBossRankBack);
		}

		private void OnBossRankBack(int code, JsonData jsonData)
		{
			if(_parenForm)
				_parenForm.EnableFormTouch();
			switch (code)
			{
				case 0:
					UIManager.Instance.ShowForm(UIFormId.UIGulidBossRankForm, _toggleIndex, _config.Id, jsonData);
					break;
				default:
					ErrorCode.GuildOperateErrorTips(code);
					break;
			}
		}

		public void EnterBoss()
		{
			if (!GameManager.Instance.CanChangeMode(true))
			{
				return;
			}
			// Entry stops early if mode change is refused or the boss progress has ended. Without
			// a parent form, the challenge count check is skipped and the boss is entered
			// directly.
			if(_bossProgress!=null&&_bossProgress.IsBossEnd())
				return;
			if (_parenForm)
			{
				if (guildData.BossChallengeTimes >= GameConfig.GuildBossChallengeTimes)
				{
					// The price grows with each purchase: config 1609's value is raised to the
					// purchase count, then multiplied by config 1608's value. For example, values
					// 2 and 50 with two earlier purchases give 200.
					int diamond = (int)(Mathf.Pow((float)GameConfigConfig.Get(1609).Value, guildData.BossPurchaseTimes) * GameConfigConfig.Get(1608).Value);
					UIManager.Instance.ShowForm(UIFormId.UIConfirmForm,
						string.Format(GameConst.StringGuildBossNoTimes, diamond),
						GameConst.StringConfirm,
						GameConst.StringCancel,
						new Action(() =>
						{
							if (InventoryManager.Instance.IsTokenEnough(9002, (ulong)diamond))
							{
								ActivityBossManager.Instance.EnterBoss(_bossId, OnEnterBack, ConnectServer.BossEnterType.Normal, true);
							}
							else
							{
								UIManager.Instance.ShowForm(UIFormId.UIPayForm);
							}
						}),
						null);
					return;
				}
				// Touch is disabled only on the free path. The paid path enters from the confirm
				// action without disabling it.
				_parenForm.DisableFormTouch();
				
			}
			ActivityBossManager.Instance.EnterBoss(_bossId, OnEnterBack, ConnectServer.BossEnterType.Normal, true);
		}

		private void OnEnterBack()
		{
			_parenForm.EnableFormTouch();
			// The free count is used up first, then the purchase count rises, which raises the
			// next price.
			if (guildData.BossChallengeTimes < GameConfig.GuildBossChallengeTimes)
			{
				guildData.BossChallengeTimes++;
			}
			else
			{
				guildData.BossPurchaseTimes++;
			}
		}

		public void ShowReward()
		{
			if (_parenForm)
				_parenForm.DisableFormTouch();
			_toggleIndex = 1;
			ConnectServer.Instance.GetBossRecord(_bossId, OnBossRankBack);
		}

		public void GetBossReward()
		{
			if (_parenForm)
				_parenForm.DisableFormTouch();
			ConnectServer.Instance.GetGuildBossReward(_config.Id, OnGetBossRewardBack);
		}
		private void OnGetBossRewardBack(int code, JsonData jsonData)
		{
			if (_parenForm)
				_parenForm.EnableFormTouch();
			switch (code)
			{
					
				case 0:
					_bossGetReward.SetActive(false);
					// Stores the server's reward flags from "y" so CanGetBossReward reflects the
					// claim. The items from "d" are added and then shown.
					guildData.BossRewardFlag = jsonData["y"];
					InventoryManager.Instance.AddItemByJson(jsonData["d"], false);
					UIManager.Instance.ShowForm(UIFormId.UIRewardItemsForm, DropManager.Instance.GetItemsFromJson(jsonData["d"], false, 5));
					break;
				default:
					UIManager.Instance.HideForm(UIFormId.UIGuildBossForm);
					Debug.LogError(code);
					break;
			}
		}

		public bool CanChanllenge()
		{
			// Rows built from a config id alone have no progress, so they never report true.
			return _guildBossState == GuildBossState.Opened && (_bossProgress != null && !_bossProgress.IsInCd());
		}

		private enum GuildBossState
		{
			/// <summary>
			/// Locked is set only by the guild level check. The other states come from the server
			/// state, close time and damage.
			/// </summary>
			Locked = -1,
			UnOpen = 0,
			Opened = 1,
			Dead = 2,
			Escaped = 3
		}
	}
}
