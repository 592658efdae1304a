/*
 * Holds BossSkillConfig records in a static dictionary. Each has name and description strings, int
 * Icon and Cooldown, and a float Damage, and records are read by Id or as copies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class BossSkillConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Icon;
    public int Cooldown;
    public float Damage;
    
    static Dictionary<int, BossSkillConfig> dictionary = new Dictionary<int, BossSkillConfig>();
    /// <summary>
    /// Get(10) with no entry 10 logs "BossSkillConfig not contains Id:10" and returns null.
    /// </summary>
    public static BossSkillConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("BossSkillConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, BossSkillConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// New array, same record objects, so edits through it reach the shared table.
    /// </summary>
    public static BossSkillConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        BossSkillConfig [] values = new BossSkillConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
