/*
 * Keeps per-Id strengthening costs, iron essence and silver, in a static table keyed by Id.
 * Lookups go through Get, which logs and returns null on a miss. GetKeys and GetValues return
 * copies of the keys and rows, while GetDictionary returns the table itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class ForgeStrengthenConfig
{
    /// <summary>
    /// 编号[atk,def,hp]%
    /// </summary>
    public int Id;

    /// <summary>
    /// 所需铁精
    /// </summary>
    public int UpgradeNeedStone;

    /// <summary>
    /// 所需银币
    /// </summary>
    public int UpgradeNeedMoney;

    /// <summary>
    /// Kept public and parameterless so a reflection-based mapper such as LitJson can create a row
    /// before setting its public fields.
    /// </summary>
    public ForgeStrengthenConfig(){}

    private static Dictionary<int, ForgeStrengthenConfig> dictionary = new Dictionary<int, ForgeStrengthenConfig>();

    /// <summary>
    /// 获取指定ForgeStrengthenConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeStrengthenConfig编号</param>
    /// <returns>指定ForgeStrengthenConfig数据对象, 若该编号ForgeStrengthenConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeStrengthenConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ForgeStrengthenConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeStrengthenConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeStrengthenConfig的字典容器</returns>
    public static Dictionary<int, ForgeStrengthenConfig> GetDictionary()
    {
        // Returns the live instance, not a copy, so adding or removing entries here changes what
        // Get, GetKeys and GetValues see.
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeStrengthenConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeStrengthenConfig的全部数据
    /// </summary>
    /// <returns>ForgeStrengthenConfig数组容器, 存放全部数据对象</returns>
    public static ForgeStrengthenConfig[] GetValues()
    {
        ForgeStrengthenConfig[] configs = new ForgeStrengthenConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
