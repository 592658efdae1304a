/*
 * Stores exchange rows of goods, a discount and prices in a static Id-keyed dictionary. Get logs
 * and returns null when the Id is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PetExchangeConfig   // 跟宠兑换商店表
{
	static Dictionary<int, PetExchangeConfig> dictionary = new Dictionary<int, PetExchangeConfig>();
	public int Id;   //序号
	public int[] Goods;   //商品
	public int Discount;   //打折
	/// <summary>
	/// Price and Goods are separate int arrays, and no rule here ties their lengths or how Discount
	/// is applied.
	/// </summary>
	public int[] Price;   //价格

	public static PetExchangeConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PetExchangeConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PetExchangeConfig> GetDictionary()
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

	public static PetExchangeConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PetExchangeConfig[] array = new PetExchangeConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
