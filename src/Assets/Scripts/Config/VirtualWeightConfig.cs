/*
 * Stores VirtualWeightConfig rows in a static dictionary keyed by int, and reads them by key, as
 * the live dictionary, or as snapshot arrays. Each row has two int bounds and three float values,
 * and all of them start at 0 until something assigns them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VirtualWeightConfig
{
    public int Id = 0;//ID
    public int VIPnew1 = 0;//加成VIP等级下限
    public int VIPnew2 = 0;//加成VIP等级上限
    public float R1 = 0;//返回倍率加强值
    public float R2 = 0;//返回倍率加强值
    public float R3 = 0;//返回倍率加强值
    private static Dictionary<int, VirtualWeightConfig> dictionary = new Dictionary<int, VirtualWeightConfig>();

    /// <summary>
    /// A missing key is logged with the Id and gives null, so a caller using R1 to R3 must check
    /// for null first.
    /// </summary>
    public static VirtualWeightConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("VirtualWeightConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, VirtualWeightConfig> GetDictionary()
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
    /// Values come out in the same order as GetKeys, so the two arrays pair up by index if nothing
    /// changes the table between the calls.
    /// </summary>
    public static VirtualWeightConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VirtualWeightConfig[] array = new VirtualWeightConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
