/*
 * Holds BossInfiniteConfig records, rows of int, float and float-array fields, in a static
 * dictionary shared by every caller. It is read through a logged Id lookup or copied arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BossInfiniteConfig {
    public int Id;
    public int BossId;
    public int BossLevel;
    public int RewardType;
    public int Time;
    public float[] Transform;
    public int SkillTime;
    public float AtkPer;
    public float SkillPer;
    public int BuffTime;
    public float BuffPer;
    public int RageTime;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    
    /// <summary>
    /// Static, so all code reads and writes the same table.
    /// </summary>
    static Dictionary<int, BossInfiniteConfig> dictionary = new Dictionary<int, BossInfiniteConfig>();
    /// <summary>
    /// On a missing Id the indexer throws, the catch logs "BossInfiniteConfig not contains Id:"
    /// plus the Id, and null comes back.
    /// </summary>
    public static BossInfiniteConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BossInfiniteConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, BossInfiniteConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// A new array of the same record objects; changing a field on one changes it for every caller.
    /// </summary>
    public static BossInfiniteConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BossInfiniteConfig [] values = new BossInfiniteConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
