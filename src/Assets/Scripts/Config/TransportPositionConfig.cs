/*
 * Stores transport position records in one static dictionary keyed by int and shared by every
 * instance, and reads them back one at a time, as the whole live table, or as array snapshots.
 * GetDictionary returns the live instance rather than a copy, so anything added or removed through
 * it is what Get, GetKeys and GetValues see next. Both position fields are kept as raw strings,
 * and nothing here parses them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TransportPositionConfig
{
    public int Id = 0;//ID
    public string Position;//位置
    public string ClickPosition;//防止玩家点击传送点传送
    private static Dictionary<int, TransportPositionConfig> dictionary = new Dictionary<int, TransportPositionConfig>();

    /// <summary>
    /// An unknown key makes the indexer throw. The catch logs the Id and returns null, so a caller
    /// must check the result before using it.
    /// </summary>
    public static TransportPositionConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TransportPositionConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TransportPositionConfig> GetDictionary()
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

    public static TransportPositionConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TransportPositionConfig[] array = new TransportPositionConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
