/*
 * Maps guild icon Ids to an icon number and a display name, kept in a static dictionary. Get
 * returns one entry, or null with a logged error. GetKeys and GetValues give array copies suited
 * to listing every icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class GuildIconConfig
{
    /// <summary>
    /// 图标编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 图标
    /// </summary>
    public int Icon;

    /// <summary>
    /// 名称
    /// </summary>
    public string Name;

    public GuildIconConfig(){}

    private static Dictionary<int, GuildIconConfig> dictionary = new Dictionary<int, GuildIconConfig>();

    /// <summary>
    /// 获取指定GuildIconConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildIconConfig编号</param>
    /// <returns>指定GuildIconConfig数据对象, 若该编号GuildIconConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildIconConfig Get(int Id)
    {
        try
        {
            // A miss throws KeyNotFoundException inside the indexer, and the catch logs the
            // requested Id and returns null.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildIconConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildIconConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildIconConfig的字典容器</returns>
    public static Dictionary<int, GuildIconConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GuildIconConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildIconConfig的全部数据
    /// </summary>
    /// <returns>GuildIconConfig数组容器, 存放全部数据对象</returns>
    public static GuildIconConfig[] GetValues()
    {
        // With N icons loaded, the array has length N. Its order is Dictionary enumeration order,
        // so listing icons sorted by Id needs an explicit sort.
        GuildIconConfig[] configs = new GuildIconConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
