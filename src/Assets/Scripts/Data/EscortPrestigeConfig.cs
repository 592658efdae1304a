using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Attr and Color are kept as raw strings; LabelList is null on a new instance until assigned.
/// </summary>
[System.Serializable]
public class EscortPrestigeConfig
{
    public int Id;

    /// <summary>
    /// 价格(元宝)
    /// </summary>
    public int Cost;

    /// <summary>
    /// 声望等级
    /// </summary>
    public int Level;

    /// <summary>
    /// 声望属性
    /// </summary>
    public string Attr;

    /// <summary>
    /// 声望名称
    /// </summary>
    public string[] LabelList;

    /// <summary>
    /// 声望色值
    /// </summary>
    public string Color;

    
    public EscortPrestigeConfig(){}

    /// <summary>
    /// One static table shared by every caller.
    /// </summary>
    private static Dictionary<int, EscortPrestigeConfig> dictionary = new Dictionary<int, EscortPrestigeConfig>();

    /// <summary>
    /// 获取指定EscortPrestigeConfig数据对象
    /// </summary>
    /// <param name="Id">指定EscortPrestigeConfig编号</param>
    /// <returns>指定EscortPrestigeConfig数据对象, 若该编号EscortPrestigeConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static EscortPrestigeConfig Get(int Id)
    {
        // Any exception is caught, so a missing Id logs and gives null; Get never throws.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("EscortPrestigeConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取EscortPrestigeConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-EscortPrestigeConfig的字典容器</returns>
    public static Dictionary<int, EscortPrestigeConfig> GetDictionary()
    {
        // Live table, not a copy.
        return dictionary;
    }

    /// <summary>
    /// 获取EscortPrestigeConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取EscortPrestigeConfig的全部数据
    /// </summary>
    /// <returns>EscortPrestigeConfig数组容器, 存放全部数据对象</returns>
    public static EscortPrestigeConfig[] GetValues()
    {
        // The copy is shallow: entries are the same objects the table holds.
        EscortPrestigeConfig[] configs = new EscortPrestigeConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
