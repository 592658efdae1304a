/*
 * Drop rows per stage Id hold experience, a coin chance with min and max amounts, float arrays for
 * equipment level, quality and items, and separate Boss rewards, in a static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StageDropConfig
{
    public int Id; // 关卡ID
    public int ChapterNum; // 章节编号
    public int Exp; // 经验
    public float DropCoinProp; // 掉落铜币概率
    public int DropCoinMin; // 铜币下限
    public int DropCoinMax; // 铜币上限
    /// <summary>
    /// The regular drop lists are float arrays, while BossDropEquipmentList and BossDropItemList
    /// are int arrays, so the two groups are read with different element types.
    /// </summary>
    public float[] DropEquipmentLevel; // 掉落装备等级
    public float[] DropEquipmentQuality; // 掉落装备品质
    public float[] DropItemList; // 掉落道具
    public int BossExp; // Boss经验掉落
    public int BossDropCoin; // Boss铜币掉落
    public int BossDropDiamond; // Boss钻石掉落
    public int[] BossDropEquipmentList; // Boss掉落装备品质
    public int[] BossDropItemList; // Boss掉落道具

    /// <summary>
    /// A miss logs the Id and returns null.
    /// </summary>
    public static StageDropConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("StageDropConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the shared live table, not a copy.
    /// </summary>
    public static Dictionary<int, StageDropConfig> GetDictionary()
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
    public static StageDropConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        StageDropConfig[] values = new StageDropConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, StageDropConfig> dictionary = new Dictionary<int, StageDropConfig>();
}
