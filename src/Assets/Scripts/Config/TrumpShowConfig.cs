/*
 * Keeps trump show rows, each an Id plus an int array, in a static dictionary keyed by int, and
 * reads them by key, as the live dictionary, or as array copies. The arrays from GetKeys and
 * GetValues are new on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrumpShowConfig
{
    public int Id = 0;//ID
    public int[] Trumps;//神器
    private static Dictionary<int, TrumpShowConfig> dictionary = new Dictionary<int, TrumpShowConfig>();

    /// <summary>
    /// The indexer's exception for an absent key is caught, and the method logs the Id and returns
    /// null, so callers must null-check.
    /// </summary>
    public static TrumpShowConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TrumpShowConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TrumpShowConfig> GetDictionary()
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

    public static TrumpShowConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TrumpShowConfig[] array = new TrumpShowConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
