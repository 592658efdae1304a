/*
 * Looks up guild-battle inspire rows from a static table keyed by Id, where each row gives an
 * experience cost and a damage bonus. By the field comment, that Id is one's own level minus the
 * enemy level. Get resolves it directly, logging and returning null when no row matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class GuildBattleInspireConfig
{
    /// <summary>
    /// 自家等级减去敌方等级
    /// </summary>
    public int Id;

    /// <summary>
    /// 鼓气消耗经验
    /// </summary>
    public int Exp;

    /// <summary>
    /// 增加伤害
    /// </summary>
    public int DmgAdd;

    public GuildBattleInspireConfig(){}

    private static Dictionary<int, GuildBattleInspireConfig> dictionary = new Dictionary<int, GuildBattleInspireConfig>();

    /// <summary>
    /// 获取指定GuildBattleInspireConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildBattleInspireConfig编号</param>
    /// <returns>指定GuildBattleInspireConfig数据对象, 若该编号GuildBattleInspireConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildBattleInspireConfig Get(int Id)
    {
        try
        {
            // Dictionary keys are plain ints, so a zero or negative difference is looked up the
            // same way as a positive one. For example, own level 5 against enemy level 7 gives -2.
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildBattleInspireConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildBattleInspireConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildBattleInspireConfig的字典容器</returns>
    public static Dictionary<int, GuildBattleInspireConfig> GetDictionary()
    {
        return dictionary;
    }

    /// <summary>
    /// 获取GuildBattleInspireConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        // Each call allocates a new array, even when the table is empty.
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildBattleInspireConfig的全部数据
    /// </summary>
    /// <returns>GuildBattleInspireConfig数组容器, 存放全部数据对象</returns>
    public static GuildBattleInspireConfig[] GetValues()
    {
        GuildBattleInspireConfig[] configs = new GuildBattleInspireConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
