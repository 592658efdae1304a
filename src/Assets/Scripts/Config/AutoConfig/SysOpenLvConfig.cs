/*
 * Feature-unlock rows keyed by Id, each with an internal name, a position, open and show levels,
 * an open day, a control type, an icon and a description, stored in one static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SysOpenLvConfig
{
    public int Id; // id
    public string NameForRem; // 功能内部名字
    public int Pos; // 显示位置
    public int OpenLv; // 开启等级
    public int ShowLv; // 可见等级
    public int OpenDay; // 开启天数
    public int CtrlType; // 开启类型
    public int Icon; // 功能图标
    public string Desc; // 功能描述

    /// <summary>
    /// Logs and returns null for an unknown Id.
    /// </summary>
    public static SysOpenLvConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SysOpenLvConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SysOpenLvConfig> GetDictionary()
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
    /// To find a row by NameForRem, scan this array, since the dictionary is keyed only by Id.
    /// </summary>
    public static SysOpenLvConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SysOpenLvConfig[] values = new SysOpenLvConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SysOpenLvConfig> dictionary = new Dictionary<int, SysOpenLvConfig>();
}
