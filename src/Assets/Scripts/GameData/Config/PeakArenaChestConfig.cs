/*
 * Keeps chest rows, each a count and an item list, in a static dictionary keyed by Id. A missing
 * Id is logged and answered with null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PeakArenaChestConfig   // 巅峰战宝箱
{
	static Dictionary<int, PeakArenaChestConfig> dictionary = new Dictionary<int, PeakArenaChestConfig>();
	public int Id;   //序号
	public int KillNum;   //烛影斧影数量
	/// <summary>
	/// Nothing here ties ItemList's length to KillNum, and either can disagree with the other.
	/// </summary>
	public int[] ItemList;   //烛影/斧影列表

	public static PeakArenaChestConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PeakArenaChestConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PeakArenaChestConfig> GetDictionary()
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

	public static PeakArenaChestConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PeakArenaChestConfig[] array = new PeakArenaChestConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
