/*
 * Stores product rows in a static dictionary keyed by Id. Get logs and returns null for a missing
 * Id, and the other members expose or copy the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PayProductConfig   // 直充礼包
{
	static Dictionary<int, PayProductConfig> dictionary = new Dictionary<int, PayProductConfig>();
	public int Id;   //序号
	/// <summary>
	/// The 1–98 range in the existing comment is not enforced. Any int is stored as given.
	/// </summary>
	public int No;   //编号（1-98）
	public int Price;   //美元
	public string Title;   //直充礼包标题
	public string Desc;   //直充礼包描述
	public string ProductId;   //商品ID

	public static PayProductConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PayProductConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PayProductConfig> GetDictionary()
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

	public static PayProductConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PayProductConfig[] array = new PayProductConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
