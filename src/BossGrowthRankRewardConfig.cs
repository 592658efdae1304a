/*
 * Stores BossGrowthRankRewardConfig records, each with RankMax, RankMin and two int arrays, in a
 * static dictionary. It is accessed by a logging Id lookup and by key and value snapshots.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BossGrowthRankRewardConfig {
    public int Id;
    public int RankMax;
    public int RankMin;
    public int[] Reward;
    public int[] RewardFail;
    
    static Dictionary<int, BossGrowthRankRewardConfig> dictionary = new Dictionary<int, BossGrowthRankRewardConfig>();
    public static BossGrowthRankRewardConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BossGrowthRankRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, BossGrowthRankRewardConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// Copies into a new array sized to the current Count, so an empty table returns a zero-length
    /// array and later edits to either side stay separate.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static BossGrowthRankRewardConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BossGrowthRankRewardConfig [] values = new BossGrowthRankRewardConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
