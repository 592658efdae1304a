/*
 * Defines row types for configuration tables, plus a Unity asset type that can hold arrays of
 * those rows. Each config class here has public fields that Unity can serialize, a parameterless
 * constructor, and a private static Dictionary<int, T> shared by all its instances. Static Get,
 * GetDictionary, GetKeys and GetValues all read that one dictionary. GetDictionary hands out the
 * live instance, so whatever is put into it becomes visible to the other three. Get logs and
 * returns null for an absent key instead of throwing, while GetKeys and GetValues return fresh
 * copies.
 */
using UnityEngine;

/// <summary>
/// [System.Serializable] lets Unity store instances inside SerializableSet.RewardMails. The empty
/// public constructor allows creating an instance with no arguments, leaving numbers at 0 and
/// Content null.
/// </summary>
[System.Serializable]
public class RewardMailConfig
{
    public int RewardID;
    public int PresetId;
    public string Content;
    /// <summary>
    /// Min and Max are stored as given. No code in this class compares them or checks that Min is
    /// not above Max.
    /// </summary>
    public int Min;
    public int Max;
    public RewardMailConfig() { }

    /// <summary>
    /// Static, so it is shared by every RewardMailConfig and is not saved by Unity with the
    /// instance fields. It starts empty, and no code in this class adds to it, so Get fails for
    /// every key until entries are added through the dictionary that GetDictionary returns.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, RewardMailConfig> dictionary = new System.Collections.Generic.Dictionary<int, RewardMailConfig>();

	/// <summary>
	/// The parameter is the dictionary key. A missing key makes the indexer throw
	/// KeyNotFoundException, which the catch turns into a logged error and a null result. For
	/// example, with keys 1 and 2 loaded, Get(3) logs "RewardMailConfig not contains Id:3" and
	/// returns null, so callers must null-check before reading fields.
	/// </summary>
	public static RewardMailConfig Get(int RewardID)
    {
       try
       {
         return dictionary[RewardID];
       }
       catch(System.Exception)
       {
         Debug.LogError("RewardMailConfig not contains Id:"+RewardID);
         return null;
       }
    }
	
	/// <summary>
	/// Returns the live dictionary, not a copy. Adding, removing or replacing entries through it
	/// changes what Get, GetKeys and GetValues return for every caller.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, RewardMailConfig> GetDictionary()
	{
		return dictionary;
	}
	
	/// <summary>
	/// Copies the keys into a new array sized to the current Count, so later changes to the
	/// dictionary do not affect the result. An empty table yields a zero-length array.
	/// </summary>
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	/// <summary>
	/// Same copy as GetKeys, but for values. On an unchanged dictionary, Dictionary enumerates Keys
	/// and Values in matching order, so GetValues()[i] is the row stored under GetKeys()[i]. Any
	/// add or remove between the two calls breaks that pairing.
	/// </summary>
	public static RewardMailConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RewardMailConfig[] array = new RewardMailConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Same shape as RewardMailConfig: serializable public fields plus a static int-keyed lookup shared
/// across all instances of this type.
/// </summary>
[System.Serializable]
public class RewardPeakArenaDailyConfig
{
    public int Id;
    /// <summary>
    /// RankMax and RankMin are stored as read; no code in this class compares them.
    /// </summary>
    public int RankMax;
    public int RankMin;
    /// <summary>
    /// This class does not interpret the layout of this flat int array. A newly constructed
    /// instance has it null, since no initializer is given.
    /// </summary>
    public int[] Reward;
    public RewardPeakArenaDailyConfig() { }

    /// <summary>
    /// Separate from every other class's dictionary, so an Id present in another table says nothing
    /// about this one.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, RewardPeakArenaDailyConfig> dictionary = new System.Collections.Generic.Dictionary<int, RewardPeakArenaDailyConfig>();

	/// <summary>
	/// A missing Id logs "RewardPeakArenaDailyConfig not contains Id:" followed by the Id, and
	/// returns null rather than throwing.
	/// </summary>
	public static RewardPeakArenaDailyConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RewardPeakArenaDailyConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RewardPeakArenaDailyConfig> GetDictionary()
	{
		return dictionary;
	}
	
	/// <summary>
	/// Each call allocates a fresh array, so callers may sort or edit the result without touching
	/// the table, at the cost of one allocation per call.
	/// </summary>
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RewardPeakArenaDailyConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RewardPeakArenaDailyConfig[] array = new RewardPeakArenaDailyConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Field for field the same as RewardPeakArenaDailyConfig, but a distinct type with its own static
/// dictionary. Rows in one table never show up in lookups on the other.
/// </summary>
[System.Serializable]
public class RewardPeakArenaSeasonConfig
{
    public int Id;
    public int RankMax;
    public int RankMin;
    /// <summary>
    /// Null on a newly constructed instance; readers should check it before indexing.
    /// </summary>
    public int[] Reward;
    public RewardPeakArenaSeasonConfig() { }

    private static System.Collections.Generic.Dictionary<int, RewardPeakArenaSeasonConfig> dictionary = new System.Collections.Generic.Dictionary<int, RewardPeakArenaSeasonConfig>();

	/// <summary>
	/// Returns null and logs "RewardPeakArenaSeasonConfig not contains Id:" plus the Id when the
	/// key is absent.
	/// </summary>
	public static RewardPeakArenaSeasonConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RewardPeakArenaSeasonConfig not contains Id:"+Id);
         return null;
       }
    }
	
	/// <summary>
	/// Live dictionary; changes made through it are seen by every caller of Get.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, RewardPeakArenaSeasonConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RewardPeakArenaSeasonConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RewardPeakArenaSeasonConfig[] array = new RewardPeakArenaSeasonConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Serializable row with stat fields, lookups keyed by int through its own static dictionary.
/// </summary>
[System.Serializable]
public class RobotDataConfig
{
    public int Id;
    public int Class;
    public int ModelID;
    public int WeaponID;
    public int WingID;
    /// <summary>
    /// Attr is an int array that this class leaves uninterpreted; it is null on a fresh instance.
    /// </summary>
    public int[] Attr;
    public int Atk;
    public int Def;
    /// <summary>
    /// Hp is long while Atk and Def are int, so Hp can exceed int.MaxValue (2,147,483,647).
    /// Arithmetic that mixes them should be done in long to avoid overflow.
    /// </summary>
    public long Hp;
    public int CrtDefNum;
    public int AgiNum;
    public int DexNum;
    public int CrtNum;
    public float CrtDmg;
    /// <summary>
    /// Lcc is int here but float in the RoleAttribute config classes. Copying int to float is
    /// implicit, but float to int needs a cast that truncates, for example 1.5f becomes 1.
    /// </summary>
    public int Lcc;
    public RobotDataConfig() { }

    private static System.Collections.Generic.Dictionary<int, RobotDataConfig> dictionary = new System.Collections.Generic.Dictionary<int, RobotDataConfig>();

	/// <summary>
	/// A missing Id logs "RobotDataConfig not contains Id:" plus the Id and yields null.
	/// </summary>
	public static RobotDataConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RobotDataConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RobotDataConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	/// <summary>
	/// Returns a snapshot array; its entries are the same row objects held by the dictionary, so
	/// editing a row's fields through it changes the table.
	/// </summary>
	public static RobotDataConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RobotDataConfig[] array = new RobotDataConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Serializable row keyed by int through its own static dictionary, with the same static accessors
/// as the other config classes.
/// </summary>
[System.Serializable]
public class RobotPkConfig
{
    public int Id;
    public int OpenLevel;
    /// <summary>
    /// RoleArray and Drop are int arrays that this class does not interpret; both are null on a
    /// fresh instance.
    /// </summary>
    public int[] RoleArray;
    public int VipLevel;
    public int Gold;
    public int Exp;
    public int[] Drop;
    public RobotPkConfig() { }

    private static System.Collections.Generic.Dictionary<int, RobotPkConfig> dictionary = new System.Collections.Generic.Dictionary<int, RobotPkConfig>();

	/// <summary>
	/// An absent Id logs "RobotPkConfig not contains Id:" plus the Id and returns null.
	/// </summary>
	public static RobotPkConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RobotPkConfig not contains Id:"+Id);
         return null;
       }
    }
	
	/// <summary>
	/// Hands out the shared dictionary itself; callers that only read should not modify it.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, RobotPkConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RobotPkConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RobotPkConfig[] array = new RobotPkConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Same ten fields as RoleAttributeConfig, RoleAttribute3Config and RoleAttribute4Config, but a
/// separate type with its own dictionary, so the four tables never share lookups.
/// </summary>
[System.Serializable]
public class RoleAttribute2Config
{
    public int Id;
    /// <summary>
    /// Lcc is float here, unlike the int Lcc in RobotDataConfig.
    /// </summary>
    public float Lcc;
    public int Atk;
    public int Def;
    /// <summary>
    /// long, so Hp values above int.MaxValue fit where Atk and Def would overflow.
    /// </summary>
    public long Hp;
    public int CrtDefNum;
    public int AgiNum;
    public int DexNum;
    public int CrtNum;
    public float CrtDmg;
    public RoleAttribute2Config() { }

    private static System.Collections.Generic.Dictionary<int, RoleAttribute2Config> dictionary = new System.Collections.Generic.Dictionary<int, RoleAttribute2Config>();

	/// <summary>
	/// A missing Id logs "RoleAttribute2Config not contains Id:" plus the Id and returns null.
	/// </summary>
	public static RoleAttribute2Config Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoleAttribute2Config not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoleAttribute2Config> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RoleAttribute2Config[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoleAttribute2Config[] array = new RoleAttribute2Config[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Identical fields to RoleAttribute2Config; only the type and its static dictionary differ.
/// </summary>
[System.Serializable]
public class RoleAttribute3Config
{
    public int Id;
    public float Lcc;
    public int Atk;
    public int Def;
    public long Hp;
    public int CrtDefNum;
    public int AgiNum;
    public int DexNum;
    public int CrtNum;
    public float CrtDmg;
    public RoleAttribute3Config() { }

    private static System.Collections.Generic.Dictionary<int, RoleAttribute3Config> dictionary = new System.Collections.Generic.Dictionary<int, RoleAttribute3Config>();

	/// <summary>
	/// Logs "RoleAttribute3Config not contains Id:" plus the Id and returns null when the key is
	/// absent.
	/// </summary>
	public static RoleAttribute3Config Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoleAttribute3Config not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoleAttribute3Config> GetDictionary()
	{
		return dictionary;
	}
	
	/// <summary>
	/// Zero-length result when the table is empty; otherwise keys are in the dictionary's
	/// enumeration order.
	/// </summary>
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RoleAttribute3Config[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoleAttribute3Config[] array = new RoleAttribute3Config[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Another copy of the RoleAttribute field set, backed by its own static dictionary.
/// </summary>
[System.Serializable]
public class RoleAttribute4Config
{
    public int Id;
    public float Lcc;
    public int Atk;
    public int Def;
    public long Hp;
    public int CrtDefNum;
    public int AgiNum;
    public int DexNum;
    public int CrtNum;
    public float CrtDmg;
    public RoleAttribute4Config() { }

    private static System.Collections.Generic.Dictionary<int, RoleAttribute4Config> dictionary = new System.Collections.Generic.Dictionary<int, RoleAttribute4Config>();

	/// <summary>
	/// A missing Id logs "RoleAttribute4Config not contains Id:" plus the Id and returns null.
	/// </summary>
	public static RoleAttribute4Config Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoleAttribute4Config not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoleAttribute4Config> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	/// <summary>
	/// Snapshot of the row references, in the same order GetKeys reports while the dictionary is
	/// unchanged.
	/// </summary>
	public static RoleAttribute4Config[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoleAttribute4Config[] array = new RoleAttribute4Config[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Base variant of the four RoleAttribute tables, with the same fields and its own dictionary.
/// </summary>
[System.Serializable]
public class RoleAttributeConfig
{
    public int Id;
    public float Lcc;
    public int Atk;
    public int Def;
    public long Hp;
    public int CrtDefNum;
    public int AgiNum;
    public int DexNum;
    public int CrtNum;
    public float CrtDmg;
    public RoleAttributeConfig() { }

    /// <summary>
    /// Static, so it is shared by all RoleAttributeConfig instances and not serialized with them.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, RoleAttributeConfig> dictionary = new System.Collections.Generic.Dictionary<int, RoleAttributeConfig>();

	/// <summary>
	/// Returns null and logs "RoleAttributeConfig not contains Id:" plus the Id on a missing key.
	/// </summary>
	public static RoleAttributeConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoleAttributeConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoleAttributeConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RoleAttributeConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoleAttributeConfig[] array = new RoleAttributeConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Serializable row mixing text, icon numbers and int arrays, looked up by int Id.
/// </summary>
[System.Serializable]
public class RoleClassConfig
{
    public int Id;
    public string Name;
    public string Desc;
    public int HeadIcon;
    public int PlayerIcon;
    /// <summary>
    /// This class does not interpret these int arrays; each is null on a fresh instance, and it
    /// does not check that paired arrays such as ShowSuitID and ShowWeaponID have equal lengths.
    /// </summary>
    public int[] DefaultHead;
    public int DefaultHeadBox;
    /// <summary>
    /// Held as raw text; any structure in it is interpreted by callers, not here.
    /// </summary>
    public string AttrForm;
    public int[] ShowSuitID;
    public int[] ShowWeaponID;
    public int[] ShowWingID;
    public int[] WeaponID;
    public int[] SuitID;
    public int DefaultWeapon;
    public int DefaultModel;
    public RoleClassConfig() { }

    private static System.Collections.Generic.Dictionary<int, RoleClassConfig> dictionary = new System.Collections.Generic.Dictionary<int, RoleClassConfig>();

	/// <summary>
	/// A missing Id logs "RoleClassConfig not contains Id:" plus the Id and returns null.
	/// </summary>
	public static RoleClassConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoleClassConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoleClassConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	/// <summary>
	/// Snapshot array; the row objects inside are shared with the dictionary.
	/// </summary>
	public static RoleClassConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoleClassConfig[] array = new RoleClassConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Small serializable row of two long values keyed by int.
/// </summary>
[System.Serializable]
public class RoleUpgradeConfig
{
    public int Id;
    /// <summary>
    /// long, so Exp and Cultivate can hold values past int.MaxValue (2,147,483,647).
    /// </summary>
    public long Exp;
    public long Cultivate;
    public RoleUpgradeConfig() { }

    private static System.Collections.Generic.Dictionary<int, RoleUpgradeConfig> dictionary = new System.Collections.Generic.Dictionary<int, RoleUpgradeConfig>();

	/// <summary>
	/// Logs "RoleUpgradeConfig not contains Id:" plus the Id and returns null for an absent key.
	/// </summary>
	public static RoleUpgradeConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoleUpgradeConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoleUpgradeConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RoleUpgradeConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoleUpgradeConfig[] array = new RoleUpgradeConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Id-to-text row: one string per int key, reached through its own static dictionary.
/// </summary>
[System.Serializable]
public class RoyalContendMsgConfig
{
    public int Id;
    public string Value;
    public RoyalContendMsgConfig() { }

    private static System.Collections.Generic.Dictionary<int, RoyalContendMsgConfig> dictionary = new System.Collections.Generic.Dictionary<int, RoyalContendMsgConfig>();

	/// <summary>
	/// A missing Id logs "RoyalContendMsgConfig not contains Id:" plus the Id and returns null.
	/// </summary>
	public static RoyalContendMsgConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoyalContendMsgConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoyalContendMsgConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RoyalContendMsgConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoyalContendMsgConfig[] array = new RoyalContendMsgConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Same Id and string shape as RoyalContendMsgConfig, but a separate table with its own dictionary.
/// </summary>
[System.Serializable]
public class RoyalContendParamConfig
{
    public int Id;
    /// <summary>
    /// Value is text. Numeric use needs parsing by the caller: for example, int.Parse("30") gives
    /// 30, and malformed text throws at that call, not here.
    /// </summary>
    public string Value;
    public RoyalContendParamConfig() { }

    private static System.Collections.Generic.Dictionary<int, RoyalContendParamConfig> dictionary = new System.Collections.Generic.Dictionary<int, RoyalContendParamConfig>();

	/// <summary>
	/// Logs "RoyalContendParamConfig not contains Id:" plus the Id and returns null when the key is
	/// absent.
	/// </summary>
	public static RoyalContendParamConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("RoyalContendParamConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, RoyalContendParamConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static RoyalContendParamConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		RoyalContendParamConfig[] array = new RoyalContendParamConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// ScriptableObject whose public arrays, one per config type it lists, are what Unity saves in the
/// asset. The static dictionaries in the config classes are not saved with it, because Unity does
/// not serialize static fields.
/// </summary>
[System.Serializable]
public class SerializableSet:ScriptableObject
{
    public AchievementConfig[] Achievements;
    public AchivRequireConfig[] AchivRequires;
    public ActivityConfig[] Activitys;
    public ActivityBoardConfig[] ActivityBoards;
    public ActivityFestivalConfig[] ActivityFestivals;
    public ActivityMergeConfig[] ActivityMerges;
    public ActivityStartConfig[] ActivityStarts;
    public ActivityWeekConfig[] ActivityWeeks;
    public Actv10StoreConfig[] Actv10Stores;
    public Actv11BoardConfig[] Actv11Boards;
    public ActvConsumeConfig[] ActvConsumes;
    public ActvDayDayPayConfig[] ActvDayDayPays;
    public ActvDrawCardConfig[] ActvDrawCards;
    public ActvLimExchConfig[] ActvLimExchs;
    public ActvLimStandConfig[] ActvLimStands;
    public ActvLoginTotalConfig[] ActvLoginTotals;
    public ActvOnSaleConfig[] ActvOnSales;
    public ActvPayTotalConfig[] ActvPayTotals;
    public ActvRouletteConfig[] ActvRoulettes;
    public ArenaRewardConfig[] ArenaRewards;
    public ArenaScoreConfig[] ArenaScores;
    public AttrConstConfig[] AttrConsts;
    public BossGrowthConfig[] BossGrowths;
    public BossGrowthRankRewardConfig[] BossGrowthRankRewards;
    public BossInfiniteConfig[] BossInfinites;
    public BossInfiniteDamageRewardConfig[] BossInfiniteDamageRewards;
    public BossInfiniteRankRewardConfig[] BossInfiniteRankRewards;
    public BossSkillConfig[] BossSkills;
    public BubbleConfig[] Bubbles;
    public ChannelConfig[] Channels;
    public ChapterConfig[] Chapters;
    public CheatDetecConfig[] CheatDetecs;
    public CheatNameConfig[] CheatNames;
    public DefendConfig[] Defends;
    public DefendRewardConfig[] DefendRewards;
    public DuelRankRewardConfig[] DuelRankRewards;
    public DuelRewardConfig[] DuelRewards;
    public DuelRobotConfig[] DuelRobots;
    public DuelScoreConfig[] DuelScores;
    public DungeonConfig[] Dungeons;
    public DungeonEquipmentConfig[] DungeonEquipments;
    public DungeonFeatherConfig[] DungeonFeathers;
    public DungeonGoldConfig[] DungeonGolds;
    public DungeonItemConfig[] DungeonItems;
    public DungeonVipConfig[] DungeonVips;
    public DynamicDiffConfig[] DynamicDiffs;
    public EffectConfigConfig[] EffectConfigs;
    public EmblemConfig[] Emblems;
    public EmblemLevelConfig[] EmblemLevels;
    public EndlessTowerConfig[] EndlessTowers;
    public EquipmentConfig[] Equipments;
    public EquipmentAttrConfig[] EquipmentAttrs;
    public EquipmentLevelConfig[] EquipmentLevels;
    public EquipmentQualityConfig[] EquipmentQualitys;
    public EquipmentSlotConfig[] EquipmentSlots;
    public EquipRuleConfig[] EquipRules;
    public EscortConfig[] Escorts;
    public EscortPrestigeConfig[] EscortPrestiges;
    public EscortRefreshConfig[] EscortRefreshs;
    public ExcaliburConfig[] Excaliburs;
    public ExcaliburQuestConfig[] ExcaliburQuests;
    public ExtendedBackpackConfig[] ExtendedBackpacks;
    public FindBackConfig[] FindBacks;
    public ForgeConfig[] Forges;
    public ForgeGemConfig[] ForgeGems;
    public ForgeGemPeakConfig[] ForgeGemPeaks;
    public ForgeStarConfig[] ForgeStars;
    public ForgeStrengthenConfig[] ForgeStrengthens;
    public ForgeWingConfig[] ForgeWings;
    public ForgeWingEvolutionConfig[] ForgeWingEvolutions;
    public FundConfig[] Funds;
    public GameConfigConfig[] GameConfigs;
    public GodSuitConfig[] GodSuits;
    public GodWeaponConfig[] GodWeapons;
    public GuildBattleChestConfig[] GuildBattleChests;
    public GuildBattleInspireConfig[] GuildBattleInspires;
    public GuildBattleParamConfig[] GuildBattleParams;
    public GuildBattleRewardConfig[] GuildBattleRewards;
    public GuildBattleScoreConfig[] GuildBattleScores;
    public GuildDungeonConfig[] GuildDungeons;
    public GuildDungeonRewardConfig[] GuildDungeonRewards;
    public GuildIconConfig[] GuildIcons;
    public GuildMsgConfig[] GuildMsgs;
    public GuildNoticeConfig[] GuildNotices;
    public GuildRandNameConfig[] GuildRandNames;
    public GuildShopConfig[] GuildShops;
    public GuildSkillConfig[] GuildSkills;
    public GuildTaskConfig[] GuildTasks;
    public GuildTributeConfig[] GuildTributes;
    public GuildUpgradeConfig[] GuildUpgrades;
    public HeadIconConfig[] HeadIcons;
    public InfoConfig[] Infos;
    public InfoPrefabConfig[] InfoPrefabs;
    public IntensifyConfig[] Intensifys;
    public IntensifyAnticipateConfig[] IntensifyAnticipates;
    public IntensifyAppraiseConfig[] IntensifyAppraises;
    public ItemConfig[] Items;
    public ItemChestConfig[] ItemChests;
    public ItemHeaderConfig[] ItemHeaders;
    public ItemTitleConfig[] ItemTitles;
    public ItemTokenConfig[] ItemTokens;
    public ItemUseConfig[] ItemUses;
    public KingShopConfig[] KingShops;
    public LimitGiftConfig[] LimitGifts;
    public LoginRndName1Config[] LoginRndName1s;
    public LoginRndName2Config[] LoginRndName2s;
    public MainQuestConfig[] MainQuests;
    public MainQuestLeadConfig[] MainQuestLeads;
    public MonsterConfig[] Monsters;
    public MysteriousMonthConfig[] MysteriousMonths;
    public MysteriousStoreConfig[] MysteriousStores;
    public OfflineExpConfig[] OfflineExps;
    public OnlineRewardConfig[] OnlineRewards;
    public PayConfig[] Pays;
    public PayCrystalConfig[] PayCrystals;
    public PayProductConfig[] PayProducts;
    public PeakArenaChestConfig[] PeakArenaChests;
    public PeakShopConfig[] PeakShops;
    public PetConfig[] Pets;
    public PetCostConfig[] PetCosts;
    public PetExchangeConfig[] PetExchanges;
    public PetSkillConfig[] PetSkills;
    public PreLoadConfig[] PreLoads;
    public PresetMailConfig[] PresetMails;
    public PresetNoticeConfig[] PresetNotices;
    public PreTitleConfig[] PreTitles;
    public RankTowerRewardConfig[] RankTowerRewards;
    public RebornConfig[] Reborns;
    public RedBagConfig[] RedBags;
    public RedBagMsgConfig[] RedBagMsgs;
    /// <summary>
    /// These fields, up to RoyalContendParams, and SetGuildHeads through SevenDayTargets hold the
    /// row types defined in this file. Their order is whatever the asset stores, and nothing here
    /// indexes them by Id.
    /// </summary>
    public RewardMailConfig[] RewardMails;
    public RewardPeakArenaDailyConfig[] RewardPeakArenaDailys;
    public RewardPeakArenaSeasonConfig[] RewardPeakArenaSeasons;
    public RobotDataConfig[] RobotDatas;
    public RobotPkConfig[] RobotPks;
    public RoleAttributeConfig[] RoleAttributes;
    public RoleAttribute2Config[] RoleAttribute2s;
    public RoleAttribute3Config[] RoleAttribute3s;
    public RoleAttribute4Config[] RoleAttribute4s;
    public RoleClassConfig[] RoleClasss;
    public RoleUpgradeConfig[] RoleUpgrades;
    public RoyalContendMsgConfig[] RoyalContendMsgs;
    public RoyalContendParamConfig[] RoyalContendParams;
    public SetGuildHeadConfig[] SetGuildHeads;
    public SetHeadConfig[] SetHeads;
    public SetHeadBoxConfig[] SetHeadBoxs;
    public SevenDayTargetConfig[] SevenDayTargets;
    public ShopArenaConfig[] ShopArenas;
    public ShopChestConfig[] ShopChests;
    public ShopEquipPriceConfig[] ShopEquipPrices;
    public ShopEquipQualityConfig[] ShopEquipQualitys;
    public ShopGemConfig[] ShopGems;
    public ShopItemConfig[] ShopItems;
    public ShopPetConfig[] ShopPets;
    public ShopRefreshConfig[] ShopRefreshs;
    public ShopTrumpConfig[] ShopTrumps;
    public SignInConfig[] SignIns;
    public SignInActiveConfig[] SignInActives;
    public SkillConfig[] Skills;
    public SkillAdaptConfig[] SkillAdapts;
    public SkillAdaptUpgradeConfig[] SkillAdaptUpgrades;
    public SkillUpgradeConfig[] SkillUpgrades;
    public StageConfig[] Stages;
    public StageDropConfig[] StageDrops;
    public SysOpenLvConfig[] SysOpenLvs;
    public SystemGotoConfig[] SystemGotos;
    public SystemGotoConditionConfig[] SystemGotoConditions;
    public TaskConfig[] Tasks;
    public TaskActiveConfig[] TaskActives;
    public TestRebateConfig[] TestRebates;
    public TitleIntensifyConfig[] TitleIntensifys;
    public TransportPositionConfig[] TransportPositions;
    public TrumpConfig[] Trumps;
    public TrumpCostConfig[] TrumpCosts;
    public TrumpExchangeConfig[] TrumpExchanges;
    public TrumpLinkConfig[] TrumpLinks;
    public TrumpShowConfig[] TrumpShows;
    public TrumpSkillConfig[] TrumpSkills;
    public VipConfig[] Vips;
    public VipPrivilegeConfig[] VipPrivileges;
    public VirtualPlayerConfig[] VirtualPlayers;
    public VirtualPlayerRankConfig[] VirtualPlayerRanks;
    public VirtualPlayerShowConfig[] VirtualPlayerShows;
    public VirtualWeightConfig[] VirtualWeights;
}

/// <summary>
/// Serializable row with an icon number, name text and a condition pair, keyed by int.
/// </summary>
[System.Serializable]
public class SetGuildHeadConfig
{
    public int Id;
    public int Icon;
    public string Name;
    public string ConditionDesc;
    /// <summary>
    /// ConditionId and ConditionNum are stored as plain ints; this class does not read or validate
    /// them.
    /// </summary>
    public int ConditionId;
    public int ConditionNum;
    public SetGuildHeadConfig() { }

    private static System.Collections.Generic.Dictionary<int, SetGuildHeadConfig> dictionary = new System.Collections.Generic.Dictionary<int, SetGuildHeadConfig>();

	/// <summary>
	/// Logs "SetGuildHeadConfig not contains Id:" plus the Id and returns null for an absent key.
	/// </summary>
	public static SetGuildHeadConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("SetGuildHeadConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, SetGuildHeadConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static SetGuildHeadConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		SetGuildHeadConfig[] array = new SetGuildHeadConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Same fields as SetGuildHeadConfig, but its own type and dictionary, so keys are independent
/// between the two.
/// </summary>
[System.Serializable]
public class SetHeadBoxConfig
{
    public int Id;
    public int Icon;
    public string Name;
    public string ConditionDesc;
    public int ConditionId;
    public int ConditionNum;
    public SetHeadBoxConfig() { }

    private static System.Collections.Generic.Dictionary<int, SetHeadBoxConfig> dictionary = new System.Collections.Generic.Dictionary<int, SetHeadBoxConfig>();

	/// <summary>
	/// A missing Id logs "SetHeadBoxConfig not contains Id:" plus the Id and returns null.
	/// </summary>
	public static SetHeadBoxConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("SetHeadBoxConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, SetHeadBoxConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static SetHeadBoxConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		SetHeadBoxConfig[] array = new SetHeadBoxConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Like SetHeadBoxConfig, plus a MainIcon number alongside Icon.
/// </summary>
[System.Serializable]
public class SetHeadConfig
{
    public int Id;
    public int Icon;
    public int MainIcon;
    public string Name;
    public string ConditionDesc;
    public int ConditionId;
    public int ConditionNum;
    public SetHeadConfig() { }

    private static System.Collections.Generic.Dictionary<int, SetHeadConfig> dictionary = new System.Collections.Generic.Dictionary<int, SetHeadConfig>();

	/// <summary>
	/// Logs "SetHeadConfig not contains Id:" plus the Id and returns null when the key is absent.
	/// </summary>
	public static SetHeadConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("SetHeadConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, SetHeadConfig> GetDictionary()
	{
		return dictionary;
	}
	
	/// <summary>
	/// New array per call, sized to the key count at that moment.
	/// </summary>
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	public static SetHeadConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		SetHeadConfig[] array = new SetHeadConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}

/// <summary>
/// Serializable row mixing text and int array fields, keyed by int through its own dictionary.
/// </summary>
[System.Serializable]
public class SevenDayTargetConfig
{
    public int Id;
    public string ThemeName;
    public int ThemePower;
    public string CompeteName;
    public string StandardDesc;
    public int Icon;
    public int Banner;
    /// <summary>
    /// CompeteReward, StandardReward, OnSaleContent, OnSaleConsume and RebateContent are kept as
    /// raw strings; this class does not parse them.
    /// </summary>
    public string CompeteReward;
    /// <summary>
    /// These int arrays are null on a fresh instance, and this class does not check that they line
    /// up in length with each other.
    /// </summary>
    public int[] StandardLevel;
    public string StandardReward;
    public int GotoIncrease;
    public string OnSaleContent;
    public string OnSaleConsume;
    public int[] OnSaleOriginalPrice;
    public int[] OnSaleVip;
    public int[] RebateLevel;
    public string RebateContent;
    public int GotoPay;
    public SevenDayTargetConfig() { }

    private static System.Collections.Generic.Dictionary<int, SevenDayTargetConfig> dictionary = new System.Collections.Generic.Dictionary<int, SevenDayTargetConfig>();

	/// <summary>
	/// A missing Id logs "SevenDayTargetConfig not contains Id:" plus the Id and returns null, so
	/// callers must null-check.
	/// </summary>
	public static SevenDayTargetConfig Get(int Id)
    {
       try
       {
         return dictionary[Id];
       }
       catch(System.Exception)
       {
         Debug.LogError("SevenDayTargetConfig not contains Id:"+Id);
         return null;
       }
    }
	
	public static System.Collections.Generic.Dictionary<int, SevenDayTargetConfig> GetDictionary()
	{
		return dictionary;
	}
	
	public static int[] GetKeys()
	{
		int index = dictionary.Keys.Count;
		int[] array = new int[index];
		dictionary.Keys.CopyTo(array, 0);
		return array;
	}
	
	/// <summary>
	/// Copies the values into a new array. An empty table gives a zero-length array, and while the
	/// dictionary is unchanged the order matches GetKeys.
	/// </summary>
	public static SevenDayTargetConfig[] GetValues()
	{
		int index = dictionary.Values.Count;
		SevenDayTargetConfig[] array = new SevenDayTargetConfig[index];
		dictionary.Values.CopyTo(array, 0);
		return array;
	}
}
