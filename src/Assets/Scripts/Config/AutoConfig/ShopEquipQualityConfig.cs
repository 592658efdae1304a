/*
 * Maps each quality Id to two name strings, a float ratio and a float array, all held in one
 * static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopEquipQualityConfig
{
    public int Id; // id
    public string QualityName; // 品质名称
    public string GradeName; // 升阶名称
    public float ShopSellPer; // 打折比例
    public float[] PriceOff; // 打折概率

    /// <summary>
    /// Absent Ids are logged and yield null; the catch swallows the exception, so the caller sees
    /// no throw.
    /// </summary>
    public static ShopEquipQualityConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("ShopEquipQualityConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ShopEquipQualityConfig> GetDictionary()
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
    /// Element order follows the dictionary's enumeration, not Id order, so sort the result if
    /// order matters.
    /// </summary>
    public static ShopEquipQualityConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        ShopEquipQualityConfig[] values = new ShopEquipQualityConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, ShopEquipQualityConfig> dictionary = new Dictionary<int, ShopEquipQualityConfig>();
}
