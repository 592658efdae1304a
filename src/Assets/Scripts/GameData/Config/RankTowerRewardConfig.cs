/*
 * Stores rank-reward rows in a static dictionary keyed by Id. Get logs and returns null for a
 * missing Id, and GetKeys and GetValues return snapshot arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RankTowerRewardConfig   // 排行爬塔奖励
{
	static Dictionary<int, RankTowerRewardConfig> dictionary = new Dictionary<int, RankTowerRewardConfig>();
	public int Id;   //序号
	/// <summary>
	/// RankMax and RankMin are plain ints with no ordering rule here, and no method in this class
	/// looks a rank up by range.
	/// </summary>
	public int RankMax;   //排行榜起始
	public int RankMin;   //排行榜结束
	public int[] Reward;   //奖励

	public static RankTowerRewardConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("RankTowerRewardConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, RankTowerRewardConfig> GetDictionary()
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

	public static RankTowerRewardConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		RankTowerRewardConfig[] array = new RankTowerRewardConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
