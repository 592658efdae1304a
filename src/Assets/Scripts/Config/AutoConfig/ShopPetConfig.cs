/*
 * Pet shop rows keyed by Id, each with an int price array and a discount field, kept in a static
 * dictionary read by every accessor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopPetConfig
{
    public int Id; // id
    public int[] Price; // 价格
    /// <summary>
    /// Held as a raw string, unlike the int Price array, so any numeric use needs parsing first.
    /// </summary>
    public string OffProb; // 打折概率

    /// <summary>
    /// A miss logs the Id and returns null.
    /// </summary>
    public static ShopPetConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopPetConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopPetConfig> GetDictionary()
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
    public static ShopPetConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopPetConfig[] values = new ShopPetConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopPetConfig> dictionary = new Dictionary<int, ShopPetConfig>();
}
