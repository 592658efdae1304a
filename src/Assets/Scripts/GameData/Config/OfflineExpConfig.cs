/*
 * Holds offline-experience rows in a static dictionary keyed by Id. Get turns a missing Id into a
 * logged error and a null result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OfflineExpConfig   // 离线经验衡量表
{
	static Dictionary<int, OfflineExpConfig> dictionary = new Dictionary<int, OfflineExpConfig>();
	public int Id;   //序号
	public int Upper;   //收益上限
	/// <summary>
	/// Upper and Floor are independent ints. This class keeps no rule that Floor is at most Upper.
	/// </summary>
	public int Floor;   //收益下限
	public int RobotRate;   //单倍概率

	public static OfflineExpConfig Get(int Id)	
	{
		try {
			// The indexer throws KeyNotFoundException for an absent Id. The catch below swallows
			// it, so callers must test the result for null.
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("OfflineExpConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, OfflineExpConfig> GetDictionary()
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

	public static OfflineExpConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		OfflineExpConfig[] array = new OfflineExpConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
