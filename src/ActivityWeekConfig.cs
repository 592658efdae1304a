/*
 * Keeps ActivityWeekConfig records in a static dictionary that every caller shares. It offers a
 * logged lookup by Id, the live dictionary itself, and array copies of its keys and values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActivityWeekConfig {
    public int Id;
    public int[] ActivityList;
    public int[] ActivityListInsert;
    public string ActivityList2;
    
    static Dictionary<int, ActivityWeekConfig> dictionary = new Dictionary<int, ActivityWeekConfig>();
    public static ActivityWeekConfig Get(int Id) {
        // An absent Id makes the indexer throw, and the catch handles it: Get(7) with no entry 7
        // writes "ActivityWeekConfig not contains Id:7" and returns null.
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActivityWeekConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActivityWeekConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ActivityWeekConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActivityWeekConfig [] values = new ActivityWeekConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
