/*
 * Holds Id-to-Name rows in a static dictionary. A missing Id is logged and answered with null, and
 * keys or rows can be copied into new arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RedBagMsgConfig   // 红包公告
{
	static Dictionary<int, RedBagMsgConfig> dictionary = new Dictionary<int, RedBagMsgConfig>();
	public int Id;   //序号
	public string Name;   //玩家昵称

	public static RedBagMsgConfig Get(int Id)	
	{
		try {
			return dictionary[Id];
		} catch (Exception) 
		{
			Debug.LogError("RedBagMsgConfig not contains Id:" + Id);
			return null;
		}
	}
	
	public static Dictionary<int, RedBagMsgConfig> GetDictionary()
	{
		return dictionary;
	}
	public static int[] GetKeys()
	{
		int count = dictionary.Keys.Count;
		int[] array = new int[count];
		// CopyTo writes from index 0 into an array of exactly Count slots, so the result has no
		// empty tail.
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}

	public static RedBagMsgConfig[] GetValues()
	{
		int count = dictionary.Values.Count;
		RedBagMsgConfig[] array = new RedBagMsgConfig[count];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
