/*
 * Holds upgrade-cost rows in one static table keyed by Id, where each row pairs an Id with the
 * fragments and silver it needs. Get reads a single row. GetKeys and GetValues copy the table into
 * fresh arrays, and GetDictionary hands out the table itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class ForgeGemConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 升级所需碎片
    /// </summary>
    public int UpgradeNeedGem;

    /// <summary>
    /// 升级所需银币
    /// </summary>
    public int UpgradeNeedMoney;

    public ForgeGemConfig(){}

    /// <summary>
    /// This table is shared by every caller for the life of the app, and entries put in through
    /// GetDictionary are what the other three methods read.
    /// </summary>
    private static Dictionary<int, ForgeGemConfig> dictionary = new Dictionary<int, ForgeGemConfig>();

    /// <summary>
    /// 获取指定ForgeGemConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeGemConfig编号</param>
    /// <returns>指定ForgeGemConfig数据对象, 若该编号ForgeGemConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeGemConfig Get(int Id)
    {
        try
        {
            // A missing Id makes the indexer throw KeyNotFoundException, and the catch turns that
            // into a logged error and a null result.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ForgeGemConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeGemConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeGemConfig的字典容器</returns>
    public static Dictionary<int, ForgeGemConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeGemConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeGemConfig的全部数据
    /// </summary>
    /// <returns>ForgeGemConfig数组容器, 存放全部数据对象</returns>
    public static ForgeGemConfig[] GetValues()
    {
        ForgeGemConfig[] configs = new ForgeGemConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
