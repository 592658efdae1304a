/*
 * Holds recharge-package rows in a static dictionary keyed by Id. Get returns a row, or logs and
 * returns null when the Id is absent. GetKeys and GetValues return fresh arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable covers only the public instance fields. The static dictionary belongs to no
/// instance and is never serialized with a row.
/// </summary>
[System.Serializable]
public class PayConfig   // 直冲套餐
{
	static Dictionary<int, PayConfig> dictionary = new Dictionary<int, PayConfig>();
	public int Id;   //序号
	public string Name;   //字段名(XML对应的)
	public int Icon;   //图标
	public int Price;   //金额
	public int Diamond;   //等值货币
	public int FirstPayTimes;   //首充次数
	public int FirstPay;   //首充金额
	public int ExtraDiamond;   //额外赠送货币数
	public int VipLimit;   //VIP限制

	public static PayConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PayConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PayConfig> GetDictionary()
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

	public static PayConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PayConfig[] array = new PayConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
