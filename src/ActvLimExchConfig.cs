/*
 * Keeps ActvLimExchConfig records in a static dictionary shared by every caller. It has a lookup
 * by Id that logs misses and methods that return the dictionary or arrays of its contents.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvLimExchConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail;
    public float[] DropType;
    public int ItemType;
    public int ItemId;
    public int LastingDays;
    public string ExchangeList;
    
    static Dictionary<int, ActvLimExchConfig> dictionary = new Dictionary<int, ActvLimExchConfig>();
    /// <summary>
    /// A missing Id is caught, logged with the Id appended, and turned into null instead of an
    /// exception.
    /// </summary>
    public static ActvLimExchConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvLimExchConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public static Dictionary<int, ActvLimExchConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ActvLimExchConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvLimExchConfig [] values = new ActvLimExchConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
