/*
 * Keeps recharge rows with a Name, Icon and Price in a static Id-keyed dictionary. Lookups of an
 * unknown Id log an error and return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PayCrystalConfig   // 元宝直冲
{
	static Dictionary<int, PayCrystalConfig> dictionary = new Dictionary<int, PayCrystalConfig>();
	public int Id;   //序号
	public string Name;   //字段名(XML对应的)
	public int Icon;   //图标
	public int Price;   //金额

	public static PayCrystalConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PayCrystalConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PayCrystalConfig> GetDictionary()
	{
		return dictionary;
	}
	public static int[] GetKeys()
	{
		// Count is read and the copy is made without a lock, so a dictionary changed in between on
		// another thread could make CopyTo throw.
		int count = dictionary.Keys.Count;
		int[] array = new int[count];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static PayCrystalConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PayCrystalConfig[] array = new PayCrystalConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
