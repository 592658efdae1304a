/*
 * Stores activity board rows in a static dictionary keyed by Id; Get looks one up, GetDictionary
 * exposes the shared dictionary, and GetKeys and GetValues return copies.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class ActivityBoardConfig
{
    static Dictionary<int, ActivityBoardConfig> dictionary = new Dictionary<int, ActivityBoardConfig>();

    public int Id;
    public string Name;
    public string TimeDesc;
    public int Banner;
    public string OpenTime;
    public string EndTime;
    public int JumpTo;

    public static ActivityBoardConfig Get(int Id)
    {
		try
		{
			// When Id is absent the lookup throws, and the catch turns that into a logged error
			// and a null result.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("ActivityBoardConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, ActivityBoardConfig> GetDictionary()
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

    public static ActivityBoardConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ActivityBoardConfig[] arr = new ActivityBoardConfig[count];
        // An empty dictionary yields an empty array, not null.
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
