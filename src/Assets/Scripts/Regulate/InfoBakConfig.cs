/*
 * Holds InfoBakConfig records in a static int-keyed dictionary with lookup and listing methods.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InfoBakConfig
{
    public int Id;
    public int InfoType;
    public string InfoString;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static InfoBakConfig Get(int Id) 
    {
		// This Get has no catch: a missing Id throws KeyNotFoundException to the caller instead of
		// being logged and turned into null.
		return dictionary[Id];
	}

    public static Dictionary<int, InfoBakConfig> GetDictionary()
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

    public static InfoBakConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        InfoBakConfig[] result = new InfoBakConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, InfoBakConfig> dictionary = new Dictionary<int, InfoBakConfig>();
}
