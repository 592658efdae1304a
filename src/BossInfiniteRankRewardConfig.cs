/*
 * Stores BossInfiniteRankRewardConfig records, each an Id, RankMax, RankMin and an int Reward
 * array, in a static dictionary. It has a logging lookup by Id and array snapshots.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BossInfiniteRankRewardConfig {
    public int Id;
    public int RankMax;
    public int RankMin;
    public int[] Reward;
    
    static Dictionary<int, BossInfiniteRankRewardConfig> dictionary = new Dictionary<int, BossInfiniteRankRewardConfig>();
    /// <summary>
    /// Returns null on a missing Id after logging it, so a caller reading Reward must check first.
    /// </summary>
    public static BossInfiniteRankRewardConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BossInfiniteRankRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, BossInfiniteRankRewardConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// Keys follow the dictionary's enumeration order.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// The values share their objects with the dictionary.
    /// </summary>
    public static BossInfiniteRankRewardConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BossInfiniteRankRewardConfig [] values = new BossInfiniteRankRewardConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
