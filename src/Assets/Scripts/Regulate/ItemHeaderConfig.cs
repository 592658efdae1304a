/*
 * Serves ItemHeaderConfig rows from a static int-keyed dictionary, offering single-key lookup and
 * whole-table listings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemHeaderConfig
{
    public int Id;
    public string ItemListName;
    public int Min;
    public int Max;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static ItemHeaderConfig Get(int Id) 
    {
        try 
        {
            // Get resolves only the dictionary key; a key with no entry is logged and returns
            // null.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("ItemHeaderConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, ItemHeaderConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        // CopyTo starts at index 0 of an array sized to Count, so it fills the array exactly with
        // no spare slots.
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static ItemHeaderConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ItemHeaderConfig[] result = new ItemHeaderConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, ItemHeaderConfig> dictionary = new Dictionary<int, ItemHeaderConfig>();
}
