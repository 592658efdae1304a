/*
 * Stores shop rows in a static dictionary keyed by Id. Get returns one row, or null after logging.
 * GetKeys and GetValues return snapshot arrays that later dictionary changes do not touch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MysteriousStoreConfig   // 神秘商店表
{
	static Dictionary<int, MysteriousStoreConfig> dictionary = new Dictionary<int, MysteriousStoreConfig>();
	public int Id;   //序号
	public int Type;   //类型  1道具 2武器 3战甲 4魔导书 5跟宠 6精灵
	public string TypeList;   //种类组
	public int TypeId;   //种类id
	public string Name;   //名称
	public int NameIcon;   //品质标志
	public int LevelLimit;   //等级限制
	/// <summary>
	/// Only data lives here: LevelLimit, SellNum and the VipLimitMin to VipLimitMax range are
	/// neither enforced nor checked for order in this class.
	/// </summary>
	public int SellNum;   //总限购数
	public int SellPrecondition;   //碎片合成前置条件
	public float[] Transform;   //角色视图偏移坐标
	public string Contents;   //内容
	public int OriPrice;   //原价
	public int Price;   //折扣价
	public int Power;   //战力
	public string SkillDesc;   //技能简介（显示为须圆框，十二字符内可换行）
	public string SkillDetailDesc;   //技能详情描述（使用“-”、参数符号进行配置）
	public int VipLimitMin;   //vip等级下限
	public int VipLimitMax;   //vip等级上限

	public static MysteriousStoreConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("MysteriousStoreConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, MysteriousStoreConfig> GetDictionary()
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

	public static MysteriousStoreConfig[] GetValues()
	{
		// Keys and Values of an unchanged Dictionary enumerate in the same order, so index i here
		// pairs with index i from GetKeys taken without changes in between.
		int count = dictionary.Values.Count;
		MysteriousStoreConfig[] array = new MysteriousStoreConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
