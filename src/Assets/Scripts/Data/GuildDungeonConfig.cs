using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Hp is long while Atk, Def and the other stats are int, so boss health above int.MaxValue
/// (2147483647) fits; narrowing it to int would overflow. AtkPer, SkillPer, BuffPer and CrtDmg are
/// floats. GuildReward is null on a new instance until assigned.
/// </summary>
[System.Serializable]
public class GuildDungeonConfig
{
    /// <summary>
    /// 副本编号
    /// </summary>
    public int Id;

    /// <summary>
    /// 副本名称
    /// </summary>
    public string Name;

    /// <summary>
    /// 开启等级
    /// </summary>
    public int OpenLevel;

    /// <summary>
    /// 消耗资金
    /// </summary>
    public int ConsumeFund;

    /// <summary>
    /// boss图标
    /// </summary>
    public int BossIcon;

    /// <summary>
    /// 副本地图
    /// </summary>
    public int Map;

    /// <summary>
    /// BOSS编号
    /// </summary>
    public int BossId;

    /// <summary>
    /// 活动时长
    /// </summary>
    public int Time;

    /// <summary>
    /// 技能编号
    /// </summary>
    public int BossSkill;

    /// <summary>
    /// 技能时间
    /// </summary>
    public int SkillTime;

    /// <summary>
    /// 技能加成
    /// </summary>
    public float AtkPer;

    /// <summary>
    /// 技能伤害
    /// </summary>
    public float SkillPer;

    /// <summary>
    /// 减益时间
    /// </summary>
    public int BuffTime;

    /// <summary>
    /// 减益属性
    /// </summary>
    public float BuffPer;

    /// <summary>
    /// 狂暴时间
    /// </summary>
    public int RageTime;

    /// <summary>
    /// Boss等级
    /// </summary>
    public int BossLevel;

    /// <summary>
    /// 气血
    /// </summary>
    public long Hp;

    /// <summary>
    /// 攻击
    /// </summary>
    public int Atk;

    /// <summary>
    /// 防御
    /// </summary>
    public int Def;

    /// <summary>
    /// 敏捷
    /// </summary>
    public int DexNum;

    /// <summary>
    /// 身法
    /// </summary>
    public int AgiNum;

    /// <summary>
    /// 暴击
    /// </summary>
    public int CrtNum;

    /// <summary>
    /// 防暴
    /// </summary>
    public int CrtDefNum;

    /// <summary>
    /// 暴伤
    /// </summary>
    public float CrtDmg;

    /// <summary>
    /// 闪避
    /// </summary>
    public int Lcc;

    /// <summary>
    /// 参与奖励
    /// </summary>
    public string JoinReward;

    /// <summary>
    /// 胜方奖励
    /// </summary>
    public string WinReward;

    /// <summary>
    /// 公会奖励
    /// </summary>
    public int[] GuildReward;

    /// <summary>
    /// Parameterless so the object can be created before its public fields are filled.
    /// </summary>
    public GuildDungeonConfig(){}

    /// <summary>
    /// Static and shared; Unity serialization skips it.
    /// </summary>
    private static Dictionary<int, GuildDungeonConfig> dictionary = new Dictionary<int, GuildDungeonConfig>();

    /// <summary>
    /// 获取指定GuildDungeonConfig数据对象
    /// </summary>
    /// <param name="Id">指定GuildDungeonConfig编号</param>
    /// <returns>指定GuildDungeonConfig数据对象, 若该编号GuildDungeonConfig不存在, 返回默认NULL值, 编辑器模式输出LOG</returns>
    public static GuildDungeonConfig Get(int Id)
    {
        // A missing Id throws inside, is caught and logged, and null comes back; Get never throws.
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("GuildDungeonConfig not contains Id:" + Id);
            return null;
        }
    }

    /// <summary>
    /// 获取GuildDungeonConfig字典容器
    /// </summary>
    /// <returns>Key-Value对应Id-GuildDungeonConfig的字典容器</returns>
    public static Dictionary<int, GuildDungeonConfig> GetDictionary()
    {
        // Callers get the live table; writes through it reach every caller.
        return dictionary;
    }

    /// <summary>
    /// 获取GuildDungeonConfig全部Id
    /// </summary>
    /// <returns>整型数组容器, 存放全部数据的Id</returns>
    public static int[] GetKeys()
    {
        int[] ids = new int[dictionary.Keys.Count];
        dictionary.Keys.CopyTo(ids, 0);
        return ids;
    }

    /// <summary>
    /// 获取GuildDungeonConfig的全部数据
    /// </summary>
    /// <returns>GuildDungeonConfig数组容器, 存放全部数据对象</returns>
    public static GuildDungeonConfig[] GetValues()
    {
        // Shallow copy: configs in the array are the table's own.
        GuildDungeonConfig[] configs = new GuildDungeonConfig[dictionary.Values.Count];
        dictionary.Values.CopyTo(configs, 0);
        return configs;
    }

}
