/*
 * Stores shop rows of parallel Item and Price arrays in a static dictionary keyed by Id. Get lets
 * a missing key throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PeakArenaShopConfig   // 巅峰战荣誉点
{
	static Dictionary<int, PeakArenaShopConfig> dictionary = new Dictionary<int, PeakArenaShopConfig>();
	public int Id;   //序号
	public int[] Item;   //物品
	/// <summary>
	/// Price is meant to pair by index with Item, but nothing here checks that the two lengths
	/// match.
	/// </summary>
	public int[] Price;   //物品对应价格

	public static PeakArenaShopConfig Get(int Id)	
	{
		return dictionary[Id];
	}
	
	public static Dictionary<int, PeakArenaShopConfig> GetDictionary()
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

	public static PeakArenaShopConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PeakArenaShopConfig[] array = new PeakArenaShopConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
