/*
 * Sign-in rows keyed by Id, each pairing a SignDay count with a flat int item list, kept in a
 * static dictionary shared by all accessors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SignInActiveConfig
{
    public int Id; // id
    public int SignDay; // 签到次数
    /// <summary>
    /// Per the field comment the list is flat triples, so item k's head, id and num sit at 3k, 3k+1
    /// and 3k+2; the second item's id is at index 4.
    /// </summary>
    public int[] ItemList; // item1_head,item1_id,item1_num,...

    public static SignInActiveConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SignInActiveConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SignInActiveConfig> GetDictionary()
    {
        return dictionary;
    }
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static SignInActiveConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SignInActiveConfig[] values = new SignInActiveConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SignInActiveConfig> dictionary = new Dictionary<int, SignInActiveConfig>();
}
