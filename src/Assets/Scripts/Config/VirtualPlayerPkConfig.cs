/*
 * Keeps VirtualPlayerPkConfig rows in a static int-keyed dictionary, and reads them by key, as the
 * live dictionary, or as copied arrays. The bound pairs are a subset of VirtualPlayerConfig's,
 * without the strengthen, gem, star and god fields, and they live in a separate table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VirtualPlayerPkConfig
{
    public int Id = 0;//ID
    public int RankMax = 0;//总排名上限
    public int RankMin = 0;//总排名下限
    public int RoleNum = 0;//职业
    public int LevelMin = 0;//等级下限
    public int LevelMax = 0;//等级上限
    public int VipLevel = 0;//VIP等级
    public int EquipmentLevel = 0;//装备阶数
    public int EquipmentQualityMin = 0;//装备品质下限
    public int EquipmentQualityMax = 0;//装备品质上限
    public int SkillLevelMin = 0;//技能等级下限
    public int WingLevelMin = 0;//斩妖翅膀等级下限
    public int WingLevelMax = 0;//斩妖翅膀等级上限
    private static Dictionary<int, VirtualPlayerPkConfig> dictionary = new Dictionary<int, VirtualPlayerPkConfig>();

    /// <summary>
    /// No catch here, so an unknown Id throws KeyNotFoundException, unlike the VirtualPlayerConfig
    /// lookup, which logs and returns null.
    /// </summary>
    public static VirtualPlayerPkConfig Get(int Id)
    {
        return dictionary[Id];
    }

    public static Dictionary<int, VirtualPlayerPkConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        int[] array = new int[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Values follow the same order as GetKeys, so both arrays line up by index while the
    /// dictionary is unchanged.
    /// </summary>
    public static VirtualPlayerPkConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VirtualPlayerPkConfig[] array = new VirtualPlayerPkConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
