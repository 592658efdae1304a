/*
 * Indexes name rows by their Name1 string in a static dictionary, so two rows with the same Name1
 * cannot both be held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NamePoolConfig   // 名字库表
{
	static Dictionary<string, NamePoolConfig> dictionary = new Dictionary<string, NamePoolConfig>();
	public string Name1;   //姓
	public string Name2;   //名

	public static NamePoolConfig Get(string Name1)	
	{
		// No catch here: a missing key throws KeyNotFoundException, and a null key throws
		// ArgumentNullException, straight to the caller.
		return dictionary[Name1];
	}
	
	public static Dictionary<string, NamePoolConfig> GetDictionary()
	{
		return dictionary;
	}
	public static string[] GetKeys()
	{
		int count = dictionary.Keys.Count;
		string[] array = new string[count];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static NamePoolConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		NamePoolConfig[] array = new NamePoolConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
