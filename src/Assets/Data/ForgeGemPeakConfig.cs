/*
 * Stores upgrade costs, fragments and silver per Id, in one static Id-keyed dictionary that all
 * four static accessors share. Get fetches one row and GetDictionary exposes the live table.
 * GetKeys and GetValues snapshot the table into new arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class ForgeGemPeakConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 升级所需碎片
    /// </summary>
    public int UpgradeNeedGem;

    /// <summary>
    /// 升级所需银币
    /// </summary>
    public int UpgradeNeedMoney;

    public ForgeGemPeakConfig(){}

    private static Dictionary<int, ForgeGemPeakConfig> dictionary = new Dictionary<int, ForgeGemPeakConfig>();

    /// <summary>
    /// 获取指定ForgeGemPeakConfig数据对象
    /// </summary>
    /// <param name="Id">指定ForgeGemPeakConfig编号</param>
    /// <returns>指定ForgeGemPeakConfig数据对象, 若该编号ForgeGemPeakConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ForgeGemPeakConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            // Any exception from the lookup lands here, is logged through Debug.LogError and
            // yields null, so callers must check for null before reading fields.
            Debug.LogError("ForgeGemPeakConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ForgeGemPeakConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ForgeGemPeakConfig的字典容器</returns>
    public static Dictionary<int, ForgeGemPeakConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ForgeGemPeakConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // The array is sized from the current count, so an empty table gives a zero-length array.
        // Its order follows Dictionary enumeration, not sorted Id order.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ForgeGemPeakConfig的全部数据
    /// </summary>
    /// <returns>ForgeGemPeakConfig数组容器, 存放全部数据对象</returns>
    public static ForgeGemPeakConfig[] GetValues()
    {
        // The array holds the same objects the table holds, so editing a returned row changes it
        // for every later Get.
        ForgeGemPeakConfig[] configs = new ForgeGemPeakConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
