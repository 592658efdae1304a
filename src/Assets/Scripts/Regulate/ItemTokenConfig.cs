/*
 * Stores ItemTokenConfig entries in a static int-keyed dictionary that all callers share. Get
 * returns one entry, or null after logging, and the listing methods return the live dictionary or
 * fresh arrays of its keys and values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemTokenConfig
{
    public int Id;
    public int ItemType;
    public string ItemName;
    public string ItemDesc;
    public int ItemIcon;
    public int Grade;
    public int[] GetWay;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static ItemTokenConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("ItemTokenConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, ItemTokenConfig> GetDictionary()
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

    public static ItemTokenConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ItemTokenConfig[] result = new ItemTokenConfig[count];
        // The new array is independent of the dictionary: writing into it does not change any
        // stored entry, though the entry objects themselves are shared.
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, ItemTokenConfig> dictionary = new Dictionary<int, ItemTokenConfig>();
}
