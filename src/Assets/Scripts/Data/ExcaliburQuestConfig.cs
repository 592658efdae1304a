using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One quest row per Id; TaskId is a separate field from the row Id, so the two need not match.
/// </summary>
[System.Serializable]
public class ExcaliburQuestConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 任务名称
    /// </summary>
    public string TaskName;

    /// <summary>
    /// 任务编号
    /// </summary>
    public int TaskId;

    /// <summary>
    /// 目标数量
    /// </summary>
    public int TaskNum;

    /// <summary>
    /// 显示目标
    /// </summary>
    public int ShowTarget;

    /// <summary>
    /// 跳转功能
    /// </summary>
    public int JumpTo;

    public ExcaliburQuestConfig(){}

    /// <summary>
    /// Shared by every caller through the static accessors.
    /// </summary>
    private static Dictionary<int, ExcaliburQuestConfig> dictionary = new Dictionary<int, ExcaliburQuestConfig>();

    /// <summary>
    /// 获取指定ExcaliburQuestConfig数据对象
    /// </summary>
    /// <param name="Id">指定ExcaliburQuestConfig编号</param>
    /// <returns>指定ExcaliburQuestConfig数据对象, 若该编号ExcaliburQuestConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ExcaliburQuestConfig Get(int Id)
    {
        // Any exception is caught; a missing Id gives a logged error and null.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ExcaliburQuestConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ExcaliburQuestConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ExcaliburQuestConfig的字典容器</returns>
    public static Dictionary<int, ExcaliburQuestConfig> GetDictionary()
    {
        // Returns the live dictionary, not a copy.
        return dictionary;
    }

    /// <summary>
    /// 获取ExcaliburQuestConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ExcaliburQuestConfig的全部数据
    /// </summary>
    /// <returns>ExcaliburQuestConfig数组容器, 存放全部数据对象</returns>
    public static ExcaliburQuestConfig[] GetValues()
    {
        // New array each call; the elements are the table's own objects.
        ExcaliburQuestConfig[] configs = new ExcaliburQuestConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
