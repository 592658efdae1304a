/*
 * Holds GuildSkillConfig rows, each a flat set of int, float and string fields, in a static
 * dictionary keyed by int that all callers share. Get returns one row or null, and the remaining
 * statics list or expose the table. No field values are checked or derived here.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuildSkillConfig
{
    public int Id;
    public string Name;
    public string Desc;
    public int Class;
    public int OpenLevel;
    public int Attr;
    public int Icon;
    public float ParaA;
    public float ParaB;
    public int ConsumeRptA;
    public int ConsumeRptB;
    public int ConsumeFundA;
    public int ConsumeFundB;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static GuildSkillConfig Get(int Id) 
    {
        try 
        {
            // Any exception from the lookup is caught, not only a missing key; the Id is written
            // to the Unity error log and null is returned.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("GuildSkillConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, GuildSkillConfig> GetDictionary()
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

    public static GuildSkillConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        GuildSkillConfig[] result = new GuildSkillConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, GuildSkillConfig> dictionary = new Dictionary<int, GuildSkillConfig>();
}
