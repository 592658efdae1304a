/*
 * Maps an Id to a single int Gold cost, stored in a static dictionary that Get, GetDictionary,
 * GetKeys and GetValues all read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SkillUpgradeConfig
{
    public int Id; // id
    public int Gold; // 铜币

    /// <summary>
    /// Returns null after logging when the Id is missing, so a caller reading Gold must check first
    /// or get a NullReferenceException.
    /// </summary>
    public static SkillUpgradeConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SkillUpgradeConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SkillUpgradeConfig> GetDictionary()
    {
        return dictionary;
    }
    /// <summary>
    /// Allocates a fresh array on each call.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static SkillUpgradeConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SkillUpgradeConfig[] values = new SkillUpgradeConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SkillUpgradeConfig> dictionary = new Dictionary<int, SkillUpgradeConfig>();
}
