/*
 * Holds rows with one activity id list in a static dictionary keyed by Id, offering a logging
 * lookup, the live dictionary, and fresh arrays of keys and values.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class ActivityStartConfig
{
    static Dictionary<int, ActivityStartConfig> dictionary = new Dictionary<int, ActivityStartConfig>();

    public int Id;
    public int[] ActivityList;

    public static ActivityStartConfig Get(int Id)
    {
		try
		{
			// An absent Id is caught, logged and answered with null.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("ActivityStartConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, ActivityStartConfig> GetDictionary()
    {
        // The shared dictionary is returned as is, so edits through it are seen by every later
        // lookup.
        return dictionary;
    }
    
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] arr = new int[count];
        dictionary.Keys.CopyTo(arr, 0);
        return arr;
    }

    public static ActivityStartConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ActivityStartConfig[] arr = new ActivityStartConfig[count];
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
