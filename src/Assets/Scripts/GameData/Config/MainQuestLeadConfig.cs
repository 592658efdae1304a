/*
 * Holds quest-lead rows in one static dictionary keyed by Id and shared by every caller. Get
 * returns a row, or logs an error and returns null for an unknown Id. GetKeys and GetValues copy
 * the current contents into new arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MainQuestLeadConfig   // 主线副本引导
{
	static Dictionary<int, MainQuestLeadConfig> dictionary = new Dictionary<int, MainQuestLeadConfig>();
	public int Id;   //序号
	public string Name;   //副本名称
	public string Desc;   //副本描述
	public int Banner;   //副本横幅
	/// <summary>
	/// UnitList, DescList, IconList and JumpList are separate arrays, and nothing here checks that
	/// their lengths match.
	/// </summary>
	public string[] UnitList;   //通关生物组(士兵|怪物|英雄)[IIDs]
	public string[] DescList;   //通关生物描述组[strs]
	public int[] IconList;   //通关生物头像组[IIDs]
	public int[] JumpList;   //跳转编号组[IIDs]

	public static MainQuestLeadConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("MainQuestLeadConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, MainQuestLeadConfig> GetDictionary()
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

	public static MainQuestLeadConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		MainQuestLeadConfig[] array = new MainQuestLeadConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
