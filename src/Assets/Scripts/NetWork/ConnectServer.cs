/*
 * Wraps every game server call. Each public method builds a path from UrlData and its own query
 * values, then hands it to Request with a callback taking (int, JsonData). Request picks the base
 * URL and header set from the Host value and adds the fight token when one is set. It then queues
 * a GET on HttpClient, or a UTF-8 JSON POST when a body string is given. Reset must run first,
 * because Request drops calls while not connected, and SetCrossServerUrl must run before any
 * cross-server call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.NetWork;
using LitJson;

/// <summary>
/// 游戏内的服务器接口：每个请求用 UrlData 拼出地址，经 HttpClient 排队发送(GET，或带JSON内容的POST)，
/// 回调 (err, ret)。游戏服地址由登录时 Reset 设置，跨服(巅峰竞技、押运)地址由 SetCrossServerUrl 设置，
/// /server/* 接口发往帐号服(UrlData.urlRoot)。
/// </summary>
public class ConnectServer
{
    /// <summary>
    /// 挑战玩家的来源
    /// </summary>
    public enum PvPPlayerType
    {
        /// <summary>
        /// Cast to int and sent as the t query value of GetPKEnter.
        /// </summary>
        Normal = 0,   //查看信息后挑战
        Ranking = 1,  //排行榜挑战
        Enemy = 2,    //仇人挑战
    }

    /// <summary>
    /// 进入Boss/守卫的方式
    /// </summary>
    public enum BossEnterType
    {
        /// <summary>
        /// Cast to int and sent as t by GetBossEnter and GetDefendEnter.
        /// </summary>
        Normal = 0,  //手动进入
        Auto = 1,    //自动进入
    }

    /// <summary>
    /// Sets the base URL and header set in Request. Game uses the Reset address with the game
    /// headers. Cross uses the SetCrossServerUrl address with the cross headers. Account uses
    /// UrlData.urlRoot with the game headers.
    /// </summary>
    private enum Host
    {
        Game,
        Cross,
        Account,
    }

    /// <summary>
    /// The header name under which the fight token is added to every request while the token is
    /// set.
    /// </summary>
    private const string FightTokenHeader = "token";

    /// <summary>
    /// Created on the first read of Instance and kept for the rest of the run; Reset and
    /// DisConnectServer change its state but never replace it.
    /// </summary>
    private static ConnectServer _instance;

    private string _serverUrl;
    private string _crossServerUrl;
    /// <summary>
    /// Both header sets start empty, and Reset replaces them with the caller's dictionaries. The
    /// references are kept, so later edits the caller makes to those dictionaries show up in the
    /// following requests.
    /// </summary>
    private Dictionary<string, string> _headers = new Dictionary<string, string>();
    private Dictionary<string, string> _crossHeaders = new Dictionary<string, string>();
    private string _fightToken;
    /// <summary>
    /// False until Reset, and false again after DisConnectServer. While it is false, Request
    /// returns without sending and without calling the callback.
    /// </summary>
    private bool _isConnected;

    public static ConnectServer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConnectServer();
            }
            return _instance;
        }
    }

    #region 连接

    /// <summary>
    /// 进入游戏服时设置地址与请求头(headers：会话头；crossHeaders：会话头+所在服务器，用于跨服)
    /// </summary>
    public void Reset(string serverUrl, Dictionary<string, string> headers, Dictionary<string, string> crossHeaders)
    {
        _serverUrl = serverUrl;
        _headers = headers;
        _crossHeaders = crossHeaders;
        // Each Reset clears the cross address and the fight token, so neither carries over from an
        // earlier session, and cross calls need SetCrossServerUrl again.
        _crossServerUrl = null;
        _fightToken = null;
        _isConnected = true;
        // Init runs on every Reset, after the fields and the connected flag are set.
        HttpClient.Instance.Init();
    }

    public void SetCrossServerUrl(string url)
    {
        // The address is only stored here; the next Host.Cross request in Request picks it up, and
        // a later Reset sets it back to null.
        _crossServerUrl = url;
    }

    /// <summary>
    /// 进入战斗时服务器给的令牌，结算请求带上
    /// </summary>
    public void SetFightHeaders(string token)
    {
        // The token is attached to every following request on any host, not only to result calls,
        // until ClearLogHeader, DisConnectServer or Reset clears it.
        _fightToken = token;
    }

    /// <summary>
    /// 战斗结束，清掉战斗令牌
    /// </summary>
    public void ClearLogHeader()
    {
        // Only the token field needs clearing, because the stored header sets never hold the
        // token; Request adds it to a copy.
        _fightToken = null;
    }

    public void DisConnectServer()
    {
        // From here on, all calls are dropped without a callback until the next Reset.
        _isConnected = false;
        _fightToken = null;
        HttpClient.Instance.StopAllRequest();
    }

    public string UrlEncode(string text)
    {
        // Uri.EscapeDataString percent-encodes every character outside the unreserved set, so a
        // space becomes %20, for example. Null is treated as an empty string instead of throwing.
        return Uri.EscapeDataString(text ?? string.Empty);
    }

    private void Request(string path, Action<int, JsonData> callBack, Host host = Host.Game, string body = null)
    {
        if (!_isConnected)
        {
            return;
        }
        // A null cross address, either before SetCrossServerUrl or after Reset, concatenates as
        // empty, so root + path would be just the path.
        var root = host == Host.Cross ? _crossServerUrl : host == Host.Account ? UrlData.urlRoot : _serverUrl;
        var source = host == Host.Cross ? _crossHeaders : _headers;
        // With no body and no token, the stored header dictionary is passed on as is, with no
        // copy.
        if (body == null && string.IsNullOrEmpty(_fightToken))
        {
            HttpClient.Instance.GetRequest(root + path, callBack, source);
            return;
        }
        // The copy keeps the token and the Content-type out of the stored header sets, so they do
        // not linger in later requests once the token is cleared.
        var headers = new Dictionary<string, string>(source);
        if (!string.IsNullOrEmpty(_fightToken))
        {
            headers[FightTokenHeader] = _fightToken;
        }
        // Example: a null body with a token set gives a GET carrying the stored headers plus the
        // token. A body with no token gives a POST carrying the stored headers plus the
        // Content-type.
        if (body == null)
        {
            HttpClient.Instance.GetRequest(root + path, callBack, headers);
            return;
        }
        // Content-type is set only on the POST path, and the indexer overwrites any value the
        // copied headers already held.
        headers["Content-type"] = "application/json";
        HttpClient.Instance.PostRequest(root + path, Encoding.UTF8.GetBytes(body), callBack, headers);
    }

    /// <summary>
    /// Joins the values' string forms with commas; an empty sequence gives "0" instead of an empty
    /// string. For example, {3, 5, 8} gives "3,5,8" and {} gives "0".
    /// </summary>
    private static string Join<T>(IEnumerable<T> values)
    {
        var builder = new StringBuilder();
        foreach (var value in values)
        {
            if (builder.Length > 0)
            {
                builder.Append(",");
            }
            builder.Append(value);
        }
        return builder.Length > 0 ? builder.ToString() : "0";
    }

    #endregion

    #region 服务器(帐号服)

    /// <summary>
    /// Account server calls still go through Request, so they are dropped before Reset, and they
    /// carry the game session headers and any fight token.
    /// </summary>
    public void GetServerTime(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetServerTime, callBack, Host.Account);
    }

    public void GetServerCodeVersion(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetCodeVerionUrl(), callBack, Host.Account);
    }

    public void GetServerArena(Action<int, JsonData> callBack)
    {
        // This arena data comes from the account root, while the arena calls themselves go to the
        // cross host.
        Request(UrlData.url_ServerArena, callBack, Host.Account);
    }

    /// <summary>
    /// 开服天数
    /// </summary>
    public void GetServerDay(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_Day, callBack, Host.Account);
    }

    #endregion

    #region 用户

    public void GetOtherUsetData(long uid, Action<int, JsonData> callBack)
    {
        // The uid is sent as i; GetArenaOtherUsetData sends the same path to the cross host with
        // an added server id.
        Request(UrlData.url_UseData + "?i=" + uid, callBack);
    }

    public void GetUserName(string name, Action<int, JsonData> callBack)
    {
        // The name is added to the URL without escaping; UrlEncode in this class escapes text that
        // may contain reserved characters.
        Request(UrlData.url_UseName + "?n=" + name, callBack);
    }

    public void GetUserHeadIcon(int type, Action<int, JsonData> callBack)
    {
        // SetUserAvater sends the same type value together with an id.
        Request(UrlData.GetUserHeadIcon(type), callBack);
    }

    public void SetUserAvater(int type, int id, Action<int, JsonData> callBack)
    {
        Request(UrlData.SetUserHeadIcon(type, id), callBack);
    }

    public void GetCaptain(int occupation, Action<int, JsonData> callBack)
    {
        // The occupation value goes to UrlData.GetSetCaptainUrl.
        Request(UrlData.GetSetCaptainUrl(occupation), callBack);
    }

    public void GetOnlineReward(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_online, callBack);
    }

    public void GetRadBadgeInFo(List<int> types, Action<int, JsonData> callBack)
    {
        // An empty list sends t=0, because Join returns "0" for no values.
        Request(UrlData.utl_RedBadge + "?t=" + Join(types), callBack);
    }

    public void GetBindReward(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_BindGuestReward, callBack);
    }

    public void GetRebornConditions(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRebornConditionUrl, callBack);
    }

    public void RebornCommit(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRebornCommitUrl, callBack);
    }

    public void RebornGetExpByLv(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRebornExpByLvUrl, callBack);
    }

    public void GetUserGuide(int section, Action<int, JsonData> callBack)
    {
        // The section is sent as i.
        Request(UrlData.url_UserGuide + "?i=" + section, callBack);
    }

    #endregion

    #region 关卡

    public void GetFight(int levelId, Action<int, JsonData> callBack)
    {
        // Both stage calls send the level as sid.
        Request(UrlData.url_Fight + "?sid=" + levelId, callBack);
    }

    public void GetStageEnter(int levelId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_StageEnter + "?sid=" + levelId, callBack);
    }

    /// <summary>
    /// Boss关结算，带战斗日志时以POST发送
    /// </summary>
    public void GetFightBoss(int levelId, int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // A non-null battleLogs makes Request send a POST with the logs as the JSON body, and null
        // sends a GET to the same URL. levelId and win travel in the URL built by UrlData.
        Request(UrlData.GetFightBossUrl(levelId, win), callBack, Host.Game, battleLogs);
    }

    public void GetStageSpeed(int value, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetStageSpeedUrl(value), callBack);
    }

    #endregion

    #region 背包

    public void GetBagExpend(int addition, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_Expend + "?a=" + addition, callBack);
    }

    public void GetBagUseItem(int itemId, int amount, Action<int, JsonData> callBack)
    {
        // The item id and amount are sent as i and a; GetSellItem and GetBox send the same pair on
        // their own paths.
        Request(UrlData.url_BagUseItem + "?i=" + itemId + "&a=" + amount, callBack);
    }

    public void GetSellItem(int itemId, int amount, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_SellItem + "?i=" + itemId + "&a=" + amount, callBack);
    }

    public void GetBox(int itemId, int amount, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_OpenBox + "?i=" + itemId + "&a=" + amount, callBack);
    }

    public void GetTimeBox(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_timeBox, callBack);
    }

    public void GetLockEquip(long equipId, Action<int, JsonData> callBack)
    {
        // Equipment ids are long here, while GetPartEquipS and GetRoleEquipS take int arrays.
        Request(UrlData.url_Lock + "?i=" + equipId, callBack);
    }

    public void GetULockEquip(long equipId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_Unlock + "?i=" + equipId, callBack);
    }

    public void GetPartEquipOne(long equipId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_PartEquipOne + "?i=" + equipId, callBack);
    }

    /// <summary>
    /// 一键分解，keepIds 为保留不分解的装备
    /// </summary>
    public void GetPartEquipS(int[] keepIds, Action<int, JsonData> callBack)
    {
        // An empty keepIds array sends i=0, because Join returns "0" for no values.
        Request(UrlData.url_PartEquips + "?i=" + Join(keepIds), callBack);
    }

    #endregion

    #region 角色

    public void GetRoleEquip(int roleId, long equipId, int slot, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RoleEquip + "?r=" + roleId + "&i=" + equipId + "&s=" + slot, callBack);
    }

    public void GetRoleEquipS(int roleId, int[] equipIds, int[] slots, Action<int, JsonData> callBack)
    {
        // The id and slot arrays are joined separately and their lengths are never compared here,
        // so the caller must keep them matched.
        Request(UrlData.url_RoleEquipS + "?r=" + roleId + "&i=" + Join(equipIds) + "&s=" + Join(slots), callBack);
    }

    public void GetRoleRecruit(int occupation, int suitId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RoleRecruit + "?o=" + occupation + "&s=" + suitId, callBack);
    }

    public void GetRoleLevelUp(int roleId, int slot, Action<int, JsonData> callBack)
    {
        // The role is sent as r and the slot as s, the same pair the single star and gem upgrades
        // send.
        Request(UrlData.url_RoleLevelUp + "?r=" + roleId + "&s=" + slot, callBack);
    }

    public void GetRoleLevelUp_All(int roleId, Action<int, JsonData> callBack)
    {
        // The level-up, star and gem calls that act on all slots send only the role id.
        Request(UrlData.url_RoleLevelUpAll + "?r=" + roleId, callBack);
    }

    public void GetRoleStarUp(int roleId, int slot, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RoleStarUp + "?r=" + roleId + "&s=" + slot, callBack);
    }

    public void GetRoleStarUpAll(int roleId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RoleStarS + "?r=" + roleId, callBack);
    }

    public void GetRoleGemUp(int roleId, int slot, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RoleGemUp + "?r=" + roleId + "&s=" + slot, callBack);
    }

    public void GetRoleGemUpAll(int roleId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RoleGemsUp + "?r=" + roleId, callBack);
    }

    public void GetRoleSkillUp(int roleId, int skillId, Action<int, JsonData> callBack)
    {
        // The role is sent as r and the skill id as i.
        Request(UrlData.url_SkillUp + "?r=" + roleId + "&i=" + skillId, callBack);
    }

    public void GetRoleSkillUpAll(int roleId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_SkillUpAll + "?r=" + roleId, callBack);
    }

    public void GetRoleSkillEvolutionUp(int roleId, int skillIndex, int evolution, Action<int, JsonData> callBack)
    {
        // The UrlData template goes through string.Format, with roleId, skillIndex and evolution
        // filling indexes 0, 1 and 2 in that order.
        Request(string.Format(UrlData.url_RoleSkillEvolutionUp, roleId, skillIndex, evolution), callBack);
    }

    public void GetRoleArmory(int roleId, int ringType, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRoleArmoryUrl(roleId, ringType), callBack);
    }

    public void GetRedEquipCompose(int roleId, int slot, Action<int, JsonData> callBack)
    {
        // roleId and slot fill format indexes 0 and 1.
        Request(string.Format(UrlData.RedEquipComposeUrl, roleId, slot), callBack);
    }

    #endregion

    #region 法宝

    public void ActiveTrump(int trumpId, Action<int, JsonData> callBack)
    {
        // The trump activate, level, grade and decompose calls all fill format index 0 with
        // trumpId.
        Request(string.Format(UrlData.ActiveTrumpUrl, trumpId), callBack);
    }

    public void TrumpUpLevel(int trumpId, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.TrumpUpLevelUrl, trumpId), callBack);
    }

    public void TrumpUpGrade(int trumpId, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.TrumpUpGradeUrl, trumpId), callBack);
    }

    public void TrumpUpLevelEasy(int trumpId, TrumpLevelUpType type, Action<int, JsonData> callBack)
    {
        // The enum is cast to int before UrlData builds the URL.
        Request(UrlData.GetTrumpLevelUpEasyUrl(trumpId, (int)type), callBack);
    }

    public void GetTrumpDecompose(int trumpId, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.GetTrumpDecomposeUrl, trumpId), callBack);
    }

    #endregion

    #region 神器(天神训练)

    public void GetGodProcess(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGodProcessUrl(), callBack);
    }

    public void GetGodInfo(int type, int id, Action<int, JsonData> callBack)
    {
        // type and id are sent as t and i; the activate call sends the same pair.
        Request(UrlData.url_GodInFo + "?t=" + type + "&i=" + id, callBack);
    }

    public void GetGodActivate(int type, int id, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_GodActivate + "?t=" + type + "&i=" + id, callBack);
    }

    #endregion

    #region 称号

    public void GetMedalActivate(int titleId, Action<int, JsonData> callBack)
    {
        // The title id is sent as t for activate and equip; the two level-up calls build their
        // URLs in UrlData.
        Request(UrlData.url_MedalActivate + "?t=" + titleId, callBack);
    }

    public void GetMedalEquip(int titleId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_MedalEquip + "?t=" + titleId, callBack);
    }

    public void GetMedalLevelUp(int titleId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetMedalLevelUpUrl(titleId), callBack);
    }

    public void GetMedalLevelUpEasy(int titleId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetMedalLevelUpEasyUrl(titleId), callBack);
    }

    public void GetTittleDecompose(int titleId, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.GetTittleDecomposeUrl, titleId), callBack);
    }

    #endregion

    #region 商店

    public void GetShopEquip(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_ShopEquip, callBack);
    }

    public void GetShopRefresh(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_ShopRefresh, callBack);
    }

    public void GetShopBuy(int tab, int index, int amount, Action<int, JsonData> callBack)
    {
        // tab, index and amount are sent as t, i and a.
        Request(UrlData.url_ShopBuy + "?t=" + tab + "&i=" + index + "&a=" + amount, callBack);
    }

    public void BuyGold(Action<int, JsonData> callBack)
    {
        Request(UrlData.BuyGoldUrl, callBack);
    }

    public void GetMysteryShop(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetMysteryShopInfo(), callBack);
    }

    public void GetMysteryShopRefresh(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetMysteryShopRefresh(), callBack);
    }

    #endregion

    #region 充值

    public void GetPayInFo(PayInfoType type, Action<int, JsonData> callBack)
    {
        // The PayInfoType value is cast to int and sent as t.
        Request(UrlData.url_PayInFo + "?t=" + (int)type, callBack);
    }

    public void GetPayPay(int type, int level, int noPay, Action<int, JsonData> callBack, PayChannelType payChannelType)
    {
        // payChannelType comes after the callback, unlike in the other methods, and goes straight
        // to UrlData.GetPayPayUrl.
        Request(UrlData.GetPayPayUrl(type, level, noPay, payChannelType), callBack);
    }

    public void GetPayResult(string orderId, Action<int, JsonData> callBack)
    {
        // The order id is added to the URL as given, without UrlEncode.
        Request(UrlData.url_PayResult + "?o=" + orderId, callBack);
    }

    public void GetFundReward(int index, Action<int, JsonData> callBack)
    {
        // index fills format index 0.
        Request(string.Format(UrlData.GetFundReward, index), callBack);
    }

    #endregion

    #region 邮件、公告

    public void GetMailList(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_MailList, callBack);
    }

    public void GetMailRead(int mailId, Action<int, JsonData> callBack)
    {
        // Mail ids are sent as i for read, receive and remove.
        Request(UrlData.url_MailRead + "?i=" + mailId, callBack);
    }

    public void GetMailReceive(int mailId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_MailReceive + "?i=" + mailId, callBack);
    }

    public void GetMailRemove(int mailId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_MailRemove + "?i=" + mailId, callBack);
    }

    public void GetNoticeList(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_NoticeList, callBack);
    }

    public void GetNoticePlayer(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_NoticeTip, callBack);
    }

    #endregion

    #region 签到、任务、成就

    public void GetResourcesRecoveryInfo(Action<int, JsonData> callBack)
    {
        Request(UrlData.ResourcesRecoveryInfo, callBack);
    }

    public void GetResourcesRecoveryReward(int index, int type, Action<int, JsonData> callBack)
    {
        // index and type fill format indexes 0 and 1.
        Request(string.Format(UrlData.ResourcesRecoveryReward, index, type), callBack);
    }

    public void GetSignList(int type, Action<int, JsonData> callBack)
    {
        // type is sent as t for the list and sign calls; GetSignBox sends a box id as i.
        Request(UrlData.url_SignList + "?t=" + type, callBack);
    }

    public void GetSignSign(int type, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_SignSign + "?t=" + type, callBack);
    }

    public void GetSignBox(int boxId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_SignBox + "?i=" + boxId, callBack);
    }

    public void GetTaskList(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_TaskList, callBack);
    }

    public void GetTaskTask(int taskId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_GetTask + "?i=" + taskId, callBack);
    }

    public void GetTaskLive(int boxId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_TeskLive + "?i=" + boxId, callBack);
    }

    public void GetAchivementList(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_AchivementList, callBack);
    }

    public void GetAchievementReward(int type, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_GetAchievement + "?t=" + type, callBack);
    }

    public void GetAchievementInfo(int achievementId, Action<int, JsonData> callBack)
    {
        // achievementId fills format index 0 for both the info call and the rewards call.
        Request(string.Format(UrlData.AchievenmentInfoUrl, achievementId), callBack);
    }

    public void GetAchievementRewards(int achievementId, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.AchievementRewardRecieveUrl, achievementId), callBack);
    }

    #endregion

    #region 活动

    public void GetActivityList(Action<int, JsonData> callBack)
    {
        Request(UrlData.UrlAcitivityList, callBack);
    }

    public void GetActivityInfo(int activityId, Action<int, JsonData> callBack)
    {
        // activityId goes to UrlData for the info, action, record and notice URLs.
        Request(UrlData.GetAcitivityInfoUrl(activityId), callBack);
    }

    public void GetAcitivityAction(int activityId, UrlData.ActivityAction action, Action<int, JsonData> callBack)
    {
        // This overload sends 0 as the action parameter.
        GetAcitivityAction(activityId, action, 0, callBack);
    }

    public void GetAcitivityAction(int activityId, UrlData.ActivityAction action, int param, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetAcitivityActionUrl(activityId, action, param), callBack);
    }

    public void GetActivityRecord(int activityId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetAcitivityRecordUrl(activityId), callBack);
    }

    public void GetActivityNotice(int activityId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetAcitivityNoticeUrl(activityId), callBack);
    }

    public void GetActivitySevenDay(int day, Action<int, JsonData> callBack)
    {
        Request(UrlData.UrlActivitySevenDay + "?d=" + day, callBack);
    }

    public void GetActivitySevenDayAction(int day, int action, int param, Action<int, JsonData> callBack)
    {
        // day, action and param are sent as d, a and p.
        Request(UrlData.UrlActivitySevenDayAction + "?d=" + day + "&a=" + action + "&p=" + param, callBack);
    }

    public void GetSevenDayRedDotInFo(Action<int, JsonData> callBack)
    {
        Request(UrlData.utl_SevenDayRedDot, callBack);
    }

    #endregion

    #region 好友

    public void GetFriendInfo(int type, Action<int, JsonData> callBack)
    {
        // Friend calls take int uids, while most player ids elsewhere in this class are long.
        Request(UrlData.GetFriendInfoUrl(type), callBack);
    }

    public void FriendApply(int uid, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetFriendApply(uid), callBack);
    }

    public void FriendAgree(int uid, int agree, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetFriendAgree(uid, agree), callBack);
    }

    public void FriendRemove(int uid, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.FriendRemove, uid), callBack);
    }

    public void FriendRefresh(Action<int, JsonData> callBack)
    {
        Request(UrlData.FriendRefresh, callBack);
    }

    #endregion

    #region 排行

    public void GetRankTop(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_RankTop, callBack);
    }

    public void GetRankList(CommonRankType type, Action<int, JsonData> callBack)
    {
        // This overload uses CateGory.Normal as the category.
        GetRankList(type, CateGory.Normal, callBack);
    }

    public void GetRankList(CommonRankType type, CateGory category, Action<int, JsonData> callBack)
    {
        // Both enums are cast to int and sent as t and c.
        Request(UrlData.url_RankList + "?t=" + (int)type + "&c=" + (int)category, callBack);
    }

    #endregion

    #region 副本

    public void GetQuestList(RiftType type, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_QuestList + "?t=" + (int)type, callBack);
    }

    public void GetQuestEnter(int stageId, RiftType type, Action<int, JsonData> callBack)
    {
        // The RiftType value is cast to int and sent as t beside the stage id.
        Request(UrlData.url_QuestEnter + "?i=" + stageId + "&t=" + (int)type, callBack);
    }

    public void GetQuestSweep(int stageId, RiftType type, int times, Action<int, JsonData> callBack)
    {
        // The sweep count is sent as a.
        Request(UrlData.url_QuestSweep + "?i=" + stageId + "&t=" + (int)type + "&a=" + times, callBack);
    }

    public void GetQuestPurchase(RiftType type, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_QuestPurchase + "?t=" + (int)type, callBack);
    }

    public void GetQuestFight(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // This is a POST with the logs when battleLogs is not null; the win flag travels in the
        // URL.
        Request(UrlData.GetQuestFightUrl(win), callBack, Host.Game, battleLogs);
    }

    public void GetRiftRedDotInFo(Action<int, JsonData> callBack)
    {
        Request(UrlData.utl_RiftRedDot, callBack);
    }

    #endregion

    #region 无尽塔

    public void GetTowerEnter(int level, bool isFree, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetTowerEnterUrl(level, isFree), callBack);
    }

    public void GetTowerResult(bool isWin, string battleLogs, Action<int, JsonData> callBack)
    {
        // Here the win flag is a bool passed to UrlData.GetTowerResultUrl, unlike the int win of
        // the other result calls.
        Request(UrlData.GetTowerResultUrl(isWin), callBack, Host.Game, battleLogs);
    }

    public void GetTowerSweep(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetTowerSweeepUrl(), callBack);
    }

    public void GetTowerInfo(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetTowerInfoUrl(), callBack);
    }

    #endregion

    #region 竞技(PK)、擂台

    public void GetArenaList(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_ArenaList, callBack);
    }

    public void GetArenaEnter(long playerId, int rank, int costType, Action<int, JsonData> callBack)
    {
        // The opponent id, rank and costType go to UrlData.GetArenaEnterUrl; GetServerArenaEnter
        // sends the same URL to the cross host.
        Request(UrlData.GetArenaEnterUrl(playerId, rank, costType), callBack);
    }

    public void GetArenaShopBuy(int index, int amount, Action<int, JsonData> callBack)
    {
        // The arena shop sends the amount as n, where the other shops use a.
        Request(UrlData.url_ArenaBuy + "?i=" + index + "&n=" + amount, callBack);
    }

    public void GetPKInFo(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_PKInFo, callBack);
    }

    public void GetPKTime(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_PkTime, callBack);
    }

    public void GetPKEnter(long playerId, PvPPlayerType type, Action<int, JsonData> callBack)
    {
        // The player id is sent as i and the PvPPlayerType value, cast to int, as t.
        Request(UrlData.url_PKEnter + "?i=" + playerId + "&t=" + (int)type, callBack);
    }

    public void GetPKResoult(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // Sent as a POST with the logs when battleLogs is not null, like the other result calls.
        Request(UrlData.GetPKResoult(win), callBack, Host.Game, battleLogs);
    }

    public void GetPKEvent(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_PKEvent, callBack);
    }

    public void GetPKRecord(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_PKRecord, callBack);
    }

    public void GetPKEnemy(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_PKEnemy, callBack);
    }

    public void GetArenaResult(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // Same URL as GetServerArenaResult; only the host differs.
        Request(UrlData.GetAreanResultUrl(win), callBack, Host.Game, battleLogs);
    }

    #endregion

    #region 跨服竞技(巅峰)

    public void GetServerArenaList(Action<int, JsonData> callBack)
    {
        // The cross-server arena reuses the local arena paths and differs only in base URL and
        // cross headers, so SetCrossServerUrl must have run since the last Reset.
        Request(UrlData.url_ArenaList, callBack, Host.Cross);
    }

    public void GetServerArenaRefresh(int costType, Action<int, JsonData> callBack)
    {
        // costType goes to UrlData.GetArenaRefreshUrl, sent on the cross host.
        Request(UrlData.GetArenaRefreshUrl(costType), callBack, Host.Cross);
    }

    public void GetServerArenaEnter(long playerId, int rank, int costType, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetArenaEnterUrl(playerId, rank, costType), callBack, Host.Cross);
    }

    public void GetServerArenaResult(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // Posts the logs to the cross host when battleLogs is not null.
        Request(UrlData.GetAreanResultUrl(win), callBack, Host.Cross, battleLogs);
    }

    public void GetServerArenaEvent(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_ArenaRecord, callBack, Host.Cross);
    }

    public void GetServerArenaUnFreeze(Action<int, JsonData> callBack)
    {
        Request(UrlData.url_ArenaUnFreeze, callBack, Host.Cross);
    }

    public void GetServerAreanReward(int boxId, Action<int, JsonData> callBack)
    {
        // The box id is sent as i on the cross host.
        Request(UrlData.url_ServerArenaReward + "?i=" + boxId, callBack, Host.Cross);
    }

    public void GetServerArenaRankList(Action<int, JsonData> callBack)
    {
        // The cross rank list reuses url_RankList, but without the t and c values that GetRankList
        // adds.
        Request(UrlData.url_RankList, callBack, Host.Cross);
    }

    public void GetArenaOtherUsetData(long uid, int serverId, Action<int, JsonData> callBack)
    {
        // Adds the server id as s next to the uid, and sends on the cross host.
        Request(UrlData.url_UseData + "?i=" + uid + "&s=" + serverId, callBack, Host.Cross);
    }

    public void GetKingShopInfo(Action<int, JsonData> callBack)
    {
        // The king shop and king weapon calls all go to the cross host with the cross headers.
        Request(UrlData.KingShopUrl, callBack, Host.Cross);
    }

    public void GetKingShopBuy(int itemId, int amount, Action<int, JsonData> callBack)
    {
        // itemId and amount fill format indexes 0 and 1.
        Request(string.Format(UrlData.KingShopBuyUrl, itemId, amount), callBack, Host.Cross);
    }

    public void GetKingWeaponCondition(int weaponType, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.KingWeaponConditionUrl, weaponType), callBack, Host.Cross);
    }

    public void GetKingWeaponActive(int weaponType, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.KingWeaponActiveUrl, weaponType), callBack, Host.Cross);
    }

    public void GetKingWeaponLvUp(int weaponType, int itemIndex, int protect, Action<int, JsonData> callBack)
    {
        // weaponType, itemIndex and protect fill format indexes 0, 1 and 2.
        Request(string.Format(UrlData.KingWeaponLvUpUrl, weaponType, itemIndex, protect), callBack, Host.Cross);
    }

    public void GetKingWeaponPut(int weaponType, int show, Action<int, JsonData> callBack)
    {
        Request(string.Format(UrlData.KingWeaponPutUrl, weaponType, show), callBack, Host.Cross);
    }

    #endregion

    #region 押运(跨服)

    public void GetTransportList(Action<int, JsonData> callBack)
    {
        // Every escort call in this region goes to the cross host.
        Request(UrlData.TransportListUrl, callBack, Host.Cross);
    }

    public void GetTransportListRefresh(Action<int, JsonData> callBack)
    {
        Request(UrlData.TransportListRefreshUrl, callBack, Host.Cross);
    }

    public void GetTransportCarInfo(long playerId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetTransportCarInfoUrl(playerId), callBack, Host.Cross);
    }

    public void GetStartTransport(int level, int insure, Action<int, JsonData> callBack)
    {
        // level and insure go to UrlData in that order.
        Request(UrlData.GetStartTransportUrl(level, insure), callBack, Host.Cross);
    }

    public void GetTransportCancle(Action<int, JsonData> callBack)
    {
        Request(UrlData.TransportCancleUrl, callBack, Host.Cross);
    }

    public void GetTransportAuto(Action<int, JsonData> callBack)
    {
        Request(UrlData.TransportAutoUrl, callBack, Host.Cross);
    }

    public void GetTransportRecord(int type, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetTransportRecordUrl(type), callBack, Host.Cross);
    }

    public void GetRobTransport(long playerId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRobTransportUrl(playerId), callBack, Host.Cross);
    }

    public void GetRobTransportResurt(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // Posts the rob result to the cross host when battleLogs is not null.
        Request(UrlData.GetRobTransportResult(win), callBack, Host.Cross, battleLogs);
    }

    #endregion

    #region 世界Boss

    public void GetBossInfo(int bossId, Action<int, JsonData> callBack)
    {
        // The boss id is sent as b for the info, enter, record and unfreeze calls.
        Request(UrlData.url_BossInFo + "?b=" + bossId, callBack);
    }

    public void GetBossDamage(int bossId, long damage, Action<int, JsonData> callBack)
    {
        // The damage is a long placed in the URL by UrlData, with no body, so this call is always
        // a GET.
        Request(UrlData.GetBossDamageUrl(bossId, damage), callBack);
    }

    public void GetBossEnter(int bossId, BossEnterType type, Action<int, JsonData> callBack)
    {
        // BossEnterType is cast to int and sent as t.
        Request(UrlData.url_BossEnter + "?b=" + bossId + "&t=" + (int)type, callBack);
    }

    public void GetBossExit(int type, Action<int, JsonData> callBack)
    {
        // Only t is sent here, with no boss id.
        Request(UrlData.url_BossExit + "?t=" + type, callBack);
    }

    public void GetBossInspire(int bossId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetBossInspireUrl(bossId), callBack);
    }

    public void GetBossRecord(int bossId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_BossRecord + "?b=" + bossId, callBack);
    }

    public void GetBossUnFreeze(int bossId, Action<int, JsonData> callBack)
    {
        Request(UrlData.url_BossUnFreeze + "?b=" + bossId, callBack);
    }

    #endregion

    #region 守卫家园

    public void GetDefendInfo(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetDefendInfo(), callBack);
    }

    public void GetDefendEnter(BossEnterType type, Action<int, JsonData> callBack)
    {
        // BossEnterType is cast to int and added as t to the path from UrlData.GetDefendEnter.
        Request(UrlData.GetDefendEnter() + "?t=" + (int)type, callBack);
    }

    public void GetDefendFight(int win, string hp, Action<int, JsonData> callBack)
    {
        // hp is a string that UrlData puts in the URL, with no body, so the defend result is a
        // GET, unlike the other result calls.
        Request(UrlData.GetDefendFight(win, hp), callBack);
    }

    public void GetDefendUnFreeze(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetDefendUnFreeze(), callBack);
    }

    public void GetDefendInspire(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetDefendInspire(), callBack);
    }

    public void GetDefendSkip(int type, int skip, Action<int, JsonData> callBack)
    {
        // type and skip are sent as t and s.
        Request(UrlData.GetDefendSkip() + "?t=" + type + "&s=" + skip, callBack);
    }

    public void GetDefendRecord(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetDefendRecord(), callBack);
    }

    #endregion

    #region 罢黜争霸赛

    public void GetKingBattleInfo(Action<int, JsonData> callBack)
    {
        // These calls use the game host; only the result call sends a body.
        Request(UrlData.KingBattleInfoUrl, callBack);
    }

    public void GetKingBattleEnter(Action<int, JsonData> callBack)
    {
        Request(UrlData.KingBattleEnterUrl, callBack);
    }

    public void GetKingBattleFight(Action<int, JsonData> callBack)
    {
        Request(UrlData.KingBattleFightUrl, callBack);
    }

    public void GetKingBattleResult(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // win is sent as w, and battleLogs, when not null, becomes the POST body.
        Request(UrlData.KingBattleResultUrl + "?w=" + win, callBack, Host.Game, battleLogs);
    }

    public void GetKingBattleWorship(Action<int, JsonData> callBack)
    {
        Request(UrlData.KingBattleWorshipUrl, callBack);
    }

    public void GetKingBattleRecieveRewards(Action<int, JsonData> callBack)
    {
        Request(UrlData.KingBattleRecieveUrl, callBack);
    }

    public void GetKingBattleEvent(Action<int, JsonData> callBack)
    {
        Request(UrlData.KingBattleEventUrl, callBack);
    }

    public void GetKingBattleShopBuy(int index, int amount, Action<int, JsonData> callBack)
    {
        // index and amount fill format indexes 0 and 1.
        Request(string.Format(UrlData.KingBattleShopBuyUrl, index, amount), callBack);
    }

    #endregion

    #region 红包

    public void GetSendRedPacket(int type, int amount, int num, int divide, int words, Action<int, JsonData> callBack)
    {
        // All five values go to UrlData.GetSendPacketUrl in the order given.
        Request(UrlData.GetSendPacketUrl(type, amount, num, divide, words), callBack);
    }

    public void GetRedPacketList(int type, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRedPacketListUrl(type), callBack);
    }

    public void GetRedPacketRecord(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRedPacketRecordUrl(), callBack);
    }

    public void GetRedPacketHistory(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRedPacketHistoryUrl(), callBack);
    }

    public void GetRedPacketInfo(long id, Action<int, JsonData> callBack)
    {
        // Red packet ids are long.
        Request(UrlData.GetRedPacketInfoUrl(id), callBack);
    }

    public void GetRedPacketRecieve(long id, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetRedPacketRecieveUrl(id), callBack);
    }

    #endregion

    #region 军团

    public void GetGuildShop(Action<int, JsonData> callBack)
    {
        // Guild calls use the game host and UrlData builders; only GetGuildCreate sends a body.
        Request(UrlData.GetGuildShop(), callBack);
    }

    public void GetGuildList(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildListUrl(), callBack);
    }

    public void GetGuildSearch(string name, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildSearch(name), callBack);
    }

    public void GetGuildCreate(string name, int iconId, string manifesto, Action<int, JsonData> callBack)
    {
        // The JSON bytes from UrlData.GuildCreateJson are decoded from UTF-8 and passed as the
        // body, which Request encodes back to UTF-8, so this call is always a POST.
        Request(UrlData.GetGuildCreateUrl(), callBack, Host.Game, Encoding.UTF8.GetString(UrlData.GuildCreateJson(name, iconId, manifesto)));
    }

    public void GetGuildApply(int guildId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildApplyUrl(guildId), callBack);
    }

    public void GetGuildAgree(long playerId, int agree, Action<int, JsonData> callBack)
    {
        // agree is an int sent with the player id, the same shape that FriendAgree uses.
        Request(UrlData.GetGuildAgreeUrl(playerId, agree), callBack);
    }

    public void GetGuildInFo(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildInFoUrl(), callBack);
    }

    public void GetGuildMember(int guildId, GuildListType type, Action<int, JsonData> callBack)
    {
        // The GuildListType value goes to UrlData as the enum, with no cast here.
        Request(UrlData.GetGuildMemberUrl(guildId, type), callBack);
    }

    public void GetGuildKick(long playerId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildKickUrl(playerId), callBack);
    }

    public void GetGuildExit(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildExitUrl(), callBack);
    }

    public void GetGuildDismiss(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildDismissUrl(), callBack);
    }

    public void GetGuildEvent(int type, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildEventUrl(type), callBack);
    }

    public void GetGuildIcon(int iconId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildIconUrl(iconId), callBack);
    }

    public void GetGuildChangeNotice(string noticeId, Action<int, JsonData> callBack)
    {
        // The notice argument is a string handed to UrlData as given.
        Request(UrlData.GetGuildChangeNotice(noticeId), callBack);
    }

    public void GetGuildContrubute(int type, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildContribute(type), callBack);
    }

    public void GetGuildSkill(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildSkills(), callBack);
    }

    public void GetGuildSkillStudy(int index, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildSkillStudy(index), callBack);
    }

    public void GetGuildSkillLearn(int index, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildSkillLearn(index), callBack);
    }

    public void GetGuildShopBuy(int index, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildShopBuy(index), callBack);
    }

    public void GetGuildTask(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildTask(), callBack);
    }

    public void GetGuildBosses(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBossesUrl(), callBack);
    }

    public void GetGuildBossReward(int bossId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBossRewardUrl(bossId), callBack);
    }

    public void GetGuildBox(int guildId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBoxUrl(guildId), callBack);
    }

    public void GetGuildBoxUse(int boxId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBoxUseUrl(boxId), callBack);
    }

    public void GetGuildMemberManage(long playerId, int place, Action<int, JsonData> callBack)
    {
        // place goes to UrlData together with the player id.
        Request(UrlData.GetGuildMemberManage(playerId, place), callBack);
    }

    public void GetGuildBossCall(int bossId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBossCallUrl(bossId), callBack);
    }

    public void GetGuildRankTop(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildRankTopUrl(), callBack);
    }

    public void GetGuildRankList(int type, int guildId, Action<int, JsonData> callBack)
    {
        // type and guildId go to UrlData in that order.
        Request(UrlData.GetGuildRankUrl(type, guildId), callBack);
    }

    #endregion

    #region 军团战

    public void GetGuildBattleData(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBattleDataUrl(), callBack);
    }

    public void GetGuildBattleDefend(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBattleDefendUrl(), callBack);
    }

    public void GetGuildBattleTeam(int index, Action<int, JsonData> callBack)
    {
        // index goes to UrlData.GetGuildBattleTeamUrl; GetGuildBattleStart sends an index together
        // with the mates.
        Request(UrlData.GetGuildBattleTeamUrl(index), callBack);
    }

    public void GetGuildBattleStart(int index, List<long> mates, Action<int, JsonData> callBack)
    {
        // The mate ids go to UrlData as a list, and it builds the URL from them.
        Request(UrlData.GetGuildBattleStartUrl(index, mates), callBack);
    }

    public void GetGuildBattleResurt(int win, string battleLogs, Action<int, JsonData> callBack)
    {
        // Sent on the game host as a POST with the logs when battleLogs is not null.
        Request(UrlData.GetGuildBattleResurt(win), callBack, Host.Game, battleLogs);
    }

    public void GetGuildBattleCheckInfo(long playerId, Action<int, JsonData> callBack)
    {
        // Player ids in the guild battle calls are long.
        Request(UrlData.GetGuildBattleCheckInfoUrl(playerId), callBack);
    }

    public void GetGuildBattleInspire(int tokenId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBattleInspire(tokenId), callBack);
    }

    public void GetGuildBattleUnFrezz(long playerId, Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBattleUnFrezz(playerId), callBack);
    }

    public void GetGuildBattleBonus(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildBattleBonus(), callBack);
    }

    public void GetGuildEnemies(Action<int, JsonData> callBack)
    {
        Request(UrlData.GetGuildEnemies(), callBack);
    }

    public void GetGuildRevenge(long guildId, Action<int, JsonData> callBack)
    {
        // guildId is a long here, while the other guild calls take an int id.
        Request(UrlData.GetGuildRevenge(guildId), callBack);
    }

    #endregion
}
