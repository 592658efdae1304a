/*
 * Holds rank-reward rows in a static Id-keyed dictionary. Unlike most tables here, Get does not
 * catch a missing Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PeakArenaScoreConfig   // 巅峰战排行奖励
{
	static Dictionary<int, PeakArenaScoreConfig> dictionary = new Dictionary<int, PeakArenaScoreConfig>();
	public int Id;   //序号
	/// <summary>
	/// RankMax and RankMin are plain ints, and this class keeps no rule about which is larger.
	/// </summary>
	public int RankMax;   //排行起始
	public int RankMin;   //排行截至
	public int PlayerHonor;   //玩家荣誉
	public int PlayerGold;   //玩家荣誉点
	public int OpponentHonor;   //常规对手
	public int OpponentGold;   //荣誉点(常规对手)

	public static PeakArenaScoreConfig Get(int Id)	
	{
		// Without a try block, an unknown Id throws KeyNotFoundException to the caller instead of
		// logging and returning null.
		return dictionary[Id];
	}
	
	public static Dictionary<int, PeakArenaScoreConfig> GetDictionary()
	{
		return dictionary;
	}
	public static int[] GetKeys()
	{
		int count = dictionary.Keys.Count;
		int[] array = new int[count];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static PeakArenaScoreConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PeakArenaScoreConfig[] array = new PeakArenaScoreConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
