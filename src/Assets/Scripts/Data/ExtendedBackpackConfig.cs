/*
 * Prices backpack expansions in a static dictionary keyed by expansion count, where each row pairs
 * that count, Time, with a Price. Get looks up the row for a given count. GetKeys, GetValues and
 * GetDictionary expose the whole table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class ExtendedBackpackConfig
{
    /// <summary>
    /// 扩展次数
    /// </summary>
    public int Time;

    /// <summary>
    /// 扩展价格
    /// </summary>
    public int Price;

    public ExtendedBackpackConfig(){}

    private static Dictionary<int, ExtendedBackpackConfig> dictionary = new Dictionary<int, ExtendedBackpackConfig>();

    /// <summary>
    /// 获取指定ExtendedBackpackConfig数据对象
    /// </summary>
    /// <param name="Time">指定ExtendedBackpackConfig扩展次数</param>
    /// <returns>指定ExtendedBackpackConfig数据对象, 若该扩展次数ExtendedBackpackConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ExtendedBackpackConfig Get(int Time)
    {
        try
        {
            // The key here is the number passed as Time. This type has no Id field, so the key is
            // whatever value was used when the row was added.
            return dictionary[Time];
        }
        catch (Exception)
        {
            Debug.LogError("ExtendedBackpackConfig not contains Id:" + Time);
            return null;
        }
    }

    /// <summary>
    /// 获取ExtendedBackpackConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Time-ExtendedBackpackConfig的字典容器</returns>
    public static Dictionary<int, ExtendedBackpackConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ExtendedBackpackConfig全部Time
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Time</returns>
    public static int[] GetKeys()
    {
        // The returned ints are expansion counts in Dictionary enumeration order, which is not
        // guaranteed to be ascending.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ExtendedBackpackConfig的全部数据
    /// </summary>
    /// <returns>ExtendedBackpackConfig数组容器, 存放全部数据对象</returns>
    public static ExtendedBackpackConfig[] GetValues()
    {
        ExtendedBackpackConfig[] configs = new ExtendedBackpackConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
