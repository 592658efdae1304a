/*
 * Stores ActvLimStandConfig records in one static dictionary. Get returns the record for an Id or
 * logs and returns null, and the rest expose the dictionary or copies of its keys and values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvLimStandConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail;
    public float[] DropType;
    public int ItemType;
    public int ItemId;
    public int LastingDays;
    public int[] Standard;
    public string StandardBonus;
    
    /// <summary>
    /// One table for the whole program, since the field is static.
    /// </summary>
    static Dictionary<int, ActvLimStandConfig> dictionary = new Dictionary<int, ActvLimStandConfig>();
    public static ActvLimStandConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvLimStandConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvLimStandConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// Copying produces a new array but the same record objects, so changing a returned element
    /// changes the shared record.
    /// </summary>
    public static ActvLimStandConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvLimStandConfig [] values = new ActvLimStandConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
