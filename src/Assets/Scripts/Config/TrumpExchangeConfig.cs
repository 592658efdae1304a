/*
 * Keeps trump exchange rows in a static dictionary keyed by int, and hands them out by key, as the
 * live dictionary, or as snapshot arrays. Goods and Price are stored as int arrays, and Discount
 * as an int, with no arithmetic done on them here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrumpExchangeConfig
{
    public int Id = 0;//ID
    public int[] Goods;//物品
    public int Discount = 0;//折扣
    public int[] Price;//售价
    private static Dictionary<int, TrumpExchangeConfig> dictionary = new Dictionary<int, TrumpExchangeConfig>();

    /// <summary>
    /// The lookup uses the dictionary key as filled, and nothing here checks that it equals the
    /// returned record's own Id field. A miss is logged and gives null.
    /// </summary>
    public static TrumpExchangeConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TrumpExchangeConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TrumpExchangeConfig> GetDictionary()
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

    public static TrumpExchangeConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TrumpExchangeConfig[] array = new TrumpExchangeConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
