/*
 * Holds arena shop rows in a static table keyed by Id and exposes them through a single-row
 * lookup, the whole table and copied key and value arrays. All callers share that one dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopArenaConfig
{
    public int Id; // id
    public int[] Item; // 商品
    public int[] Price; // 价格

    /// <summary>
    /// A missing Id makes the indexer throw KeyNotFoundException. The catch logs the Id and returns
    /// null instead, so callers must check for null.
    /// </summary>
    public static ShopArenaConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopArenaConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopArenaConfig> GetDictionary()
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
    public static ShopArenaConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopArenaConfig[] values = new ShopArenaConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopArenaConfig> dictionary = new Dictionary<int, ShopArenaConfig>();
}
