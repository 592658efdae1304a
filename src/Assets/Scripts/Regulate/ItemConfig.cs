/*
 * Keeps ItemConfig records in one static int-keyed dictionary shared across the program. Get
 * resolves a single key, logging and returning null on a miss, and the other statics return the
 * table or copies of its keys and values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemConfig
{
    public int Id;
    public string ItemName;
    public int Grade;
    public int ItemIcon;
    public string ItemDesc;
    public int ItemType;
    public int StoreLimit;
    public int Operation;
    public int Price;
    public int[] Resolve;
    public int QuicklyBuy;
    public int[] GetWay;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static ItemConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("ItemConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, ItemConfig> GetDictionary()
    {
        // Returned by reference, so adding or removing entries through it changes what every later
        // lookup sees.
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static ItemConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ItemConfig[] result = new ItemConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, ItemConfig> dictionary = new Dictionary<int, ItemConfig>();
}
