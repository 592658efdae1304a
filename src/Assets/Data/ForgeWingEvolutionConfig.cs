/*
 * Maps each Id to a wing evolution row with a name, a wing model number and an upgrade attribute
 * value, all held in one static dictionary. Callers look up a row with Get, or list the table
 * through GetKeys and GetValues, which both copy out of the same dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class ForgeWingEvolutionConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 名称
    /// </summary>
    public string Name;

    /// <summary>
    /// 对应翅膀
    /// </summary>
    public int Model;

    /// <summary>
    /// 升阶属性
    /// </summary>
    public int Upgrade;

    public ForgeWingEvolutionConfig(){}

    private static Dictionary<int, ForgeWingEvolutionConfig> dictionary = new Dictionary<int, ForgeWingEvolutionConfig>();

    /// <summary>
    /// 获取指定ForgeWingEvolutionConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeWingEvolutionConfig编号</param>
    /// <returns>指定ForgeWingEvolutionConfig数据对象, 若该编号ForgeWingEvolutionConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeWingEvolutionConfig Get(int Id)
    {
        try
        {
            // For example, with rows 1 and 2 loaded, Get(2) returns that row. Get(3) throws inside
            // the indexer, logs "ForgeWingEvolutionConfig not contains Id:3" and returns null.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ForgeWingEvolutionConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeWingEvolutionConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeWingEvolutionConfig的字典容器</returns>
    public static Dictionary<int, ForgeWingEvolutionConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeWingEvolutionConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeWingEvolutionConfig的全部数据
    /// </summary>
    /// <returns>ForgeWingEvolutionConfig数组容器, 存放全部数据对象</returns>
    public static ForgeWingEvolutionConfig[] GetValues()
    {
        // Each call builds a new array, so callers may sort or change the array freely, but the
        // row objects in it are still the shared ones.
        ForgeWingEvolutionConfig[] configs = new ForgeWingEvolutionConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
