/*
 * Keeps CheatDetecConfig records, four ints and three strings each, in a static dictionary that
 * every caller shares. It is read through a logged Id lookup or copied arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class CheatDetecConfig {
    public int Id;
    public int VipFloor;
    public int VipTop;
    public int Ban;
    public string Level;
    public string Stage;
    public string Tower;
    
    static Dictionary<int, CheatDetecConfig> dictionary = new Dictionary<int, CheatDetecConfig>();
    public static CheatDetecConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("CheatDetecConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// The live dictionary itself; entries changed through it are what Get, GetKeys and GetValues
    /// then return.
    /// </summary>
    public static Dictionary<int, CheatDetecConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// The array is new; the records in it are not.
    /// </summary>
    public static CheatDetecConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        CheatDetecConfig [] values = new CheatDetecConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
