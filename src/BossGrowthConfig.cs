/*
 * Keeps BossGrowthConfig records, with int, float, float-array and long fields, in a static
 * dictionary shared program-wide. It is read by Id with logging or as copied arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BossGrowthConfig {
    public int Id;
    public int BossId;
    public int Time;
    public int BossLevel;
    public float[] Transform;
    public int SkillTime;
    public float AtkPer;
    public float SkillPer;
    public int BuffTime;
    public float BuffPer;
    public int RageTime;
    public float RewardRate;
    /// <summary>
    /// Hp is a long, unlike the int Atk and Def, so it can hold values above int.MaxValue
    /// (2,147,483,647).
    /// </summary>
    public long Hp;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    
    static Dictionary<int, BossGrowthConfig> dictionary = new Dictionary<int, BossGrowthConfig>();
    /// <summary>
    /// A missing Id is caught, logged and returned as null instead of thrown.
    /// </summary>
    public static BossGrowthConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BossGrowthConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, BossGrowthConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// Element objects are shared with the dictionary, not cloned.
    /// </summary>
    public static BossGrowthConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BossGrowthConfig [] values = new BossGrowthConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
