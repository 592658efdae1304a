/*
 * Holds ActvDrawCardConfig records, a mix of int, int-array and string fields, in a static
 * dictionary. It is read through a logged Id lookup and snapshot arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvDrawCardConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail1;
    public int PreMail2;
    public int FreeCount;
    public int ItemType;
    public int ItemId;
    public int Cost;
    public int[] BuyItem;
    public int LuckyLimit;
    public int LuckyNum;
    public int[] LuckyItem;
    public string ItemList;
    
    /// <summary>
    /// Static, so every caller shares this one table.
    /// </summary>
    static Dictionary<int, ActvDrawCardConfig> dictionary = new Dictionary<int, ActvDrawCardConfig>();
    public static ActvDrawCardConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvDrawCardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvDrawCardConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// Copies the keys into a fresh array sized to Count, so changing the array leaves the
    /// dictionary untouched.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ActvDrawCardConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvDrawCardConfig [] values = new ActvDrawCardConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
