/*
 * Item shop rows pair a purchase-count array with a price array per Id, stored in one static
 * dictionary that all accessors share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopItemConfig
{
    public int Id; // id
    public int[] Buy; // 购买数量
    public int[] Price; // 价格

    /// <summary>
    /// Logs the Id and returns null on a miss, so check for null before reading Buy or Price.
    /// </summary>
    public static ShopItemConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopItemConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Hands out the shared dictionary itself, not a copy.
    /// </summary>
    public static Dictionary<int, ShopItemConfig> GetDictionary()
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
    public static ShopItemConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopItemConfig[] values = new ShopItemConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopItemConfig> dictionary = new Dictionary<int, ShopItemConfig>();
}
