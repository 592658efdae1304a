/*
 * Maps an Id to a row of goods ids through one static dictionary. A lookup of a missing Id logs an
 * error and yields null rather than throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MysteriousMonthConfig   // 神秘商店每月出售时间
{
	static Dictionary<int, MysteriousMonthConfig> dictionary = new Dictionary<int, MysteriousMonthConfig>();
	public int Id;   //开服第几月
	public int[] GoodsId;   //商品id

	public static MysteriousMonthConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("MysteriousMonthConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, MysteriousMonthConfig> GetDictionary()
	{
		return dictionary;
	}
	public static int[] GetKeys()
	{
		int count = dictionary.Keys.Count;
		int[] array = new int[count];
		// The array is sized from Count just before, so it holds exactly one slot per key. An
		// empty table gives a zero-length array.
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static MysteriousMonthConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		MysteriousMonthConfig[] array = new MysteriousMonthConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
