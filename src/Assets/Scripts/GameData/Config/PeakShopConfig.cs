/*
 * Keeps shop rows in a static Id-keyed dictionary. Get logs a missing Id and returns null, and
 * keys or rows can be copied into arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PeakShopConfig   // 巅峰商店表
{
	static Dictionary<int, PeakShopConfig> dictionary = new Dictionary<int, PeakShopConfig>();
	public int Id;   //序号
	/// <summary>
	/// Item and Price are held as raw strings, not arrays, and this class does no splitting or
	/// parsing of them.
	/// </summary>
	public string Item;   //物品id
	public string Price;   //元宝价格[IIDs]
	public int Inventory;   //库存量
	public int Time;   //时限

	public static PeakShopConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PeakShopConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PeakShopConfig> GetDictionary()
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

	public static PeakShopConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PeakShopConfig[] array = new PeakShopConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
