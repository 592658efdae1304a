/*
 * Keeps one equipment price row per Id, with a separate int array for each quality colour, in a
 * static table that every accessor reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopEquipPriceConfig
{
    public int Id; // id
    public int[] Red; // red
    public int[] Orange; // orange
    public int[] Purple; // purple
    public int[] Blue; // blue
    public int[] Green; // green

    public static ShopEquipPriceConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopEquipPriceConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the live dictionary, not a copy, so adding or removing entries through it changes
    /// what Get and the snapshot methods see.
    /// </summary>
    public static Dictionary<int, ShopEquipPriceConfig> GetDictionary()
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
    /// <summary>
    /// Builds a fresh array, so replacing its slots leaves the table untouched, but the rows in it
    /// are the same instances.
    /// </summary>
    public static ShopEquipPriceConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopEquipPriceConfig[] values = new ShopEquipPriceConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopEquipPriceConfig> dictionary = new Dictionary<int, ShopEquipPriceConfig>();
}
