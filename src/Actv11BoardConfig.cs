/*
 * Holds Actv11BoardConfig records, each a flat set of public fields, in a static dictionary. Every
 * caller shares it through a logged Id lookup and array snapshots.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class Actv11BoardConfig {
    public int Id;
    public string Name;
    public int Banner;
    public string Desc;
    public string DetailText;
    public string LastingDesc;
    public int LastingDays;
    public int JumpTo;
    
    static Dictionary<int, Actv11BoardConfig> dictionary = new Dictionary<int, Actv11BoardConfig>();
    public static Actv11BoardConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("Actv11BoardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, Actv11BoardConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// Sizes a new array to the current key count and copies into it, so an empty dictionary yields
    /// a zero-length array rather than null.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static Actv11BoardConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        Actv11BoardConfig [] values = new Actv11BoardConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
