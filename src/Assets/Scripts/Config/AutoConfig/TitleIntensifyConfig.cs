/*
 * Title intensify rows keyed by Id, each holding an int array of consumption amounts, kept in a
 * static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TitleIntensifyConfig
{
    public int Id; // id
    public int[] ExpendNum; // 消耗数量

    /// <summary>
    /// On a miss the exception is caught, an error with the Id is logged, and null is returned.
    /// </summary>
    public static TitleIntensifyConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("TitleIntensifyConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the shared dictionary, so writes made through it affect what Get returns.
    /// </summary>
    public static Dictionary<int, TitleIntensifyConfig> GetDictionary()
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
    public static TitleIntensifyConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        TitleIntensifyConfig[] values = new TitleIntensifyConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, TitleIntensifyConfig> dictionary = new Dictionary<int, TitleIntensifyConfig>();
}
