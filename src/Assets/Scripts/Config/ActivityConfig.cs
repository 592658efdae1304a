/*
 * Keeps activity rows in a static dictionary keyed by Id and serves lookups by Id, the dictionary
 * itself, or array copies of its keys and values.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class ActivityConfig
{
    static Dictionary<int, ActivityConfig> dictionary = new Dictionary<int, ActivityConfig>();

    public int Id;
    public string TypeName;
    public string ListName;
    public int Duration;

    public static ActivityConfig Get(int Id)
    {
		try
		{
			// A missing Id is caught, logged and answered with null instead of an exception.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("ActivityConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, ActivityConfig> GetDictionary()
    {
        // Callers get the same dictionary instance, not a copy.
        return dictionary;
    }
    
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] arr = new int[count];
        dictionary.Keys.CopyTo(arr, 0);
        return arr;
    }

    public static ActivityConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ActivityConfig[] arr = new ActivityConfig[count];
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
