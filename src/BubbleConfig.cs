/*
 * Keeps BubbleConfig records in one static dictionary shared across the program. Its lookup logs
 * and returns null on a missing Id, and the other methods return the dictionary or array copies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BubbleConfig {
    public int Id;
    public int Order;
    public string Name;
    public int State;
    public string Desc;
    public int Duration;
    public int Cooldown;
    public int Interval;
    
    static Dictionary<int, BubbleConfig> dictionary = new Dictionary<int, BubbleConfig>();
    public static BubbleConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BubbleConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the live dictionary; removing an entry through it makes later Get calls for that Id
    /// log and return null.
    /// </summary>
    public static Dictionary<int, BubbleConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static BubbleConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BubbleConfig [] values = new BubbleConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
