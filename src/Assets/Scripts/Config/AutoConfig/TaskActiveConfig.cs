/*
 * Task activity reward rows keyed by Id, each with an activity-type string and an int reward
 * array, in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TaskActiveConfig
{
    public int Id; // id
    public string ActiveNeed; // 活跃类型
    public int[] Reward; // 奖励

    /// <summary>
    /// On a missing Id this logs the Id and returns null, so callers reading Reward must check for
    /// null.
    /// </summary>
    public static TaskActiveConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("TaskActiveConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, TaskActiveConfig> GetDictionary()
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
    /// <summary>
    /// Copies rows into a new array; the rows themselves are shared with the table.
    /// </summary>
    public static TaskActiveConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        TaskActiveConfig[] values = new TaskActiveConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, TaskActiveConfig> dictionary = new Dictionary<int, TaskActiveConfig>();
}
