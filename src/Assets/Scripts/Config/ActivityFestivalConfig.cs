/*
 * Maps an Id to a static row holding a list of activity ids, with a null-returning lookup, direct
 * access to the shared dictionary, and copied key and value arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class ActivityFestivalConfig
{
    static Dictionary<int, ActivityFestivalConfig> dictionary = new Dictionary<int, ActivityFestivalConfig>();

    public int Id;
    public int[] ActivityList;

    public static ActivityFestivalConfig Get(int Id)
    {
		try
		{
			// A missing Id is caught and logged, and the method returns null.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("ActivityFestivalConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, ActivityFestivalConfig> GetDictionary()
    {
        return dictionary;
    }
    
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] arr = new int[count];
        dictionary.Keys.CopyTo(arr, 0);
        return arr;
    }

    public static ActivityFestivalConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        // Values are copied in the dictionary's enumeration order into a new array sized to the
        // current count.
        ActivityFestivalConfig[] arr = new ActivityFestivalConfig[count];
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
