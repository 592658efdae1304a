/*
 * Keeps LoginRndName1Config rows, each an int Id and a Name1 string, in a static int-keyed
 * dictionary, with lookup by key and listing of all keys or values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LoginRndName1Config
{
    public int Id;
    public string Name1;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static LoginRndName1Config Get(int Id) 
    {
        try 
        {
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("LoginRndName1Config not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, LoginRndName1Config> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        // Key order here is the dictionary's enumeration order and lines up with GetValues only
        // while the table is unchanged.
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static LoginRndName1Config[] GetValues()
    {
        int count = dictionary.Values.Count;
        LoginRndName1Config[] result = new LoginRndName1Config[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, LoginRndName1Config> dictionary = new Dictionary<int, LoginRndName1Config>();
}
