/*
 * Stores rows with two activity id lists in a static dictionary keyed by Id; lookups by Id return
 * null when absent, and keys or values can be taken as copied arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class ActivityMergeConfig
{
    static Dictionary<int, ActivityMergeConfig> dictionary = new Dictionary<int, ActivityMergeConfig>();

    public int Id;
    public int[] ActivityList;
    public int[] ActivityList2;

    public static ActivityMergeConfig Get(int Id)
    {
		try
		{
			// A missing Id is caught, logged and turned into null.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("ActivityMergeConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, ActivityMergeConfig> GetDictionary()
    {
        return dictionary;
    }
    
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        // The array is sized from the current key count, so an empty dictionary gives an empty
        // array.
        int[] arr = new int[count];
        dictionary.Keys.CopyTo(arr, 0);
        return arr;
    }

    public static ActivityMergeConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ActivityMergeConfig[] arr = new ActivityMergeConfig[count];
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
