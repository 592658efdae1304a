using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Keyed by level group. Each Min/Max pair is stored as read; nothing in this class enforces Min
/// &lt;= Max, so a range check should read both.
/// </summary>
[System.Serializable]
public class EscortRefreshConfig
{
    /// <summary>
    /// 等级组
    /// </summary>
    public int Id;

    /// <summary>
    /// 刷新概率
    /// </summary>
    public float RefreshPro;

    /// <summary>
    /// 等级下限
    /// </summary>
    public int LevelMin;

    /// <summary>
    /// 等级上限
    /// </summary>
    public int LevelMax;

    /// <summary>
    /// 角色数量
    /// </summary>
    public int RoleNum;

    /// <summary>
    /// VIP等级
    /// </summary>
    public int VipLevel;

    /// <summary>
    /// 垫刀概率
    /// </summary>
    public int EqpTurn;

    /// <summary>
    /// 装备等级
    /// </summary>
    public int EquipmentLevel;

    /// <summary>
    /// 装备品质下限
    /// </summary>
    public int EquipmentQualityMin;

    /// <summary>
    /// 装备品质上限
    /// </summary>
    public int EquipmentQualityMax;

    /// <summary>
    /// 强化等级下限
    /// </summary>
    public int StrengthenMin;

    /// <summary>
    /// 强化等级上限
    /// </summary>
    public int StrengthenMax;

    /// <summary>
    /// 星级下限
    /// </summary>
    public int StarMin;

    /// <summary>
    /// 星级上限
    /// </summary>
    public int StarMax;

    /// <summary>
    /// 宝石等级下限
    /// </summary>
    public int GemMin;

    /// <summary>
    /// 宝石等级上限
    /// </summary>
    public int GemMax;

    /// <summary>
    /// 翅膀等级下限
    /// </summary>
    public int WingLevelMin;

    /// <summary>
    /// 翅膀等级上限
    /// </summary>
    public int WingLevelMax;

    /// <summary>
    /// 技能等级下限
    /// </summary>
    public int SkillLevelMin;

    /// <summary>
    /// 神器数量
    /// </summary>
    public int GodWeaponNum;

    /// <summary>
    /// 神装数量
    /// </summary>
    public int GodSuitNum;

    
    /// <summary>
    /// Kept parameterless so an instance can be built first and its public fields set afterwards.
    /// </summary>
    public EscortRefreshConfig(){}

    /// <summary>
    /// Static and shared; the same table serves Get, GetKeys and GetValues.
    /// </summary>
    private static Dictionary<int, EscortRefreshConfig> dictionary = new Dictionary<int, EscortRefreshConfig>();

    /// <summary>
    /// 获取指定EscortRefreshConfig数据对象
    /// </summary>
    /// <param name="Id">指定EscortRefreshConfig编号</param>
    /// <returns>指定EscortRefreshConfig数据对象, 若该编号EscortRefreshConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static EscortRefreshConfig Get(int Id)
    {
        // The indexer throws on a missing key; the catch logs that and returns null instead.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("EscortRefreshConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取EscortRefreshConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-EscortRefreshConfig的字典容器</returns>
    public static Dictionary<int, EscortRefreshConfig> GetDictionary()
    {
        // Returned by reference; edits here change the shared table.
        return dictionary;
    }

    /// <summary>
    /// 获取EscortRefreshConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // Id order is the dictionary's enumeration order, not sorted; an empty table gives length
        // zero.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取EscortRefreshConfig的全部数据
    /// </summary>
    /// <returns>EscortRefreshConfig数组容器, 存放全部数据对象</returns>
    public static EscortRefreshConfig[] GetValues()
    {
        EscortRefreshConfig[] configs = new EscortRefreshConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
