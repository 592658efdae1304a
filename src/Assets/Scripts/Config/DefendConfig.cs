/*
 * Describes one defend-mode row (level, scores, armies, monster and skill ids, experience factors
 * and string fields) and keeps every row in a static dictionary keyed by Id. The static lookups
 * all share that one dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DefendConfig
{
	public int Id;
	public int Data;
	public int[] Score;
	public int[] Army;
	public int[] MonsterId;
	public int[] Skill;
	public int Level;
	public float[] ExpPer;
	public string Drop;
	public string Attr1;
	public string Attr2;
	public string Attr3;
	public float Reward;
	
	static Dictionary<int,DefendConfig> dictionary = new Dictionary<int, DefendConfig>();

    public static DefendConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch(Exception)
        {
            Debug.LogError("DefendConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int,DefendConfig> GetDictionary()
    {
        // Returns the live dictionary, not a copy, so any change made through it is seen by Get,
        // GetKeys and GetValues.
        return dictionary;
    }
    public static int[] GetKeys()
    {
        int len = dictionary.Keys.Count;
        int[] Keys = new int[len];
        dictionary.Keys.CopyTo(Keys, 0);
        return Keys;
    }
    public static DefendConfig[] GetValues()
    {
        int len = dictionary.Values.Count;
        DefendConfig[] Values = new DefendConfig[len];
        dictionary.Values.CopyTo(Values, 0);
        return Values;
    }
}
