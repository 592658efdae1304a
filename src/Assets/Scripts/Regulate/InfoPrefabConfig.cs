/*
 * Stores InfoPrefabConfig records, each an Id with five string fields, in a static int-keyed
 * dictionary shared by all callers. Get looks one up by key, and the listing methods return the
 * table or copied arrays of it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InfoPrefabConfig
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
	public static InfoPrefabConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            // Reached on any lookup exception; after logging, execution continues to the return
            // null below.
            Debug.LogError("InfoPrefabConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, InfoPrefabConfig> GetDictionary()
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

    public static InfoPrefabConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        InfoPrefabConfig[] result = new InfoPrefabConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, InfoPrefabConfig> dictionary = new Dictionary<int, InfoPrefabConfig>();
}
