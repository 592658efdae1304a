using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Id is a system id; each row carries both a gold and a diamond price.
/// </summary>
[System.Serializable]
public class FindBackConfig
{
    /// <summary>
    /// 系统ID
    /// </summary>
    public int Id;

    /// <summary>
    /// 系统名称
    /// </summary>
    public string Name;

    /// <summary>
    /// 金币价格
    /// </summary>
    public int GoldPrice;

    /// <summary>
    /// 钻石价格
    /// </summary>
    public int DiamondPrice;

    public FindBackConfig(){}

    /// <summary>
    /// One shared static table.
    /// </summary>
    private static Dictionary<int, FindBackConfig> dictionary = new Dictionary<int, FindBackConfig>();

    /// <summary>
    /// 获取指定FindBackConfig数据对象
    /// </summary>
    /// <param name="Id">指定FindBackConfig编号</param>
    /// <returns>指定FindBackConfig数据对象, 若该编号FindBackConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static FindBackConfig Get(int Id)
    {
        // The catch covers any exception, so a missing Id logs an error and returns null.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("FindBackConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取FindBackConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-FindBackConfig的字典容器</returns>
    public static Dictionary<int, FindBackConfig> GetDictionary()
    {
        // Live reference; callers can change what Get returns.
        return dictionary;
    }

    /// <summary>
    /// 获取FindBackConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // An empty table yields a zero-length array, never null.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取FindBackConfig的全部数据
    /// </summary>
    /// <returns>FindBackConfig数组容器, 存放全部数据对象</returns>
    public static FindBackConfig[] GetValues()
    {
        FindBackConfig[] configs = new FindBackConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
