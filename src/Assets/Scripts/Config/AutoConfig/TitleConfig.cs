/*
 * Title rows keyed by Id hold a name, a description, a quality, attribute and percentage arrays, a
 * max level and an intensify type, in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TitleConfig
{
    public int Id; // id
    public string Name; // 称号名称
    public string Desc; // 描述
    public int Quality; // 品质
    public int[] Attr; // 属性
    public int[] AttrAdd; // 百分比
    public int MaxLevel; // 称号等级
    public int IntensifyType; // 强化类型

    /// <summary>
    /// Nothing catches a miss here, so an unknown Id throws KeyNotFoundException.
    /// GetDictionary().TryGetValue can test for the key first.
    /// </summary>
    public static TitleConfig Get(int Id)
    {
        return dictionary[Id];
    }
    public static Dictionary<int, TitleConfig> GetDictionary()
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
    /// <summary>
    /// Allocates a fresh array on each call.
    /// </summary>
    public static TitleConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        TitleConfig[] values = new TitleConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, TitleConfig> dictionary = new Dictionary<int, TitleConfig>();
}
