/*
 * Keeps LoginRndName2Config rows, each an int Id and a Name2 string, in one static dictionary
 * keyed by int, shared by all callers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LoginRndName2Config
{
    public int Id;
    public string Name2;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static LoginRndName2Config Get(int Id) 
    {
        try 
        {
            // A key that is not present is logged and yields null instead of an exception.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("LoginRndName2Config not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, LoginRndName2Config> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static LoginRndName2Config[] GetValues()
    {
        int count = dictionary.Values.Count;
        LoginRndName2Config[] result = new LoginRndName2Config[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    /// <summary>
    /// Starts empty, so every Get logs and returns null until entries are placed in it.
    /// </summary>
    private static Dictionary<int, LoginRndName2Config> dictionary = new Dictionary<int, LoginRndName2Config>();
}
