/*
 * Sign-in rows keyed by Id, each with three fixed item slots of head, id and num, stored in one
 * static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SignInConfig
{
    public int Id; // id
    /// <summary>
    /// The slots are separate int fields rather than an array, so code that walks the items must
    /// name each field explicitly.
    /// </summary>
    public int Item1_Head; // item1_head
    public int Item1_Id; // item1_id
    public int Item1_Num; // item1_num
    public int Item2_Head; // item2_head
    public int Item2_Id; // item2_id
    public int Item2_Num; // item2_num
    public int Item3_Head; // item3_head
    public int Item3_Id; // item3_id
    public int Item3_Num; // item3_num

    /// <summary>
    /// Returns null with an error log when the Id is absent.
    /// </summary>
    public static SignInConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("SignInConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, SignInConfig> GetDictionary()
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
    /// <summary>
    /// New array, but it holds the same row instances.
    /// </summary>
    public static SignInConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SignInConfig[] values = new SignInConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SignInConfig> dictionary = new Dictionary<int, SignInConfig>();
}
