/*
 * Gem shop price rows live in a static dictionary keyed by Id. Get returns one row or null, and
 * the other accessors expose or copy the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopGemConfig
{
    public int Id; // id
    public int[] Price; // 价格

    public static ShopGemConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopGemConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopGemConfig> GetDictionary()
    {
        return dictionary;
    }
    /// <summary>
    /// Copies the keys into a new array of exactly Keys.Count slots; with 3 rows the result has
    /// length 3, and later table changes don't affect it.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ShopGemConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopGemConfig[] values = new ShopGemConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopGemConfig> dictionary = new Dictionary<int, ShopGemConfig>();
}
