/*
 * Same shape as the pet shop table: an Id, an int price array and a string discount field, stored
 * per Id in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopTrumpConfig
{
    public int Id; // id
    public int[] Price; // 价格
    public string OffProb; // 打折概率

    /// <summary>
    /// On a missing Id the exception is caught, an error naming the Id is logged, and null is
    /// returned.
    /// </summary>
    public static ShopTrumpConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopTrumpConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopTrumpConfig> GetDictionary()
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
    public static ShopTrumpConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopTrumpConfig[] values = new ShopTrumpConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    /// <summary>
    /// Static, so every caller reads the same single table.
    /// </summary>
    static Dictionary<int, ShopTrumpConfig> dictionary = new Dictionary<int, ShopTrumpConfig>();
}
