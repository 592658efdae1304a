/*
 * Collects the client's server endpoints: relative request paths, query-string builders, JSON key
 * names and two request-body serializers. Most getters either return a fixed path or fill a
 * composite format string through string.Format with the caller's ids, counts and flags. A few
 * getters read shared static state: ServerData's channel, device and server ids,
 * Application.version, BuildSetting.Instance and the mutable urlRoot. GetServerBoardUrl prefixes
 * urlRoot and Geturl_OurArena builds a full http address, while the other getters return paths
 * with no host. GetTowerResultUrl also adds a timestamp and a signature over the query values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Build;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

public class UrlData
{
	#region 共同地址和Json的Key头声明

	/// <summary>
	/// The string values, not the constant names, are what end up in requests or JSON lookups, so a
	/// constant can be renamed but its value has to match the other side.
	/// </summary>
	public const string Error = "err";
	public const string Data = "ret";

	public const string Master = "master";

	public const string BackUp = "backup";

    public const string Apk = "apk";

    //字段头配置文件
    public const string Resourse = "resource";
    /// <summary>
    /// Three separate version keys are kept: one for code, one for resources, and one for the
    /// resource version inside the install package. They are distinct fields and must not share a
    /// value.
    /// </summary>
    public const string CodeKey = "codeVersion";
    public const string ResourceKey = "resourceVersion";
    public const string InternalResourceKey = "apkResourceVersion";
    /// <summary>
    /// GetServerBoardUrl prefixes this root. It has no initializer, and concatenating a null string
    /// in C# gives just the right-hand text, so an unset root silently produces a host-less board
    /// path.
    /// </summary>
    public static string urlRoot;

    public const string url_Day = "/server/day";

    /// <summary>
    /// The three slots are filled only by GetServerData: v with Application.version, d with
    /// ServerData.DeviceCode and c with ServerData.ChannelId. Because the constant is private,
    /// callers cannot fill it in another order.
    /// </summary>
    private const string url_ServerData = "/server/data?v={0}&d={1}&c={2}";
    /// <summary>
    /// The s slot takes the current server id and the c slot takes the channel id;
    /// GetServerBoardUrl is the only user.
    /// </summary>
    private const string UrlServerBord = "/server/board?s={0}&c={1}";

    private const string url_auth_sign = "/auth/dosign";

    /// <summary>
    /// This field has no initializer, so it stays null until something assigns it.
    /// </summary>
    public static string url_OutArena;

    /// <summary>
    /// Reads through to BuildSetting.Instance on every access, so the value is never cached here
    /// and follows whatever the build setting holds at call time.
    /// </summary>
    public static string UrlWarrior
    {
        get { return BuildSetting.Instance.UrlOffical; }
    }

    public static string Geturl_OurArena(string ip,int id)
    {
        return string.Format("http://{0}:{1}", ip, id);
    }

	/// <summary>
	/// 获取ServerDataUrl
	/// </summary>
	/// <returns></returns>
	public static string GetServerData()
	{
		// Unlike GetServerBoardUrl, this does not prepend urlRoot. For example, version "1.2",
		// device code "abc" and channel 3 give "/server/data?v=1.2&d=abc&c=3".
		return string.Format(url_ServerData, Application.version,ServerData.DeviceCode, ServerData.ChannelId);
	}

	/// <summary>
	/// 获取ServerBoardUrlURL
	/// </summary>
	/// <returns></returns>
	public static string GetServerBoardUrl()
	{
		return urlRoot + string.Format(UrlServerBord, ServerData.CurrentServerID, ServerData.ChannelId);
	}
	#endregion

	#region sign 接口
	public static string GetAuthSign()
	{
		return url_auth_sign;
	}

	/// <summary>
	/// Builds a nested LoginSign object and serializes it with LitJson, whose JsonMapper writes
	/// public fields as keys. For example, channel 3 and package "p" give
	/// {"channel":3,"content":{"package":"p"}}.
	/// </summary>
	public static byte[] AuthSignJson(int channelId, string package)
	{
		var loginInfo = new LoginSign();
		loginInfo.channel = channelId;
		var content = new LoginSignContent();
		content.package = package;
		loginInfo.content = content;
		var json = JsonMapper.ToJson(loginInfo);
		// The result is encoded as UTF-8 bytes rather than returned as a string, so a multi-byte
		// package name takes more bytes than characters.
		return Encoding.UTF8.GetBytes(json);
	}
	#endregion

	#region 新擂台接口
	public static string GetArenaRefreshUrl(int costType)
	{
		// url_ArenaRefresh is a private static field further down the class. Static field
		// initializers run before any static method of the type executes, so it is already set
		// here.
		return string.Format("{0}?c={1}", url_ArenaRefresh, costType);
	}

	public static string GetArenaEnterUrl(long playerId, int playerRank, int costType)
	{
		// A long player id, the rank and the cost type go into i, r and c. For example, 900, 4 and
		// 1 give "/arena/enter?i=900&r=4&c=1".
		return string.Format("{0}?i={1}&r={2}&c={3}", url_ArenaEnter, playerId, playerRank, costType);
	}

	public static string GetAreanResultUrl(int resultType)
	{
		return string.Format("{0}?w={1}", url_ArenaResult, resultType);
	}
	#endregion

	#region 新副本接口
	public static string GetQuestFightUrl(int w)
	{
		return string.Format("{0}?w={1}", url_QuestFight, w);
	}
	#endregion

	#region 获取分解升级借口
	public static string GetGetDecomposeItemUrl(int itmeId, int amount)
	{
		// Uses concatenation instead of string.Format; the ints convert to text the same way. For
		// example, item 12 and amount 3 give "/trump/part?t=12&a=3". The result follows any
		// reassignment of the public url_DecomposeItem field.
		return url_DecomposeItem + "?t=" + itmeId + "&a=" + amount;
	}
	#endregion

	#region 天神训练接口
	public static string GetGodProcessUrl()
	{
		return "/god/process";
	}
	#endregion

	#region 个人头像编号
	/// <summary>
	/// Despite its name, SetUserHeadIcon fills this two-slot format with type and id.
	/// GetUserHeadIcon uses the one-slot UserHeadIcon below with type only.
	/// </summary>
	private const string url_UseAvater = "/user/avatar?t={0}&i={1}";
    /// <summary>
    /// Both operands are constants, so the concatenation is folded into a single constant string
    /// when compiled.
    /// </summary>
    private const string UserHeadIcon = "/user/head"+"?t={0}";

	public static string SetUserHeadIcon(int type, int id)
	{
		return string.Format(url_UseAvater, type, id);
	}

	public static string GetUserHeadIcon(int type)
	{
		return string.Format(UserHeadIcon, type);
	}
	#endregion

	#region 充值
	public static string GetPayPayUrl(int type, int level,int noPay,PayChannelType payChannelType)
	{
		// The c value comes from ServerData.ChannelId, not from a parameter. The p value is the
		// enum cast to byte, which wraps any underlying value above 255. For example, type 1,
		// level 30, channel 3, noPay 0 and a channel type of 2 give
		// "/pay/pay?t=1&l=30&c=3&n=0&p=2".
		return string.Format("{0}?t={1}&l={2}&c={3}&n={4}&p={5}", url_PayPay, type, level, ServerData.ChannelId, noPay, (byte)payChannelType);
	}

	#endregion

	#region 关卡闯关
	public static string GetFightBossUrl(int stageId, int win)
	{
		// The stage id goes in sid and the win flag in w, giving for example
		// "/stage/boss?sid=101&w=1".
		return string.Format("{0}?sid={1}&w={2}",url_FightBoss, stageId, win);
	}
	#endregion

	#region 过场剧情时间
	public static string GetStageSpeedUrl(int value)
	{
		return string.Format("{0}?v={1}",url_StageSpeed, value);
	}
	#endregion

	#region pk 战斗结算
	public static string GetPKResoult(int Win)
	{
		return string.Format("{0}?w={1}", url_PKResoult, Win);
	}
	#endregion

	#region 登入公告
	public static string GetLoginNotice()
	{
		// url_Notice carries its own {0} slot, and only the channel id fills it.
		return string.Format(url_Notice, ServerData.ChannelId);
	}
	#endregion

	#region 称号升级
	/// <summary>
	/// The batch variant is a private const, while the single-level MedalLevelUpUrl is a public
	/// non-readonly field further down. Both put the medal id in t.
	/// </summary>
	private const string MedalLevelUpEasyUrl = "/medal/levelsUp?t={0}";
	public static string GetMedalLevelUpUrl(int medalId)
	{
		// Reads the mutable public field MedalLevelUpUrl, so any reassignment of that field
		// changes what this returns.
		return string.Format(MedalLevelUpUrl, medalId);
	}

	public static string GetMedalLevelUpEasyUrl(int medalId)
	{
		return string.Format(MedalLevelUpEasyUrl, medalId);
	}


	#endregion

	#region 世界Boss
	public static string GetBossDamageUrl(int bossId, long damageValue)
	{
		// The damage is a long, so large totals pass through without int overflow; for example,
		// boss 2 and 5000000000 give "/boss/damage?b=2&v=5000000000".
		return string.Format("{0}?b={1}&v={2}",url_BossDamage, bossId, damageValue);
	}

	public static string GetBossInspireUrl(int bossId)
	{
		return string.Format("{0}?b={1}", url_BossInspire, bossId);
	}

	public static string GetBossResultUrl(int bossId)
	{
		return string.Format("{0}?b={1}",url_BossResult, bossId);
	}
	#endregion

	#region 活动数据请求
	////活动列表
	public const string UrlAcitivityList = "/activity/list";
	////获取活动信息接口
	public const string UrlAcitivityInfo = "/activity/info";
	public static string GetAcitivityInfoUrl(int acitivityId)
	{
		// Shares GetUrlWithI with the record and notice getters, so all three put the activity id
		// in the same i slot.
		return GetUrlWithI(UrlAcitivityInfo, acitivityId);
	}
	////请求活动操作接口
	public const string UrlAcitivityAction = "/activity/action";
	/// <summary>
	/// Only the numeric values reach the request, through the (int) cast in GetAcitivityActionUrl.
	/// Names and order can change, but changing a number changes what is sent.
	/// </summary>
	public enum ActivityAction
	{
		Lottery = 1,     //抽奖  
		Bonus = 2,       //领奖
		ResumeReward = 3,  //补领奖励
		Sale = 4,        //打折
		FlopCard = 5,    //翻卡牌
		Login = 6,       //登入送
		Daily = 7,       //日常
		Exchange = 8,    //兑换
		Buy = 9,         //购买
	}
	public static string GetAcitivityActionUrl(int activityId, ActivityAction action, int param)
	{
		// For example, activity 7, ActivityAction.Bonus and param 0 give
		// "/activity/action?i=7&a=2&p=0".
		return string.Format("{0}?i={1}&a={2}&p={3}", UrlAcitivityAction, activityId, (int)action,param);
	}
	////获取奖励记录接口
	public const string UrlAcitivityRecord = "/activity/record";
	public static string GetAcitivityRecordUrl(int acitivityId)
	{
		return GetUrlWithI(UrlAcitivityRecord, acitivityId);
	}
	////获取领奖说明接口
	public const string UrlAcitivityNotice = "/activity/notice";
	public static string GetAcitivityNoticeUrl(int acitivityId)
	{
		return GetUrlWithI(UrlAcitivityNotice, acitivityId);
	}
	//=======================================================================
	private static string GetUrlWithI(string url, int i)
	{
		// Always appends a new "?", so a path that already carries a query string would come back
		// with two question marks.
		return string.Format("{0}?i={1}", url, i);
	}

	////七日狂欢
	public const string UrlActivitySevenDay = "/seven/info";
	public const string UrlActivitySevenDayAction = "/seven/action";

	private const string RoleArmoryUrl = "/role/armory";
	public static string GetRoleArmoryUrl(int roleId, int ringId)
	{
		// The role id goes in r and the ring id in p.
		return string.Format("{0}?r={1}&p={2}", RoleArmoryUrl, roleId, ringId);
	}
	#endregion

	#region 爬塔
	private const string TowerInfoUrl = "/infinite/info";
	public static string GetTowerInfoUrl()
	{
		return TowerInfoUrl;
	}

	private const string TowerEnterUrl = "/infinite/enter?l={0}&t={1}";
	public static string GetTowerEnterUrl(int level,bool isFree)
	{
		// The flag is inverted into the t slot: free gives 0 and not free gives 1. For example,
		// level 5 with isFree true gives "/infinite/enter?l=5&t=0".
		return string.Format(TowerEnterUrl, level,isFree?0:1);
	}

	private const string TowerResultUrl = "/infinite/result?w={0}&t={1}&token={2}";
	public static string GetTowerResultUrl(bool isWin)
	{
		// The timestamp is computed once and reused in both the signed text and the URL, so the
		// signature covers exactly the time value that is sent.
		var time = GameConst.SwitchUTCTime(DateTime.Now).ToString();
		// Only "w=..&t=.." is signed, in the same order as the query, without the path or token.
		// For example, a win at time 12345 signs "w=1&t=12345".
		var sign = UseJsonData.Instance.HmacSha1Sign(string.Format("w={0}&t={1}", isWin ? 1 : 0, time));
		// The signature returned by HmacSha1Sign goes into the token slot after the same win flag
		// and time that were signed.
		return string.Format(TowerResultUrl,isWin?1:0, time, sign);
	}

	private const string TowerSweepUrl = "/infinite/sweep";
	public static string GetTowerSweeepUrl()
	{
		return TowerSweepUrl;
	}

	#endregion

	#region 好友
	private const string FriendInfoUrl = "/friend/list?t={0}";
	public static string GetFriendInfoUrl(int type)
	{
		return string.Format(FriendInfoUrl, type);
	}

	private const string FriendApply = "/friend/apply?i={0}";
	public static string GetFriendApply(int id)
	{
		return string.Format(FriendApply, id);
	}

	private const string FriendAgree = "/friend/agree?i={0}&y={1}";
	public static string GetFriendAgree(int id,int agree)
	{
		// The friend id goes in i and the agree value in y, unchanged, so the caller decides what
		// numbers mean yes and no.
		return string.Format(FriendAgree, id, agree);
	}
	#endregion
	#region 军团

	/// <summary>
	/// This field has no initializer, so it is null until assigned.
	/// </summary>
	public static string Url_GuildBattle;
    private const string GuildCreateUrl = "/guild/create";
	public static string GetGuildCreateUrl()
	{
		return GuildCreateUrl;
	}

	/// <summary>
	/// Serializes the private GuildCreate model with LitJson and encodes it as UTF-8. For example,
	/// name "A", icon 2 and manifesto "m" give {"name":"A","icon":2,"manifesto":"m"}.
	/// </summary>
	public static byte[] GuildCreateJson(string name, int iconId, string manifesto)
	{
		var guildCreate = new GuildCreate();
		guildCreate.name = name;
		guildCreate.icon = iconId;
		guildCreate.manifesto = manifesto;
		return Encoding.UTF8.GetBytes(JsonMapper.ToJson(guildCreate));
	}

    private const string GuildListUrl = "/guild/list";
    public static string GetGuildListUrl()
    {
        return GuildListUrl;
    }

    private const string GuildApplyUrl = "/guild/apply?i={0}";
    public static string GetGuildApplyUrl(int guildId)
    {
        return string.Format(GuildApplyUrl, guildId);
    }

    private const string GuildAgreeUrl = "/guild/agree?i={0}&y={1}";
    /// <summary>
    /// Here i holds a long player id, while in GuildApplyUrl the same i slot holds an int guild id.
    /// </summary>
    public static string GetGuildAgreeUrl(long playerId, int yes)
    {
        return string.Format(GuildAgreeUrl, playerId, yes);
    }

    private const string GuildInFoUrl = "/guild/info";
    public static string GetGuildInFoUrl()
    {
        return GuildInFoUrl;
    }

    private const string GuildKickUrl = "/guild/kick?i={0}";
    public static string GetGuildKickUrl(long playerId)
    {
        return string.Format(GuildKickUrl, playerId);
    }

    private const string GuildExitUrl = "/guild/exit";
    public static string GetGuildExitUrl()
    {
        return GuildExitUrl;
    }

    private const string GuildEventUrl = "/guild/event?t={0}";
    public static string GetGuildEventUrl(int type)
    {
        return string.Format(GuildEventUrl, type);
    }

	private const string GuildDismissUrl = "/guild/dismiss";
	public static string GetGuildDismissUrl()
	{
		return GuildDismissUrl;
	}

	private const string GuildMember = "/guild/member?i={0}&t={1}";
	public static string GetGuildMemberUrl(int guildId, GuildListType type)
	{
		// The GuildListType enum is sent as its int value in t, next to the guild id in i.
		return string.Format(GuildMember, guildId, (int)type);
	}

	private const string GuildIconUrl = "/guild/icon?t={0}";
	public static string GetGuildIconUrl(int iconId)
	{
		return string.Format(GuildIconUrl, iconId);
	}

	private const string GuildContribute = "/guild/donate?t={0}";
	public static string GetGuildContribute(int type)
	{
		return string.Format(GuildContribute, type);
	}

	private const string GuildSkillStudy = "/guild/research?i={0}";
	public static string GetGuildSkillStudy(int index)
	{
		return string.Format(GuildSkillStudy, index);
	}

	private const string GuildSkillLearn = "/guild/study?i={0}";
	public static string GetGuildSkillLearn (int index)
	{
		return string.Format(GuildSkillLearn,index);
	}

	private const string GuildShop = "/guild/shop";
	public static string GetGuildShop()
	{
		return GuildShop;
	}

	private const string GuildShopBuy = "/guild/purchase?i={0}";
	public static string GetGuildShopBuy(int index)
	{
		return string.Format(GuildShopBuy, index);
	}

	private const string GuildShopRefresh = "/guild/refresh";
	public static string GetGuildShopRefresh()
	{
		return GuildShopRefresh;
	}

	private const string GuildTask = "/guild/task";
	public static string GetGuildTask()
	{
		return GuildTask;
	}

    private const string GuildSkills = "/guild/skill";
    public static string GetGuildSkills()
    {
        return GuildSkills;
    }

	private const string GuildBosses = "/guild/boss";
	public static string GetGuildBossesUrl()
	{
		return GuildBosses;
	}

	private const string GuildBossCall = "/guild/call?i={0}";
	public static string GetGuildBossCallUrl(int bossid)
	{
		return string.Format(GuildBossCall,bossid);
	}

	private const string GuildBossReward = "/guild/reward?i={0}";
	public static string GetGuildBossRewardUrl(int bossId)
	{
		return string.Format(GuildBossReward, bossId);
	}

	private const string GuildSearch = "/guild/search?n={0}";
	public static string GetGuildSearch(string name)
	{
		// The name goes into the n slot as given, with no transformation.
		return string.Format(GuildSearch,name);
	}

	private const string GuildMemberManager = "/guild/place?i={0}&p={1}";
	public static string GetGuildMemberManage(long playerid,int place)
	{
		return string.Format(GuildMemberManager,playerid,place);
	}

	private const string GuildChangeNotice = "/guild/manifesto?t={0}";
	public static string GetGuildChangeNotice(string noticeId)
	{
		// Takes a string and places it in t as is.
		return string.Format(GuildChangeNotice,noticeId);
	}

	private const string GuildRedDot = "/guild/badge";
	public static string GetGuikdRedDot()
	{
		return GuildRedDot;
	}

	/// <summary>
	/// This holds the same path as GuildInFoUrl, so GetGuildBattleInfoUrl and GetGuildInFoUrl
	/// return equal strings.
	/// </summary>
	private const string GuildBattleInfo = "/guild/info";
	public static string GetGuildBattleInfoUrl()
	{
		return GuildBattleInfo;
	}

	private const string GuildBattleDefend = "/guild/defend";
	public static string GetGuildBattleDefendUrl()
	{
		return GuildBattleDefend;
	}

	private const string GuildBattleTeam = "/guild/team?i={0}";
	public static string GetGuildBattleTeamUrl(int index)
	{
		return string.Format(GuildBattleTeam, index);
	}

	/// <summary>
	/// Joins the mate ids with commas into p. For example, index 2 and [11, 12] give
	/// "/guild/fight?i=2&amp;p=11,12", and an empty list gives "/guild/fight?i=2&amp;p=0". A null
	/// list throws at mates.Count.
	/// </summary>
	public static string GetGuildBattleStartUrl(int index, List<long> mates)
	{
		var builder = new StringBuilder();
		if (mates.Count > 0)
		{
			for (int i = 0; i < mates.Count; i++)
			{
				builder.Append(mates[i]);
				// A comma is added only between elements, never after the last one.
				if (i < mates.Count - 1)
				{
					builder.Append(",");
				}
			}
		}
		else
		{
			// A 0 placeholder keeps p from ever being empty.
			builder.Append(0);
		}

		return string.Format("/guild/fight?i={0}&p={1}", index, builder.ToString());
	}

	public static string GetGuildBattleCheckInfoUrl(long uid)
	{
		// This getter sits among the guild battle getters but builds a /user/image path from a
		// long user id.
		return string.Format("/user/image?i={0}",uid);
	}

	private const string GuildBattleResult = "/guild/result?w={0}";
	public static string GetGuildBattleResurt(int win)
	{
		return string.Format(GuildBattleResult, win);
	}

	private const string GuildBattleInspire = "/guild/inspire?t={0}";
	public static string GetGuildBattleInspire(int tokenId)
	{
		return string.Format(GuildBattleInspire, tokenId);
	}

	private const string GuildBattleUnFrezz = "/guild/unfreeze?i={0}";
	public static string GetGuildBattleUnFrezz(long playerId)
	{
		return string.Format(GuildBattleUnFrezz, playerId);
	}

	private const string GuildBattleEnterStore = "/guild/enter";
	public static string GetGuildBattleEnterStore()
	{
		return GuildBattleEnterStore;
	}

	private const string GuildBattleStoreDamage = "/guild/damage?v={0}";
	public static string GetGuildBattleStoreDamage(long value)
	{
		return string.Format(GuildBattleStoreDamage, value);
	}

	/// <summary>
	/// Unlike the other guild paths, this one ends with a trailing slash.
	/// </summary>
	private const string GuildBattleMatch = "/guild/match/";
	public static string GetGuildBattleMatch()
	{
		return GuildBattleMatch;
	}

	public static string GetGuildBattleBonus()
	{
		return "/guild/bonus";
	}

	public static string GetGuildBoxUrl(int id)
	{
		return string.Format("/guild/timebox?i={0}", id);
	}

	public static string GetGuildBoxUseUrl(int id)
	{
		return string.Format("/guild/openbox?i={0}", id);
	}

	public static string GetGuildRankUrl(int type,int id)
	{
		return string.Format("/guild/rankList?t={0}&i={1}", type,id);
	}

	public static string GetGuildRankTopUrl()
	{
		return "/guild/rankTops";
	}

	public static string GetGuildBattleDataUrl()
	{
		return "/guild/war";
	}

	public static string GetGuildBattleSurrender()
	{
		return "/guild/surrender";
	}

	public static string GetGuildEnemies()
	{
		return "/guild/enemies";
	}

	public static string GetGuildRevenge(long id)
	{
		return string.Format("/guild/revenge?i={0}",id);
	}

	#region internal JSON models

	/// <summary>
	/// LitJson uses these public field names as the JSON keys, so renaming a field changes the
	/// request body.
	/// </summary>
	private class GuildCreate
	{
		public string name;
		public int icon;
		public string manifesto;
	}

	#endregion

    #endregion
	#region normal warrior api
	public static string url_Guest = "/auth/guest";
    public static string StringUrlHttp = "http://{0}";
	public static string url_List = "/server/list";

	public static string url_Login = "/auth/login";

	/// <summary>
	/// Contains a {0} slot, unlike most neighbouring fields, so it needs string.Format before use.
	/// </summary>
	public static string url_tunnel = "/auth/tunnel?i={0}";

	public static string url_Enter = "/user/enter";

	public static string url_Init = "/user/init";

	public static string url_Game = "/user/info";

	public static string url_UseData = "/user/data";

	public static string url_BindGuest = "/bind/guest";

	public static string url_Register = "/bind/reg";

	public static string url_Offical = "/auth/offical";

	public static string url_Channel = "/auth/channel";

    /// <summary>
    /// Evaluated once during static initialization of UrlData. The trailing slash lets a file name
    /// be appended directly.
    /// </summary>
    public static string LocalPath = Application.persistentDataPath + "/";
	#endregion

    #region interal object records
	public static string url_RoleLevelUp = "/role/levelUp";

	public static string url_RoleLevelUpAll = "/role/levelsUp";

	public static string url_RoleStarUp = "/role/starUp";

	public static string url_RoleGemUp = "/role/gemUp";

	public static string url_RoleGemsUp = "/role/gemsUp";

	public static string url_RoleEquip = "/role/equip";

	public static string url_RoleEquipS = "/role/equips";

	public static string url_RoleStarS = "/role/starsUp";

	public static string url_SkillUp = "/role/skillUp";

	public static string url_SkillUpAll = "/role/skillsUp";

	/// <summary>
	/// Carries three slots, r, i and t, so unlike the plain paths around it, it must be formatted
	/// before use.
	/// </summary>
	public static string url_RoleSkillEvolutionUp = "/role/skillGradeUp?r={0}&i={1}&t={2}";

	public static string url_Wing = "/role/wing";

	public static string url_Fight = "/stage/fight";
	
	public static string url_ShopEquip = "/shop/data";

	public static string url_ShopRefresh = "/shop/refresh";

	public static string url_ShopBuy = "/shop/purchase";

	public static string url_MailList = "/mail/list";

	public static string url_MailCount = "/mail/count";

	public static string url_MailRead = "/mail/read";

	public static string url_MailRemove = "/mail/remove";
	
	public static string url_MailReceive = "/mail/receive";
	
	public static string url_RankTop = "/rank/tops";

	public static string url_RankList = "/rank/list";

	public static string url_ArenaList = "/arena/list";

	//新试炼
	private static string url_ArenaRefresh = "/arena/refresh";

	/// <summary>
	/// This field and url_ArenaResult are private and reached only through GetArenaEnterUrl and
	/// GetAreanResultUrl.
	/// </summary>
	private static string url_ArenaEnter = "/arena/enter";

	private static string url_ArenaResult = "/arena/result";

	public static string url_ArenaRecord = "/arena/record";

	public static string url_ArenaBuy = "/arena/purchase";

	public static string url_ArenaUnFreeze = "/arena/unfreeze";

	public static string url_ServerArenaReward = "/arena/reward";

	public static string url_ServerArena = "/server/arena";

	public static string url_QuestList = "/quest/list";

	public static string url_QuestEnter = "/quest/enter";

	public static string url_QuestSweep = "/quest/sweep";

	/// <summary>
	/// Private; it is read only by GetQuestFightUrl, which appends ?w=.
	/// </summary>
	private static string url_QuestFight = "/quest/fight";

	public static string url_QuestPurchase = "/quest/purchase";


	public static string url_OpenBox = "/bag/usebox";

	public static string url_Expend = "/bag/expand";

	public static string url_SellItem = "/bag/sellitem";

	/// <summary>
	/// GetGetDecomposeItemUrl concatenates onto this field, so reassigning it redirects item
	/// decomposition requests.
	/// </summary>
	public static string url_DecomposeItem = "/trump/part";

	public static string url_Lock = "/bag/lock";

	public static string url_Unlock = "/bag/unlock";

	public static string url_PartEquipOne = "/bag/partequip";

	public static string url_PartEquips = "/bag/partequips";


	public static string url_SignList = "/sign/list";

	public static string url_SignSign = "/sign/sign";

	public static string url_timeBox = "/bag/timebox";

	public static string url_online = "/user/online";

	public static string url_PKInFo = "/pk/info";

	public static string url_PkTime = "/pk/time";

	public static string url_PKEnter = "/pk/enter";
	
	public static string url_PKEvent = "/pk/event";

	public static string url_PKRecord = "/pk/record";

	public static string url_PKEnemy = "/pk/enemy";

	public static string url_TaskList = "/task/list";

	public static string url_AchivementList = "/achievement/list";

	public static string url_GetTask = "/task/task";

	public static string url_GetAchievement = "/achievement/reward";

	public static string url_TeskLive = "/task/live";

	public static string url_GodInFo = "/god/info";

	public static string url_GodActivate = "/god/activate";

	public static string url_GodEquip = "/god/equip";

	public static string url_GodUnEquip = "/god/unequip";

	public static string url_UseName = "/user/name";

	public static string url_PayInFo = "/pay/info";
	/// <summary>
	/// Read only by GetPayPayUrl, which adds its five query values.
	/// </summary>
	private static string url_PayPay = "/pay/pay";

	public static string url_PayResult = "/pay/result";

	public static string url_PayVip = "/pay/vip";
	 
	public static string url_BagUseItem = "/bag/useitem";

	public static string url_BindGuestReward = "/mail/reward?i=1036";

	public static string utl_RedBadge = "/user/badge";
	
	public static string utl_RiftRedDot = "/quest/badge";
	
	public static string utl_SevenDayRedDot = "/seven/badge";
	
	public static string url_UserGuide = "/user/guide";

	public static string url_RoleRecruit = "/role/recruit";

	private static string url_FightBoss = "/stage/boss";

	private static string url_StageSpeed = "/stage/speed";

	private static string url_PKResoult = "/pk/result";

	public static string url_StageReward = "/stage/reward";

	/// <summary>
	/// Holds its own {0} slot, filled with the channel id by GetLoginNotice.
	/// </summary>
	private static string url_Notice = "/server/notice?c={0}";

	public static string url_SignBox = "/sign/keep";

	public static string url_StageEnter = "/stage/enter";

	public static string url_NoticeList = "/notice/list";

	public static string url_NoticeTip = "/notice/tips";

	public static string url_MedalActivate = "/medal/activate";

	/// <summary>
	/// Public and mutable, and read by GetMedalLevelUpUrl; its t slot takes the medal id.
	/// </summary>
	public static string MedalLevelUpUrl = "/medal/levelUp?t={0}";

	public static string url_MedalEquip = "/medal/equip";

	public static string url_BossList = "/boss/list";
	
	public static string url_BossInFo = "/boss/info";

	public static string url_BossEnter = "/boss/enter";

	public static string url_BossExit = "/boss/exit";

	private static string url_BossDamage = "/boss/damage";
	
	public static string url_BossRecord = "/boss/record";

	public static string url_BossUnFreeze = "/boss/unfreeze";

	private static string url_BossInspire = "/boss/inspire";

	private static string url_BossResult = "/boss/result";

	/// <summary>
	/// Despite the plain-field style, this is a format string with an i slot.
	/// </summary>
	public static string FriendRemove = "/friend/remove?i={0}";

	public static string FriendRefresh = "/friend/refresh";

	public static string GuildBattleUrl = "/server/war";

	/// <summary>
	/// The trump formats below each take one t value; how it is filled is left to the caller.
	/// </summary>
	public static string ActiveTrumpUrl = "/trump/activate?t={0}";

	public static string EquipTrumpUrl = "/trump/equip?t={0}";

	public static string TrumpUpLevelUrl = "/trump/levelUp?t={0}";

	public static string TrumpUpGradeUrl = "/trump/gradeUp?t={0}";

	/// <summary>
	/// Although its name starts with Get, this is a field holding a format with an i slot, not a
	/// method.
	/// </summary>
	public static string GetFundReward = "/pay/reward?i={0}";
    #endregion

    /// <summary>
    /// Serialized by AuthSignJson; the public field names channel and content become the JSON keys.
    /// </summary>
    private class LoginSign
    {
        public int channel;
        public LoginSignContent content;
    }

    /// <summary>
    /// Nested under LoginSign.content, so its package field serializes as an inner object.
    /// </summary>
    private class LoginSignContent
    {
        public string package;
    }

    #region 宠物地址
    private const string PetListUrl = "/pet/list";
    public static string GetPetListUrl()
    {
        return PetListUrl;
    }

    private const string PetActiveUrl = "/pet/activate?t={0}";
    public static string GetPetActiveUrl(int petId)
    {
        return string.Format(PetActiveUrl, petId);
    }

    private const string PetLevelUpUrl = "/pet/levelUp?t={0}";
    public static string GetPetLevelUpUrl(int petId)
    {
        return string.Format(PetLevelUpUrl, petId);
    }

	/// <summary>
	/// Although it sits among the pet getters, this builds a trump path, with the trump id in i and
	/// the type in t.
	/// </summary>
	private const string TrumpUpEasyUrl = "/trump/levelsUp?i={0}&t={1}";
	public static string GetTrumpLevelUpEasyUrl(int trumpId,int type)
	{
		return string.Format(TrumpUpEasyUrl, trumpId,type);
	}

    private const string PetLevelUpEasyUrl = "/pet/levelsUp?t={0}";
    public static string GetPetLevelUpEasyUrl(int petId)
    {
        return string.Format(PetLevelUpEasyUrl, petId);
    }

    private const string PetEquipUrl = "/pet/equip?t={0}";
    public static string GetPetEquipUrl(int petId)
    {
        return string.Format(PetEquipUrl, petId);
    }

    public const string CDKeyUrl = "/server/code";

    private const string PetUnLoadUrl = "/pet/unload";
    public static string GetPetUnLoadUrl()
    {
        return PetUnLoadUrl;
    }

    private const string PetPartUrl = "/pet/part?t={0}&a={1}";
    public static string GetPetPartUrl(int id, int num)
    {
        // The pet id goes in t and the amount in a, for example "/pet/part?t=4&a=2".
        return string.Format(PetPartUrl, id, num);
    }
    #endregion
    #region 押运地址
    public const string TransportListUrl = "/escort/list";
    public static string GetTransportCarInfoUrl(long playerId)
    {
        return string.Format("/escort/info?i={0}", playerId);
    }

    public static string GetStartTransportUrl(int level,int insu)
    {
        // The level goes in l and the insu value in s, for example "/escort/escort?l=3&s=1".
        return string.Format("/escort/escort?l={0}&s={1}",level,insu);
    }

    public static string GetRobTransportUrl(long playerId)
    {
        return string.Format("/escort/enter?i={0}", playerId);
    }

    private const string RobTransportResultUrl = "/escort/result";
    public static string GetRobTransportResult(int win)
    {
        return string.Format("{0}?w={1}", RobTransportResultUrl, win);
    }

    public static string GetTransportRecordUrl(int type)
    {
        return string.Format("/escort/record?t={0}",type);
    }

    public const string TransportListRefreshUrl = "/escort/refresh";

    public const string TransportCancleUrl = "/escort/cancel";

    public const string TransportAutoUrl = "/escort/auto";
    #endregion 

    #region 队长
    public static string GetSetCaptainUrl(int occ)
    {
        return string.Format("/user/captain?c={0}",occ);
    }
    #endregion
    #region 新红包地址
    /// <summary>
    /// 发送红包
    /// </summary>
    public static string GetSendPacketUrl(int type,int amount,int num,int divide,int sendWords)
    {
        // The five values are written in parameter order into t, a, n, d and w. For example, 1,
        // 100, 5, 0 and 2 give "/redbag/send?t=1&a=100&n=5&d=0&w=2".
        return string.Format("/redbag/send?t={0}&a={1}&n={2}&d={3}&w={4}",type,amount,num,divide,sendWords);
    }

    /// <summary>
    /// 红包列表
    /// </summary>
    public static string GetRedPacketListUrl(int type)
    {
        return string.Format("/redbag/list?t={0}",type);
    }

    /// <summary>
    /// 红包详情
    /// </summary>
    public static string GetRedPacketInfoUrl(long id)
    {
        return string.Format("/redbag/info?r={0}", id);
    }

    /// <summary>
    /// 领取红包
    /// </summary>
    public static string GetRedPacketRecieveUrl(long id)
    {
        return string.Format("/redbag/recieve?r={0}", id);
    }

    /// <summary>
    /// 红包领取记录
    /// </summary>
    public static string GetRedPacketRecordUrl()
    {
        return "/redbag/record";
    }
    /// <summary>
    /// 红包发送记录
    /// </summary>
    /// <returns></returns>
    public static string GetRedPacketHistoryUrl()
    {
        return "/redbag/history";
    }
    #endregion

    #region 守卫
    private const string DefendInfo = "/defend/info";

    private const string DefendEnter = "/defend/enter";

    /// <summary>
    /// The hp argument is a string placed in r exactly as given, next to the win value in w.
    /// </summary>
    private const string DefendFight = "/defend/fight?w={0}&r={1}";

    private const string DefendExit = "/defend/exit";

    private const string DefendUnfreeze = "/defend/unfreeze";

    private const string DefendInspire = "/defend/inspire";

    private const string DefendSkip = "/defend/skip";

    private const string DefendRecord = "/defend/record";

    public static string GetDefendInfo()
    {
        return DefendInfo;
    }

    public static string GetDefendEnter()
    {
        return DefendEnter;
    }

    public static string GetDefendFight(int win,string hp)
    {
        return string.Format(DefendFight,win,hp);
    }

    public static string GetDefendExit()
    {
        return DefendExit;
    }

    public static string GetDefendUnFreeze()
    {
        return DefendUnfreeze;
    }

    public static string GetDefendInspire()
    {
        return DefendInspire;
    }

    public static string GetDefendSkip()
    {
        return DefendSkip;
    }

    public static string GetDefendRecord()
    {
        return DefendRecord;
    }
    #endregion

    #region 神秘商店
    private const string MysteryShopInfo = "/pay/shop";

    private const string MysteryShopRefresh = "/pay/refresh";

    public static string GetMysteryShopInfo()
    {
        return MysteryShopInfo;
    }

    public static string GetMysteryShopRefresh()
    {
        return MysteryShopRefresh;
    }

    #endregion

    #region 罢黜争霸赛接口
    /// <summary>
    /// Among these king battle paths, only KingBattleShopBuyUrl has placeholders, with i and a.
    /// </summary>
    public const string KingBattleInfoUrl = "/sabug/info";
    public const string KingBattleEnterUrl = "/sabug/enter";
    public const string KingBattleFightUrl = "/sabug/fight";
    public const string KingBattleResultUrl = "/sabug/result";
    public const string KingBattleWorshipUrl = "/sabug/thumbsup";
    public const string KingBattleRecieveUrl = "/sabug/benefits";
    public const string KingBattleEventUrl = "/sabug/event";
    public const string KingBattleRankUrl = "/sabug/rank";
    public const string KingBattleShopBuyUrl = "/sabug/shop?i={0}&a={1}";
    #endregion
    #region 资源回溯
    public const string ResourcesRecoveryInfo = "/task/info";

    /// <summary>
    /// Both slots, i and t, are left for the caller to fill with string.Format.
    /// </summary>
    public const string ResourcesRecoveryReward = "/task/retrieve?i={0}&t={1}";

    #endregion

    #region 红装打造
    /// <summary>
    /// This is a public format with r and i slots that callers fill themselves.
    /// </summary>
    public const string RedEquipComposeUrl = "/role/redEquip?r={0}&i={1}";
    #endregion

    public const string AchievenmentInfoUrl = "/achievement/guide?i={0}";
    public const string AchievementRewardRecieveUrl = "/achievement/next?i={0}";
    private const string ServerCodeVersion = "/server/version";

    public static string GetCodeVerionUrl()
    {
        return ServerCodeVersion;
    }

    #region 罢黜战地址
    /// <summary>
    /// KingWeaponPutUrl takes t and s, and KingWeaponLvUpUrl further down takes t, l and f; none of
    /// these formats has a getter here.
    /// </summary>
    public const string KingWeaponPutUrl = "/arena/model?t={0}&s={1}";

    public const string KingWeaponConditionUrl = "/arena/condition?t={0}";

    public const string KingWeaponActiveUrl = "/arena/activate?t={0}";

    public const string KingWeaponLvUpUrl = "/arena/levelUp?t={0}&l={1}&f={2}";

	public const string KingShopBuyUrl = "/arena/purchase?t={0}&a={1}";
	public const string KingShopUrl = "/arena/shop";
    #endregion

    #region 转生的地址
    /// <summary>
    /// These are read-only properties that return the same literal on every read, even though their
    /// names start with Get.
    /// </summary>
    public static string GetRebornConditionUrl
    {
        get {return "/user/reborn"; }
    }

    public static string GetRebornCommitUrl
    {
        get { return "/user/turn"; }
    }

    public static string GetRebornExpByLvUrl
    {
        get { return "/user/turnexp"; }
    }

    public static string BuyGoldUrl
    {
        get { return "/shop/change"; }
    }

    #endregion

    #region 获取个个商城的地址 

    /// <summary>
    /// These are constants despite their Get prefix. The exchange and decompose entries carry an i
    /// slot and must be formatted before use.
    /// </summary>
    public const string GetServerTime = "/server/timestamp";
    public const string GetPetShopUrl = "/pet/petshop";
    public const string GetTrumpShopUrl = "/trump/trumpshop";

    public const string GetPetShopExchangeUrl = "/pet/exchange?i={0}";
    public const string GetTrumpShopExchangeUrl = "/trump/exchange?i={0}";

    public const string GetPetDecomposeUrl = "/pet/partpets?i={0}";
    public const string GetTrumpDecomposeUrl = "/trump/parttrumps?i={0}";
    public const string GetTittleDecomposeUrl = "/medal/partmedals?i={0}";

    #endregion

}
