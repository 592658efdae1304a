/*
 * Holds MainQuestConfig records in a shared static int-keyed dictionary. Get resolves one Id,
 * logging and returning null on a miss, and the listing methods expose the table or copy it into
 * arrays.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MainQuestConfig
{
    public int Id;
    public string Name;
    public int TargetId;
    public int TargetNum;
    public int Icon;
    public string Reward;
    public int JumpTo;
    public int ShowTarget;
    /// <summary>
    /// Next is stored as a plain int; nothing in this class follows it to another entry.
    /// </summary>
    public int Next;
    public bool BeforeFinger;
    public bool AfterFinger;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static MainQuestConfig Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("MainQuestConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, MainQuestConfig> GetDictionary()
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

    public static MainQuestConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        MainQuestConfig[] result = new MainQuestConfig[count];
        // Values are copied in enumeration order, which matches GetKeys index for index while the
        // dictionary is unchanged.
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, MainQuestConfig> dictionary = new Dictionary<int, MainQuestConfig>();
}
