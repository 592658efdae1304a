/*
 * Turns numeric server result codes into player-facing tips, and for session, token, server or
 * connection failures it stops play and sends the player back to the first scene. Tip texts come
 * from two places: properties that look up GameConstInFo by id on every read, and static fields
 * filled once by the static constructor from LocalTextAssetTip. Each feature handler (pay, guild,
 * transport, red packet, king battle, king weapon) switches on its own codes. Codes it does not
 * handle go on to ErrorTip or GuildOperateErrorTips, or are only logged. ErrorRefreshLogin stops
 * player and enemies, disconnects, and shows a confirm form whose buttons both clear popups and
 * call OutOfGame, which resets DataManager and loads scene index 0.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp.Recharge;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static only: every handler here reads shared singletons and ServerData instead of instance
/// state, so it can be called from any network callback without a reference.
/// </summary>
public static class ErrorCode
{
	/// <summary>
	/// Each property from here through TIP_PAYSERVERERROR calls GameConstInFo.GetInFo on every read
	/// and caches nothing, so it returns whatever that table holds at the moment of the read.
	/// </summary>
	public static string TIP_NOTOPEN
	{
		get
		{
			return GameConstInFo.GetInFo(4134);
		}
	}

	public static string TIP_NOTUNLOCK
	{
		get
		{
			return GameConstInFo.GetInFo(4135);
		}
	}

	public static string TIP_DEFENDWIN
	{
		get
		{
			return GameConstInFo.GetInFo(4136);
		}
	}

	public static string TIP_EXPENDBAG
	{
		get
		{
			return GameConstInFo.GetInFo(4137);
		}
	}

	public static string TIP_FULLBAG
	{
		get
		{
			return GameConstInFo.GetInFo(4138);
		}
	}

	public static string TIP_EQUIP_ISNULL
	{
		get
		{
			return GameConstInFo.GetInFo(4139);
		}
	}

	public static string TIP_ITEM_NOT_ENOUGH
	{
		get
		{
			return GameConstInFo.GetInFo(4140);
		}
	}

	public static string TIP_NOTFINDEQUIP
	{
		get
		{
			return GameConstInFo.GetInFo(4168);
		}
	}

	public static string TIP_STONE_NOT_ENOUGH
	{
		get
		{
			return GameConstInFo.GetInFo(4169);
		}
	}

	public static string TIP_NOEQUIP
	{
		get
		{
			return GameConstInFo.GetInFo(4170);
		}
	}

	public static string TIP_MAXLEVEL
	{
		get
		{
			return GameConstInFo.GetInFo(4171);
		}
	}

	public static string TIP_FULLBAG_MAIL
	{
		get
		{
			return GameConstInFo.GetInFo(4172);
		}
	}

	public static string TIPMAIL_NULL
	{
		get
		{
			return GameConstInFo.GetInFo(4173);
		}
	}

	public static string TIPMAIL_ALLGET
	{
		get
		{
			return GameConstInFo.GetInFo(4174);
		}
	}

	public static string TIPMAIL_BAGFULL
	{
		get
		{
			return GameConstInFo.GetInFo(4175);
		}
	}

	public static string TIPMAIL_GETMAILFIRST
	{
		get
		{
			return GameConstInFo.GetInFo(4176);
		}
	}

	public static string TIPMAIL_SELECTMAIL
	{
		get
		{
			return GameConstInFo.GetInFo(4177);
		}
	}

	public static string TIPRIFT_NOTIMES
	{
		get
		{
			return GameConstInFo.GetInFo(4178);
		}
	}

	public static string TIPRIFT_CANNOTSWITCH
	{
		get
		{
			return GameConstInFo.GetInFo(4179);
		}
	}

	public static string TIPRIFT_STAGELOCK
	{
		get
		{
			return GameConstInFo.GetInFo(4180);
		}
	}

	public static string TIPRIFT_STAGENOCLEAR
	{
		get
		{
			return GameConstInFo.GetInFo(4181);
		}
	}

	public static string TIP_LASTSTAGE
	{
		get
		{
			return GameConstInFo.GetInFo(4182);
		}
	}

	public static string TIP_NEXTCHAPTER
	{
		get
		{
			return GameConstInFo.GetInFo(4183);
		}
	}

	public static string TIP_LASTCHAPTER
	{
		get
		{
			return GameConstInFo.GetInFo(4184);
		}
	}

	public static string TIP_STAGEPASS
	{
		get
		{
			return GameConstInFo.GetInFo(4185);
		}
	}

	public static string TIP_LEVELNOTENOUGH
	{
		get
		{
			return GameConstInFo.GetInFo(4186);
		}
	}

	public static string TIP_ONLINETIME
	{
		get
		{
			return GameConstInFo.GetInFo(4187);
		}
	}

	public static string TIP_ACTIVITYISCLOSE
	{
		get
		{
			return GameConstInFo.GetInFo(4188);
		}
	}

	public static string TIP_BUYCOUNTNOTENOUGH
	{
		get
		{
			return GameConstInFo.GetInFo(4189);
		}
	}

	public static string TIP_VIPNOTENOUGH
	{
		get
		{
			return GameConstInFo.GetInFo(4190);
		}
	}

	public static string Tip_PayMail
	{
		get
		{
			return GameConstInFo.GetInFo(4191);
		}
	}

	public static string TIP_NOCANRECIEVE
	{
		get
		{
			return GameConstInFo.GetInFo(4194);
		}
	}

	public static string TIP_LEVELMAX
	{
		get
		{
			return GameConstInFo.GetInFo(4195);
		}
	}

	public static string TIP_PAYSERVERSTOP
	{
		get
		{
			return GameConstInFo.GetInFo(4196);
		}
	}

	public static string TIP_PAYFAILURE
	{
		get
		{
			return GameConstInFo.GetInFo(4197);
		}
	}

	/// <summary>
	/// This property and TIP_PAYSERVERERROR use the same lookup as the properties above, with ids
	/// from a different range.
	/// </summary>
	public static string TIP_FORBID_MODIFY_NAME
	{
		get
		{
			return GameConstInFo.GetInFo(469);
		}
	}

	public static string TIP_PAYSERVERERROR
	{
		get
		{
			return GameConstInFo.GetInFo(471);
		}
	}

	/// <summary>
	/// Runs once, before the first use of any static member of ErrorCode, so the LocalTextAssetTip
	/// singleton must be able to serve texts by then. If any Get here throws, the runtime raises
	/// TypeInitializationException on every later use of ErrorCode, not only on these fields.
	/// </summary>
	static ErrorCode()
	{
		// A fixed literal, not a text-table lookup, so it stays the same whatever tip table is
		// loaded.
		ErrorCode.TIP_SIGNATURESERR = "签名校验失败,请重试";
		// Ids run without gaps from 0x18 (24) to 0x36 (54), one per field, which gives 31 lookups.
		// Adding a field in the middle shifts nothing, because each id is written out by hand.
		ErrorCode.TIP_FORBIDDEN = SingletonObject<LocalTextAssetTip>.Instance.Get(0x18);
		ErrorCode.TIP_ACCOUNTHAVE = SingletonObject<LocalTextAssetTip>.Instance.Get(0x19);
		ErrorCode.TIP_NICKNAMEHAVE = SingletonObject<LocalTextAssetTip>.Instance.Get(0x1a);
		ErrorCode.TIP_INPUTERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x1b);
		ErrorCode.TIP_ERRORCONFIRMPASS = SingletonObject<LocalTextAssetTip>.Instance.Get(0x1c);
		ErrorCode.TIP_SUCCESSREGISTER = SingletonObject<LocalTextAssetTip>.Instance.Get(0x1d);
		ErrorCode.TIP_FAILEDREGISTER = SingletonObject<LocalTextAssetTip>.Instance.Get(0x1e);
		ErrorCode.TIP_FORMATERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x1f);
		ErrorCode.TIP_PASSFORMATERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x20);
		ErrorCode.TIP_NICKNAME_INVALID = SingletonObject<LocalTextAssetTip>.Instance.Get(0x21);
		ErrorCode.TIP_NICKNAME_EMPTY = SingletonObject<LocalTextAssetTip>.Instance.Get(0x22);
		ErrorCode.TIP_NICKNAME_LENGTH = SingletonObject<LocalTextAssetTip>.Instance.Get(0x23);
		ErrorCode.TIP_NICKNAME_FRAME = SingletonObject<LocalTextAssetTip>.Instance.Get(0x24);
		ErrorCode.TIP_SESSION_INVALID = SingletonObject<LocalTextAssetTip>.Instance.Get(0x25);
		ErrorCode.TIP_PHONE_ERR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x26);
		ErrorCode.TIP_GUESTERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x27);
		ErrorCode.TIP_SESSION = SingletonObject<LocalTextAssetTip>.Instance.Get(0x28);
		ErrorCode.TIP_ACCOUNTEMPTY = SingletonObject<LocalTextAssetTip>.Instance.Get(0x29);
		ErrorCode.TIP_PASSWORDEMPTY = SingletonObject<LocalTextAssetTip>.Instance.Get(0x2a);
		ErrorCode.TIP_ACOUNTNAMELENGTH = SingletonObject<LocalTextAssetTip>.Instance.Get(0x2b);
		ErrorCode.TIP_PASSSTRINGLENGTH = SingletonObject<LocalTextAssetTip>.Instance.Get(0x2c);
		ErrorCode.TIP_PASSERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x2d);
		ErrorCode.TIP_OFFICALACCOUNT_NULL = SingletonObject<LocalTextAssetTip>.Instance.Get(0x2e);
		ErrorCode.TIP_LOGINFRAIED = SingletonObject<LocalTextAssetTip>.Instance.Get(0x2f);
		ErrorCode.TIP_NETWORKERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x30);
		ErrorCode.TIP_NETSERVERERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x31);
		ErrorCode.TIP_DOWNFILEERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x32);
		ErrorCode.TIP_SERVERSTOP = SingletonObject<LocalTextAssetTip>.Instance.Get(0x33);
		ErrorCode.TIP_SERVERSTOPLOGIN = SingletonObject<LocalTextAssetTip>.Instance.Get(0x34);
		ErrorCode.TIP_LINKSERVERERR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x35);
		ErrorCode.TIP_FIGHTERROR = SingletonObject<LocalTextAssetTip>.Instance.Get(0x36);
	}

	/// <summary>
	/// General handler. Any code without a case here does nothing: no tip and no log. For example,
	/// ErrorTip(812) and ErrorTip(813) both show TIP_MAXLEVEL, while ErrorTip(809) returns
	/// silently.
	/// </summary>
	public static void ErrorTip(int code)
	{
		switch (code)
		{
		// Server error: it is always logged, but the player is sent back to login only when the
		// active scene is named "Game". In any other scene the player sees nothing.
		case 815:
		{
			// The number appended is the constant 815 itself. Inside this case it equals the code
			// argument.
			Debug.LogError("服务器错误;联系程序" + ErrorCode.ERROR_CODE_SERVERERROR);
			Scene activeScene = SceneManager.GetActiveScene();
			if (activeScene.name.Equals("Game"))
			{
				ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_LINKSERVERERR);
			}
			return;
		}
		case 894:
			// Server-not-running goes through the shared helper, which the guild, transport and
			// red packet handlers also use for 894.
			ErrorCode.ErrorTipServerNotRun();
			return;
		// A session error shows both the short tip and the modal relogin form with the same text.
		case 801:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_SESSION_INVALID, false);
			ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_SESSION_INVALID);
			return;
		case 818:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_LEVELNOTENOUGH, false);
			return;
		case 812:
		case 813:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_MAXLEVEL, false);
			return;
		case 804:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NICKNAMEHAVE, false);
			return;
		case 811:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_ITEM_NOT_ENOUGH, true);
			return;
		// Fight-in-progress is handled only in LevelNormal mode, where it asks the server to leave
		// the boss fight with argument 1. FightBack only logs the reply. In any other mode this
		// case does nothing.
		case 861:
			if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
			{
				ConnectServer.Instance.GetBossExit(1, ErrorCode.FightBack);
			}
			return;
		case 897:
			// Logs the raw code before the connection-error tip, so that 897 shows up in logs even
			// though the player sees a generic network text.
			Debug.LogError(code);
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNetConnectErr, false);
			ErrorCode.ErrorRefreshLogin(GameConst.StringNetConnectErr);
			return;
		case 908:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTOPEN, false);
			return;
		// A token error (847) shows the fight-error text and forces a relogin, the same as the
		// session path.
		case 847:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FIGHTERROR, false);
			ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_FIGHTERROR);
			return;
		}
	}

	/// <summary>
	/// The tip always shows, but the teardown and relogin happen only in the "Game" scene. Outside
	/// it, for example on a login screen, the player stays where they are. This is the same test as
	/// IsInGame, written inline.
	/// </summary>
	private static void ErrorTipServerNotRun()
	{
		MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_SERVERSTOP, false);
		Scene activeScene = SceneManager.GetActiveScene();
		if (activeScene.name.Equals("Game"))
		{
			ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_SERVERSTOP);
		}
	}

	/// <summary>
	/// A separate table for payment results. 815 here shows a pay-specific text and logs it,
	/// without the relogin that ErrorTip does for 815. Codes not listed are only logged, with no
	/// tip.
	/// </summary>
	public static void PayErrorTips(int code)
	{
		switch (code)
		{
		case 921:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_PAYSERVERSTOP, true);
			break;
		case 895:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_PAYFAILURE, true);
			break;
		case 1014:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRepeatBuy, true);
			break;
		case 1026:
		{
			// Zeroes PayFreeAmount, sets PayControl.CANCLICK back to true, and refreshes the pay
			// form only if it is currently open (GetForm gave a non-null UIPayForm after the
			// cast).
			Action action = delegate
			{
				MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PayFreeAmount = 0;
				PayControl.CANCLICK = true;
				UIPayForm uIPayForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIPayForm) as UIPayForm;
				if (uIPayForm != null)
				{
					uIPayForm.ShowBetaPayInfo();
				}
			};
			// The argument array is message, then two callbacks. The same delegate is passed for
			// both, so either button on the confirm form runs the reset.
			MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, new object[] { GameConst.StringBetaPlayerLostTime, action, action });
			break;
		}
		case 815:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_PAYSERVERERROR, true);
			Debug.LogError(" PayErrorTips : " + code);
			break;
		default:
			Debug.LogError(" PayErrorTips : " + code);
			break;
		}
	}

	/// <summary>
	/// Nested switches in order: 861 goes to ErrorTip; then 943–949, 957–961, 963, 968, 987–994,
	/// 997 and 998 each show a guild text; 894 goes to the server-not-run helper; anything else is
	/// only logged. For example, 962 (ERROR_CODE_GUILD_SKILL_LIMIT) matches none of these and is
	/// logged as "Guild Operation Error,code = 962".
	/// </summary>
	public static void GuildOperateErrorTips(int code)
	{
		switch (code)
		{
		case 861:
			// Passing 861 on means the boss-exit request is sent only in LevelNormal mode, as
			// ErrorTip decides.
			ErrorCode.ErrorTip(code);
			return;
		default:
			switch (code)
			{
			case 943:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildIsMember, true);
				return;
			case 944:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildAurthortyIsNotEnough, true);
				return;
			case 945:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildIsNull, true);
				return;
			case 946:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildYouHaveBeKicked, true);
				return;
			case 947:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildApplyIsNull, true);
				return;
			case 948:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildMemberMax, true);
				return;
			case 949:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildDismissFailes, true);
				return;
			default:
				switch (code)
				{
				case 957:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildContributeTimeNotEnough, true);
					return;
				case 958:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildReputationIsNotEnough, true);
					return;
				case 959:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildLevelNotEnough, true);
					return;
				case 960:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildMoneyIsNotEnough, true);
					return;
				case 961:
					MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildSkillNotStudy, true);
					return;
				default:
					// 963 and 968 stand apart from the ranges around them, so they are tested one
					// at a time before the 987–994 switch.
					if (code == 963)
					{
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildApplyFrezzed, true);
						return;
					}
					if (code == 968)
					{
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipGuildViceChairmanIsFull, true);
						return;
					}
					switch (code)
					{
					case 987:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileMemberNotEnough, true);
						return;
					case 988:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileBattleMatchFailed, true);
						return;
					case 989:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileBattleTeamInvalid, true);
						return;
					case 990:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileBattleInviteFailed, true);
						return;
					case 991:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileBattleInviteFrezz, true);
						return;
					case 992:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileBattleAlreadyPartner, true);
						return;
					case 993:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuileBattleHasMatched, true);
						return;
					case 994:
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildBoxHasRecieve, true);
						return;
					default:
						// The tests are reversed: 997 and 998 show their texts, and the break that
						// follows has the same effect as return.
						if (code != 997)
						{
							if (code != 998)
							{
								if (code != 894)
								{
									Debug.LogError("Guild Operation Error,code = " + code);
									return;
								}
								ErrorCode.ErrorTipServerNotRun();
								return;
							}
							else
							{
								MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildBattleIsOver, true);
							}
						}
						else
						{
							MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildGuardHasDefeat, true);
						}
						break;
					}
					break;
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Unlike ErrorTip, 861 here starts a new boss-fight request, using the player's level id, 0
	/// and null, instead of exiting the fight. It also happens only in LevelNormal mode. 977 here
	/// means the transport count limit, while RedPacketErrorTips reads 977 as an empty red packet,
	/// so which handler the caller chooses decides the meaning.
	/// </summary>
	public static void TransportErrorTips(int code)
	{
		switch (code)
		{
		case 861:
			if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
			{
				// PlayerLevelId is cast to int, so its stored type is wider or different from what
				// GetFightBoss takes.
				ConnectServer.Instance.GetFightBoss((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId, 0, null, ErrorCode.FightBack);
			}
			return;
		default:
			switch (code)
			{
			case 971:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipIsTransporting, true);
				return;
			case 972:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipTransportIsNull, true);
				return;
			case 973:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipTransportIsLocked, true);
				return;
			case 974:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipTransportIsFinished, true);
				return;
			case 975:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipHasRobed, true);
				return;
			case 976:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipTransportIsRobedOver, true);
				// Unlike its neighbours this case uses break. It leaves the inner switch and then
				// the outer one, so the result is the same as return.
				break;
			case 977:
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTipTransportCountIsMax, true);
				return;
			default:
				if (code != 894)
				{
					Debug.LogError("Transport is error,code = " + code);
					return;
				}
				ErrorCode.ErrorTipServerNotRun();
				return;
			}
			break;
		}
	}

	/// <summary>
	/// Shared reply callback for the boss-exit and boss-fight requests sent on 861. It only logs.
	/// string.Concat writes a null element as empty, so a reply with code 0 and no JSON logs
	/// "861:0".
	/// </summary>
	private static void FightBack(int code, JsonData jsonData)
	{
		Debug.LogError(string.Concat(new object[]
		{
			"861:",
			code,
			(jsonData == null) ? null : (" j:" + jsonData.ToJson())
		}));
	}

	/// <summary>
	/// 977–980 show red packet texts, 894 goes to the server-not-run helper, and 945 (the
	/// guild-missing code) shows a red-packet-specific no-guild text instead of the guild handler's
	/// text. Every other code is only logged.
	/// </summary>
	public static void RedPacketErrorTips(int code)
	{
		switch (code)
		{
		case 977:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketIsNull, true);
			return;
		case 978:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketIsOverTime, true);
			return;
		case 979:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketHasRecieved, true);
			return;
		case 980:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketCanNotCheck, true);
			return;
		default:
			if (code != 894)
			{
				if (code != 945)
				{
					Debug.LogError("redPacket is error,code = " + code);
					return;
				}
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketNoGuild, true);
				return;
			}
			else
			{
				ErrorCode.ErrorTipServerNotRun();
			}
			break;
		}
	}

	/// <summary>
	/// Handles 1002–1008 itself. Any other code goes to GuildOperateErrorTips, and from there 861
	/// reaches ErrorTip. For example, 945 here shows the guild handler's StringTipGuildIsNull text.
	/// </summary>
	public static void KingBattleErrorTips(int code)
	{
		switch (code)
		{
		case 1002:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleDataIsNull, true);
			return;
		case 1003:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleIsNotOpen, true);
			return;
		case 1004:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleIsBatting, true);
			return;
		case 1005:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleKingIsExist, true);
			return;
		case 1006:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleKingIsChange, true);
			return;
		case 1007:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleKingIsNull, true);
			return;
		case 1008:
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingBattleHasWorshiped, true);
			return;
		}
		ErrorCode.GuildOperateErrorTips(code);
	}

	/// <summary>
	/// Handles 1032 and 1033 and sends every other code to ErrorTip, which ignores codes it has no
	/// case for. For example, 1034 produces no tip and no log.
	/// </summary>
	public static void KingWeaponErrorTips(int code)
	{
		if (code == 1032)
		{
			MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingWeaponHasActived, true);
			return;
		}
		if (code != 1033)
		{
			ErrorCode.ErrorTip(code);
			return;
		}
		MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingWeaponNoActive, true);
	}

	/// <summary>
	/// Stops player actions and enemies and disconnects before showing the modal, so play does not
	/// go on behind it. Both buttons run the same action, so dismissing the form always leaves the
	/// game. The stop calls run whatever scene is active, so PlayerController and EnemyManager must
	/// be reachable whenever a caller uses this.
	/// </summary>
	public static void ErrorRefreshLogin(string tipInFo)
	{
		MonoBehaviourSingleton<PlayerController>.Instance.StopAction();
		MonoBehaviourSingleton<EnemyManager>.Instance.StopEnemy();
		ConnectServer.Instance.DisConnectServer();
		Action action = delegate
		{
			// Popups are cleared before the scene load starts, so no stacked form remains over the
			// scene that is loading.
			MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
			ErrorCode.OutOfGame();
		};
		MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, new object[] { tipInFo, action, action });
	}

	/// <summary>
	/// Sets the account-switch flag, resets DataManager and starts an asynchronous load of build
	/// index 0. The method returns before that scene has finished loading, so code after a call
	/// still runs in the old scene.
	/// </summary>
	public static void OutOfGame()
	{
		ServerData.isSwiticAccount = true;
		MonoBehaviourSingleton<DataManager>.Instance.Reset();
		SceneManager.LoadSceneAsync(0);
	}

	/// <summary>
	/// Does the same three steps as OutOfGame, then logs out of the channel. The logout calls run
	/// in the same frame, right after LoadSceneAsync starts, not after the load completes.
	/// </summary>
	public static void SwitchAccount()
	{
		ServerData.isSwiticAccount = true;
		MonoBehaviourSingleton<DataManager>.Instance.Reset();
		SceneManager.LoadSceneAsync(0);
		ChannelType channelType = ServerData.channelType;
		switch (channelType)
		{
		// This channel uses a logout call of its own on PayControl.
		case ChannelType.TencentYybao:
			MonoBehaviourSingleton<PayControl>.Instance.TencentLogout();
			break;
		default:
			// Two more channels share YsdkLogOutGame. Every other channel gets no channel logout
			// at all.
			if (channelType == ChannelType.GuardQk || channelType == ChannelType.GuildChannel)
			{
				MonoBehaviourSingleton<PayControl>.Instance.YsdkLogOutGame();
			}
			break;
		}
	}

	/// <summary>
	/// Resets the login UI first. The channels listed then show the built-in account login with
	/// isAccountState, and every other channel passes errCode, which defaults to "err", to
	/// PayControl.CheckLogin.
	/// </summary>
	public static void ErrorBackLogin(bool isAccountState, string errCode = "err")
	{
		MonoBehaviourSingleton<UILoginForm>.Instance.ReseatUI();
		switch (ServerData.channelType)
		{
		case ChannelType.None:
		case ChannelType.Other1:
		case ChannelType.ChannelCt:
		case ChannelType.GuardAliWx:
		case ChannelType.Ztezx:
		case ChannelType.Preloaded:
			MonoBehaviourSingleton<UILoginForm>.Instance.ShowAccountLoginUI(isAccountState);
			break;
		default:
			MonoBehaviourSingleton<PayControl>.Instance.CheckLogin(errCode);
			break;
		}
	}

	/// <summary>
	/// The same scene-name test that ErrorTip and ErrorTipServerNotRun write inline. Equals is
	/// ordinal and case-sensitive, so a scene named "game" would not match.
	/// </summary>
	public static bool IsInGame()
	{
		return SceneManager.GetActiveScene().name.Equals("Game");
	}

	/// <summary>
	/// 0 means success and -1 means unknown. The 6xx values are login codes and the 8xx–10xx values
	/// are game codes. Because these are const, callers compile the value in, so changing one here
	/// needs those callers rebuilt.
	/// </summary>
	public const int ERROR_SUCCESS = 0;

	public const int ERROR_UNKNOW = -1;

	public const int ERROR_CODE_PARAS_ERROR = 800;

	public const int ERROR_CODE_SESSION_INVALID = 801;

	public const int ERROR_CODE_AUTH_FAILED = 802;

	public const int ERROR_CODE_USER_ISNULL = 803;

	public const int ERROR_CODE_NICKNAME_DUPLICATE = 804;

	public const int ERROR_CODE_ROLE_ISNULL = 805;

	public const int ERROR_CODE_SLOT_ISNULL = 806;

	public const int ERROR_CODE_SLOT_LEVEL_LIMIT = 807;

	public const int ERROR_CODE_CSV_DATA_ISNULL = 808;

	public const int ERROR_CODE_GOLD_NOT_ENOUGH = 809;

	public const int ERROR_CODE_DIAMOND_NOT_ENOUGH = 810;

	public const int ERROR_CODE_ITEM_NOT_ENOUGH = 811;

	public const int ERROR_CODE_SLOT_STAR_LIMIT = 812;

	public const int ERROR_CODE_SLOT_GEM_LIMIT = 813;

	public const int ERROR_CODE_EQUIP_ISNULL = 814;

	public const int ERROR_CODE_SERVERERROR = 815;

	public const int ERROR_CODE_EQUIP_SLOT_ERROR = 816;

	public const int ERROR_CODE_EQUIP_CAREER_ERROR = 817;

	public const int ERROR_CODE_LEVEL_NOT_ENOUGH = 818;

	public const int ERROR_CODE_VIPLEVEL_NOT_ENOUGH = 819;

	public const int ERROR_CODE_SKILL_LEVEL_LIMIT = 820;

	public const int ERROR_CODE_SKILL_NOT_OPEN = 821;

	public const int ERROR_CODE_WING_ACTIVATED = 822;

	public const int ERROR_CODE_WING_NOT_ACTIVATE = 823;

	public const int ERROR_CODE_WING_STAR_LIMIT = 824;

	public const int ERROR_CODE_WING_STAR_NOT_FULL = 825;

	public const int ERROR_CODE_STAGE_ID_ERROR = 826;

	public const int ERROR_CODE_STAGE_TIME_ERROR = 827;

	public const int ERROR_CODE_STAGE_KILL_NOT_ENOUGH = 828;

	public const int ERROR_CODE_SHOP_PURCHASED = 829;

	public const int ERROR_CODE_SHOP_ISNULL = 830;

	public const int ERROR_CODE_URL_INVALID = 831;

	public const int ERROR_CODE_URL_FREQUENT = 832;

	public const int ERROR_CODE_ARENA_ISNULL = 833;

	public const int ERROR_CODE_ARENA_SCORE_NOT_ENOUGH = 834;

	public const int ERROR_CODE_BOX_ISNULL = 835;

	public const int ERROR_CODE_BOX_NOT_ENOUGH = 836;

	public const int ERROR_CODE_BOX_EMPTY = 837;

	public const int ERROR_CODE_QUEST_ISNULL = 838;

	public const int ERROR_CODE_QUEST_SWEEP = 839;

	public const int ERROR_CODE_QUEST_COUNT_LIMIT = 840;

	public const int ERROR_CODE_EQUIP_NOT_ENOUGH = 841;

	public const int ERROR_CODE_EQUIP_ISLOCK = 842;

	public const int ERROR_CODE_EQUIP_ISUSE = 843;

	public const int ERROR_CODE_ITEM_SELL_FORBID = 844;

	public const int ERROR_CODE_EQUIP_BAG_LIMIT = 845;

	public const int ERROR_CODE_REQUEST_INVALID = 846;

	public const int ERROR_CODE_TOKEN_INVALID = 847;

	public const int ERROR_CODE_TOKEN_ISNULL = 848;

	public const int ERROR_CODE_QUERY_ISNULL = 849;

	public const int ERROR_CODE_QUEST_NOT_ENTER = 850;

	public const int ERROR_CODE_QUEST_TIME_ERROR = 851;

	public const int ERROR_CODE_MAIL_NULL = 852;

	public const int ERROR_CODE_SIGN_ISNULL = 853;

	public const int ERROR_CODE_SIGN_ISSIGN = 854;

	public const int ERROR_CODE_TIMEBOX_ISNULL = 855;

	public const int ERROR_CODE_TIMEBOX_TIME = 856;

	public const int ERROR_CODE_PK_ISNULL = 857;

	public const int ERROR_CODE_FIGHT_ISNULL = 858;

	public const int ERROR_CODE_FIGHT_TYPERR = 859;

	public const int ERROR_CODE_FIGHT_NOTNULL = 860;

	public const int ERROR_CODE_FIGHT_PROGRESS = 861;

	public const int ERROR_CODE_PK_ENEMY_INVALID = 862;

	public const int ERROR_CODE_TASK_ISNULL = 863;

	public const int ERROR_CODE_TASK_CONDITION = 864;

	public const int ERROR_CODE_TASK_RECEIVED = 865;

	public const int ERROR_CODE_TASK_LIVE_RECEIVED = 866;

	public const int ERROR_CODE_TASK_DATA_ERROR = 867;

	public const int ERROR_CODE_TASK_LIVE_CONDITION = 868;

	public const int ERROR_CODE_GOD_EQUIP_UNACTIVATE = 869;

	public const int ERROR_CODE_GOD_EQUIP_ACTIVATED = 870;

	public const int ERROR_CODE_DAILY_ISNULL = 871;

	public const int ERROR_CODE_GOAL_ISNULL = 872;

	public const int ERROR_CODE_GOAL_NOT_ENOUGH = 873;

	public const int ERROR_CODE_PAY_ISNULL = 874;

	public const int ERROR_CODE_VIP_REWARD_RECEIVED = 875;

	public const int ERROR_CODE_ITEM_USE_INVALID = 876;

	public const int ERROR_CODE_CSV_DATA_INVALID = 877;

	public const int ERROR_CODE_MONTH_CARD_EXPIRED = 878;

	public const int ERROR_CODE_PAY_SIGN_INVALID = 879;

	public const int ERROR_CODE_PAY_ORDER_ISNULL = 880;

	public const int ERROR_CODE_PAY_ORDER_SUCCESS = 881;

	public const int ERROR_CODE_PAY_ORDER_FAILURE = 882;

	public const int ERROR_CODE_PAY_RESULT_INVALID = 883;

	public const int ERROR_CODE_PAY_PRICE_INVALID = 884;

	public const int ERROR_CODE_PAY_DATA_INVALID = 885;

	public const int ERROR_CODE_PAY_ORDER_READY = 886;

	public const int ERROR_CODE_NICKNAME_TOO_LONG = 887;

	public const int ERROR_CODE_NICKNAME_INVALID = 888;

	public const int ERROR_CODE_STAGE_LAST = 889;

	public const int ERROR_CODE_WING_ORDER_LIMIT = 890;

	public const int ERROR_CODE_ROLE_CAREER_EXIST = 891;

	public const int ERROR_CODE_CHAPTER_REWARD_RECEIVED = 892;

	public const int ERROR_CODE_CHAPTER_NOT_ARRIVED = 893;

	public const int ERROR_CODE_SERVER_NOT_RUNNING = 894;

	public const int ERROR_CODE_PAY_ORDER_CREATE_FAILED = 895;

	public const int ERROR_CODE_COMBATPOWER = 897;

	public const int ERROR_CODE_ARENA_TARGET_REFRESH = 902;

	public const int ERROR_CODE_ARENA_MATCH_REFRESH = 903;

	public const int ERROR_CODE_ARENA_LOCKED = 905;

	public const int ERROR_CODE_ARENA_NOT_OPEN = 908;

	public const int ERROR_CODE_MEDAL_NOT_ACTIVATE = 909;

	public const int ERROR_CODE_MEDAL_ISNULL = 910;

	public const int ERROR_CODE_MEDAL_ACTIVATED = 911;

	public const int ERROR_CODE_BOSS_ISNULL = 912;

	public const int ERROR_CODE_BOSS_NOT_OPEN = 913;

	public const int ERROR_CODE_BOSS_NOT_OVER = 914;

	public const int ERROR_CODE_BOSS_NOT_ENTER = 915;

	public const int ERROR_CODE_BOSS_IS_DEAD = 916;

	public const int ERROR_CODE_BOSS_IS_ENTER = 917;

	public const int ERROR_CODE_GUILD_MEMBER_ALREADY = 943;

	public const int ERROR_CODE_GUILD_NO_AUTHORITY = 944;

	public const int ERROR_CODE_GUILD_ISNULL = 945;

	public const int ERROR_CODE_GUILD_MEMBER_NOT_YET = 946;

	public const int ERROR_CODE_GUILD_APPLY_ISNULL = 947;

	public const int ERROR_CODE_GUILD_MEMBER_LIMIT = 948;

	public const int ERROR_CODE_GUILD_MEMBER_EXIST = 949;

	public const int ERROR_CODE_TURN_NOT_ENOUGH = 951;

	public const int ERROR_CODE_TRUMP_ACTIVATED = 952;

	public const int ERROR_CODE_TRUMP_NOT_ACTIVATE = 953;

	public const int ERROR_CODE_TRUMP_LEVEL_LIMIT = 954;

	public const int ERROR_CODE_TRUMP_LEVEL_NOT_ENOUGH = 955;

	public const int ERROR_CODE_GOLD_CHANGE_LIMIT = 956;

	public const int ERROR_CODE_GUILD_DONATE_LIMIT = 957;

	public const int ERROR_CODE_TOKEN_NOT_ENOUGH = 958;

	public const int ERROR_CODE_GUILD_LEVEL_NOT_ENOUGH = 959;

	public const int ERROR_CODE_GUILD_FUND_NOT_ENOUGH = 960;

	public const int ERROR_CODE_GUILD_SKILL_NOT_RESEARCH = 961;

	public const int ERROR_CODE_GUILD_SKILL_LIMIT = 962;

	public const int ERROR_CODE_GUILD_FREEZE = 963;

	public const int ERROR_CODE_GUILD_BOSS_FREZZ = 967;

	public const int ERROR_CODE_GUILD_VICE_LIMIT = 968;

	/// <summary>
	/// PayErrorTips shows TIP_PAYSERVERSTOP for this value (921).
	/// </summary>
	public const int ERROR_CODE_SERVER_DUMMY = 921;

	public const int ERROR_CODE_REDBAG_ISNULL = 977;

	public const int ERROR_CODE_REDBAG_OVER = 978;

	public const int ERROR_CODE_REDBAG_RECIEVED = 979;

	public const int ERROR_CODE_REDBAG_NOT_RECIEVED = 980;

	public const int ERROR_CODE_SHOP_REPEAT_BUY = 982;

	public const int ERROR_CODE_GUILD_BOSS_ALIVE = 986;

	public const int ERROR_CODE_GUILD_MEMBER_NOT_ENOUGH = 987;

	public const int ERROR_CODE_GUILD_MATCH_FAILED = 988;

	public const int ERROR_CODE_DEFEND_LINEUP_INVALID = 989;

	public const int ERROR_CODE_GUILD_WAR_INVITE_INVALID = 990;

	public const int ERROR_CODE_GUILD_WAR_INVITE_FREEZE = 991;

	public const int ERROR_CODE_GUILD_ALREADY_PARTNER = 992;

	public const int ERROR_CODE_GUILD_ALREADY_MATCH = 993;

	public const int ERROR_CODE_GUILD_TIMEBOX_RECIEVED = 994;

	public const int ERROR_CODE_MEDAL_NOT_ENOUGH = 995;

	public const int ERROR_CODE_MEDAL_LEVEL_LIMIT = 996;

	public const int ERROR_CODE_DEFEND_DEFEATED = 997;

	public const int ERROR_CODE_GUILD_WAR_ISOVER = 998;

	public const int ERROR_CODE_PAY_BUY_TOO_FAST = 1014;

	public const int ERROR_CODE_PAY_BETAPAYAMOUNT = 1026;

	public const int ERROR_CODE_FORBID_MODIFY_NAME = 1031;

	public const int ERROR_CODE_PEAK_WEAPON_ACTIVATED = 1032;

	public const int ERROR_CODE_PEAK_WEAPON_NOTACTIVATED = 1033;

	public const int ERROR_CODE_FIGHT_INVALID = 1037;

	/// <summary>
	/// The login codes 601–618 and the codes 620–634 that follow are not tested by any handler in
	/// this class.
	/// </summary>
	public const int LOGIN_ERROR_CODE_NOT_LOGIN = 601;

	public const int LOGIN_ERROR_CODE_AUTH_FAILED = 602;

	public const int LOGIN_ERROR_CODE_ACCOUNT_ISNULL = 603;

	public const int LOGIN_ERROR_CODE_NOT_OFFICAL = 604;

	public const int LOGIN_ERROR_CODE_NOT_GUEST = 605;

	public const int LOGIN_ERROR_CODE_USERNAME_DUPLICATE = 606;

	public const int LOGIN_ERROR_CODE_OFFICAL_ISNULL = 607;

	public const int LOGIN_ERROR_CODE_PHONE_BIND = 608;

	public const int LOGIN_ERROR_CODE_PHONE_EXIST = 609;

	public const int LOGIN_ERROR_CODE_SERVER_ISNULL = 610;

	public const int LOGIN_ERROR_CODE_REAL_SERVER_ISNULL = 611;

	public const int LOGIN_ERROR_CODE_SERVER_STOP = 612;

	public const int LOGIN_ERROR_CODE_ACCOUNT_BAN = 613;

	public const int LOGIN_ERROR_CODE_SERVER_TEST = 614;

	public const int LOGIN_ERROR_CODE_GAME_SERVER_ERROR = 615;

	public const int LOGIN_ERROR_CODE_REQUEST_ERROR = 616;

	public const int LOGIN_ERROR_CODE_PASSWORD = 617;

	public const int LOGIN_ERROR_CODE_FORMATPASSWORD = 618;

	public const int ERROR_CODE_CODE_ISNULL = 620;

	public const int ERROR_CODE_CODE_USED = 621;

	public const int ERROR_CODE_SIGNATURE_ERROR = 632;

	public const int ERROR_CODE_USER_COUNT_LIMIT = 633;

	public const int ERROR_CODE_SERVER_NOT_OPEN = 634;

	public const int ERROR_CODE_ESCORT_TRANSPORT = 971;

	public const int ERROR_CODE_ESCORT_ISNULL = 972;

	public const int ERROR_CODE_ESCORT_NOT_OPEN = 973;

	public const int ERROR_CODE_ESCORT_FINISH = 974;

	public const int ERROR_CODE_ESCORT_ROBBED = 975;

	public const int ERROR_CODE_ESCORT_LOSE_LIMIT = 976;

	/// <summary>
	/// Shares the value 977 with ERROR_CODE_REDBAG_ISNULL. A switch containing both constants would
	/// not compile, which is why transport and red packet use separate handlers.
	/// </summary>
	public const int ERROR_CODE_ESCORT_COUNT_LIMIT = 977;

	/// <summary>
	/// 1002–1008 are exactly the codes KingBattleErrorTips handles itself before passing the rest
	/// to the guild handler.
	/// </summary>
	public const int ERROR_CODE_SABUG_ISNULL = 1002;

	public const int ERROR_CODE_SABUG_NOT_OPEN = 1003;

	public const int ERROR_CODE_SABUG_IN_PROGRESS = 1004;

	public const int ERROR_CODE_SABUG_LORD_EXIST = 1005;

	public const int ERROR_CODE_SABUG_LORD_CHANGED = 1006;

	public const int ERROR_CODE_SABUG_LORD_EMPTY = 1007;

	public const int ERROR_CODE_ALREADY_THUMBS_UP = 1008;

	public const int ERROR_CODE_CROSS_ARENA_CLOSE = 1036;

	/// <summary>
	/// These fields are set once by the static constructor. They are public and not readonly, so
	/// any code can overwrite a text after startup.
	/// </summary>
	public static string TIP_FORBIDDEN;

	public static string TIP_ACCOUNTHAVE;

	public static string TIP_NICKNAMEHAVE;

	public static string TIP_INPUTERROR;

	public static string TIP_ERRORCONFIRMPASS;

	public static string TIP_SUCCESSREGISTER;

	public static string TIP_FAILEDREGISTER;

	public static string TIP_FORMATERROR;

	public static string TIP_PASSFORMATERROR;

	public static string TIP_NICKNAME_INVALID;

	public static string TIP_NICKNAME_EMPTY;

	public static string TIP_NICKNAME_LENGTH;

	public static string TIP_NICKNAME_FRAME;

	public static string TIP_SESSION_INVALID;

	public static string TIP_PHONE_ERR;

	public static string TIP_GUESTERROR;

	public static string TIP_SESSION;

	public static string TIP_ACCOUNTEMPTY;

	public static string TIP_PASSWORDEMPTY;

	public static string TIP_ACOUNTNAMELENGTH;

	public static string TIP_PASSSTRINGLENGTH;

	public static string TIP_PASSERROR;

	public static string TIP_OFFICALACCOUNT_NULL;

	public static string TIP_LOGINFRAIED;

	public static string TIP_NETWORKERROR;

	public static string TIP_NETSERVERERROR;

	public static string TIP_DOWNFILEERROR;

	public static string TIP_SERVERSTOP;

	public static string TIP_SERVERSTOPLOGIN;

	public static string TIP_LINKSERVERERR;

	public static string TIP_FIGHTERROR;

	public static string TIP_SIGNATURESERR;

	/// <summary>
	/// Static field initializers run before the static constructor body, so these two literals are
	/// already set when the constructor runs.
	/// </summary>
	public static string TIP_AGREEMENTNOTAGREE = "请勾选用户协议，才可进入游戏......";

	public static string TIP_CHANNELLOGIIN = "正在登录中...";
}
