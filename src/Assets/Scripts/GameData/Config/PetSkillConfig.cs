/*
 * Holds pet skill rows in a static dictionary keyed by Id. Get returns a row, or null after
 * logging an error for an unknown Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PetSkillConfig   // 宠物技能
{
	static Dictionary<int, PetSkillConfig> dictionary = new Dictionary<int, PetSkillConfig>();
	public int Id;   //序号
	public int Attr;   //技能属性类型
	public string Name;   //技能名称
	public string Desc;   //技能描述

	public static PetSkillConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PetSkillConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PetSkillConfig> GetDictionary()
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

	/// <summary>
	/// Returns a new array each call, so sorting or editing it leaves the dictionary unchanged,
	/// although the row objects inside are shared.
	/// </summary>
	public static PetSkillConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PetSkillConfig[] array = new PetSkillConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
