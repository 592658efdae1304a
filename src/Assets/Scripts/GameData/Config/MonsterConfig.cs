/*
 * Keeps monster rows in a static Id-keyed dictionary that all callers share. Get returns a row,
 * or, for an unknown Id, logs an error and returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MonsterConfig   // 生物表
{
	static Dictionary<int, MonsterConfig> dictionary = new Dictionary<int, MonsterConfig>();
	public int Id;   //序号
	public string MonsterName;   //生物名称
	public string MonsterTitle;   //生物头衔
	public string MonsterDesc;   //生物描述
	public int MonsterSrc;   //生物原型
	public float ModelScale;   //模型缩放倍率
	public int HeadIcon;   //小头像
	public float[] Translate;   //角色视图偏移坐标

	public static MonsterConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("MonsterConfig not contains Id:" + Id);
			return null;
		}
	}
	
	/// <summary>
	/// Returns the live dictionary, not a copy, so anything a caller adds or removes is seen at
	/// once by Get, GetKeys and GetValues.
	/// </summary>
	public static Dictionary<int, MonsterConfig> GetDictionary()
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

	public static MonsterConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		MonsterConfig[] array = new MonsterConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
