/*
 * Holds achievement rows in a static dictionary keyed by Id and offers lookup by Id, the live
 * dictionary, or copied arrays of its keys and values; all access goes through these static
 * members.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.General;
//该代码为工具自动生成的,请不要手动修改

[System.Serializable]
public class AchievementConfig
{
    static Dictionary<int, AchievementConfig> dictionary = new Dictionary<int, AchievementConfig>();

    public int Id;
    public int Type;
    public string AchivName;
    public string AchivDesc;
    public int AchivIcon;
    public int GotoId;
    public int ConditionType;
    public int[] Condition;
    public int[] Reward1;
    public int[] Reward1Num;
    public int[] Reward2;
    public int[] Reward2Num;

    public static AchievementConfig Get(int Id)
    {
		try
		{
			// A missing Id is caught, logged and answered with null, so callers must check the
			// result.
			return dictionary[Id];
		}
		catch(System.Exception ex)
		{
			Debug.LogError("AchievementConfig not contains Id:" + Id);
			return null;
		}
    }

    public static Dictionary<int, AchievementConfig> GetDictionary()
    {
        // Returns the shared dictionary itself, so changes made through it affect every later Get.
        return dictionary;
    }
    
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] arr = new int[count];
        // Keys are copied into a new array in the dictionary's enumeration order.
        dictionary.Keys.CopyTo(arr, 0);
        return arr;
    }

    public static AchievementConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        AchievementConfig[] arr = new AchievementConfig[count];
        dictionary.Values.CopyTo(arr, 0);
        return arr;
    }
}
