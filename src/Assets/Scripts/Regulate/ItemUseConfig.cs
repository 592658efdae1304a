/*
 * Keeps ItemUseConfig rows, each an Id and an int array, in a shared static dictionary keyed by
 * int, with lookup by key and full listings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemUseConfig
{
    public int Id;
    public int[] GetItem;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static ItemUseConfig Get(int Id) 
    {
        try 
        {
            // Missing keys are caught here, logged with the Id, and reported as null.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("ItemUseConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, ItemUseConfig> GetDictionary()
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

    public static ItemUseConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ItemUseConfig[] result = new ItemUseConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    /// <summary>
    /// Created empty when the class is first used; nothing in this class adds entries.
    /// </summary>
    private static Dictionary<int, ItemUseConfig> dictionary = new Dictionary<int, ItemUseConfig>();
}
