/*
 * Stores LoginRndNameConfig pairs in a static dictionary keyed by string rather than int. It
 * offers lookup, the live dictionary, and copied key and value arrays.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LoginRndNameConfig
{
    public string Name1;
    public string Name2;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static LoginRndNameConfig Get(string Name1) 
    {
		// No catch here: a name that is not a key throws KeyNotFoundException, and a null name
		// throws ArgumentNullException.
		return dictionary[Name1];
	}

    public static Dictionary<string, LoginRndNameConfig> GetDictionary()
    {
        return dictionary;
    }

    public static string[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        string[] result = new string[count];
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static LoginRndNameConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        LoginRndNameConfig[] result = new LoginRndNameConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<string, LoginRndNameConfig> dictionary = new Dictionary<string, LoginRndNameConfig>();
}
