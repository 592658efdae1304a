/*
 * Stores trump cost rows in a static dictionary keyed by int, and reads them back by key, as the
 * live table, or as copied arrays of keys and values. Each row holds only an Id and an int array
 * of cost data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrumpCostConfig
{
    public int Id = 0;//ID
    public int[] CostList;//消耗道具
    private static Dictionary<int, TrumpCostConfig> dictionary = new Dictionary<int, TrumpCostConfig>();

    public static TrumpCostConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TrumpCostConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TrumpCostConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        int[] array = new int[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Values come out in the same order as GetKeys returns keys, so entry i of each array belongs
    /// to the same row, as long as the dictionary is not changed between the two calls.
    /// </summary>
    public static TrumpCostConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TrumpCostConfig[] array = new TrumpCostConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
