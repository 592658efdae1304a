/*
 * Holds ItemTitleConfig records, including several int arrays, in a shared static dictionary keyed
 * by int, with lookup through Get and full access through GetDictionary, GetKeys and GetValues.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemTitleConfig
{
    public int Id;
    public int ItemType;
    public string Name;
    public string Desc;
    public int Icon;
    public string GetDesc;
    public int TitleImage;
    public int Quality;
    public string Decompose;
    /// <summary>
    /// These arrays stay null on an instance made with new until assigned, so code reading Attr,
    /// AttrAdd or IntensifyType may need a null check.
    /// </summary>
    public int[] Attr;
    public int[] AttrAdd;
    public int MaxLevel;
    public int[] IntensifyType;

    /// <summary>
    /// 获取配置
    /// </summary>
	public static ItemTitleConfig Get(int Id) 
    {
        try 
        {
            // A failed lookup is caught, logged with its Id, and turned into a null return.
            return dictionary[Id];
        } 
        catch (System.Exception)
        {
            Debug.LogError("ItemTitleConfig not contains Id:" + Id);
        }

		return null;
	}

    public static Dictionary<int, ItemTitleConfig> GetDictionary()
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

    public static ItemTitleConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        ItemTitleConfig[] result = new ItemTitleConfig[count];
        dictionary.Values.CopyTo(result, 0);
        return result;
    }

    private static Dictionary<int, ItemTitleConfig> dictionary = new Dictionary<int, ItemTitleConfig>();
}
