using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Prob is a float; Desc and Content are raw strings, null on a new instance until assigned.
/// </summary>
[System.Serializable]
public class GuildBattleChestConfig
{
    /// <summary>
    /// 宝箱编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 宝箱名称
    /// </summary>
    public string Name;

    /// <summary>
    /// 宝箱描述
    /// </summary>
    public string Desc;

    /// <summary>
    /// 宝箱产出概率
    /// </summary>
    public float Prob;

    /// <summary>
    /// 显示图标
    /// </summary>
    public int Icon;

    /// <summary>
    /// 开启等级
    /// </summary>
    public int Grade;

    /// <summary>
    /// 建议开启时间
    /// </summary>
    public int OpenTime;

    /// <summary>
    /// 保质时间
    /// </summary>
    public int PastTime;

    /// <summary>
    /// 开启内容
    /// </summary>
    public string Content;

    /// <summary>
    /// Public and parameterless so an instance can be created before its fields are set.
    /// </summary>
    public GuildBattleChestConfig(){}

    /// <summary>
    /// Static table shared by every caller.
    /// </summary>
    private static Dictionary<int, GuildBattleChestConfig> dictionary = new Dictionary<int, GuildBattleChestConfig>();

    /// <summary>
    /// 获取指定GuildBattleChestConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildBattleChestConfig编号</param>
    /// <returns>指定GuildBattleChestConfig数据对象, 若该编号GuildBattleChestConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildBattleChestConfig Get(int Id)
    {
        // The indexer throws on a missing key; this catch logs and returns null, so Get never
        // throws.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildBattleChestConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildBattleChestConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildBattleChestConfig的字典容器</returns>
    public static Dictionary<int, GuildBattleChestConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GuildBattleChestConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // Order follows enumeration, not Id; an empty table gives length zero.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildBattleChestConfig的全部数据
    /// </summary>
    /// <returns>GuildBattleChestConfig数组容器, 存放全部数据对象</returns>
    public static GuildBattleChestConfig[] GetValues()
    {
        GuildBattleChestConfig[] configs = new GuildBattleChestConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
