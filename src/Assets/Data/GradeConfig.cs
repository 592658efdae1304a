using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class GradeConfig
{
    /// <summary>
    /// 评级编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 评级名称
    /// </summary>
    public string GradeName;

    /// <summary>
    /// 评分阶段
    /// </summary>
    public float GradeScore;

    public GradeConfig(){}

    /// <summary>
    /// Static and shared by all callers.
    /// </summary>
    private static Dictionary<int, GradeConfig> dictionary = new Dictionary<int, GradeConfig>();

    /// <summary>
    /// 获取指定GradeConfig数据对象
    /// </summary>
    /// <param name="Id">指定GradeConfig编号</param>
    /// <returns>指定GradeConfig数据对象, 若该编号GradeConfig不存在, 抛出异常</returns>
    public static GradeConfig Get(int Id)
    {
        // Unlike the other config tables, no catch here: a missing Id throws KeyNotFoundException
        // to the caller.
        return dictionary[Id];
    }

    /// <summary>
    /// 获取GradeConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GradeConfig的字典容器</returns>
    public static Dictionary<int, GradeConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GradeConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // Fresh array; an empty table gives length zero.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GradeConfig的全部数据
    /// </summary>
    /// <returns>GradeConfig数组容器, 存放全部数据对象</returns>
    public static GradeConfig[] GetValues()
    {
        // Elements are the shared GradeConfig objects, not copies.
        GradeConfig[] configs = new GradeConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
