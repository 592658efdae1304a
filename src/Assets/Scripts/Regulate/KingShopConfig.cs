/*
 * Serves KingShopConfig entries, each an Id with Item and Price strings, from one static int-keyed
 * dictionary, via single-key lookup and whole-table listings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KingShopConfig
{
    public int Id;
    public string Item;
    public string Price;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static KingShopConfig Get(int Id) 
    {
        try 
        {
            // When the key is absent the indexer throws; the catch logs the Id and the method
            // returns null.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("KingShopConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, KingShopConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        // Keys come out in the dictionary's enumeration order, not sorted.
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static KingShopConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        KingShopConfig[] result = new KingShopConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, KingShopConfig> dictionary = new Dictionary<int, KingShopConfig>();
}
