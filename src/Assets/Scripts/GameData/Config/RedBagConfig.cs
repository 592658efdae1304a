/*
 * Keeps red-envelope rule rows in a static dictionary keyed by Id. Get returns a row, or logs and
 * returns null for an unknown Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RedBagConfig   // 红包玩法条件
{
	static Dictionary<int, RedBagConfig> dictionary = new Dictionary<int, RedBagConfig>();
	public int Id;   //序号
	public string Name;   //红包类型名称
	public int VipLimit;   //vip等级限制
	/// <summary>
	/// MoneyMin, MoneyMax and MoneyStep are stored as given. This class does not check that the
	/// minimum is below the maximum or that the step is positive.
	/// </summary>
	public int MoneyMin;   //红包最小金额
	public int MoneyMax;   //红包最大金额
	public int MoneyStep;   //递增金额
	/// <summary>
	/// PersonMin and PersonMax likewise carry no ordering check here.
	/// </summary>
	public int PersonMin;   //红包最低人数
	public int PersonMax;   //红包最高人数
	public int Time;   //红包有效时间（单位：小时）
	public int Consume;   //全服红包消耗金额

	public static RedBagConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("RedBagConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, RedBagConfig> GetDictionary()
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

	public static RedBagConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		RedBagConfig[] array = new RedBagConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
