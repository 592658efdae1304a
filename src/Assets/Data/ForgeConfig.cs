using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// A new instance has null GemID, GemList and GemAttrList until they are assigned; read them only
/// after a null check.
/// </summary>
[System.Serializable]
public class ForgeConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 装备位名称
    /// </summary>
    public string SlotName;

    /// <summary>
    /// 装备位(读取装备表)
    /// </summary>
    public int EquipSlot;

    /// <summary>
    /// 强化属性[atk,def,hp]%
    /// </summary>
    public int StrengthenAttr;

    /// <summary>
    /// 强化>强化编号
    /// </summary>
    public int StrengthenID;

    /// <summary>
    /// 精炼>精炼编号
    /// </summary>
    public int StarID;

    /// <summary>
    /// 普通宝石类型
    /// </summary>
    public int[] GemID;

    /// <summary>
    /// 普通宝石编号
    /// </summary>
    public int[] GemList;

    /// <summary>
    /// 宝石属性值[atk,def,hp]%
    /// </summary>
    public int[] GemAttrList;

    /// <summary>
    /// 巅峰宝石编号
    /// </summary>
    public int GemPeakID;

    /// <summary>
    /// 巅峰宝石
    /// </summary>
    public int GemPeak;

    /// <summary>
    /// 巅峰宝石属性值
    /// </summary>
    public int GemPeakAttr;

    public ForgeConfig(){}

    /// <summary>
    /// Static: one table shared by all callers, and Unity serialization never stores static fields.
    /// </summary>
    private static Dictionary<int, ForgeConfig> dictionary = new Dictionary<int, ForgeConfig>();

    /// <summary>
    /// 获取指定ForgeConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeConfig编号</param>
    /// <returns>指定ForgeConfig数据对象, 若该编号ForgeConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeConfig Get(int Id)
    {
        // A missing key makes the indexer throw; the catch turns that into a logged error and a
        // null result.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ForgeConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeConfig的字典容器</returns>
    public static Dictionary<int, ForgeConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeConfig的全部数据
    /// </summary>
    /// <returns>ForgeConfig数组容器, 存放全部数据对象</returns>
    public static ForgeConfig[] GetValues()
    {
        // The array is new, but its entries are the shared objects held in the table.
        ForgeConfig[] configs = new ForgeConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
