/*
 * Describes one reward row for a rank band from RankMin to RankMax, with a description and
 * separate win and fail reward strings. Every row sits in one static dictionary keyed by Id, which
 * all the static getters read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DefendRewardConfig
{
	public int Id;
	public int RankMax;
	public int RankMin;
	public string Desc;
	public string RewardWin;
	public string RewardFail;
	
	static Dictionary<int,DefendRewardConfig> dictionary = new Dictionary<int, DefendRewardConfig>();

    public static DefendRewardConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch(Exception)
        {
            Debug.LogError("DefendRewardConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int,DefendRewardConfig> GetDictionary()
    {
        return dictionary;
    }
    public static int[] GetKeys()
    {
        // The array is sized from the current key count before copying, so an empty dictionary
        // yields an empty array.
        int len = dictionary.Keys.Count;
        int[] Keys = new int[len];
        dictionary.Keys.CopyTo(Keys, 0);
        return Keys;
    }
    /// <summary>
    /// Values follow the dictionary's enumeration order, which matches GetKeys as long as the
    /// dictionary is unchanged between the two calls.
    /// </summary>
    public static DefendRewardConfig[] GetValues()
    {
        int len = dictionary.Values.Count;
        DefendRewardConfig[] Values = new DefendRewardConfig[len];
        dictionary.Values.CopyTo(Values, 0);
        return Values;
    }
}
