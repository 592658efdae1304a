/*
 * Keeps ActvConsumeConfig records in a static dictionary shared by the whole program. It is
 * reached through a logged lookup by Id, or through the dictionary or arrays built from it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvConsumeConfig {
    public int Id;
    public string Name;
    public string Desc;
    public string ConditionDesc;
    public string ThemeName;
    public int Banner;
    public int PreMail1;
    public int PreMail2;
    public int ItemType;
    public int ItemId;
    public int[] Standard;
    public string StandardBonus;
    public int RankLimit;
    public string RankBonus;
    
    static Dictionary<int, ActvConsumeConfig> dictionary = new Dictionary<int, ActvConsumeConfig>();
    /// <summary>
    /// Callers get null, never an exception, when Id is absent, because any exception from the
    /// indexer is caught and logged.
    /// </summary>
    public static ActvConsumeConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvConsumeConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvConsumeConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// Only the array is new; its elements are the stored objects, so edits to a returned record
    /// show up in later Get calls.
    /// </summary>
    public static ActvConsumeConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvConsumeConfig [] values = new ActvConsumeConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
