/*
 * Holds rebirth rows in a static dictionary keyed by Id. Each row carries costs, rewards, stat
 * bonuses and the thresholds with their tiers for several conditions. Get logs an unknown Id and
 * returns null, and GetKeys and GetValues copy the table out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RebornConfig   // 转生表
{
	static Dictionary<int, RebornConfig> dictionary = new Dictionary<int, RebornConfig>();
	public int Id;   //转生ID
	public int Lv;   //转生等级
	public int MaxLv;   //最大转生级数
	/// <summary>
	/// Cost is one flat int array. Any id-and-count pairing lives in its layout only and is not
	/// parsed here.
	/// </summary>
	public int[] Cost;   //转生消耗{[道具ID,道具数量]}
	public int Cultivate;   //转生奖励(修为)
	public int[] Reward;   //转生奖励(一次性奖励,过渡用的可在前端取得,进度轴位置)
	public int[] Data;   //转生属性
	public int[] Cond;   //转生条件
	public int LastLv;   //继承人物的等级
	public int[] ExceptionLevel;   //异常值(用逗号)
	public int RedEqpLevel;   //至少1件装备强化等级
	public string Desc;   //转生描述
	public int TopStreng;   //强化提升
	public int TopStar;   //进阶提升
	public int TopGem;   //宝石提升
	public int TopWing;   //飞翼提升
	public int TopSkill;   //技能提升
	public int TopPet;   //跟宠提升
	public int TopTrump;   //宝物提升
	public int TopTitle;   //称号提升
	public int TopTower;   //爬塔提升
	public float ExpPer;   //经验加成
	public float CultivatePer;   //修为加成
	public int StandLv;   //人物等级条件
	/// <summary>
	/// Each condition is stored as a level int, a float ratio and a float tier array. How they
	/// combine is not computed in this class.
	/// </summary>
	public float StandLvPer;   //人物等级对比
	public float[] StandLvList;   //人物等级梯度配置
	public int StandStage;   //人物境界条件
	public float StandStagePer;   //人物境界对比
	public float[] StandStageList;   //人物境界梯度配置
	public int StandEqpDung;   //装备副本
	public float StandEqpDungPer;   //副本对比
	public float[] StandEqpDungList;   //副本梯度配置
	public int StandEqp;   //装备数量
	public float StandEqpPer;   //装备对比
	public float[] StandEqpList;   //装备梯度配置

	public static RebornConfig Get(int Id)	
	{
		try {
			// Rows are returned by reference, so changing a field on the result changes it for
			// every later Get of the same Id.
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("RebornConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, RebornConfig> GetDictionary()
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

	public static RebornConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		RebornConfig[] array = new RebornConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
