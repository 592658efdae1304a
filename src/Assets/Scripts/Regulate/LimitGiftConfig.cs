/*
 * Holds LimitGiftConfig records, with plain and Vip item lists and costs side by side, in a shared
 * static dictionary keyed by int. Get resolves one key, and the other statics list or expose the
 * table.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LimitGiftConfig
{
    public int Id;
    public int Level;
    public int Delay;
    public int[] ItemList;
    public int OriginalCost;
    public int Cost;
    public int Time;
    public int VipLimit;
    public int[] VipItemList;
    public int VipOriginalCost;
    public int VipCost;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static LimitGiftConfig Get(int Id) 
    {
        try 
        {
            // Any lookup failure is logged with its Id and converted into a null return, so
            // callers must check the result.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("LimitGiftConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, LimitGiftConfig> GetDictionary()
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

    public static LimitGiftConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        LimitGiftConfig[] result = new LimitGiftConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, LimitGiftConfig> dictionary = new Dictionary<int, LimitGiftConfig>();
}
