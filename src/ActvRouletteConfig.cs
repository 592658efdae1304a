/*
 * Holds ActvRouletteConfig records in one static dictionary. Every caller reads it through a
 * lookup that logs misses, through the dictionary itself, or through arrays copied from it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvRouletteConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail1;
    public int PreMail2;
    public int ItemType;
    public int ItemId;
    public int PayLimit;
    public int[] BuyItem;
    public int LuckyLimit;
    public int LuckyNum;
    public int[] LuckyItem;
    public string ItemList;
    
    static Dictionary<int, ActvRouletteConfig> dictionary = new Dictionary<int, ActvRouletteConfig>();
    /// <summary>
    /// Any exception in the try is logged with the Id and answered with null; with an int key that
    /// exception comes from a missing entry.
    /// </summary>
    public static ActvRouletteConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvRouletteConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvRouletteConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// Keys are copied into a new array in the dictionary's enumeration order, with no sorting.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ActvRouletteConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvRouletteConfig [] values = new ActvRouletteConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
