using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Costs are ints; StarAttrPer is a float so fractional ratios such as 0.15 survive.
/// </summary>
[System.Serializable]
public class ForgeStarConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 所需陨石
    /// </summary>
    public int StarNeedStone;

    /// <summary>
    /// 所需银币
    /// </summary>
    public int StarNeedMoney;

    /// <summary>
    /// 属性加成比例
    /// </summary>
    public float StarAttrPer;

    public ForgeStarConfig(){}

    /// <summary>
    /// One static table per type, shared by every caller.
    /// </summary>
    private static Dictionary<int, ForgeStarConfig> dictionary = new Dictionary<int, ForgeStarConfig>();

    /// <summary>
    /// 获取指定ForgeStarConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeStarConfig编号</param>
    /// <returns>指定ForgeStarConfig数据对象, 若该编号ForgeStarConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeStarConfig Get(int Id)
    {
        // The indexer throws on a missing key; the catch logs it and hands back null instead.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ForgeStarConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeStarConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeStarConfig的字典容器</returns>
    public static Dictionary<int, ForgeStarConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeStarConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeStarConfig的全部数据
    /// </summary>
    /// <returns>ForgeStarConfig数组容器, 存放全部数据对象</returns>
    public static ForgeStarConfig[] GetValues()
    {
        // Count sizes the array exactly for CopyTo; an empty table gives an empty array, never
        // null.
        ForgeStarConfig[] configs = new ForgeStarConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
