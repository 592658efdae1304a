/*
 * Holds AttrConstConfig records, each an Id, a Name and a float Value, in a static dictionary. It
 * is read through a logged Id lookup or array snapshots.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class AttrConstConfig {
    public int Id;
    public string Name;
    public float Value;
    
    static Dictionary<int, AttrConstConfig> dictionary = new Dictionary<int, AttrConstConfig>();
    /// <summary>
    /// Get(3) when 3 is absent logs "AttrConstConfig not contains Id:3" and returns null, so
    /// reading Value directly on the result would throw a NullReferenceException.
    /// </summary>
    public static AttrConstConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("AttrConstConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, AttrConstConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static AttrConstConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        AttrConstConfig [] values = new AttrConstConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
