/*
 * Stores ActvPayTotalConfig records in a static dictionary. One method fetches a record by Id with
 * logging on a miss, and the others return the dictionary or snapshot arrays of it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvPayTotalConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail;
    public int ItemType;
    public int ItemId;
    public int LastingDays;
    public int[] Standard;
    public string StandardBonus;
    
    /// <summary>
    /// Static: one table shared by all code.
    /// </summary>
    static Dictionary<int, ActvPayTotalConfig> dictionary = new Dictionary<int, ActvPayTotalConfig>();
    public static ActvPayTotalConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvPayTotalConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvPayTotalConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// Sizes the array from Values.Count just before copying, so it holds exactly the records
    /// present at that moment; none of them are cloned.
    /// </summary>
    public static ActvPayTotalConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvPayTotalConfig [] values = new ActvPayTotalConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
