/*
 * Upgrade rows for skill adaptations, keyed by Id, kept in a static dictionary with lookup and
 * copy accessors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SkillAdaptUpgradeConfig
{
    public int Id; // id
    public string SkillName; // 技能
    public string Adapt; // 类型
    /// <summary>
    /// MaxLv, Param, Condition, CostCoin, CostItem, Power and Effect are all strings, and only Id
    /// and ItemId are ints, so numeric use of the others needs parsing.
    /// </summary>
    public string MaxLv; // 上限(级)
    public string Param; // param
    public string Condition; // 解锁
    public string CostCoin; // 铜币消耗
    public int ItemId; // 道具id
    public string CostItem; // 道具消耗
    public string Power; // 战力
    public string Effect; // 效果

    /// <summary>
    /// Catches the indexer's exception on a missing Id, logs it and returns null.
    /// </summary>
    public static SkillAdaptUpgradeConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SkillAdaptUpgradeConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the live table, so edits made through it are seen by Get.
    /// </summary>
    public static Dictionary<int, SkillAdaptUpgradeConfig> GetDictionary()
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
    public static SkillAdaptUpgradeConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SkillAdaptUpgradeConfig[] values = new SkillAdaptUpgradeConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SkillAdaptUpgradeConfig> dictionary = new Dictionary<int, SkillAdaptUpgradeConfig>();
}
