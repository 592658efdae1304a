/*
 * Stores VirtualPlayerConfig rows in a static dictionary keyed by int, and reads them by key, as
 * the live dictionary, or as snapshot arrays. Most fields come as lower and upper bound pairs for
 * rank, level, equipment, skill and wing values. The class only holds these numbers, and nothing
 * in it checks them or picks a value between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VirtualPlayerConfig
{
    public int Id = 0;//ID
    /// <summary>
    /// Bounds are stored as given; nothing here keeps each lower bound at or below its upper bound,
    /// so that ordering depends on the data.
    /// </summary>
    public int RankMax = 0;//总排名上限
    public int RankMin = 0;//总排名下限
    public int RoleNum = 0;//职业
    public int LevelMin = 0;//等级下限
    public int LevelMax = 0;//等级上限
    public int VipLevel = 0;//VIP等级
    public int EquipmentLevel = 0;//装备阶数
    public int EquipmentQualityMin = 0;//装备品质下限
    public int EquipmentQualityMax = 0;//装备品质上限
    public int StrengthenMin = 0;//装备强化下限
    public int StrengthenMax = 0;//装备强化上限
    public int StarMin = 0;//装备宝石下限
    public int StarMax = 0;//装备宝石上限
    public int GemMin = 0;//装备天石下限
    public int GemMax = 0;//装备天石上限
    public int SkillLevelMin = 0;//技能等级下限
    public int WingLevelMin = 0;//斩妖翅膀等级下限
    public int WingLevelMax = 0;//斩妖翅膀等级上限
    public int GodWeaponNum = 0;//神器等级
    public int GodSuitNum = 0;//护体套等级
    private static Dictionary<int, VirtualPlayerConfig> dictionary = new Dictionary<int, VirtualPlayerConfig>();

    /// <summary>
    /// An absent key is caught, logged with the Id, and answered with null, so a caller must handle
    /// a null row.
    /// </summary>
    public static VirtualPlayerConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("VirtualPlayerConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, VirtualPlayerConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// Returns a fresh array on every call, in the dictionary's enumeration order, which need not
    /// be sorted by Id.
    /// </summary>
    public static int[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        int[] array = new int[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    public static VirtualPlayerConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VirtualPlayerConfig[] array = new VirtualPlayerConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
