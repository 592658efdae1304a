/*
 * Stores trump skill rows in a static int-keyed dictionary and reads them back by key, as the live
 * table, or as snapshot arrays. Each row pairs one int value with a description string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrumpSkillConfig
{
    public int Id = 0;//ID
    public int Attr = 0;//属性
    public string Desc;//描述
    private static Dictionary<int, TrumpSkillConfig> dictionary = new Dictionary<int, TrumpSkillConfig>();

    public static TrumpSkillConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TrumpSkillConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TrumpSkillConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// Sizes the array from Keys.Count and then copies, so it matches the table at the moment of
    /// the call, and an empty table gives a zero-length array.
    /// </summary>
    public static int[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        int[] array = new int[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    public static TrumpSkillConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TrumpSkillConfig[] array = new TrumpSkillConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
