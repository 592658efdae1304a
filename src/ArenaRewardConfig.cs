/*
 * Keeps ArenaRewardConfig records, each an Id, RankMax, RankMin and a Reward int array, in a
 * static dictionary shared by all callers. It is read by Id with logging or as copied arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ArenaRewardConfig {
    public int Id;
    public int RankMax;
    public int RankMin;
    public int[] Reward;
    
    static Dictionary<int, ArenaRewardConfig> dictionary = new Dictionary<int, ArenaRewardConfig>();
    public static ArenaRewardConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ArenaRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ArenaRewardConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// The returned array is new but holds the stored records themselves, so editing one alters the
    /// shared data.
    /// </summary>
    public static ArenaRewardConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ArenaRewardConfig [] values = new ArenaRewardConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
