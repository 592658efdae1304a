/*
 * Provides IntensifyConfig records, each a flat mix of int and string fields, from one static
 * dictionary keyed by int. It offers per-key lookup and bulk listings that copy keys or values
 * into new arrays.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IntensifyConfig
{
    public int Id;
    public int Type;
    public string SystemName;
    public int SystemIcon;
    public string SystemDesc;
    public int JumpId;
    public int StarType;
    public int StarNum;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static IntensifyConfig Get(int Id) 
    {
        try 
        {
            // A miss logs the requested Id to the Unity console and yields null rather than an
            // exception.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("IntensifyConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, IntensifyConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] result = new int[count];
        // Count is read just before the copy, so the array holds exactly the keys present at that
        // moment.
        dictionary.Keys.CopyTo(result, 0);
        return result;
    }

    public static IntensifyConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        IntensifyConfig[] result = new IntensifyConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, IntensifyConfig> dictionary = new Dictionary<int, IntensifyConfig>();
}
