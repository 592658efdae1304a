/*
 * Keeps GuildTributeConfig entries in one static int-keyed table. Lookups go through Get, which
 * logs the key and returns null when it is absent, and listings go through the dictionary or its
 * copied keys and values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable lets Unity serialize the public fields of each entry; the static table itself is
/// not part of that serialization.
/// </summary>
[System.Serializable]
public class GuildTributeConfig
{
    public int Id;
    public string Name;
    public int Time;
    public string Price;
    public int Reputation;
    public int Contribution;
    public int Exp;
    public int Fund;
    public int Score;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildTributeConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildTributeConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildTributeConfig> GetDictionary()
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

    public static GuildTributeConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildTributeConfig[] result = new GuildTributeConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildTributeConfig> dictionary = new Dictionary<int, GuildTributeConfig>();
}
