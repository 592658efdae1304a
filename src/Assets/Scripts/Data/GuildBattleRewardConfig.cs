/*
 * Holds guild-battle reward rows, each covering a rank span from RankMax to RankMin, with separate
 * reward strings for the winning and losing side. Rows live in one static dictionary keyed by Id.
 * They are read one at a time through Get, or all together through GetKeys, GetValues and
 * GetDictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class GuildBattleRewardConfig
{
    /// <summary>
    /// 排名编号
    /// </summary>
    public int Id;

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

    public GuildBattleRewardConfig(){}

    /// <summary>
    /// Being static, this one table serves every caller.
    /// </summary>
    private static Dictionary<int, GuildBattleRewardConfig> dictionary = new Dictionary<int, GuildBattleRewardConfig>();

    /// <summary>
    /// 获取指定GuildBattleRewardConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildBattleRewardConfig编号</param>
    /// <returns>指定GuildBattleRewardConfig数据对象, 若该编号GuildBattleRewardConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildBattleRewardConfig Get(int Id)
    {
        try
        {
            // Lookup is by row Id only, and nothing here maps a rank to its row. Finding the span
            // for a rank means scanning GetValues and comparing RankMax and RankMin.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildBattleRewardConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildBattleRewardConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildBattleRewardConfig的字典容器</returns>
    public static Dictionary<int, GuildBattleRewardConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GuildBattleRewardConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildBattleRewardConfig的全部数据
    /// </summary>
    /// <returns>GuildBattleRewardConfig数组容器, 存放全部数据对象</returns>
    public static GuildBattleRewardConfig[] GetValues()
    {
        // The array shares its row objects with the dictionary, and only the array itself is new.
        GuildBattleRewardConfig[] configs = new GuildBattleRewardConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
