/*
 * Rebate rows keyed by Id, each pairing an int Count with a float Limit, held in a static
 * dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TestRebateConfig
{
    public int Id; // id
    public int Count; // 钻石额度
    public float Limit; // 回扣上限

    /// <summary>
    /// A missing Id is caught, logged with its value and mapped to null.
    /// </summary>
    public static TestRebateConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("TestRebateConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, TestRebateConfig> GetDictionary()
    {
        return dictionary;
    }
    /// <summary>
    /// For 4 rows this returns a fresh length-4 array, and adding a fifth row later does not grow
    /// it.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static TestRebateConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        TestRebateConfig[] values = new TestRebateConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, TestRebateConfig> dictionary = new Dictionary<int, TestRebateConfig>();
}
