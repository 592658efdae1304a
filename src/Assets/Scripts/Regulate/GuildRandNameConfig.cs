/*
 * Stores GuildRandNameConfig rows in a shared static int-keyed dictionary and exposes lookup by
 * key plus full listings; the catch in Get turns a missing key into a logged error and a null
 * result.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildRandNameConfig
{
    public int Id;
    public string Name;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildRandNameConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildRandNameConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildRandNameConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        // The array is sized from Count just before the copy; CopyTo fills it in the dictionary's
        // enumeration order, which is not sorted by key.
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static GuildRandNameConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildRandNameConfig[] result = new GuildRandNameConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildRandNameConfig> dictionary = new Dictionary<int, GuildRandNameConfig>();
}
