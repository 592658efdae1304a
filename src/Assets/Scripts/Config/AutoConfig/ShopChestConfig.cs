/*
 * Stores chest shop prices per Id in one static dictionary shared by the class. Get looks up a
 * row, and the other accessors expose or copy the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopChestConfig
{
    public int Id; // id
    public int[] Price; // 价格

    /// <summary>
    /// Returns null after logging when Id is absent, instead of letting the indexer's exception
    /// escape.
    /// </summary>
    public static ShopChestConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopChestConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopChestConfig> GetDictionary()
    {
        return dictionary;
    }
    /// <summary>
    /// Sized from Keys.Count, so an empty table yields a zero-length array.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ShopChestConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopChestConfig[] values = new ShopChestConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopChestConfig> dictionary = new Dictionary<int, ShopChestConfig>();
}
