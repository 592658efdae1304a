/*
 * Holds trump link rows in a static int-keyed dictionary shared across instances, and exposes them
 * by key, as the live dictionary, or as copied arrays. GetDictionary gives the real instance, so
 * edits through it change what every other reader sees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrumpLinkConfig
{
    public int Id = 0;//ID
    public string Name;//名称
    public int Class = 0;//类型
    /// <summary>
    /// Kept as one raw string; this class does no splitting, so whoever reads it must parse it.
    /// </summary>
    public string Trumps;//组成
    public string Desc;//描述
    public int[] Skill;//技能
    private static Dictionary<int, TrumpLinkConfig> dictionary = new Dictionary<int, TrumpLinkConfig>();

    /// <summary>
    /// A key that is not present is logged and returns null instead of throwing.
    /// </summary>
    public static TrumpLinkConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TrumpLinkConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TrumpLinkConfig> GetDictionary()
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

    public static TrumpLinkConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TrumpLinkConfig[] array = new TrumpLinkConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
