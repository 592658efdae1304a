/*
 * Keeps notice template rows in a static dictionary keyed by PresetId. A lookup of an absent key
 * logs an error and returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PresetNoticeConfig   // 预设公告表
{
	static Dictionary<int, PresetNoticeConfig> dictionary = new Dictionary<int, PresetNoticeConfig>();
	public int PresetId;   //预设公告id
	public int Grade;   //公告等级
	public int ActvSite;   //活动场次
	/// <summary>
	/// IsToday is an int, not a bool, and no set of allowed values is enforced here.
	/// </summary>
	public int IsToday;   //是否当天
	public int IntervalTime;   //间隔时间
	public int ShowTime;   //公告显示时间
	public string Content;   //公告内容

	public static PresetNoticeConfig Get(int PresetId)	
	{
		try {
			return dictionary[PresetId];
		} catch (Exception) 
		{
			Debug.LogError("PresetNoticeConfig not contains Id:" + PresetId);
			return null;
		}
	}
	
	public static Dictionary<int, PresetNoticeConfig> GetDictionary()
	{
		// Returns the live dictionary shared by all callers, so writes through it change what Get
		// finds.
		return dictionary;
	}
	public static int[] GetKeys()
	{
		int count = dictionary.Keys.Count;
		int[] array = new int[count];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static PresetNoticeConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PresetNoticeConfig[] array = new PresetNoticeConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
