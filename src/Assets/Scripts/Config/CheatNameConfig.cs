/*
 * Holds rows of an Id-to-Name table in one static dictionary keyed by Id. Static getters read it:
 * Get returns one row or null, and the key and value getters return fresh array copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CheatNameConfig
{
	public int Id;
	public string Name;
	
	static Dictionary<int,CheatNameConfig> dictionary = new Dictionary<int, CheatNameConfig>();

    public static CheatNameConfig Get(int Id)
    {
        try
        {
            // A missing Id makes the indexer throw; the catch logs it and returns null, so callers
            // must check for null.
            return dictionary[Id];
        }
        catch(Exception)
        {
            Debug.LogError("CheatNameConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int,CheatNameConfig> GetDictionary()
    {
        return dictionary;
    }
    public static int[] GetKeys()
    {
        int len = dictionary.Keys.Count;
        int[] Keys = new int[len];
        dictionary.Keys.CopyTo(Keys, 0);
        return Keys;
    }
    public static CheatNameConfig[] GetValues()
    {
        int len = dictionary.Values.Count;
        CheatNameConfig[] Values = new CheatNameConfig[len];
        dictionary.Values.CopyTo(Values, 0);
        return Values;
    }
}
