/*
 * Stores VirtrualGodConfig rows in their own static int-keyed dictionary, and reads them by key,
 * as the live table, or as copied arrays. VirtualGodConfig has the same fields but a separate
 * dictionary, so filling one table leaves the other empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VirtrualGodConfig
{
    public int Id = 0;//ID
    public int Type = 0;//神器类型
    public int GodId = 0;//神器ID
    public int Class = 0;//转数
    public int Level = 0;//等级
    public int Vip = 0;//spu产出
    public int SuperVip = 0;//spb产出
    private static Dictionary<int, VirtrualGodConfig> dictionary = new Dictionary<int, VirtrualGodConfig>();

    /// <summary>
    /// This lookup has no catch, so an unknown Id throws KeyNotFoundException to the caller, with
    /// no log and no null return.
    /// </summary>
    public static VirtrualGodConfig Get(int Id)
    {
        return dictionary[Id];
    }

    public static Dictionary<int, VirtrualGodConfig> GetDictionary()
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

    public static VirtrualGodConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VirtrualGodConfig[] array = new VirtrualGodConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
