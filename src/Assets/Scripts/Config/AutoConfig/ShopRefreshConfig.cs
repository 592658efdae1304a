/*
 * Refresh price rows keyed by Id in a shared static dictionary. Get returns a row or null, and the
 * rest expose or copy the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopRefreshConfig
{
    public int Id; // id
    public int[] Price; // 价格

    public static ShopRefreshConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopRefreshConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopRefreshConfig> GetDictionary()
    {
        return dictionary;
    }
    /// <summary>
    /// The array is allocated from the current count and then filled, so an empty table gives an
    /// empty array rather than null.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ShopRefreshConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopRefreshConfig[] values = new ShopRefreshConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopRefreshConfig> dictionary = new Dictionary<int, ShopRefreshConfig>();
}
