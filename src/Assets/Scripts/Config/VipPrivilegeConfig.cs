/*
 * Stores VIP privilege text rows in a static dictionary keyed by int, and reads them by key, as
 * the live dictionary, or as copied arrays. A row is only an Id and one string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VipPrivilegeConfig
{
    public int Id = 0;//ID
    public string Slogan;//文本
    private static Dictionary<int, VipPrivilegeConfig> dictionary = new Dictionary<int, VipPrivilegeConfig>();

    /// <summary>
    /// A missing Id is logged and gives null, so a caller that builds text from the result must
    /// check for null first.
    /// </summary>
    public static VipPrivilegeConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("VipPrivilegeConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, VipPrivilegeConfig> GetDictionary()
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

    public static VipPrivilegeConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VipPrivilegeConfig[] array = new VipPrivilegeConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
