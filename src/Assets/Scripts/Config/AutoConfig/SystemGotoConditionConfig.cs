/*
 * Named goto-condition rows keyed by Id, with a string condition, a description and an int Goto,
 * held in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SystemGotoConditionConfig
{
    public int Id; // id
    public string Name; // 名字
    /// <summary>
    /// Condition is a string here, while SystemGotoConfig keeps its Condition as an int array.
    /// </summary>
    public string Condition; // 条件
    public string Desc; // 描述
    public int Goto; // 跳转

    /// <summary>
    /// An unknown Id logs an error and returns null.
    /// </summary>
    public static SystemGotoConditionConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SystemGotoConditionConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the shared table itself.
    /// </summary>
    public static Dictionary<int, SystemGotoConditionConfig> GetDictionary()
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
    public static SystemGotoConditionConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SystemGotoConditionConfig[] values = new SystemGotoConditionConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SystemGotoConditionConfig> dictionary = new Dictionary<int, SystemGotoConditionConfig>();
}
