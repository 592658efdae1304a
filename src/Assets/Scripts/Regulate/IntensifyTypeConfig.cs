/*
 * Holds IntensifyTypeConfig entries in a static int-keyed dictionary with lookup and listing
 * methods.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IntensifyTypeConfig
{
    public int Id;
    public string TypeName;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static IntensifyTypeConfig Get(int Id) 
    {
		// No try block here: an absent Id raises KeyNotFoundException in the caller rather than
		// being logged and turned into null.
		return dictionary[Id];
	}

    public static Dictionary<int, IntensifyTypeConfig> GetDictionary()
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

    public static IntensifyTypeConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        IntensifyTypeConfig[] result = new IntensifyTypeConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, IntensifyTypeConfig> dictionary = new Dictionary<int, IntensifyTypeConfig>();
}
