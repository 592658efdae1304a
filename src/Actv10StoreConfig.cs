/*
 * Stores Actv10StoreConfig records in one static dictionary. Get looks one up by Id, while the
 * other static methods expose the dictionary itself or snapshot arrays of its keys and values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class Actv10StoreConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int LastingDays;
    public string ShopList;
    
    static Dictionary<int, Actv10StoreConfig> dictionary = new Dictionary<int, Actv10StoreConfig>();
    public static Actv10StoreConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("Actv10StoreConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Hands out the live dictionary, not a copy, so entries added or removed through it change
    /// what Get, GetKeys and GetValues see.
    /// </summary>
    public static Dictionary<int, Actv10StoreConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static Actv10StoreConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        Actv10StoreConfig [] values = new Actv10StoreConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
