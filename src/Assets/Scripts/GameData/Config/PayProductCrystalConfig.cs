/*
 * Holds product rows with a No, Price, texts and a ProductId string in a static Id-keyed
 * dictionary. Get returns null after logging when the Id is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PayProductCrystalConfig   // 元宝直充礼包
{
	static Dictionary<int, PayProductCrystalConfig> dictionary = new Dictionary<int, PayProductCrystalConfig>();
	public int Id;   //序号
	public int No;   //编号（1-98）
	public int Price;   //金额
	public string Title;   //直充礼包标题
	public string Desc;   //直充礼包描述
	public string ProductId;   //商品ID

	public static PayProductCrystalConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PayProductCrystalConfig not contains Id:" + Id);
			// The message carries the requested Id, and the method still returns normally, so a
			// missing row shows up only in the log and as null.
			return null;
		}
	}
	
	public static Dictionary<int, PayProductCrystalConfig> GetDictionary()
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

	public static PayProductCrystalConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PayProductCrystalConfig[] array = new PayProductCrystalConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
