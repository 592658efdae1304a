using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Data, Name and Model are null on a new instance until assigned; Data uses double, so its values
/// are not narrowed to int or float. UpgradeCost, FailDown and Transform stay raw strings.
/// </summary>
[System.Serializable]
public class ExcaliburConfig
{
    /// <summary>
    /// 编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 属性值[类型,值,必杀伤害加成,宠物攻击加成,属性绝对值加成,技能等级加成]
    /// </summary>
    public double[] Data;

    /// <summary>
    /// 属性显示
    /// </summary>
    public string DataFix;

    /// <summary>
    /// 名称
    /// </summary>
    public string[] Name;

    /// <summary>
    /// 升级概率
    /// </summary>
    public float UpgradeProb;

    /// <summary>
    /// 失败掉落
    /// </summary>
    public string FailDown;

    /// <summary>
    /// 能否保底
    /// </summary>
    public bool CanProtect;

    /// <summary>
    /// 消耗资源
    /// </summary>
    public string UpgradeCost;

    /// <summary>
    /// 显示物件
    /// </summary>
    public int[] Model;

    /// <summary>
    /// 坐标缩放
    /// </summary>
    public string Transform;

    public ExcaliburConfig(){}

    /// <summary>
    /// One static table per type, shared by every caller.
    /// </summary>
    private static Dictionary<int, ExcaliburConfig> dictionary = new Dictionary<int, ExcaliburConfig>();

    /// <summary>
    /// 获取指定ExcaliburConfig数据对象
    /// </summary>
    /// <param name="Id">指定ExcaliburConfig编号</param>
    /// <returns>指定ExcaliburConfig数据对象, 若该编号ExcaliburConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static ExcaliburConfig Get(int Id)
    {
        // A missing Id logs an error and returns null; Get never throws.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("ExcaliburConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取ExcaliburConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-ExcaliburConfig的字典容器</returns>
    public static Dictionary<int, ExcaliburConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取ExcaliburConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取ExcaliburConfig的全部数据
    /// </summary>
    /// <returns>ExcaliburConfig数组容器, 存放全部数据对象</returns>
    public static ExcaliburConfig[] GetValues()
    {
        // Shallow copy: same config objects as the table.
        ExcaliburConfig[] configs = new ExcaliburConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
