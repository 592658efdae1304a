using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Each row holds a Min/Max interval plus Drop and DropLine; the class stores them as read and
/// enforces no ordering.
/// </summary>
[System.Serializable]
public class GuildBattleScoreConfig
{
    /// <summary>
    /// 玩家编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 最低区间
    /// </summary>
    public int Min;

    /// <summary>
    /// 最高区间
    /// </summary>
    public int Max;

    /// <summary>
    /// 掉分区间
    /// </summary>
    public int Drop;

    /// <summary>
    /// 掉分临界
    /// </summary>
    public int DropLine;

    public GuildBattleScoreConfig(){}

    /// <summary>
    /// One static table, shared by every caller.
    /// </summary>
    private static Dictionary<int, GuildBattleScoreConfig> dictionary = new Dictionary<int, GuildBattleScoreConfig>();

    /// <summary>
    /// 获取指定GuildBattleScoreConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildBattleScoreConfig编号</param>
    /// <returns>指定GuildBattleScoreConfig数据对象, 若该编号GuildBattleScoreConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildBattleScoreConfig Get(int Id)
    {
        // Catches any exception, so a missing Id logs an error and returns null.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildBattleScoreConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildBattleScoreConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildBattleScoreConfig的字典容器</returns>
    public static Dictionary<int, GuildBattleScoreConfig> GetDictionary()
    {
        // The live dictionary, not a copy.
        return dictionary;
    }

    /// <summary>
    /// 获取GuildBattleScoreConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildBattleScoreConfig的全部数据
    /// </summary>
    /// <returns>GuildBattleScoreConfig数组容器, 存放全部数据对象</returns>
    public static GuildBattleScoreConfig[] GetValues()
    {
        // Fresh array each call; elements are the shared configs.
        GuildBattleScoreConfig[] configs = new GuildBattleScoreConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
