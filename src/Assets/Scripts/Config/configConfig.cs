/*
 * Stores name and value string rows in a static dictionary keyed by the Varname string, and reads
 * them back by name, as the live dictionary, or as copied arrays. Value is kept as text, so
 * converting it to a number or another type is left to each caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class configConfig
{
    public string Varname;//Varname
    public string Desc;//desc
    public string Value;//value
    private static Dictionary<string, configConfig> dictionary = new Dictionary<string, configConfig>();

    /// <summary>
    /// No catch here: an unknown name throws KeyNotFoundException, and a null name throws
    /// ArgumentNullException. Lookups match exact case, because the dictionary uses the default
    /// string comparer.
    /// </summary>
    public static configConfig Get(string Varname)
    {
        return dictionary[Varname];
    }

    public static Dictionary<string, configConfig> GetDictionary()
    {
        return dictionary;
    }

    public static string[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        string[] array = new string[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    public static configConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        configConfig[] array = new configConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
