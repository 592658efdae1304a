/*
 * Stores ActvDayDayPayConfig records in a static dictionary. Get fetches one by Id and logs on a
 * miss, and the other methods return the dictionary or copies of its keys and values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ActvDayDayPayConfig {
    public int Id;
    public string Name;
    public string Desc;
    public int Banner;
    public int PreMail;
    public int ItemType;
    public int ItemId;
    public int LastingDays;
    public int StandDay;
    public int[] StandPay;
    public string StandBonus1;
    public string StandBonus2;
    public string StandBonus3;
    
    /// <summary>
    /// Static, so one table serves every caller for the life of the program.
    /// </summary>
    static Dictionary<int, ActvDayDayPayConfig> dictionary = new Dictionary<int, ActvDayDayPayConfig>();
    public static ActvDayDayPayConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ActvDayDayPayConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ActvDayDayPayConfig> GetDictionary() {
        return dictionary;
    }
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    /// <summary>
    /// With three stored records this returns a three-element array; later changes to the
    /// dictionary do not resize or refill it.
    /// </summary>
    public static ActvDayDayPayConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ActvDayDayPayConfig [] values = new ActvDayDayPayConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
