/*
 * Keeps InfoConfig records, each an Id with several string fields, in a shared static dictionary
 * keyed by int. Get returns one record, or logs and returns null, and the other statics expose or
 * copy the table.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InfoConfig
{
    public int Id;
    public string Text;
    public string DiabloCN;
    public string DiabloEN;
    public string MuCN;
    public string MuEN;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static InfoConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("InfoConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, InfoConfig> GetDictionary()
    {
        // Callers get the dictionary itself, so any change they make is shared with every later
        // Get, GetKeys and GetValues call.
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static InfoConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        InfoConfig[] result = new InfoConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, InfoConfig> dictionary = new Dictionary<int, InfoConfig>();
}
