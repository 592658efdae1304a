/*
 * Acts as an Id-to-integer settings table, where each row is one numbered setting with an int
 * Value, stored in a static dictionary. Get resolves one setting. The other accessors expose the
 * whole table, either live or as array copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class GameConfigConfig
{
    /// <summary>
    /// 配置编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 配置值
    /// </summary>
    public int Value;

    public GameConfigConfig(){}

    private static Dictionary<int, GameConfigConfig> dictionary = new Dictionary<int, GameConfigConfig>();

    /// <summary>
    /// 获取指定GameConfigConfig数据对象
    /// </summary>
    /// <param name="Id">指定GameConfigConfig编号</param>
    /// <returns>指定GameConfigConfig数据对象, 若该编号GameConfigConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GameConfigConfig Get(int Id)
    {
        try
        {
            // Looking up a missing setting yields null rather than an exception here. Reading
            // Get(id).Value for an absent id therefore throws NullReferenceException at the caller
            // instead.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GameConfigConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GameConfigConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GameConfigConfig的字典容器</returns>
    public static Dictionary<int, GameConfigConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GameConfigConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // Count sizes the array so that CopyTo from index 0 fills it exactly, and an empty table
        // gives an empty array.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GameConfigConfig的全部数据
    /// </summary>
    /// <returns>GameConfigConfig数组容器, 存放全部数据对象</returns>
    public static GameConfigConfig[] GetValues()
    {
        GameConfigConfig[] configs = new GameConfigConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
