/*
 * Holds pet rows in a static dictionary keyed by Id. Get returns one row, or logs and returns null
 * for an unknown Id. GetKeys and GetValues hand back snapshot arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PetConfig   // 宠物表
{
	static Dictionary<int, PetConfig> dictionary = new Dictionary<int, PetConfig>();
	public int Id;   //序号
	public string Name;   //名称
	public string Desc;   //描述
	public int Item;   //分解物
	public int Model;   //模型
	public int Star;   //进阶次数
	/// <summary>
	/// Level and MaxLevel are separate ints, and no check here keeps Level within MaxLevel.
	/// </summary>
	public int Level;   //强化级数
	public int MaxLevel;   //最大级数
	public string Decompose;   //分解
	public float[] Transform;   //角色视图偏移坐标
	public int[] Attr;   //属性
	public int[] AttrAdd;   //属性加成
	public int[] UpgradeCost;   //升级消耗
	public string Skill;   //技能
	/// <summary>
	/// Skill is one string, while SkillName and SkillIcon are arrays. This class does not relate
	/// their contents or lengths.
	/// </summary>
	public string[] SkillName;   //技能名称
	public int[] SkillIcon;   //技能图标

	public static PetConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PetConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PetConfig> GetDictionary()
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

	public static PetConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PetConfig[] array = new PetConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
