/*
 * Declares serializable row classes whose public fields each carry one table row, and gives every
 * class a private static dictionary from an int key to its rows plus four static accessors over
 * it. Get looks a row up by key, GetDictionary hands out the live dictionary, and GetKeys and
 * GetValues copy its current contents into new arrays. Most Get methods catch a missing key, log
 * an error and return null, but EquipmentModelRoleConfig, EquipmentModelWeaponConfig and
 * EquipmentSlotToAttrConfig let the KeyNotFoundException reach the caller. No class reads
 * another's dictionary, so each table's state is independent.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 副本配置
/// </summary>
[Serializable]
public class DungeonConfig
{
    public int Id;
    public string Name;
    public string ListName;
    public int Banner;
    public int Level;
    public int Vip;
    public int Count;
    public int CanBuy;
    public int CanSweep;
    public int IsContinue;
    public int StageNum;
    public int ItemType;
    public int ItemId;

    /// <summary>
    /// Shared by every caller as the single DungeonConfig table; static fields are not part of a
    /// serialized row, so only the public fields above travel with an instance.
    /// </summary>
    private static Dictionary<int, DungeonConfig> dictionary = new Dictionary<int, DungeonConfig>(); 
    /// <summary>
    /// A missing Id makes the indexer throw; catch(Exception) turns that into an error log and a
    /// null return, so a null check is the caller's only signal that the row is absent.
    /// </summary>
    public static DungeonConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DungeonConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// The live dictionary is handed out, so writes through it change later results of Get, GetKeys
    /// and GetValues for all callers.
    /// </summary>
    public static Dictionary<int, DungeonConfig> GetDictionary(){
        return dictionary;
    } 
    /// <summary>
    /// A fresh array each call: changing it does not change the table, and with an empty table it
    /// has length zero.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// Row objects are references, so the array is new but its elements are the stored rows; Values
    /// enumerate in the same order as Keys for an unchanged dictionary.
    /// </summary>
    public static DungeonConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DungeonConfig[] list = new DungeonConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 装备副本配置
/// </summary>
[Serializable]
public class DungeonEquipmentConfig
{
    public int Id;
    public int MapID;
    public int Banner;
    public int BossId;
    public int BossSkill;
    /// <summary>
    /// Hp is a long while Atk and Def are int, so hit points above int.MaxValue (2,147,483,647) can
    /// be stored; code that copies Hp into an int can overflow.
    /// </summary>
    public long Hp;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    public int DropGoldMin;
    public int DropGoldMax;
    public int DropEquipMin;
    public int DropEquipMax;
    /// <summary>
    /// DropEquipList and DropEquipQuality are independent arrays whose lengths nothing here ties
    /// together, so any parallel walk over them must bound itself by both lengths.
    /// </summary>
    public int[] DropEquipList;
    public float[] DropEquipQuality;
    public int[] ShowDropEquipList;
    public float[] DropItemList;
    public int[] ShowDropItemList;
    /// <summary>
    /// DropNormal, DropMythical and DropLegendary are held as raw strings; this class never parses
    /// them, so their format is set by whatever reads them.
    /// </summary>
    public string DropNormal;
    /// <summary>
    /// DropMythicalInterval and DropLegendaryInterval are ints kept beside the DropMythical and
    /// DropLegendary strings; the class stores each pair side by side without linking them.
    /// </summary>
    public int DropMythicalInterval;
    public string DropMythical;
    public int DropLegendaryInterval;
    public string DropLegendary;

    private static Dictionary<int, DungeonEquipmentConfig> dictionary = new Dictionary<int, DungeonEquipmentConfig>(); 
    /// <summary>
    /// Same rule as the other logged lookups: an absent Id gives an error log and null rather than
    /// an exception.
    /// </summary>
    public static DungeonEquipmentConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DungeonEquipmentConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, DungeonEquipmentConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// Row references, not copies, so changing a DungeonEquipmentConfig field through this array is
    /// seen by later Get calls.
    /// </summary>
    public static DungeonEquipmentConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DungeonEquipmentConfig[] list = new DungeonEquipmentConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 羽毛副本配置
/// </summary>
[Serializable]
public class DungeonFeatherConfig
{
    public int Id;
    public int MapID;
    public string MapName;
    public int Level;
    public int Banner;
    public int BossId;
    public int BossSkill;
    public int BossLevel;
    public long Hp;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    /// <summary>
    /// ShowDrop and DropSplit are int arrays and DropList a string; the same three fields appear on
    /// the gold, item and VIP dungeon rows, so shared drop handling can treat them alike.
    /// </summary>
    public int[] ShowDrop;
    public int[] DropSplit;
    public string DropList;

    /// <summary>
    /// Each dungeon row class owns its own dictionary, so an Id found here says nothing about the
    /// same Id in DungeonGoldConfig or DungeonItemConfig.
    /// </summary>
    private static Dictionary<int, DungeonFeatherConfig> dictionary = new Dictionary<int, DungeonFeatherConfig>(); 
    public static DungeonFeatherConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DungeonFeatherConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// The dictionary itself is returned, so ContainsKey or TryGetValue on it checks an Id without
    /// the error log that Get writes.
    /// </summary>
    public static Dictionary<int, DungeonFeatherConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// Snapshot of the rows at call time; rows added afterwards through GetDictionary do not appear
    /// in an array already returned.
    /// </summary>
    public static DungeonFeatherConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DungeonFeatherConfig[] list = new DungeonFeatherConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 金币副本配置
/// </summary>
[Serializable]
public class DungeonGoldConfig
{
    public int Id;
    public int MapID;
    public string MapName;
    public int Level;
    public int Banner;
    public int BossId;
    public int BossSkill;
    public int BossLevel;
    /// <summary>
    /// Kept as long, like the other Hp fields in this file, so large hit point values fit without
    /// wrapping.
    /// </summary>
    public long Hp;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    public int[] ShowDrop;
    public int[] DropSplit;
    public string DropList;

    private static Dictionary<int, DungeonGoldConfig> dictionary = new Dictionary<int, DungeonGoldConfig>(); 
    /// <summary>
    /// A failed lookup is logged with the Id and reported as null.
    /// </summary>
    public static DungeonGoldConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DungeonGoldConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, DungeonGoldConfig> GetDictionary(){
        return dictionary;
    } 
    /// <summary>
    /// Keys come in the dictionary's own enumeration order; sort the result if ascending Ids are
    /// needed.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static DungeonGoldConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DungeonGoldConfig[] list = new DungeonGoldConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 道具副本配置
/// </summary>
[Serializable]
public class DungeonItemConfig
{
    public int Id;
    public int MapID;
    public string MapName;
    public int Level;
    public int Banner;
    public int BossId;
    public int BossSkill;
    public int BossLevel;
    public long Hp;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    public int[] ShowDrop;
    public int[] DropSplit;
    public string DropList;

    private static Dictionary<int, DungeonItemConfig> dictionary = new Dictionary<int, DungeonItemConfig>(); 
    public static DungeonItemConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DungeonItemConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Gives direct access for callers that want to iterate pairs of Id and row without the two
    /// array copies.
    /// </summary>
    public static Dictionary<int, DungeonItemConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// Count is read first and CopyTo fills exactly that many slots, so the array has no empty
    /// trailing entries.
    /// </summary>
    public static DungeonItemConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DungeonItemConfig[] list = new DungeonItemConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// VIP副本配置
/// </summary>
[Serializable]
public class DungeonVipConfig
{
    public int Id;
    public int MapID;
    public string MapName;
    /// <summary>
    /// Vip stands where the feather, gold and item dungeon rows have Level; the remaining fields
    /// match those rows.
    /// </summary>
    public int Vip;
    public int Banner;
    public int BossId;
    public int BossSkill;
    public int BossLevel;
    public long Hp;
    public int Atk;
    public int Def;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    public int[] ShowDrop;
    public int[] DropSplit;
    public string DropList;

    private static Dictionary<int, DungeonVipConfig> dictionary = new Dictionary<int, DungeonVipConfig>(); 
    public static DungeonVipConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DungeonVipConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Same live instance every call; clearing it empties the VIP dungeon table for all callers.
    /// </summary>
    public static Dictionary<int, DungeonVipConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static DungeonVipConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DungeonVipConfig[] list = new DungeonVipConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 动态正负向属性配置
/// </summary>
[Serializable]
public class DynamicDiffConfig
{
    public int Id;
    /// <summary>
    /// Diff is stored as one unparsed string; this class offers no access by its content, only by
    /// Id.
    /// </summary>
    public string Diff;

    private static Dictionary<int, DynamicDiffConfig> dictionary = new Dictionary<int, DynamicDiffConfig>(); 
    public static DynamicDiffConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("DynamicDiffConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, DynamicDiffConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// For DynamicDiffConfig rows this is the only way to search by Diff: copy the values and scan
    /// them.
    /// </summary>
    public static DynamicDiffConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        DynamicDiffConfig[] list = new DynamicDiffConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 特效配置
/// </summary>
[Serializable]
public class EffectConfigConfig
{
    public int Id;
    public string FormName;
    public int FormId;
    public string PointName;
    /// <summary>
    /// ResPath is stored as given, with no processing in this class.
    /// </summary>
    public string ResPath;

    private static Dictionary<int, EffectConfigConfig> dictionary = new Dictionary<int, EffectConfigConfig>(); 
    /// <summary>
    /// Lookup is by the numeric Id only; FormName, FormId and PointName are not indexed, so finding
    /// rows by them means scanning GetValues.
    /// </summary>
    public static EffectConfigConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EffectConfigConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EffectConfigConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EffectConfigConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EffectConfigConfig[] list = new EffectConfigConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 纹章勋章配置
/// </summary>
[Serializable]
public class EmblemConfig
{
    public int Id;
    public string Name;
    public int Item;
    public int Quality;
    public int Icon;
    public string Desc;

    private static Dictionary<int, EmblemConfig> dictionary = new Dictionary<int, EmblemConfig>(); 
    /// <summary>
    /// Like the other logged lookups here, Get(0) on a table without key 0 logs and returns null
    /// rather than a default row.
    /// </summary>
    public static EmblemConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EmblemConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EmblemConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EmblemConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EmblemConfig[] list = new EmblemConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 纹章等级配置
/// </summary>
[Serializable]
public class EmblemLevelConfig
{
    public int Id;
    public int Cost;
    /// <summary>
    /// The four attribute lists are separate fields, not an array of arrays, so code that handles
    /// each list must name all four.
    /// </summary>
    public int[] AttrList1;
    public int[] AttrList2;
    public int[] AttrList3;
    public int[] AttrList4;

    private static Dictionary<int, EmblemLevelConfig> dictionary = new Dictionary<int, EmblemLevelConfig>(); 
    /// <summary>
    /// An absent level Id logs an error and gives null, so callers reading Cost must check first.
    /// </summary>
    public static EmblemLevelConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EmblemLevelConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EmblemLevelConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EmblemLevelConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EmblemLevelConfig[] list = new EmblemLevelConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 无尽神魔塔配置
/// </summary>
[Serializable]
public class EndlessTowerConfig
{
    public int Id;
    /// <summary>
    /// SuggestPower is a long, so it holds values past int.MaxValue; narrowing it to int can
    /// overflow.
    /// </summary>
    public long SuggestPower;
    public long Hp;
    public int Atk;
    public int Def;
    public int BossId;
    public int BossSkill;
    public int DexNum;
    public int AgiNum;
    public int CrtNum;
    public int CrtDefNum;
    public float CrtDmg;
    public int Lcc;
    /// <summary>
    /// FirstDrop is an int array and TreasuryDrop a raw string; the two are stored independently.
    /// </summary>
    public int[] FirstDrop;
    public string TreasuryDrop;

    private static Dictionary<int, EndlessTowerConfig> dictionary = new Dictionary<int, EndlessTowerConfig>(); 
    /// <summary>
    /// Tower rows are reached only by Id here; there is no lookup by SuggestPower.
    /// </summary>
    public static EndlessTowerConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EndlessTowerConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EndlessTowerConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EndlessTowerConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EndlessTowerConfig[] list = new EndlessTowerConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 装备规则配置
/// </summary>
[Serializable]
public class EquipRuleConfig
{
    public int Id;
    public int[] ExceptionLevel;
    public int LastLv;
    public int TopLv;
    public int RedEqpLevel;
    public int RedInterval;
    /// <summary>
    /// The Red and Orange groups each pair a float total probability with an int weight array; the
    /// class does not normalise the weights or relate them to the probability.
    /// </summary>
    public float RedTotalProb;
    public int[] RedEqpWeight;
    public int OrangeEqpLevel;
    public int OrangeInterval;
    public float OrangeTotalProb;
    public int[] OrangeEqpWeight;

    private static Dictionary<int, EquipRuleConfig> dictionary = new Dictionary<int, EquipRuleConfig>(); 
    /// <summary>
    /// Returns null after logging for an unknown Id, so rule code should check before reading
    /// LastLv or TopLv.
    /// </summary>
    public static EquipRuleConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EquipRuleConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EquipRuleConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipRuleConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipRuleConfig[] list = new EquipRuleConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 装备属性配置
/// </summary>
[Serializable]
public class EquipmentAttrConfig
{
    public int Id;
    public string AttrName;
    public float DeputyAttr;
    /// <summary>
    /// GradeScore is a double while DeputyAttr is a float, so the two carry different precision.
    /// </summary>
    public double GradeScore;
    public int GemID;

    private static Dictionary<int, EquipmentAttrConfig> dictionary = new Dictionary<int, EquipmentAttrConfig>(); 
    /// <summary>
    /// Returns null after logging for an unknown Id; GemID on the returned row is just an int and
    /// is not resolved here.
    /// </summary>
    public static EquipmentAttrConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EquipmentAttrConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EquipmentAttrConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentAttrConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentAttrConfig[] list = new EquipmentAttrConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 装备配置
/// </summary>
[Serializable]
public class EquipmentConfig
{
    public int Id;
    public int EqpClass;
    public string EqpName;
    public int EqpQuality;
    public int EqpIcon;
    public int EqpLevel;
    public int NeedLevel;
    public int EqpSlot;
    public int PartToGold;
    public int PartToStone;
    public int PartToDiamond;
    /// <summary>
    /// PartToItems is a raw string next to the int PartToGold, PartToStone and PartToDiamond; this
    /// class leaves it unparsed.
    /// </summary>
    public string PartToItems;
    public int Compose;
    public int Decompose;
    public int MainAttrValue;
    public int DeputyAttrValue;
    public int StrengthenAttr;

    private static Dictionary<int, EquipmentConfig> dictionary = new Dictionary<int, EquipmentConfig>(); 
    public static EquipmentConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EquipmentConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EquipmentConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// Row order in the array is the dictionary's enumeration order, which this method does not
    /// sort by EqpLevel, EqpQuality or Id.
    /// </summary>
    public static EquipmentConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentConfig[] list = new EquipmentConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 装备对应等级
/// </summary>
[Serializable]
public class EquipmentLevelConfig
{
    public int Id;
    public string Desc;
    /// <summary>
    /// Four int arrays are kept side by side as separate fields; their lengths are independent.
    /// </summary>
    public int[] EquipmentList;
    public int[] EquipmentList1;
    public int[] EquipmentList2;
    public int[] EquipmentList3;

    private static Dictionary<int, EquipmentLevelConfig> dictionary = new Dictionary<int, EquipmentLevelConfig>(); 
    /// <summary>
    /// A missing Id logs and returns null; the four lists of a found row are not copied, so callers
    /// share them.
    /// </summary>
    public static EquipmentLevelConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EquipmentLevelConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EquipmentLevelConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentLevelConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentLevelConfig[] list = new EquipmentLevelConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}


/// <summary>
/// 装备人物模型配置
/// </summary>
[Serializable]
public class EquipmentModelRoleConfig
{
    public int Id;
    public int ModelID;

    private static Dictionary<int, EquipmentModelRoleConfig> dictionary = new Dictionary<int, EquipmentModelRoleConfig>(); 
    /// <summary>
    /// Unlike the logged lookups, this Get has no try/catch: an absent Id throws
    /// KeyNotFoundException to the caller and never returns null.
    /// </summary>
    public static EquipmentModelRoleConfig Get(int Id)
    {
        return dictionary[Id];
    }
    public static Dictionary<int, EquipmentModelRoleConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentModelRoleConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentModelRoleConfig[] list = new EquipmentModelRoleConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 装备武器模型配置
/// </summary>
[Serializable]
public class EquipmentModelWeaponConfig
{
    public int Id;
    public int ModelID;

    private static Dictionary<int, EquipmentModelWeaponConfig> dictionary = new Dictionary<int, EquipmentModelWeaponConfig>(); 
    /// <summary>
    /// Same direct indexer as EquipmentModelRoleConfig.Get, so a missing Id throws
    /// KeyNotFoundException instead of logging and returning null.
    /// </summary>
    public static EquipmentModelWeaponConfig Get(int Id)
    {
        return dictionary[Id];
    }
    public static Dictionary<int, EquipmentModelWeaponConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentModelWeaponConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentModelWeaponConfig[] list = new EquipmentModelWeaponConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 装备品质
/// </summary>
[Serializable]
public class EquipmentQualityConfig
{
    public int Id;
    public string QualityName;
    /// <summary>
    /// Color and ColorStr are both strings; this class converts neither to a colour value.
    /// </summary>
    public string Color;
    public string ColorStr;
    public int DeputyAttrNum;
    public float AttrScore;
    public float PartScore;
    public float StrengthenAttrScore;

    private static Dictionary<int, EquipmentQualityConfig> dictionary = new Dictionary<int, EquipmentQualityConfig>(); 
    public static EquipmentQualityConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EquipmentQualityConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EquipmentQualityConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentQualityConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentQualityConfig[] list = new EquipmentQualityConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 装备部位
/// </summary>
[Serializable]
public class EquipmentSlotConfig
{
    public int Id;
    public string SlotName;
    public int ToAttrId;
    /// <summary>
    /// ToAttrId holds one int and ToDeptAttrId an int array, so a slot row can name several ids in
    /// the second field.
    /// </summary>
    public int[] ToDeptAttrId;
    public float ShopPricePer;

    private static Dictionary<int, EquipmentSlotConfig> dictionary = new Dictionary<int, EquipmentSlotConfig>(); 
    /// <summary>
    /// Unknown slot Ids log an error and return null.
    /// </summary>
    public static EquipmentSlotConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EquipmentSlotConfig not contains Id:" + Id);
            return null;
        }
    }
    public static Dictionary<int, EquipmentSlotConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentSlotConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentSlotConfig[] list = new EquipmentSlotConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 翻译部位到属性
/// </summary>
[Serializable]
public class EquipmentSlotToAttrConfig
{
    public int Id;
    public string SlotName;
    public int ToAttrId;

    private static Dictionary<int, EquipmentSlotToAttrConfig> dictionary = new Dictionary<int, EquipmentSlotToAttrConfig>(); 
    /// <summary>
    /// Direct indexer with no catch: callers must use GetDictionary().ContainsKey or TryGetValue
    /// first, or handle KeyNotFoundException.
    /// </summary>
    public static EquipmentSlotToAttrConfig Get(int Id)
    {
        return dictionary[Id];
    }
    public static Dictionary<int, EquipmentSlotToAttrConfig> GetDictionary(){
        return dictionary;
    } 
    /// <summary>
    /// Works even when Get would throw, since it only reads the keys that exist; useful before
    /// calling Get on this table.
    /// </summary>
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    public static EquipmentSlotToAttrConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EquipmentSlotToAttrConfig[] list = new EquipmentSlotToAttrConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}

/// <summary>
/// 镖车配置
/// </summary>
[Serializable]
public class EscortConfig
{
    public int Id;
    public string CarName;
    public int CarLv;
    public int Model;
    public int Icon;
    /// <summary>
    /// CarReward is an unparsed string, unlike the numeric cost fields beside it.
    /// </summary>
    public string CarReward;
    public int CostTime;
    public int CostItem;
    public int Insurance;
    public int LoseTimes;
    /// <summary>
    /// LoseMin/LoseMax and GetMin/GetMax are stored as two float pairs alongside the int LoseTimes;
    /// the class applies no arithmetic to them.
    /// </summary>
    public float LoseMin;
    public float LoseMax;
    public float GetMin;
    public float GetMax;

    private static Dictionary<int, EscortConfig> dictionary = new Dictionary<int, EscortConfig>(); 
    /// <summary>
    /// Logged lookup like most tables here: a missing Id writes an error and yields null.
    /// </summary>
    public static EscortConfig Get(int Id)
    {
        try{
            return dictionary[Id];
        }catch(Exception){
            UnityEngine.Debug.LogError("EscortConfig not contains Id:" + Id);
            return null;
        }
    }
    /// <summary>
    /// Hands out the live instance for escort rows too; it is the same object on each call.
    /// </summary>
    public static Dictionary<int, EscortConfig> GetDictionary(){
        return dictionary;
    } 
    public static int[] GetKeys()
    {
        int count = dictionary.Keys.Count;
        int[] list = new int[count];
        dictionary.Keys.CopyTo(list, 0);
        return list;
    }
    /// <summary>
    /// A new array on each call, so repeated calls allocate; callers in a loop can keep one result
    /// while the table is unchanged.
    /// </summary>
    public static EscortConfig[] GetValues()
    {
        int count = dictionary.Values.Count;
        EscortConfig[] list = new EscortConfig[count];
        dictionary.Values.CopyTo(list, 0);
        return list;
    }
}
