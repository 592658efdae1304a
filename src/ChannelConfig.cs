/*
 * Stores ChannelConfig records, mixing strings with three bool flags, in a static dictionary. It
 * is accessed through a logged lookup by Id and through the dictionary or array copies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ChannelConfig {
    public int Id;
    public string Name;
    public string Desc;
    /// <summary>
    /// These bools start as false, and the strings as null, until assigned.
    /// </summary>
    public bool ShowQQ;
    public bool ShowOfficial;
    public string OfficialText;
    public string OfficialURL;
    public bool ShowGet;
    
    static Dictionary<int, ChannelConfig> dictionary = new Dictionary<int, ChannelConfig>();
    public static ChannelConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ChannelConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ChannelConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// Copies into a new array sized to the count; the elements stay shared with the table.
    /// </summary>
    public static ChannelConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ChannelConfig [] values = new ChannelConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
