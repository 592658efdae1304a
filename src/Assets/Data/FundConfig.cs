using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Fund row: unlock level and diamond count per fund Id.
/// </summary>
[System.Serializable]
public class FundConfig
{
    /// <summary>
    /// 基金编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 解锁等级
    /// </summary>
    public int Lv;

    /// <summary>
    /// 解锁钻石数
    /// </summary>
    public int Num;

    public FundConfig(){}

    /// <summary>
    /// Shared static table; every caller reads the same entries.
    /// </summary>
    private static Dictionary<int, FundConfig> dictionary = new Dictionary<int, FundConfig>();

    /// <summary>
    /// 获取指定FundConfig数据对象
    /// </summary>
    /// <param name="Id">指定FundConfig编号</param>
    /// <returns>指定FundConfig数据对象, 若该编号FundConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static FundConfig Get(int Id)
    {
        // Get never throws: a missing Id is logged and null comes back.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("FundConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取FundConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-FundConfig的字典容器</returns>
    public static Dictionary<int, FundConfig> GetDictionary()
    {
        // Live reference, not a copy; modifying it changes the shared table.
        return dictionary;
    }

    /// <summary>
    /// 获取FundConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // An empty table gives a zero-length array.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取FundConfig的全部数据
    /// </summary>
    /// <returns>FundConfig数组容器, 存放全部数据对象</returns>
    public static FundConfig[] GetValues()
    {
        FundConfig[] configs = new FundConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
