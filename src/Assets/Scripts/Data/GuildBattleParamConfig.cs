/*
 * Serves guild-battle parameters as Id-to-string pairs from a static dictionary. Values are kept
 * as raw strings, so any number or list a caller needs must be parsed from Value after Get returns
 * the row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class GuildBattleParamConfig
{
    /// <summary>
    /// 参数编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 参数值
    /// </summary>
    public string Value;

    public GuildBattleParamConfig(){}

    private static Dictionary<int, GuildBattleParamConfig> dictionary = new Dictionary<int, GuildBattleParamConfig>();

    /// <summary>
    /// 获取指定GuildBattleParamConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildBattleParamConfig编号</param>
    /// <returns>指定GuildBattleParamConfig数据对象, 若该编号GuildBattleParamConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildBattleParamConfig Get(int Id)
    {
        try
        {
            // On a miss the lookup exception is caught here, logged through Debug.LogError, and
            // null is returned, so a caller parsing Value must check for null first.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildBattleParamConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildBattleParamConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildBattleParamConfig的字典容器</returns>
    public static Dictionary<int, GuildBattleParamConfig> GetDictionary()
    {
        // Handing out the dictionary itself means any code holding it can add or replace
        // parameters for every later lookup.
        return dictionary;
    }

    /// <summary>
    /// 获取GuildBattleParamConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildBattleParamConfig的全部数据
    /// </summary>
    /// <returns>GuildBattleParamConfig数组容器, 存放全部数据对象</returns>
    public static GuildBattleParamConfig[] GetValues()
    {
        // Copies references to the rows, not the rows themselves.
        GuildBattleParamConfig[] configs = new GuildBattleParamConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
