/*
 * Skill adaptation rows keyed by Id, holding a skill string, a description, and name, icon and
 * colour arrays, all in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SkillAdaptConfig
{
    public int Id; // id
    public string Skill; // 技能
    public string AdaptDesc; // 适应描述
    /// <summary>
    /// NameList, IconList and ColorList are separate arrays whose lengths this class does not tie
    /// together, so check bounds when indexing one by another's position.
    /// </summary>
    public string[] NameList; // 适应名称
    public int[] IconList; // 适应图标
    public string[] ColorList; // 颜色值

    /// <summary>
    /// A missing Id is logged and returns null.
    /// </summary>
    public static SkillAdaptConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SkillAdaptConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SkillAdaptConfig> GetDictionary()
    {
        return dictionary;
    }
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static SkillAdaptConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SkillAdaptConfig[] values = new SkillAdaptConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SkillAdaptConfig> dictionary = new Dictionary<int, SkillAdaptConfig>();
}
