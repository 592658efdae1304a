/*
 * Keeps GuildMsgConfig records in a private static int-keyed table shared by all callers; Get
 * fetches one record, while GetDictionary, GetKeys and GetValues expose the whole table. The table
 * starts empty, so every lookup misses until entries are added.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildMsgConfig
{
    public int Id;
    public int Type;
    public string Desc;
    public string Msg;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildMsgConfig Get(int Id) 
    {
        try 
        {
            // On a missing key the indexer throws; the catch logs the Id and the method falls
            // through to return null.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildMsgConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildMsgConfig> GetDictionary()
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

    public static GuildMsgConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildMsgConfig[] result = new GuildMsgConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildMsgConfig> dictionary = new Dictionary<int, GuildMsgConfig>();
}
