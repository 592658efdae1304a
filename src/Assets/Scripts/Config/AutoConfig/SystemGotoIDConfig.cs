/*
 * Maps an Id to a name in a static dictionary with lookup and copy accessors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SystemGotoIDConfig
{
    public int Id; // id
    public string Name; // name

    /// <summary>
    /// There is no try/catch here, so an unknown Id raises KeyNotFoundException to the caller
    /// rather than returning null.
    /// </summary>
    public static SystemGotoIDConfig Get(int Id)
    {
        return dictionary[Id];
    }
    public static Dictionary<int, SystemGotoIDConfig> GetDictionary()
    {
        return dictionary;
    }
    /// <summary>
    /// Returns a new array sized to the current key count.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static SystemGotoIDConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        SystemGotoIDConfig[] values = new SystemGotoIDConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, SystemGotoIDConfig> dictionary = new Dictionary<int, SystemGotoIDConfig>();
}
