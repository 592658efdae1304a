/*
 * Serves GuildNoticeConfig records from one static dictionary keyed by int. Get returns a single
 * record, or null after logging. The other three statics hand out the live dictionary or array
 * copies of its keys and values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildNoticeConfig
{
    public int Id;
    public string Desc;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildNoticeConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildNoticeConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildNoticeConfig> GetDictionary()
    {
        // The live instance is returned, so entries a caller adds or removes here are what Get and
        // the array copies see next.
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static GuildNoticeConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildNoticeConfig[] result = new GuildNoticeConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildNoticeConfig> dictionary = new Dictionary<int, GuildNoticeConfig>();
}
