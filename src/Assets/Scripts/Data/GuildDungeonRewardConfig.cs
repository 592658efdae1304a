using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Like GuildBattleRewardConfig plus a string Type; rank band RankMax to RankMin, with win and lose
/// rewards kept as raw strings.
/// </summary>
[System.Serializable]
public class GuildDungeonRewardConfig
{
    /// <summary>
    /// 排名编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 公会类型
    /// </summary>
    public string Type;

    /// <summary>
    /// 最高名次
    /// </summary>
    public int RankMax;

    /// <summary>
    /// 最低名次
    /// </summary>
    public int RankMin;

    /// <summary>
    /// 胜方奖励
    /// </summary>
    public string RewardWin;

    /// <summary>
    /// 败方奖励
    /// </summary>
    public string RewardLose;

    public GuildDungeonRewardConfig(){}

    /// <summary>
    /// Shared static table; Unity never serializes statics.
    /// </summary>
    private static Dictionary<int, GuildDungeonRewardConfig> dictionary = new Dictionary<int, GuildDungeonRewardConfig>();

    /// <summary>
    /// 获取指定GuildDungeonRewardConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildDungeonRewardConfig编号</param>
    /// <returns>指定GuildDungeonRewardConfig数据对象, 若该编号GuildDungeonRewardConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildDungeonRewardConfig Get(int Id)
    {
        // Any exception is caught, so a missing Id is logged and null returned.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildDungeonRewardConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildDungeonRewardConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildDungeonRewardConfig的字典容器</returns>
    public static Dictionary<int, GuildDungeonRewardConfig> GetDictionary()
    {
        // Not a copy; edits affect every caller.
        return dictionary;
    }

    /// <summary>
    /// 获取GuildDungeonRewardConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // Enumeration order, not rank or Id order.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildDungeonRewardConfig的全部数据
    /// </summary>
    /// <returns>GuildDungeonRewardConfig数组容器, 存放全部数据对象</returns>
    public static GuildDungeonRewardConfig[] GetValues()
    {
        GuildDungeonRewardConfig[] configs = new GuildDungeonRewardConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
