/*
 * Holds VirtualPlayerShowConfig rows in a static int-keyed dictionary, and reads them by key, as
 * the live dictionary, or as copied arrays. Each row carries a role number, two int ids, and a
 * lower and upper bound for one value. This class does not pick a value between the two bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VirtualPlayerShowConfig
{
    public int Id = 0;//ID
    public int RoleNum = 0;//职业
    public int GodWeapon = 0;//神器套
    public int GodSuit = 0;//护身套
    public int WingMin = 0;//翅膀下限
    public int WingMax = 0;//翅膀上限
    private static Dictionary<int, VirtualPlayerShowConfig> dictionary = new Dictionary<int, VirtualPlayerShowConfig>();

    /// <summary>
    /// An unknown Id is caught, logged, and turned into a null return, so callers must check the
    /// result.
    /// </summary>
    public static VirtualPlayerShowConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("VirtualPlayerShowConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, VirtualPlayerShowConfig> GetDictionary()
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
    /// The array is new, but its elements are the same objects the dictionary holds, so editing one
    /// changes the shared row.
    /// </summary>
    public static VirtualPlayerShowConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VirtualPlayerShowConfig[] array = new VirtualPlayerShowConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
