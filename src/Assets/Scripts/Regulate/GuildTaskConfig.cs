/*
 * Provides GuildTaskConfig records through a shared static dictionary keyed by int. Get is the
 * per-key path and logs misses, GetDictionary exposes the table itself, and GetKeys and GetValues
 * snapshot it into new arrays.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildTaskConfig
{
    public int Id;
    public string TaskName;
    public string TaskDesc;
    public int Icon;
    public int Time;
    public int Goto;
    public int Reputation;
    public int Contribution;
    public int Exp;
    public int Fund;
    public int Score;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildTaskConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildTaskConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildTaskConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        // The returned array is a new copy, so editing it leaves the dictionary untouched; an
        // empty table yields a zero-length array, not null.
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static GuildTaskConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildTaskConfig[] result = new GuildTaskConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildTaskConfig> dictionary = new Dictionary<int, GuildTaskConfig>();
}
