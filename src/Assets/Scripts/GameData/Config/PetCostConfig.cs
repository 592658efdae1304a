/*
 * Keeps pet upgrade cost rows in a static dictionary keyed by Id. An absent Id is logged and gives
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PetCostConfig   // 宠物强化消耗
{
	static Dictionary<int, PetCostConfig> dictionary = new Dictionary<int, PetCostConfig>();
	public int Id;   //等级
	public int[] CostList;   //消耗

	public static PetCostConfig Get(int Id)	
	{
		try {
			// A miss raises KeyNotFoundException inside the try. The catch logs it and returns
			// null, so nothing propagates to the caller.
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PetCostConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PetCostConfig> GetDictionary()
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

	public static PetCostConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PetCostConfig[] array = new PetCostConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
