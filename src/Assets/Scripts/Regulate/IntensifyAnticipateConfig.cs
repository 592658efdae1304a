/*
 * Serves IntensifyAnticipateConfig rows from a shared static dictionary keyed by int, through
 * one-key lookup and whole-table listings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IntensifyAnticipateConfig
{
    public int Id;
    public int Lv;
    public int WishFight;
    /// <summary>
    /// Like any reference field, WishData is null on an instance made with new until an array is
    /// assigned.
    /// </summary>
    public int[] WishData;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static IntensifyAnticipateConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("IntensifyAnticipateConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, IntensifyAnticipateConfig> GetDictionary()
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

    public static IntensifyAnticipateConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        IntensifyAnticipateConfig[] result = new IntensifyAnticipateConfig[count];
        // Values come out in the dictionary's enumeration order, matching GetKeys index for index
        // while the table is unchanged.
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, IntensifyAnticipateConfig> dictionary = new Dictionary<int, IntensifyAnticipateConfig>();
}
