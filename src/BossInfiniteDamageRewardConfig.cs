/*
 * Keeps BossInfiniteDamageRewardConfig records, each with long DamageMax and DamageMin and an int
 * Reward array, in a static dictionary. It is read by Id with logging or through copies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BossInfiniteDamageRewardConfig {
    public int Id;
    /// <summary>
    /// These two fields are long rather than int, so they can hold values past 2,147,483,647
    /// without overflow.
    /// </summary>
    public long DamageMax;
    public long DamageMin;
    public int[] Reward;
    
    static Dictionary<int, BossInfiniteDamageRewardConfig> dictionary = new Dictionary<int, BossInfiniteDamageRewardConfig>();
    public static BossInfiniteDamageRewardConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BossInfiniteDamageRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Live dictionary, not a copy.
    /// </summary>
    public static Dictionary<int, BossInfiniteDamageRewardConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// Snapshot array; the records inside are shared.
    /// </summary>
    public static BossInfiniteDamageRewardConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BossInfiniteDamageRewardConfig [] values = new BossInfiniteDamageRewardConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
