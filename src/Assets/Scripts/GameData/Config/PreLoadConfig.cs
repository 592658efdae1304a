/*
 * Keeps Id-to-Path rows in a static dictionary. Get logs a missing Id and returns null, and
 * GetValues copies all rows out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PreLoadConfig   // 预加载配置
{
	static Dictionary<int, PreLoadConfig> dictionary = new Dictionary<int, PreLoadConfig>();
	public int Id;   //序号
	/// <summary>
	/// Path is held as a plain string, and nothing here checks or resolves it.
	/// </summary>
	public string Path;   //路径

	public static PreLoadConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("PreLoadConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, PreLoadConfig> GetDictionary()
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

	public static PreLoadConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		PreLoadConfig[] array = new PreLoadConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
