/*
 * Analytics hooks for game start, level progress, failures, payments and skipped cut scenes, plus
 * ChannelType with the distribution channel codes. Every hook is a static method with an empty
 * body, so calls run but record nothing. The class derives from MonoBehaviour yet keeps no state.
 */
using UnityEngine;

/// <summary>
/// Apart from None and Other1, each code is an eight-digit number, and most entries after
/// GuildChannel start with 8.
/// </summary>
public enum ChannelType
{
    None = 0,
    Other1              = 1,    //小米

    ChannelCt           = 10000000,     // 电信渠道（客户端，官方服务器）
    TT                  = 10010000,     // TapTap渠道（SDK服，官方服务器）
    QK                  = 10010001,     // Android渠道（(SDK服，官方服务器))
    QKiOS               = 10020001,     // iOS渠道（SDK服，官方服务器）
    iOS                 = 20000000,
    GooglePay           = 30000000,
    YiJie               = 40000000,     // YY渠道
    YJHuawei            = 40010000,     // 华为定制服
    GuardQk             = 40020000,
    GuardAliWx          = 40030000,     
    Preloaded           = 50000000,     // 预装渠道，同CT
    CarzyQiPa           = 60000000,     // 热血奇迹
    GuildChannel        = 70000000,

    Baidu               = 80010251,     // 百度
    Qihu360             = 80011046,     // 360
    TencentYybao        = 80011049,     // 腾讯应用宝
    Vivo                = 80020136,     // vivo内购(VIVO)
    VivoAd              = 80020137,     // vivo广告(VIVO)
    Meizu               = 80020335,     // 魅族
    Huawei              = 80001002,     // 华为内购
    HuaweiAd            = 80001003,     // 华为广告（小游戏画面，渠道包）
    Oppo                = 80010141,     // OPPO（支付、用户系统、应用内通知。单机游戏需忽略通知，TapTap渠道OV成就可忽略用户系统，所有游戏均忽略画面修复，所有游戏均忽略画面适配）
    UC                  = 80011044,     // UC（支付、sdk_token服务器校验、用户系统、应用内通知、画面适配）
    Mi                  = 80010235,     // 小米
    Dangle              = 80010160,     // 当乐（支付）
    Samsung             = 80011042,     // 三星（x，支付元宝换算比为0.85）
    Ztezx               = 41010772,     // 中兴
    Nubiya              = 80010479,     // 努比亚
}

public class Statistics : MonoBehaviour 
{
    /// <summary>
    /// Takes a channel name and app key; the body is empty, so nothing is recorded.
    /// </summary>
    public static void StartGame(string channelName, string appKey)
    {
        
    }

    //玩家升级
    public static void UserLevel(int level)
    {
        
    }

    /// <summary>
    /// Takes an item name and its price as a double; the body is empty.
    /// </summary>
    public static void PayTool(string toolName, double price)
    {
        
    }

    //玩家进入关卡
    public static void StartLevel(int level)
    {
        
    }

    //玩家通关
    public static void SuccessLevel(int level)
    {
        
    }

    //玩家死亡
    public static void FailedLevel(int level)
    {
        
    }

    /// <summary>
    /// Payment hooks with no parameters and empty bodies.
    /// </summary>
    public static void PaySDKEvent()
    {
    }

    public static void PayServerEvent()
    {
    }

    //跳过剧情统计
    public static void SkipCutSceneEvent(int conversationId)
    {
    }
}
