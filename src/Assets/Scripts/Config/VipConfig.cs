/*
 * Holds VIP rows in a static dictionary keyed by int, and reads them back by key, as the live
 * dictionary, or as copied arrays. Each row mixes scalar limits and flags with several int arrays
 * whose slot order is given in their trailing comments. Those slots are read by position, so the
 * data that fills them must keep that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VipConfig
{
    public int Id = 0;//VIP等级
    public int Pay = 0;//累计支付额度（元）
    public int[] Gift;//新手特权礼包
    public int[] DungeonVipTime;//{经验副本,金币副本,守护女神,女神乐园}额外赠送次数
    public int[] DungeonTimeList;//{世界boss,野外boss,魔神宝藏,幻境}额外赠送时间(分钟)
    public int BagOpen = 0;//可开启背包格子数
    public int ArenaTime = 0;//额外赠送的斗法次数
    public int BuyGold = 0;//允许购买的金币
    public int TestFunc = 0;//模块卡测试用功能
    public int Picture = 0;//VIP等级图片ID
    public int Effect = 0;//VIP等级特效ID
    public string Slogan;//VIP特权
    public int[] DetailPrivilege;//详情特权
    public int[] Detail2;//VipPrivilegeConfig田字格的ID控制顺序
    private static Dictionary<int, VipConfig> dictionary = new Dictionary<int, VipConfig>();

    /// <summary>
    /// For an Id with no row, the failed indexer call is caught and logged, and null is returned
    /// instead of throwing.
    /// </summary>
    public static VipConfig Get(int Id)
    {
        try
        {
            return dictionary[Id];
        }
        catch (Exception)
        {
            Debug.LogError("VipConfig not contains Id:" + Id);
            return null;
        }
    }

    public static Dictionary<int, VipConfig> GetDictionary()
    {
        return dictionary;
    }

    public static int[] GetKeys()
    {
        var length = dictionary.Keys.Count;
        int[] array = new int[length];
        dictionary.Keys.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// The array is a copy, so reordering or changing its slots leaves the dictionary alone, but
    /// the VipConfig objects inside are the same instances the dictionary holds.
    /// </summary>
    public static VipConfig[] GetValues()
    {
        var length = dictionary.Values.Count;
        VipConfig[] array = new VipConfig[length];
        dictionary.Values.CopyTo(array, 0);
        return array;
    }

}
