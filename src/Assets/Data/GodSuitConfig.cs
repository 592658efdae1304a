using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Attr and Transform are null on a new instance until assigned. The three task slots are separate
/// TaskIDn/TaskNumn pairs, each ID kept beside its target.
/// </summary>
[System.Serializable]
public class GodSuitConfig
{
    /// <summary>
    /// 装备编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 装备部位
    /// </summary>
    public int Class;

    /// <summary>
    /// 前置条件
    /// </summary>
    public int PreActivate;

    /// <summary>
    /// 装备名称
    /// </summary>
    public string Name;

    /// <summary>
    /// 简化名
    /// </summary>
    public string LiteName;

    /// <summary>
    /// 动作
    /// </summary>
    public int Action;

    /// <summary>
    /// 格子图标
    /// </summary>
    public int SuitIcon;

    /// <summary>
    /// 穿戴模型
    /// </summary>
    public int SuitModel;

    /// <summary>
    /// 手持模型
    /// </summary>
    public int WeaponModel;

    /// <summary>
    /// 属性类型
    /// </summary>
    public int[] Attr;

    /// <summary>
    /// 坐标缩放
    /// </summary>
    public float[] Transform;

    /// <summary>
    /// 进阶条件1
    /// </summary>
    public int TaskID1;

    /// <summary>
    /// 1目标值
    /// </summary>
    public int TaskNum1;

    /// <summary>
    /// 进阶条件2
    /// </summary>
    public int TaskID2;

    /// <summary>
    /// 2目标值
    /// </summary>
    public int TaskNum2;

    /// <summary>
    /// 进阶条件3
    /// </summary>
    public int TaskID3;

    /// <summary>
    /// 3目标值
    /// </summary>
    public int TaskNum3;

    /// <summary>
    /// 一键进阶
    /// </summary>
    public int OneKeyID;

    /// <summary>
    /// 价格（下标5）
    /// </summary>
    public int OneKeyNum;

    /// <summary>
    /// Public and parameterless, so reflection-based mappers can create an instance and then set
    /// the public fields.
    /// </summary>
    public GodSuitConfig(){}

    /// <summary>
    /// Static table shared by every caller; Unity does not serialize statics.
    /// </summary>
    private static Dictionary<int, GodSuitConfig> dictionary = new Dictionary<int, GodSuitConfig>();

    /// <summary>
    /// 获取指定GodSuitConfig数据对象
    /// </summary>
    /// <param name="Id">指定GodSuitConfig编号</param>
    /// <returns>指定GodSuitConfig数据对象, 若该编号GodSuitConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GodSuitConfig Get(int Id)
    {
        // A missing key throws inside; the catch logs it and returns null, so Get itself never
        // throws.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GodSuitConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GodSuitConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GodSuitConfig的字典容器</returns>
    public static Dictionary<int, GodSuitConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GodSuitConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GodSuitConfig的全部数据
    /// </summary>
    /// <returns>GodSuitConfig数组容器, 存放全部数据对象</returns>
    public static GodSuitConfig[] GetValues()
    {
        // New array per call holding the same config objects as the table.
        GodSuitConfig[] configs = new GodSuitConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
