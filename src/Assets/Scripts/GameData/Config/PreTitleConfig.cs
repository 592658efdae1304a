/*
 * Stores title rows in a static dictionary keyed by Id. An unknown Id is logged and answered with
 * null, and keys or rows can be copied into arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PreTitleConfig   // 预览称号表
{
	static Dictionary<int, PreTitleConfig> dictionary = new Dictionary<int, PreTitleConfig>();
	public int Id;   //序号
	public string Name;   //名称
	/// <summary>
	/// StartLv and EndLv are independent ints, and this class keeps no rule that StartLv is at most
	/// EndLv.
	/// </summary>
	public int StartLv;   //开始等级
	public int EndLv;   //结束等级
	public int Model;   //模型

	public static PreTitleConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PreTitleConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PreTitleConfig> GetDictionary()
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

	public static PreTitleConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PreTitleConfig[] array = new PreTitleConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
