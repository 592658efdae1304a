/*
 * Stores ArenaScoreConfig records, whose fields are all ints, in a static dictionary. Get returns
 * one by Id or logs and gives null, and the other methods return the dictionary or array copies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ArenaScoreConfig {
    public int Id;
    public int RankMax;
    public int RankMin;
    public int PlayerHonor;
    public int PlayerGold;
    public int OpponentHonor;
    public int OpponentGold;
    
    static Dictionary<int, ArenaScoreConfig> dictionary = new Dictionary<int, ArenaScoreConfig>();
    public static ArenaScoreConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ArenaScoreConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Gives the live dictionary, so anything added through it is visible to Get and to later
    /// GetKeys or GetValues calls.
    /// </summary>
    public static Dictionary<int, ArenaScoreConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// An empty table gives an empty array.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ArenaScoreConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ArenaScoreConfig [] values = new ArenaScoreConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
