/*
 * Maps a HeadId key to a HeadIconConfig record in a shared static dictionary. Get returns one
 * record per key, and the listing methods return full copies of the keys and values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HeadIconConfig
{
    public int HeadId;
    public int IconId;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static HeadIconConfig Get(int HeadId) 
    {
        try 
        {
            return dictionary[HeadId];
        } 
        catch (System.Exception)
        {
            // The logged text says Id, but the value printed is the HeadId passed in.
            Debug.LogError("HeadIconConfig not contains Id:" + HeadId);
        }

		return null;
	}

    public static Dictionary<int, HeadIconConfig> GetDictionary()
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

    public static HeadIconConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        HeadIconConfig[] result = new HeadIconConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, HeadIconConfig> dictionary = new Dictionary<int, HeadIconConfig>();
}
