/*
 * Goto rows keyed by Id, each with a name, an int array of conditions and an int Goto target, kept
 * in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SystemGotoConfig
{
    public int Id; // id
    public string Name; // 名字
    public int[] Condition; // 条件
    public int Goto; // 跳转

    /// <summary>
    /// Catches the lookup failure, logs the Id and returns null.
    /// </summary>
    public static SystemGotoConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SystemGotoConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SystemGotoConfig> GetDictionary()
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
    /// Rows come back in dictionary enumeration order, which is not guaranteed to follow Id.
    /// </summary>
    public static SystemGotoConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SystemGotoConfig[] values = new SystemGotoConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SystemGotoConfig> dictionary = new Dictionary<int, SystemGotoConfig>();
}
