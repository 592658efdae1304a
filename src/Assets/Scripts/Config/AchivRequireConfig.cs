/*
 * Keeps requirement rows in a static dictionary keyed by Id, with a logging lookup that returns
 * null on a missing Id, plus the live dictionary and copied key and value arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class AchivRequireConfig
{
    static Dictionary<int, AchivRequireConfig> dictionary = new Dictionary<int, AchivRequireConfig>();

    public int Id;
    public int CountType;
    public string AchivDesc;
    public int JumpTo;

    public static AchivRequireConfig Get(int Id)
    {
		try
		{
			// An unknown Id is caught, logged with that Id, and answered with null.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("AchivRequireConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, AchivRequireConfig> GetDictionary()
    {
        return dictionary;
    }
    
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] arr = new int[count];
        dictionary.Keys.CopyTo(arr, 0);
        // The returned array is a fresh copy, so changing it does not alter the dictionary.
        return arr;
    }

    public static AchivRequireConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        AchivRequireConfig[] arr = new AchivRequireConfig[count];
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
