/*
 * Keeps online-reward rows in a static Id-keyed dictionary. A missing Id is logged and answered
 * with null, and keys and rows can be copied out as arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnlineRewardConfig   // 在线领取表
{
	static Dictionary<int, OnlineRewardConfig> dictionary = new Dictionary<int, OnlineRewardConfig>();
	public int Id;   //序号
	public int Time;   //时间
	/// <summary>
	/// Reward is a flat int array, and its layout is neither parsed nor checked here.
	/// </summary>
	public int[] Reward;   //奖励

	public static OnlineRewardConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("OnlineRewardConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, OnlineRewardConfig> GetDictionary()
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

	public static OnlineRewardConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		OnlineRewardConfig[] array = new OnlineRewardConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
