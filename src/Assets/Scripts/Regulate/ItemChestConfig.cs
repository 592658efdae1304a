/*
 * Stores ItemChestConfig records, each a set of ints, strings and two float arrays, in a shared
 * static dictionary keyed by int. Get fetches one by key, and the listing methods expose or copy
 * the full table.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemChestConfig
{
    public int Id;
    public int ChestType;
    public string ChestName;
    public string ChestDesc;
    public int ChestIcon;
    public int StoreLimit;
    public int Grade;
    public int Level;
    public int NeedKeyId;
    public int NeedKeyNum;
    public int OpenTime;
    /// <summary>
    /// The float arrays are kept as assigned; nothing in this class reads or splits them.
    /// </summary>
    public float[] ChestContentsFix;
    public float[] ChestContentsChoose;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static ItemChestConfig Get(int Id) 
    {
        try 
        {
            // On a missing key the catch logs the Id and Get returns null.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("ItemChestConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, ItemChestConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static ItemChestConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ItemChestConfig[] result = new ItemChestConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, ItemChestConfig> dictionary = new Dictionary<int, ItemChestConfig>();
}
