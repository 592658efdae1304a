/*
 * Stores trump records in one static dictionary keyed by int and shared by every instance, and
 * serves them by key, as the live dictionary, or as copied arrays. Each record is plain data:
 * scalar fields, int arrays, and a few raw strings that this class never splits or converts.
 * Filling the table goes through the reference that GetDictionary returns, because the field
 * itself is private.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrumpConfig
{
    public int Id = 0;//ID
    public string Name;//名称
    public int Class = 0;//类型
    public string Desc;//描述
    public int Item = 0;//物品Id
    public int ItemIcon = 0;//物品图标
    public int NameIcon = 0;//名称图标
    public int Recommend = 0;//推荐标志
    public int Star = 0;//星级
    public int Level = 0;//等级范围限制
    public int MaxLevel = 0;//最高强化等级
    public string Decompose;//道具分解资源
    public int[] Attr;//基础属性
    public int[] AttrAdd;//强化属性加成
    public int[] UpgradeCost;//强化消耗资源
    public int[] BreakCost;//条件使用等阶道具进阶
    public string Skill;//技能ID
    public string[] SkillName;//技能名称
    public int[] SkillIcon;//技能图标
    private static Dictionary<int, TrumpConfig> dictionary = new Dictionary<int, TrumpConfig>();

    /// <summary>
    /// For a missing Id the thrown lookup error is caught, logged with the Id, and turned into a
    /// null return, so a failed lookup does not stop the caller.
    /// </summary>
    public static TrumpConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("TrumpConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, TrumpConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// Copies the keys into a new array sized to Count, so the result is a snapshot: later edits to
    /// the dictionary don't change it, and an empty table gives a zero-length array.
    /// </summary>
    public static int[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        int[] array = new int[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    public static TrumpConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        TrumpConfig[] array = new TrumpConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
