/*
 * Honor shop price rows keyed by Id in a static dictionary, with lookup, whole-table and copy
 * accessors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopHonorConfig
{
    public int Id; // id
    public int[] Price; // 价格

    /// <summary>
    /// Unlike most of the other tables here, a missing Id is not caught: the indexer's
    /// KeyNotFoundException reaches the caller.
    /// </summary>
    public static ShopHonorConfig Get(int Id)
    {
        return dictionary[Id];
    }
    public static Dictionary<int, ShopHonorConfig> GetDictionary()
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
    public static ShopHonorConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopHonorConfig[] values = new ShopHonorConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    /// <summary>
    /// Created empty when the type initializes; Get can only return what has been added to it.
    /// </summary>
    static Dictionary<int, ShopHonorConfig> dictionary = new Dictionary<int, ShopHonorConfig>();
}
