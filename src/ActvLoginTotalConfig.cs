/*
 * Holds ActvLoginTotalConfig records in a static dictionary that all callers share. It is read
 * through a logging Id lookup, the dictionary itself, or array snapshots.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvLoginTotalConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail;
    public int LastingDays;
    public int[] Standard;
    public string StandardBonus;
    
    static Dictionary<int, ActvLoginTotalConfig> dictionary = new Dictionary<int, ActvLoginTotalConfig>();
    /// <summary>
    /// Get(42) with no key 42 throws inside the try, logs "ActvLoginTotalConfig not contains Id:42"
    /// and returns null.
    /// </summary>
    public static ActvLoginTotalConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvLoginTotalConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvLoginTotalConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// An empty dictionary gives a zero-length array, not null.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        // Keys come in the dictionary's own enumeration order; nothing here sorts them.
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ActvLoginTotalConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvLoginTotalConfig [] values = new ActvLoginTotalConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
