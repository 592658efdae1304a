using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One upgrade row per Id: wings needed plus Atk, Def and Hp.
/// </summary>
[System.Serializable]
public class ForgeWingConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 所需羽翼
    /// </summary>
    public int UpgradeNeed;

    /// <summary>
    /// 攻击
    /// </summary>
    public int Atk;

    /// <summary>
    /// 防御
    /// </summary>
    public int Def;

    /// <summary>
    /// 气血
    /// </summary>
    public int Hp;

    public ForgeWingConfig(){}

    /// <summary>
    /// Shared static table; Unity does not serialize static fields.
    /// </summary>
    private static Dictionary<int, ForgeWingConfig> dictionary = new Dictionary<int, ForgeWingConfig>();

    /// <summary>
    /// 获取指定ForgeWingConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeWingConfig编号</param>
    /// <returns>指定ForgeWingConfig数据对象, 若该编号ForgeWingConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeWingConfig Get(int Id)
    {
        // A missing Id is caught, logged through Debug.LogError and turned into null.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ForgeWingConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeWingConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeWingConfig的字典容器</returns>
    public static Dictionary<int, ForgeWingConfig> GetDictionary()
    {
        // Not a copy: edits through this reference reach every caller.
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeWingConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeWingConfig的全部数据
    /// </summary>
    /// <returns>ForgeWingConfig数组容器, 存放全部数据对象</returns>
    public static ForgeWingConfig[] GetValues()
    {
        // The array is new each call, but its configs are shared with the table.
        ForgeWingConfig[] configs = new ForgeWingConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
