/*
 * Keeps IntensifyAppraiseConfig rows in a static table keyed by int. Get gives one row, or null
 * after logging the key, while GetDictionary, GetKeys and GetValues give the whole table.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IntensifyAppraiseConfig
{
    public int Id;
    public string Appraise;
    public float[] PowerPer;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static IntensifyAppraiseConfig Get(int Id) 
    {
        try 
        {
            // The catch covers any exception from the indexer, so a miss does not reach the caller
            // as an exception; callers must check for null.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("IntensifyAppraiseConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, IntensifyAppraiseConfig> GetDictionary()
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

    public static IntensifyAppraiseConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        IntensifyAppraiseConfig[] result = new IntensifyAppraiseConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, IntensifyAppraiseConfig> dictionary = new Dictionary<int, IntensifyAppraiseConfig>();
}
