/*
 * Skill definitions keyed by Id hold names, a description, adapt text, a grade score, an icon,
 * unlock and cooldown ints, and a set of float parameters, all in one static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SkillConfig
{
    public int Id; // id
    public string SkillName; // 技能名
    public string SkillDesc; // 描述
    public string Adapt; // 适应专属
    public string[] AdaptDesc; // 可用手法
    public float GradeScore; // 评分
    public int Icon; // 图标
    public int OpenLevel; // 解锁
    public int Cooldown; // 作用时间
    public float ParaB; // 风格
    public float ParaC; // 适应性
    public float ParaD; // 熟练度
    public float ParaE; // 强度影响
    /// <summary>
    /// ParaA and ParaM have no field comment; like ParaB to ParaE they are plain floats that stay 0
    /// when not set.
    /// </summary>
    public float ParaA;
    public float ParaM;

    /// <summary>
    /// A miss is logged and returns null.
    /// </summary>
    public static SkillConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SkillConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SkillConfig> GetDictionary()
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
    public static SkillConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SkillConfig[] values = new SkillConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SkillConfig> dictionary = new Dictionary<int, SkillConfig>();
}
