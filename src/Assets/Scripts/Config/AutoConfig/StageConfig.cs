/*
 * Stage rows keyed by Id hold chapter and stage numbers, kill and wave counts, a suggested power
 * and monster ids. They also carry an unprefixed stat block and a Boss-prefixed one, all in a
 * static dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StageConfig
{
    public int Id; // 关卡ID
    public int ChapterNum; // 章节编号
    public int StageNum; // 关卡编号
    public int NeedKill; // 需要击杀
    public int wave; // 波次
    /// <summary>
    /// SuggestPower, Hp and BossHp are long, while the other stats are int or float. Only these
    /// three can hold values above int.MaxValue (2,147,483,647), and copying them into an int would
    /// overflow past that.
    /// </summary>
    public long SuggestPower; // 推荐图鉴总评分
    public int Level; // 等级
    public int[] MonsterId; // 怪物ID
    public long Hp; // Hp
    public int Atk; // atk
    public int Def; // Def
    public int CrtDefNum; // 暴击抵抗
    public int AgiNum; // 攻速
    public int DexNum; // 命中率
    public int CrtNum; // 暴击率
    public float CrtDmg; // 暴击伤害
    public int Lcc; // 闪避
    public int BossId1; // BossId
    public int BossSkill; // BossSkill
    public long BossHp; // BossHp
    public int BossAtk; // Bossatk
    public int BossDef; // BossDef
    public int BossDexNum; // BossDexNum
    public int BossAgiNum; // BossAgiNum
    public int BossCrtNum; // BossCrtNum
    public int BossCrtDefNum; // BossCrtDefNum
    public float BossCrtDmg; // BossCrtDmg
    public int BossLcc; // BossLcc

    /// <summary>
    /// A missing stage Id logs an error and returns null instead of throwing.
    /// </summary>
    public static StageConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception e)
        {
            Debug.LogError("StageConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, StageConfig> GetDictionary()
    {
        return dictionary;
    }
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] keys = new int[count];
        dictionary.Keys.CopyTo(keys, 0);
        return keys;
    }
    public static StageConfig[] GetValues()
    {
        int counts = dictionary.Values.Count;
        StageConfig[] values = new StageConfig[counts];
        dictionary.Values.CopyTo(values, 0);
        return values;
    }
	    
    static Dictionary<int, StageConfig> dictionary = new Dictionary<int, StageConfig>();
}
