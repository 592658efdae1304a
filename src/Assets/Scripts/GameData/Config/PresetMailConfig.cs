/*
 * Holds mail template rows in a static dictionary keyed by PresetId, not by a field named Id. Get
 * logs a missing key and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PresetMailConfig   // 预设邮件表
{
	static Dictionary<int, PresetMailConfig> dictionary = new Dictionary<int, PresetMailConfig>();
	public int PresetId;   //预设邮件id
	public int Type;   //邮件类型
	public string Title;   //邮件标题
	public string Content;   //邮件内容

	public static PresetMailConfig Get(int PresetId)	
	{
		try {
			return dictionary[PresetId];
		} catch (Exception) 
		{
			// The message says "Id:" but prints the PresetId that was requested.
			Debug.LogError("PresetMailConfig not contains Id:" + PresetId);
			return null;
		}
	}
	
	public static Dictionary<int, PresetMailConfig> GetDictionary()
	{
		return dictionary;
	}
	/// <summary>
	/// Keys here are PresetId values, copied into a new array sized from Count.
	/// </summary>
	public static int[] GetKeys()
	{
		int count = dictionary.Keys.Count;
		int[] array = new int[count];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static PresetMailConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PresetMailConfig[] array = new PresetMailConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
