/*
 * Serves GuildUpgradeConfig rows, keyed by int, from a private static dictionary shared across the
 * program, with single-row lookup and whole-table listings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildUpgradeConfig
{
    public int Id;
    public int Upgrade;
    public int member;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildUpgradeConfig Get(int Id) 
    {
        try 
        {
            // Get matches on the dictionary key only; nothing here ties that key to the record's
            // Id field.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildUpgradeConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildUpgradeConfig> GetDictionary()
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

    public static GuildUpgradeConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildUpgradeConfig[] result = new GuildUpgradeConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    /// <summary>
    /// Created empty when the class is first used, so Get on the empty table logs and returns null.
    /// </summary>
    private static Dictionary<int, GuildUpgradeConfig> dictionary = new Dictionary<int, GuildUpgradeConfig>();
}
