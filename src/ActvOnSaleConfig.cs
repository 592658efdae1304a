/*
 * Keeps ActvOnSaleConfig records in a static dictionary shared across the program. It has a logged
 * lookup by Id and accessors for the live dictionary and for copied key and value arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvOnSaleConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail;
    public int[] Item;
    public int PrePrice;
    public int Price;
    public string OffDesc;
    public int VipLimit;
    public int Times;
    
    static Dictionary<int, ActvOnSaleConfig> dictionary = new Dictionary<int, ActvOnSaleConfig>();
    /// <summary>
    /// Returns null rather than throwing on a missing Id, so callers must check the result before
    /// using its fields.
    /// </summary>
    public static ActvOnSaleConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvOnSaleConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// The live dictionary, so changes through it affect every other accessor.
    /// </summary>
    public static Dictionary<int, ActvOnSaleConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ActvOnSaleConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvOnSaleConfig [] values = new ActvOnSaleConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
