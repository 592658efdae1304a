/*
 * Wraps a static dictionary of GuildShopConfig entries keyed by int, giving callers one-entry
 * lookup through Get and bulk access through the dictionary itself or copied key and value arrays.
 * Item and Price are kept as raw strings, and nothing here parses them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildShopConfig
{
    public int Id;
    public int OpenLevel;
    public string Item;
    public string Price;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildShopConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildShopConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildShopConfig> GetDictionary()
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

    public static GuildShopConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildShopConfig[] result = new GuildShopConfig[count];
        // Values are copied in the same enumeration order GetKeys uses for keys, so index i of
        // both arrays belongs to one entry as long as the dictionary does not change between the
        // two calls.
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildShopConfig> dictionary = new Dictionary<int, GuildShopConfig>();
}
