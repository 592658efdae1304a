/*
 * Four duel tables share one pattern: a serializable row class with public fields and a private
 * static dictionary from an int key to rows, read through static accessors. Get resolves a key to
 * a row, GetDictionary exposes the live dictionary, and GetKeys and GetValues copy its current
 * keys or rows into new arrays. Each class touches only its own dictionary.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 竞技段位奖励
/// </summary>
[Serializable]
public class DuelRankRewardConfig
{
    public int Id;
    public int RankMax;
    public int RankMin;
    public int[] Reward;

    /// <summary>
    /// One table per class for the whole process; being static, it is left out when a row instance
    /// is serialized.
    /// </summary>
    private static Dictionary<int, DuelRankRewardConfig> dictionary = new Dictionary<int, DuelRankRewardConfig>(); 
    /// <summary>
    /// The indexer throws KeyNotFoundException for an absent Id; the catch logs it and returns
    /// null, so Get(99) on a table without 99 yields null and callers must check.
    /// </summary>
    public static DuelRankRewardConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DuelRankRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Returns the same instance, not a copy, so entries added or removed through it are what Get
    /// and the array methods see.
    /// </summary>
    public static Dictionary<int, DuelRankRewardConfig> GetDictionary(){
        return dictionary;
    } 
    /// <summary>
    /// The array is sized from the current count and filled by CopyTo; an empty table gives an
    /// empty array, and no sorting is applied to the keys.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// While the table is unchanged between calls, index i here matches index i from GetKeys; the
    /// array is new, but it holds the same row objects, so editing a returned row edits the table.
    /// </summary>
    public static DuelRankRewardConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DuelRankRewardConfig[] list = new DuelRankRewardConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 竞技奖励
/// </summary>
[Serializable]
public class DuelRewardConfig
{
    public int Id;
    public int TopLevel;
    public int Gold;
    public int Exp;
    public int ChestID;
    public int FailGold;
    public int FailExp;

    private static Dictionary<int, DuelRewardConfig> dictionary = new Dictionary<int, DuelRewardConfig>(); 
    public static DuelRewardConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DuelRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, DuelRewardConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static DuelRewardConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DuelRewardConfig[] list = new DuelRewardConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 竞技机器人
/// </summary>
[Serializable]
public class DuelRobotConfig
{
    public int Rank;
    public int MapID;
    public int MonsterId;
    public int Level;
    public int Atk;
    public int Def;
    public long Hp;
    public int CrtDefNum;
    public int AgiNum;
    public int DexNum;
    public int CrtNum;
    public float CrtDmg;
    public int Lcc;
    public float[] ItemDrop;

    private static Dictionary<int, DuelRobotConfig> dictionary = new Dictionary<int, DuelRobotConfig>(); 
    /// <summary>
    /// This table is keyed by Rank, so the argument is looked up as a rank value.
    /// </summary>
    public static DuelRobotConfig Get(int Rank)
    {
        try{
            return dictionary[Rank];
        }catch(Exception){
            UnityEngine.Debug.LogError("DuelRobotConfig not contains Id:" + Rank);
            return null;
        }
    }
    public static Dictionary<int, DuelRobotConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static DuelRobotConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DuelRobotConfig[] list = new DuelRobotConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 竞技积分
/// </summary>
[Serializable]
public class DuelScoreConfig
{
    public int Id;
    public int RankMax;
    public int RankMin;
    public int Score;

    private static Dictionary<int, DuelScoreConfig> dictionary = new Dictionary<int, DuelScoreConfig>(); 
    public static DuelScoreConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DuelScoreConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, DuelScoreConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static DuelScoreConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DuelScoreConfig[] list = new DuelScoreConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}
