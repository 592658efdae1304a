/*
 * Task rows keyed by Id hold a name, a description, an icon, an int condition, an activity value,
 * one reward as head, id and num, and a goto id, all in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TaskConfig
{
    public int Id; // id
    public string TaskName; // 任务名称
    public string TaskDesc; // 任务描述
    public int Icon; // 图标
    public int Condition; // 完成条件
    public int Active; // 活跃度
    /// <summary>
    /// Each task has one reward: head, id and num are single ints, not arrays.
    /// </summary>
    public int RewardHead; // RewardHead
    public int RewardId; // RewardId
    public int RewardNum; // RewardNum
    public int GotoId; // 跳转id

    /// <summary>
    /// An unknown Id logs an error and yields null.
    /// </summary>
    public static TaskConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("TaskConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the live table, not a copy.
    /// </summary>
    public static Dictionary<int, TaskConfig> GetDictionary()
    {
        return dictionary;
    }
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static TaskConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        TaskConfig[] values = new TaskConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, TaskConfig> dictionary = new Dictionary<int, TaskConfig>();
}
