/*
 * Holds ChapterConfig records, made of strings, ints and two int arrays, in a static dictionary
 * shared by all callers. It is read by Id with logging or as snapshot arrays.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using UnityEngine;


[Serializable]
public class ChapterConfig {
    public int Id;
    public string MapNumName;
    public string MapName;
    public string StoryDesc;
    public string MapDesc;
    public int MapStageNum;
    public int FirstStageID;
    public int MapSrc;
    public int MapBossSrc;
    public int MiniMapSrc;
    public int[] MapXYList;
    public int[] Chest;
    
    static Dictionary<int, ChapterConfig> dictionary = new Dictionary<int, ChapterConfig>();
    /// <summary>
    /// A lookup miss never throws out of Get: the indexer's exception is caught, logged with the
    /// Id, and replaced by null.
    /// </summary>
    public static ChapterConfig Get(int Id) {
        try {
            return dictionary[Id];
        } catch(Exception) {
            Debug.LogError("ChapterConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, ChapterConfig> GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// With no entries this returns an empty array rather than null.
    /// </summary>
    public static int[] GetKeys() {
        int keyCount = dictionary.Keys.Count;
        int [] keys = new int[keyCount];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static ChapterConfig[] GetValues() {
        int valueCount = dictionary.Values.Count;
        ChapterConfig [] values = new ChapterConfig[valueCount];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
}
