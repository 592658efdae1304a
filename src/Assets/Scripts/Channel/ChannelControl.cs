/*
 * Turns a channel SDK's login result into the game's login payload and reports the player's role
 * data back to that SDK. SetChannelData records the account identity. ChannelContentBytes calls
 * CheckChannelContent to copy the SDK's JSON fields into a ChannelContent, wraps it in a
 * ChannelLogin and returns it as UTF-8 JSON bytes. SendPlayerInfo picks a route by
 * ServerData.channelType: build PlayerInfo through SetPlayerInFo and call the SDK's savePlayerInfo
 * at once, or first request the server time and make that call in OnServerTimeBack. The static
 * fields CurrentSendStatus and isCreatRole carry the caller's intent across that asynchronous
 * request, so they are set before the request starts.
 */
using LitJson;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.General;
using Assets.Scripts.Core;
using UnityEngine;
using System;
using Assets.Scripts.UI;
using Assets.Scripts.Core.Data;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 渠道管理控制器  渠道登陆数据包装传送接口
/// </summary>
public static class ChannelControl
{
    /// <summary>
    /// Set together with SdkId and SdkName by SetChannelData.
    /// </summary>
    public static int ChannelId;
    /// <summary>
    /// 渠道账号登陆ID
    /// </summary>
    public static string SdkId;
    /// <summary>
    /// 渠道登陆游戏名称
    /// </summary>
    public static string SdkName;
    /// <summary>
    /// 渠道登陆Action回调
    /// </summary>
    static Action<int, JsonData> OnChannelLogin;
    /// <summary>
    /// 渠道登陆数据实体
    /// </summary>
    public static ChannelLogin channelLogin;

    /// <summary>
    /// Report kind for some channel types; the member names reach the SDK through ToString, so
    /// renaming a member changes the string the SDK receives.
    /// </summary>
    public enum SendStatus
    {
        createrole,
        levelup,
        enterServer,
        gameexit,
    }

    /// <summary>
    /// 将玩家游戏数据实体保存到渠道中去
    /// isCreatRole: 是否是创建角色时 保存渠道玩家信息
    /// </summary>
    public static SendStatus CurrentSendStatus = SendStatus.enterServer;

    /// <summary>
    /// Create-role flag stored by SendPlayerInfo for the routes that wait for server time, and read
    /// back in OnServerTimeBack when the reply arrives; a second SendPlayerInfo before that reply
    /// overwrites it.
    /// </summary>
    public static bool isCreatRole = false;

    /// <summary>
    /// Last server time parsed in OnServerTimeBack, kept in whatever unit the server sends; 0 until
    /// the first successful reply.
    /// </summary>
    public static long CurrentServerTime = 0;

    /// <summary>
    /// 设置渠道登陆数据
    /// </summary>
    public static void SetChannelData(int id, string playerId, string name)
    {
        ChannelId = id;
        SdkId = playerId;
        SdkName = name;
    }

    /// <summary>
    /// 渠道数据转化为游戏登陆数据
    /// </summary>
    public static byte[] ChannelContentBytes(ChannelType channelType,JsonData contentData)
    {
        // A new ChannelLogin replaces the static channelLogin on every call, so the field holds
        // the payload of the latest login attempt.
        channelLogin = new ChannelLogin();
        channelLogin.channel = (int)channelType;
        // The content follows the channelType argument, while the header switch below reads
        // ServerData.channelType instead.
        channelLogin.content = CheckChannelContent(channelType, contentData);
        switch (ServerData.channelType)
        {
            case ChannelType.TencentYybao: //腾讯应用宝渠道 登陆验证特殊数据
                // Any earlier platform header is removed first, so the header ends up holding only
                // the value from this login's content.
                if (UseJsonData.LoginHeader.ContainsKey("platform")) UseJsonData.LoginHeader.Remove("platform");
                UseJsonData.LoginHeader.Add("platform", channelLogin.content.platform);
                break;
            default: break;
        }
        // LitJson writes every public field, so all ChannelContent fields appear in the payload,
        // with unset strings written as null.
        var json = JsonMapper.ToJson(channelLogin);
        return System.Text.Encoding.UTF8.GetBytes(json);
    }

    /// <summary>
    /// 检测渠道提供的参数是否齐全
    /// </summary>
    /// <param name="contentData"></param>
    /// <returns></returns>
    public static ChannelContent CheckChannelContent(ChannelType channelType, JsonData contentData)
    {
        // Only the fields of the matching case are filled; all other fields keep their defaults
        // (null strings, channel 0). contentData must contain every key its case reads.
        var content = new ChannelContent();
        // Signatures are attached for every channel type, including types with no case below,
        // which get nothing else.
        content.signatures = MonoBehaviourSingleton<PayControl>.Instance.GetSignAtures();
        switch (channelType)
        {
            case ChannelType.Huawei:
            case ChannelType.HuaweiAd:
            case ChannelType.YJHuawei:
                // Each value is read through ToString, so a numeric JSON value arrives as its
                // text.
                content.ts = contentData["ts"].ToString();
                content.playerId = contentData["playerId"].ToString();
                content.playerLevel = contentData["playerLevel"].ToString();
                content.playerSSign = contentData["playerSSign"].ToString();
                break;
            case ChannelType.Oppo:
                content.token = contentData["token"].ToString();
                // Input keys are not always kept under the same name: here the "ssoid" input lands
                // in fileId.
                content.fileId = contentData["ssoid"].ToString();
                break;
            case ChannelType.Vivo:
            case ChannelType.VivoAd:
                content.authtoken = contentData["authtoken"].ToString();
                // This case writes a fixed string into from instead of reading it from
                // contentData.
                content.from = "taldaza";
                break;
            case ChannelType.Meizu:
                content.uid = contentData["uid"].ToString();
                content.session_id = contentData["session_id"].ToString();
                break;
            case ChannelType.UC:
                // The token input is stored as sid for this channel type.
                content.sid = contentData["token"].ToString();
                break;
            case ChannelType.Dangle:
                content.umid = contentData["umid"].ToString();
                content.token = contentData["token"].ToString();
                break;
            case ChannelType.ChannelCt:
            case ChannelType.Ztezx:
                content.code = contentData["code"].ToString();
                break;
            case ChannelType.Mi:
                content.uid = contentData["uid"].ToString();
                content.session = contentData["session"].ToString();
                break;
            case ChannelType.TencentYybao:
                // channel is set to a fixed number here, not read from contentData.
                content.channel = 80011049;
                content.openid = contentData["openid"].ToString();
                content.paykey = contentData["paykey"].ToString();
                content.openkey = contentData["openkey"].ToString();
                content.platform = contentData["platform"].ToString();
                content.pf = contentData["pf"].ToString();
                content.pfkey = contentData["pfkey"].ToString();
                break;
            case ChannelType.Samsung:
                content.token = contentData["token"].ToString();
                break;
            case ChannelType.TT:
                content.sid = contentData["sid"].ToString();
                content.uid = contentData["uid"].ToString();
                break;
            case ChannelType.Nubiya:
                // The input keys gameId and sessionId are stored as game_id and session_id.
                content.game_id = contentData["gameId"].ToString();
                content.uid = contentData["uid"].ToString();
                content.session_id = contentData["sessionId"].ToString();
                break;
            case ChannelType.Baidu:
                content.uid = contentData["uid"].ToString();
                content.AccessToken = contentData["AccessToken"].ToString();
                break;
            case ChannelType.Qihu360:
                content.access_token = contentData["access_token"].ToString();
                break;
            case ChannelType.QK:
            case ChannelType.QKiOS:
            case ChannelType.GuardQk:
                content.token = contentData["token"].ToString();
                content.uid = contentData["uid"].ToString();
                content.channel_code = contentData["channel_code"].ToString();
                break;
            case ChannelType.YiJie:
                content.sdk = contentData["sdk"].ToString();
                content.app = contentData["app"].ToString();
                content.uin = contentData["uin"].ToString();
                content.sess = contentData["sess"].ToString();
                break;
            case ChannelType.GuildChannel:
                content.uid = contentData["uid"].ToString();
                content.Authorization = contentData["Authorization"].ToString();
                break;
        } 
        // Returned even when the channel type matched no case, carrying only signatures.
        return content;
    }

    /// <summary>
    /// 登录失败错误提示
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static void CheckLoginErrorTip(string code)
    {
        // Only the channel types listed below can show the retry tip; any other type only gets the
        // log line at the end.
        switch (ServerData.channelType)
        {
            case ChannelType.Samsung:
            case ChannelType.UC:
            case ChannelType.Qihu360:
            case ChannelType.TencentYybao:
            case ChannelType.TT:
            case ChannelType.QK:
            case ChannelType.Huawei:
            case ChannelType.HuaweiAd:
            case ChannelType.Vivo:
            case ChannelType.VivoAd:
            case ChannelType.QKiOS:
            case ChannelType.YiJie:
            case ChannelType.YJHuawei:
            case ChannelType.GuardQk:
            case ChannelType.GuildChannel:
            case ChannelType.Oppo:
            case ChannelType.Dangle:
            case ChannelType.Mi:
            case ChannelType.Baidu:
            case ChannelType.Nubiya:
            case ChannelType.Meizu:
                // Codes are compared as strings, so code must not be null for these types; the one
                // excluded code shows no tip but is still logged.
                if (!code.Equals(613.ToString()))
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("登录账号失败,请重试");
                break;
        }
        // Logged for every channel type and every code, whether or not a tip was shown.
        Debug.LogError("Channel Id : " + ServerData.channelType +"  CheckLogin Code :" + code);
    }

    /// <summary>
    /// 将玩家游戏实体保存到渠道中去
    /// </summary>
    public static void SendPlayerInfo(bool createRole = false, bool enterGame = false, bool exit = false)
    {
        // Nothing is reported until the player data has finished loading; a call made earlier is
        // dropped, not queued.
        if (DataManager.Instance.PlayerData.FinishLoadData)
        {
            // Three routes: GetPlayerInfo calls the SDK at once, the QK case calls it directly
            // with createRole as a bool, and GetPlayerInfoHaveTime defers the call until the
            // server time reply. Types with no case, and the empty QKiOS case, send nothing.
            switch (ServerData.channelType)
            {
                case ChannelType.TT:
                case ChannelType.Huawei:
                case ChannelType.HuaweiAd:
                case ChannelType.Qihu360:
                case ChannelType.YJHuawei:
                case ChannelType.Oppo:
                case ChannelType.Dangle:
                    GetPlayerInfo();
                    break;
                case ChannelType.QK:
                    PayControl.jaro.Call("savePlayerInfo", SetPlayerInFo(DataManager.Instance.PlayerData).ToJson(), createRole);
                    break;
                case ChannelType.UC:
                case ChannelType.GuardQk:
                    // Stored before the asynchronous request so OnServerTimeBack can pass it on.
                    isCreatRole = createRole;
                    GetPlayerInfoHaveTime();
                    break;
                case ChannelType.QKiOS:

                    break;
                case ChannelType.YiJie:
                    // Status is decided in order: createRole with enterGame gives createrole,
                    // enterGame alone gives enterServer, then exit gives gameexit, otherwise
                    // levelup. Example: (false, false, true) gives gameexit, and (true, false,
                    // false) gives levelup because createRole alone does not count.
                    if (createRole && enterGame) CurrentSendStatus = SendStatus.createrole;
                    else if (!createRole && enterGame) CurrentSendStatus = SendStatus.enterServer;
                    else if (exit) CurrentSendStatus = SendStatus.gameexit;
                    else CurrentSendStatus = SendStatus.levelup;
                    GetPlayerInfoHaveTime();
                    break;
                case ChannelType.GuildChannel:
                    // Same order as above without the exit check, so (false, false, true) here
                    // gives levelup.
                    if (createRole && enterGame) CurrentSendStatus = SendStatus.createrole;
                    else if (!createRole && enterGame) CurrentSendStatus = SendStatus.enterServer;
                    else CurrentSendStatus = SendStatus.levelup;
                    GetPlayerInfo();
                    break;
            }
        }
      
    }


    /// <summary>
    /// Sends a PlayerInfo built with serverTime 0; only the GuildChannel route adds the
    /// CurrentSendStatus name as a third argument, so SendPlayerInfo sets that status before
    /// calling.
    /// </summary>
    static void GetPlayerInfo(string serverType = "")
    {
        if (ServerData.channelType == ChannelType.GuildChannel)
        {
            PayControl.jaro.Call("savePlayerInfo", SetPlayerInFo(DataManager.Instance.PlayerData).ToJson(), CurrentSendStatus.ToString());
        }
        else
        {
            // Every other channel type on this route gets only the JSON string.
            PayControl.jaro.Call("savePlayerInfo", SetPlayerInFo(DataManager.Instance.PlayerData).ToJson());
        }
    }

    /// <summary>
    /// Only starts the server time request; the savePlayerInfo call happens later in
    /// OnServerTimeBack, and only if that reply succeeds.
    /// </summary>
    public static void GetPlayerInfoHaveTime()
    {
        GetServerTime();
    }


    /// <summary>
    /// Fills the PlayerInfo fields the current ServerData.channelType expects and returns them as a
    /// JsonData by serializing and parsing again; a channel type with no case yields an object of
    /// default values. serverTime goes into roleCTime and is 0 for callers that omit it.
    /// </summary>
    public static JsonData SetPlayerInFo(PlayerServerData playerData,long serverTime = 0)
    {
        PlayerInfo playerInfo = new PlayerInfo();
        switch (ServerData.channelType)
        {
            case ChannelType.Huawei: case ChannelType.HuaweiAd: case ChannelType.YJHuawei:
                // zoneId is the current server id; most other cases also build zoneName from it,
                // e.g. id "12" gives "12服".
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.roleLevelText = playerData.GetPlayerLevelText((int)playerData.PlayerLevel);
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.guildName = playerData.GuilDName;
                break;
            case ChannelType.UC: //UC渠道
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.roleCTime = serverTime;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                break;
            case ChannelType.Oppo:
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                playerInfo.chapterId = playerData.PlayerLevelId.ToString();
                // Combat power is derived from level alone: level 35 gives 350.
                playerInfo.combatPower = (int)playerData.PlayerLevel * 10;
                break;
            case ChannelType.Dangle:
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                playerInfo.roleCTime = serverTime;
                break;
            case ChannelType.TT: //TT玩站
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                playerInfo.combatPower = (int)playerData.PlayerLevel * 10;
                playerInfo.guildName = playerData.GuilDName;
                break;
            case ChannelType.Qihu360: //360渠道
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                playerInfo.combatPower = (int)playerData.PlayerLevel * 10;
                playerInfo.guildName = playerData.GuilDName;
                // diamon and coin are the inventory amounts for two fixed token ids.
                playerInfo.diamon = InventoryManager.Instance.GetTokenAmount(9002);
                playerInfo.coin = InventoryManager.Instance.GetTokenAmount(9001);
                break;
            case ChannelType.QK: case ChannelType.QKiOS: case ChannelType.GuardQk:
                playerInfo.roleCTime = serverTime;
                playerInfo.roleLevelText = playerData.GetPlayerLevelText((int)playerData.PlayerLevel);
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                playerInfo.combatPower = (int)playerData.PlayerLevel * 10;
                playerInfo.guildName = playerData.GuilDName;
                playerInfo.diamon = InventoryManager.Instance.GetTokenAmount(9002);
                playerInfo.coin = InventoryManager.Instance.GetTokenAmount(9001);
                break;
            case ChannelType.YiJie:
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                // balance uses the same token id as diamon in other cases, but stored as a string.
                playerInfo.balance = InventoryManager.Instance.GetTokenAmount(9002).ToString();
                // An empty or null guild name is replaced by the placeholder "无帮派".
                playerInfo.guildName = string.IsNullOrEmpty(playerData.GuilDName) ? "无帮派" : playerData.GuilDName;
                playerInfo.roleCTime = serverTime;
                playerInfo.combatPower = (int)playerData.PlayerLevel * 10;
                break;
            case ChannelType.GuildChannel:
                playerInfo.roleId = ServerData.gameUseID.ToString();
                playerInfo.roleName = playerData.PlayerName;
                playerInfo.roleLevel = (int)playerData.PlayerLevel;
                playerInfo.zoneId = ServerData.CurrentServerID;
                playerInfo.zoneName = string.Format("{0}服", ServerData.CurrentServerID);
                playerInfo.combatPower = (int)playerData.PlayerLevel * 10;
                break;
        }
        // The round trip turns the typed object into a JsonData; callers then call ToJson on it
        // again to get the string passed to the SDK.
        var json = JsonMapper.ToJson(playerInfo);
        return JsonMapper.ToObject(json);
    }

    /// <summary>
    /// The request is asynchronous; the result arrives in OnServerTimeBack.
    /// </summary>
    static void GetServerTime()
    {
        ConnectServer.Instance.GetServerTime(OnServerTimeBack);
    }

    /// <summary>
    /// Needs code 0 and a non-empty array; any other code is only logged and no report is sent.
    /// </summary>
    static void OnServerTimeBack(int code, JsonData jsonData)
    {
        if (code == 0)
        {
            // A null or empty array is ignored without any log.
            if (jsonData != null && jsonData.Count > 0)
            {
                // The first element is parsed as a long, which throws if it is not an integer
                // string.
                CurrentServerTime = long.Parse(jsonData[0].ToString());
                switch (ServerData.channelType)
                {
                    case ChannelType.QKiOS:

                        break;
                    case ChannelType.GuardQk: case ChannelType.UC:
                        // Passes the isCreatRole value stored by the latest SendPlayerInfo before
                        // this reply.
                        PayControl.jaro.Call("savePlayerInfo", SetPlayerInFo(DataManager.Instance.PlayerData, CurrentServerTime).ToJson(), isCreatRole);
                        break;
                    case ChannelType.YiJie:
                        // Passes the CurrentSendStatus name, e.g. "gameexit" after an exit report.
                        PayControl.jaro.Call("savePlayerInfo", SetPlayerInFo(DataManager.Instance.PlayerData, CurrentServerTime).ToJson(), CurrentSendStatus.ToString());
                        break;
                }

            }
        }
        else 
        {
            Debug.LogError(" OnServerTimeBack Error: "+code);
        }

    }

    /// <summary>
    /// 显示SDK退出界面
    /// </summary>
    public static void ShowChannelExit()
    {
        // Only the SDK's exit method is called; no game-side state changes here.
        PayControl.jaro.Call("exit");
    }

    /// <summary>
    /// True only for the first group; the explicit false group and any type not named here return
    /// false.
    /// </summary>
    public static bool IsNeedChannelExit()
    {
        switch (ServerData.channelType)
        {
            case ChannelType.Samsung:
            case ChannelType.UC:
            case ChannelType.Qihu360:
            case ChannelType.TT:
            case ChannelType.QK:
            case ChannelType.Vivo:
            case ChannelType.VivoAd:
            case ChannelType.YiJie:
            case ChannelType.GuardQk:
            case ChannelType.GuildChannel:
            case ChannelType.Oppo:
            case ChannelType.Dangle:
            case ChannelType.Mi:
            case ChannelType.Baidu:
            case ChannelType.Meizu:
                return true;
            case ChannelType.None:
            case ChannelType.Other1:
            case ChannelType.Huawei:
            case ChannelType.HuaweiAd:
            case ChannelType.ChannelCt:
            case ChannelType.iOS:
            case ChannelType.YJHuawei:
            case ChannelType.GuardAliWx:
            case ChannelType.Ztezx:
            case ChannelType.Preloaded:
            case ChannelType.Nubiya:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Defaults the other way from IsNeedChannelExit: only the listed types return false, and every
    /// other ChannelType value, named here or not, counts as a channel account.
    /// </summary>
    public static bool IsChannelAccount()
    {
        switch (ServerData.channelType)
        {
            case ChannelType.None:
            case ChannelType.Other1:
            case ChannelType.ChannelCt:
            case ChannelType.iOS:
            case ChannelType.GuardAliWx:
            case ChannelType.Ztezx:
            case ChannelType.Preloaded:
                return false;
            default:
                return true;
        }
    }

    #region 渠道登陆数据实体类

    /// <summary>
    /// Serialized by ChannelContentBytes as the login payload: channel is the numeric ChannelType
    /// value and content holds the per-channel fields.
    /// </summary>
    public class ChannelLogin
    {
        public int channel;

        public ChannelContent content;
    }

    /// <summary>
    /// Filled by ChannelPayControl from the third element of the pay response; sign, baseInfo and
    /// orderId become empty strings when absent.
    /// </summary>
    public class ChannelPay
    {
        public string sign;

        public string baseInfo;
        /// <summary>
        /// 华为渠道 传入pay数据实体
        /// </summary>
        public JsonData info;

        public string orderId;
    }

    /// <summary>
    /// 渠道登陆内容数据实体类
    /// </summary>
    public class ChannelContent
    {
        /// <summary>
        /// 华为渠道 数据参数
        /// </summary>
        public string ts;
        /// <summary>
        /// Together with ts, these are filled only by the first case of CheckChannelContent.
        /// </summary>
        public string playerId;
        public string playerLevel;
        public string playerSSign;

        /// <summary>
        ///  OPPO 渠道 数据字典 key 名称
        /// </summary>
        public string token;
        public string fileId;

        /// <summary>
        /// VIVO 渠道
        /// </summary>
        public string authtoken;
        public string from;

        /// <summary>
        /// 魅族渠道
        /// </summary>
        public string uid;
        public string session_id;

        /// <summary>
        /// UC 渠道
        /// </summary>
        public string sid;

        /// <summary>
        /// 当乐 渠道
        /// </summary>
        public string umid;

        /// <summary>
        /// 联通网游 、电信天翼
        /// </summary>
        public string code;

        /// <summary>
        /// 小米
        /// </summary>
        public string session;

        /// <summary>
        /// 应用宝登陆
        /// </summary>
        public int channel;
        /// <summary>
        /// platform is also copied into the login header by ChannelContentBytes.
        /// </summary>
        public string platform;
        public string openid;
        public string openkey;
        public string paykey;
        public string pf;
        public string pfkey;
        /// <summary>
        /// 百度渠道登陆数据
        /// </summary>
        public string AccessToken;
        /// <summary>
        /// 努比亚
        /// </summary>
        public string game_id;

        /// <summary>
        /// 应用宝支付
        /// </summary>
        public string signatures;
        public string access_token;
        /// <summary>
        /// QK参数
        /// </summary>
        public string channel_code;
        /// <summary>
        /// 易接参数
        /// </summary>
        public string sdk;
        public string app;
        public string uin;
        public string sess;

        /// <summary>
        /// 双线渠道
        /// </summary>
        public string Authorization;
    }

    /// <summary>
    /// 玩家角色数据实体
    /// </summary>
    public class PlayerInfo
    {
        /// <summary>
        /// Holds every field any channel may need; SetPlayerInFo sets a subset per channel type,
        /// and the rest serialize as null or 0.
        /// </summary>
        public string roleId;
        public string roleName; 
        public int roleLevel;
        public string roleLevelText;
        public long roleCTime;
        public string zoneId;
        public string zoneName;
        public string guildName;
        public string chapterId;
        public long combatPower;
        /// <summary>
        /// Unsigned amounts taken from inventory token counts.
        /// </summary>
        public ulong diamon;
        public ulong coin;
        public string balance; //客户充值余额，必填
        /// <summary>
        /// balanceId and balanceName are not set by SetPlayerInFo, so its output always carries
        /// them as null.
        /// </summary>
        public string balanceId;
        public string balanceName;

    }
    #endregion
}
