/*
 * Collects the game's fixed values and the lookup layer for its display text in one static class.
 * Numeric, string, rich-text template and button-id constants are compiled in, while the shared
 * WaitForSeconds, vector and number-text fields are created once when the type initializes. Most
 * text properties call GameConstInFo.GetInFo with a numeric key on every read, and a few read
 * LocalTextAssetTip, so they return whatever those sources hold at that moment. Helper methods
 * build on these lookups: they join a resource name to a shared shortage suffix, map enums and ids
 * to entries, split second counts into time templates, convert Unix seconds to local DateTime and
 * back, turn guild battle slots into positions, and show a decompose tip. Apart from the
 * type-initialized fields and a few assignable public statics, nothing here holds state.
 */
using System;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.PopUp.Pet;
using Assets.Scripts.UI.PopUp.RedPacket;
using Assets.Scripts.UI.PopUp.Recharge;
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// 游戏中不修改的值
    /// </summary>
    public static class GameConst
    {
        #region 数值

        /// <summary>
        /// Kept as double, unlike the Float* constants below, so multiplying a float by it produces
        /// a double that needs a cast back to float.
        /// </summary>
        public const double BossDamageAddition = 1.20;
        public const float FloatDeci = 0.1f;
        public const float FloatCenti = 0.01f;
        /// <summary>
        /// One ten-thousandth as a float; like FloatDeci and FloatCenti it has no exact binary
        /// representation, so values built from it drift slightly and comparisons against it are
        /// safer with a tolerance than with ==.
        /// </summary>
        public const float FloatDimi = 0.0001f;
        public const double DoubleCenti = 0.01;
        public const double DoubleDimi = 0.0001;
        /// <summary>
        /// Named integer literals; being const, their values are copied into each caller at compile
        /// time, so code in another assembly keeps the old value until it is rebuilt.
        /// </summary>
        public const int IntNegativeOne = -1;
        public const int IntZero = 0;
        public const int IntOne = 1;
        public const int IntTwo = 2;
        public const int IntThree = 3;
        public const int IntFour = 4;
        public const int IntFive = 5;
        public const int IntSix = 6;
        public const int IntSeven = 7;
        public const int IntEight = 8;
        public const int IntNine = 9;
        public const int IntTen = 10;
        public const int IntHundred = 100;
        /// <summary>
        /// Holds 9999, not a power of ten like the members around it.
        /// </summary>
        public const int IntFourNine = 9999;
        public const int IntThousand = 1000;
        public const int IntTenThousand = 10000;
        public const int IntHundredThousand = 100000;
        public const int IntMillion = 1000000;
        public const int IntTenMillion = 10000000;
        public const int IntHundredMillion = 100000000;
        /// <summary>
        /// Ten billion is above int.MaxValue (2,147,483,647), so this and IntHundredBillion are
        /// long despite the Int prefix and cannot be stored in an int.
        /// </summary>
        public const long IntTenBillion = 10000000000;
        public const long IntHundredBillion = 100000000000;
        public const int RebornLevelStander = 10000;

        /// <summary>
        /// A bare \n rather than Environment.NewLine, so text joined with it gets the same line
        /// break on every platform.
        /// </summary>
        public const string StringLineFeed = "\n";
        public const string StringSpace = " ";
        public const string StringDoubleSpace = "  ";
        public const string StringSlash = "/";
        public const string StringColon = ":";
        public const string StringQuestionMark = "?";
        /// <summary>
        /// {0:D2} zero-pads an integer to at least two digits: 5 gives "05", 12 stays "12" and 123
        /// stays "123". The D specifier only accepts integral values; passing a float or double
        /// makes string.Format throw FormatException.
        /// </summary>
        public const string StringTimeFormat = "{0:D2}";
        public const string StringPercent = "%";
        public const string StringPlus = "+";
        public const string StringSpacePlus = " +";
        public const string StringMinus = "-";
        /// <summary>
        /// Two em-dash characters, not ASCII hyphens, so it cannot stand in for StringMinus.
        /// </summary>
        public const string StringDash = "——";
        /// <summary>
        /// string.Format(StringBracket, 3) gives "(3)"; StringBracketNumber further down is a
        /// separate bracket template read from the text table.
        /// </summary>
        public const string StringBracket = "({0})";

        /// <summary>
        /// One shared WaitForSeconds per duration, reused by any coroutine that yields it instead
        /// of allocating a new object per wait; the delay is fixed when the object is built, so a
        /// different duration needs its own field.
        /// </summary>
        public static readonly WaitForSeconds WaitHalfSeconds = new WaitForSeconds(0.5f);
        public static readonly WaitForSeconds WaitOneSeconds = new WaitForSeconds(1);
        public static readonly WaitForSeconds WaitOneAndHalfSeconds = new WaitForSeconds(1.5f);
        /// <summary>
        /// WaitForSeconds counts scaled game time, so while Time.timeScale is 0 a coroutine waiting
        /// on these does not resume until the scale is raised again.
        /// </summary>
        public static readonly WaitForSeconds TransOutDelay = new WaitForSeconds(1.2f);
        public static readonly WaitForSeconds TransInDelay = new WaitForSeconds(2.2f);

        /// <summary>
        /// Vector3 and Vector4 are structs, so each read of these readonly fields hands out a copy;
        /// a caller changing its copy cannot alter the shared value.
        /// </summary>
        public static readonly Vector3 Vector3Zero = Vector3.zero;
        public static readonly Vector3 Vector3One = Vector3.one;
        public static readonly Vector3 Vector3Forward = Vector3.forward;
        public static readonly Vector3 Vector3Back = Vector3.back;
        public static readonly Vector3 Vector3Left = Vector3.left;
        public static readonly Vector3 Vector3Up = Vector3.up;
        public static readonly Vector3 ValleyBeyond = new Vector3(2016, 10, 2);

        public static readonly Vector4 Vector4Zero = Vector4.zero;

        /// <summary>
        /// Filled once, when GameConst's static fields are initialized: entries 0 to 10 of
        /// LocalTextAssetTip are copied into an eleven-slot array indexed by the number itself.
        /// LocalTextAssetTip must already answer at that moment, and later changes to its text do
        /// not reach this array. Only the array reference is readonly; its slots can still be
        /// assigned, and such a change is seen by all callers.
        /// </summary>
        public static readonly string[] StringChineseNumber =
        {
            SingletonObject<LocalTextAssetTip>.Instance.Get(0),
            SingletonObject<LocalTextAssetTip>.Instance.Get(1),
            SingletonObject<LocalTextAssetTip>.Instance.Get(2),
            SingletonObject<LocalTextAssetTip>.Instance.Get(3),
            SingletonObject<LocalTextAssetTip>.Instance.Get(4),
            SingletonObject<LocalTextAssetTip>.Instance.Get(5),
            SingletonObject<LocalTextAssetTip>.Instance.Get(6),
            SingletonObject<LocalTextAssetTip>.Instance.Get(7),
            SingletonObject<LocalTextAssetTip>.Instance.Get(8),
            SingletonObject<LocalTextAssetTip>.Instance.Get(9),
            SingletonObject<LocalTextAssetTip>.Instance.Get(10)
        };

        public const int WorldBossOffset = 100;
        public const int DefendHomeOffset = -100;
        public const string STR_STATIC_INSTANCE_NAME = "_StaticInstance";

        public const int ClearWorldBossTime = 100;
        public const float MultipleBossPlayerSpawnTimer = 3;
        #endregion

        #region 语言

        /// <summary>
        /// Language codes compared as ordinary strings; C# string equality is ordinal and
        /// case-sensitive, so "en" would not match LanguageEn.
        /// </summary>
        public const string LanguageEn = "EN";
        public const string LanguageCn = "CN";

        #endregion

        #region 格式化文本

        /// <summary>
        /// Unity rich-text templates with {0} as the label and {1} as the value. The colon is the
        /// full-width "：", a '+' is written before {1}, and the line ends in two spaces and a line
        /// feed, so results can be appended one after another to build a multi-line list. Colors
        /// are RRGGBBAA hex codes, and a trailing FF means fully opaque.
        /// </summary>
        public const string FormatStringCombatAttribute = "<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n";
        /// <summary>
        /// Same layout as FormatStringCombatAttribute; only the color of the value part differs, so
        /// swapping one for the other changes nothing but that color.
        /// </summary>
        public const string FormatStringPvpCombatAttribute = "<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n";
        /// <summary>
        /// Title templates end in one space before the line feed and use six-digit colors without
        /// an alpha pair, which Unity reads as opaque; the grey variant differs only in the value
        /// color.
        /// </summary>
        public const string FormatStringTitle = "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n";
        public const string FormatStringTitleGrey = "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n";
        /// <summary>
        /// Plain text with an ASCII colon and no color tags: string.Format(FormatStringArtifact,
        /// "ATK", 50) gives "ATK: +50".
        /// </summary>
        public const string FormatStringArtifact = "{0}: +{1}";
        /// <summary>
        /// The whole line, line feed included, sits inside the color tag. Up writes a '+' before
        /// {1} while Down writes none, so with Down the value appears exactly as passed, sign
        /// included: a value of -5 shows as "-5".
        /// </summary>
        public const string FormatStringAttributeUp = "<color=#00FF00FF>{0} +{1}  \n</color>";
        public const string FormatStringAttributeDown = "<color=#E6FF00FF>{0} {1}  \n</color>";
        /// <summary>
        /// Single-argument variants of the two templates above; FormatStringUp puts " + " before
        /// the value, FormatStringDown prints it as given.
        /// </summary>
        public const string FormatStringUp = "<color=#00FF00FF> + {0}  \n</color>";
        public const string FormatStringDown = "<color=#FF0000FF> {0}  \n</color>";
        #endregion

        #region 按钮
        
        /// <summary>
        /// Button identifiers; wherever code compares them, the string value is what counts, and ==
        /// on strings is ordinal and case-sensitive, so "Ok" and "OK" are different.
        /// </summary>
        public const string ButtonStringClose = "Close";
        public const string ButtonStringMinus = "Minus";
        public const string ButtonStringPlus = "Plus";
        public const string ButtonStringMax = "Max";
        public const string ButtonStringMin = "Min";
        public const string ButtonStringUse = "Use";
        public const string ButtonStringSell = "Sell";
        public const string ButtonStringDecompose = "Decompose";
        public const string ButtonStringLock = "Lock";
        public const string ButtonStringUnlock = "Unlock";
        public const string ButtonStringExpansion = "Expansion";
        public const string ButtonStringLeft = "Left";
        public const string ButtonStringRight = "Right";
        public const string ButtonStringAddCoin = "AddCoin";
        public const string ButtonStringAddDiamond = "AddDiamond";
        public const string ButtonStringChangeAvatar = "ChangeAvatar";
        public const string ButtonStringChaBoss = "ChaBoss";
        public const string ButtonStringOpenMap = "OpenMap";
        public const string ButtonStringBattle = "Battle";
        public const string ButtonStringHero = "Hero";
        public const string ButtonStringStrengthen = "Strengthen";
        public const string ButtonStringWings = "Wings";
        public const string ButtonStringSkill = "Skill";
        public const string ButtonStringInventory = "Inventory";
        public const string ButtonStringShop = "Shop";
        public const string ButtonStringRedPacket = "RedPacket";
        public const string ButtonStringConfirm = "Confirm";
        /// <summary>
        /// The value is "Random", shorter than the member name.
        /// </summary>
        public const string ButtonStringRandomName = "Random";
        public const string ButtonStringCancel = "Cancel";
        public const string ButtonStringRift = "Rift";
        public const string ButtonStringSweep = "Sweep";
        public const string ButtonStringSweepMore = "SweepMore";
        public const string ButtonStringStart = "Start";
        public const string ButtonStringOk = "Ok";
        public const string ButtonStringRefresh = "Refresh";
        public const string ButtonStringChange = "Change";
        public const string ButtonStringStone = "Stone";
        public const string ButtonStringStar = "Star";
        public const string ButtonStringMail = "Mail";
        public const string ButtonStringRoyalMail = "RoyalMail";
        /// <summary>
        /// The value is "BindAccount", not "Bind".
        /// </summary>
        public const string ButtonStringBind = "BindAccount";
        public const string ButtonStringVip = "VIP";
        public const string ButtonStringShrink = "ShrinkButton";
        /// <summary>
        /// The value "Overlord" does not match the member name; a comparison sees only the value.
        /// </summary>
        public const string ButtonStringKingBattle = "Overlord";
        public const string ButtonStringFund = "Fund";
        public const string ButtonStringIntensity = "Intensity";
        public const string ButtonStringIntensityAll = "IntensityAll";
        public const string ButtonStringReceiveAll = "ReceiveAll";
        public const string ButtonStringReceive = "Receive";
        public const string ButtonStringSelectAll = "SelectAll";
        public const string ButtonStringSelect = "Select";
        public const string ButtonStringDelete = "Delete";
        public const string ButtonStringRead = "Read";
        public const string ButtonStringReceivePart = "ReceivePart";
        public const string ButtonStringRank = "Rank";
        public const string ButtonStringPk = "Pk";
        /// <summary>
        /// ButtonStringSign holds "SignIn" while ButtonStringSignNow holds "Sign", so the shorter
        /// name carries the longer value.
        /// </summary>
        public const string ButtonStringSign = "SignIn";
        public const string ButtonStringOrdinary = "OrdinaryCard";
        /// <summary>
        /// Holds "GoldenCard", the same value as ButtonStringGoldenCard, and ButtonStringPlatinum
        /// likewise equals ButtonStringPlatinumCard; string comparison cannot tell either pair
        /// apart, so code matching one member also matches the other.
        /// </summary>
        public const string ButtonStringGolden = "GoldenCard";
        public const string ButtonStringPlatinum = "PlatinumCard";
        public const string ButtonStringSignItem = "SignItem";
        public const string ButtonStringSignNow = "Sign";
        public const string ButtonStringMonthCard = "MonthCard";
        public const string ButtonStringRegister = "Register";
        public const string ButtonStringTask = "Task";
        public const string ButtonStringGoTask = "GoTask";
        public const string ButtonStringGetTaskReward = "GetTaskReward";
        public const string ButtonStringOnLineReward = "OnLineReward";
        public const string ButtonStringGetOnlineReward = "GetOnlineReward";
        public const string ButtonStringPowerUp = "PowerUp";
        public const string ButtonStringGoTo = "GoTo";
        public const string ButtonStringFightUp = "FightUp";
        public const string ButtonStringLvUp = "LvUp";
        public const string ButtonStringAddEquip = "AddEquip";
        public const string ButtonStringAddGoldCoin = "AddGoldCoin";
        public const string ButtonStringAddDemo = "AddDemo";
        public const string ButtonStringAddTrump = "AddTrump";
        public const string ButtonStringAddPet = "AddPet";
        public const string ButtonStringAddRebornPill = "AddRebornPill";
        public const string ButtonStringPay = "Pay";
        public const string ButtonStringVipPrivilege = "VipPrivilege";
        /// <summary>
        /// Same value as ButtonStringGolden; the next line also shares its value with
        /// ButtonStringPlatinum.
        /// </summary>
        public const string ButtonStringGoldenCard = "GoldenCard";
        public const string ButtonStringPlatinumCard = "PlatinumCard";
        public const string ButtonStringSupremacyCard = "SupremacyCard";
        public const string ButtonStringFirstPay = "FirstPay";
        public const string ButtonStringChangeIcon = "ChangeIcon";
        public const string ButtonStringChangeIconBtn = "ChangeIconBtn";
        public const string ButtonStringChangeIconBoxBtn = "ChangeIconBoxBtn";
        public const string ButtonStringChangeName = "ChangeName";
        /// <summary>
        /// The value is "ChangeAccount", not "Logout".
        /// </summary>
        public const string ButtonStringLogout = "ChangeAccount";
        public const string ButtonStringShowNotice = "ShowNotice";
        public const string ButtonStringIconItem = "IconItem";
        /// <summary>
        /// The value spells "CDkey" with a lower-case k; a case-sensitive match against "CDKey"
        /// fails.
        /// </summary>
        public const string ButtonStringCDKey = "CDkey";
        public const string ButtonStringActive = "Active";
        public const string ButtonStringDirectActive = "DirectActive";
        public const string ButtonStringEquip = "Equip";
        public const string ButtonStringUnEquip = "UnEquip";
        public const string ButtonStringArtifact = "Artifact";
        public const string ButtonStringSuit = "Suit";
        public const string ButtonStringBuy = "Buy";
        /// <summary>
        /// Two-letter values "SA" and "CA" stand in for the longer member names.
        /// </summary>
        public const string ButtonStringShowAttribute = "SA";
        public const string ButtonStringChangeAllEquip = "CA";
        /// <summary>
        /// Normal and boss stages are told apart by the suffixes "_1" and "_2".
        /// </summary>
        public const string ButtonStringNormalStage = "Stage_1";
        public const string ButtonStringBossStage = "Stage_2";
        public const string ButtonStringRecord = "Record";
        public const string ButtonStrinArena = "Arena";
        public const string ButtonStringClear = "Clear";
        public const string ButtonStringReward = "Reward";
        public const string ButtonStringServerArena = "ServerArena";
        public const string ButtonStringUpgrade = "Upgrade";
        public const string ButtonStringEnemy = "Enemy";
        public const string ButtonStringReplace = "Replace";
        public const string ButtonStringTitle = "Title";
        public const string ButtonStringLimitBoss = "LimitBoss";
        public const string ButtonStringAddBuff = "AddBuff";
        public const string ButtonStringWeeklyReward = "WeeklyReward";
        public const string ButtonStringDailyReward = "DailyReward";
        public const string ButtonStringBoxItem = "BoxItem";
        public const string ButtonStringChallenge = "Challenge";
        public const string ButtonStringDead = "Dead";
        public const string ButtonStringOne = "One";
        public const string ButtonStringTen = "Ten";
        public const string ButtonStringActivity = "Activity";
        public const string ButtonStringTower = "Tower";
        /// <summary>
        /// The value is plural ("Friends") while the member name is singular.
        /// </summary>
        public const string ButtonStringFriend = "Friends";

        /// <summary>
        /// From here some members drop the String part of the prefix (ButtonChangeGuildNotice,
        /// ButtonGuildExit, ButtonBuyGold and others); they hold the same kind of identifier.
        /// </summary>
        public const string ButtonStringGuild = "Guild";
        public const string ButtonStringSevenDay = "SevenDay";
        public const string ButtonStringCreate = "Create";
        public const string ButtonStringApply = "Apply";
        public const string ButtonChangeGuildNotice = "ChangeNotice";
        /// <summary>
        /// Holds the generic "Exit".
        /// </summary>
        public const string ButtonGuildExit = "Exit";
        public const string ButtonStringGuildAgree = "Agree";
        public const string ButtonStringGuildRefuse = "Refuse";
        public const string ButtonStringCheck = "Check";
        public const string ButtonStringKick = "Kick";
        public const string ButtonStringControl = "Control";
        /// <summary>
        /// "ReBorn" uses a capital B, so it will not match "Reborn" in a case-sensitive comparison.
        /// </summary>
        public const string ButtonStringReborn = "ReBorn";
        /// <summary>
        /// "AddGold" is distinct from ButtonStringAddGoldCoin ("AddGoldCoin") and
        /// ButtonStringAddCoin ("AddCoin"); all three are separate identifiers.
        /// </summary>
        public const string ButtonBuyGold = "AddGold";
        public const string ButtonTrump = "Trump";
        public const string ButtonRing = "Ring";
        public const string ButtonPet = "Pet";
        public const string ButtonLimitTrump = "LimitTrump";
        public const string ButtonDefence = "Defend";
        public const string ButtonStringTransport = "Transport";
        public const string ButtonStringBack = "Back";
        /// <summary>
        /// Upper-case "PKON" and "PKOFF", unlike ButtonStringPk, which holds "Pk".
        /// </summary>
        public const string ButtonStringPkOn = "PKON";
        public const string ButtonStringPkOff = "PKOFF";
        
        #endregion

        #region Json数据

        /// <summary>
        /// Key names for JSON payloads; JSON object names are matched as exact strings, so "ret"
        /// differs from "Ret".
        /// </summary>
        public const string JsonKeyRet = "ret";
        /// <summary>
        /// Single-letter keys used as they stand; what each one holds is decided by the code that
        /// reads or writes the payload, not here.
        /// </summary>
        public const string JsonKeyA = "a";
        public const string JsonKeyB = "b";
        public const string JsonKeyC = "c";
        public const string JsonKeyD = "d";
        public const string JsonKeyE = "e";
        public const string JsonKeyF = "f";
        public const string JsonKeyG = "g";
        public const string JsonKeyI = "i";
        public const string JsonKeyK = "k";
        public const string JsonKeyL = "l";
        public const string JsonKeyM = "m";
        public const string JsonKeyN = "n";
        public const string JsonKeyO = "o";
        public const string JsonKeyP = "p";
        public const string JsonKeyQ = "q";
        public const string JsonKeyR = "r";
        public const string JsonKeyS = "s";
        public const string JsonKeyT = "t";
        public const string JsonkeyU = "u";
        public const string JsonKeyX = "x";
        public const string JsonKeyY = "y";
        public const string JsonkeyZ = "z";

        #endregion

        #region 静态属性

        /// <summary>
        /// Reads slot discount of StringChineseNumber and appends the StringDiscount entry:
        /// GetDiscountString(8) gives slot 8 followed by entry 2519. Only 0 to 10 are valid; any
        /// other value throws IndexOutOfRangeException. The number part was fixed at type
        /// initialization, while the suffix is looked up again on each call.
        /// </summary>
        public static string GetDiscountString(int discount)
        {
            return StringChineseNumber[discount] + StringDiscount;
        }

        /// <summary>
        /// Entries 11 to 20 of LocalTextAssetTip, the same source as StringChineseNumber, rather
        /// than GameConstInFo; unlike that array, each of these properties repeats the lookup on
        /// every read.
        /// </summary>
        public static string StringConnectingServer
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(11);
            }
        }

        public static string StringLastLogin
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(12);
            }
        }

        public static string StringAppVersion
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(13);
            }
        }

        public static string StringCheckAccount
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(14);
            }
        }

        public static string StringLoadRes
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(15);
            }
        }

        public static string StringSwitchAccount
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(16);
            }
        }

        public static string StringGuestAccount
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(17);
            }
        }

        public static string StringRegisterAccount
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(18);
            }
        }

        public static string StringDownloading
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(19);
            }
        }

        /// <summary>
        /// Last of the LocalTextAssetTip-backed properties; everything after this reads
        /// GameConstInFo or returns a literal.
        /// </summary>
        public static string StringLoadAPK
        {
            get
            {
                return SingletonObject<LocalTextAssetTip>.Instance.Get(20);
            }
        }

        /// <summary>
        /// Only 0 selects entry 1013; every other value, including negatives and 2 or more, selects
        /// 1016.
        /// </summary>
        public static string StringUnlockOccuptionRules(int unlockRole)
        {
            return GameConstInFo.GetInFo(unlockRole == 0 ? 1013 : 1016);
        }

        #region 解锁职业条件
        /// <summary>
        /// A literal template, not a table lookup: string.Format(StringGrayContent, "x") wraps x in
        /// a #8f8f8f color tag. StringColorGray further down is a separate, table-driven entry.
        /// </summary>
        public static string StringGrayContent
        {
            get
            {
                return "<color=#8f8f8f>{0}</color>";
            }
        }

        /// <summary>
        /// Tests for 1, where StringUnlockOccuptionRules tests for 0: 1 gives entry 1017, and 0 or
        /// any other value gives 1018.
        /// </summary>
        public static string RoleUnlockLevelStrings(int unlockRole)
        {
            if (unlockRole == 1)
            {
                return GameConstInFo.GetInFo(1017); 
            }
            return GameConstInFo.GetInFo(1018);
        }

        #endregion


        /// <summary>
        /// From here most members are thin getters over GameConstInFo.GetInFo(key). Nothing is
        /// cached, so each read repeats the lookup and reflects the table's current content, and an
        /// unknown key behaves however GetInFo handles it.
        /// </summary>
        public static string StringGrid
		{
			get
			{
				return GameConstInFo.GetInFo(311);
			}
        }

        public static string StringInventoryFull
        {
            get
            {
                return GameConstInFo.GetInFo(312);
            }
        }

        public static string StringTimeDayTime
		{
			get
			{
                return GameConstInFo.GetInFo(203);
			}
		}

        public static string StringTimeDay
		{
			get
			{
                return GameConstInFo.GetInFo(204);
			}
        }

        public static string StringTimeHour
        {
            get
            {
                return GameConstInFo.GetInFo(211);
            }
        }

        public static string StringTimeMinute
        {
            get
            {
                return GameConstInFo.GetInFo(213);
            }
        }

        public static string StringTimeSecond
        {
            get
            {
                return GameConstInFo.GetInFo(214);
            }
        }

        public static string StringLevel
		{
			get
			{
                return GameConstInFo.GetInFo(301);
			}
        }

        public static string StringGe
		{
			get
			{
                return GameConstInFo.GetInFo(302);
			}
		}

        public static string StringTimes
        {
            get
            {
                return GameConstInFo.GetInFo(303);
            }
        }

        public static string StringActiveName
        {
            get
            {
                return GameConstInFo.GetInFo(304);
            }
        }

        public static string StringTenThousand
        {
            get { return GameConstInFo.GetInFo(121); }
        }

        public static string StringHundredMillion
        {
            get { return GameConstInFo.GetInFo(122); }
        }

        public static string StringHundredBillion
        {
            get { return GameConstInFo.GetInFo(123); }
        }

        /// <summary>
        /// A table-driven bracket template, separate from the StringBracket constant; the two can
        /// differ.
        /// </summary>
        public static string StringBracketNumber
        {
            get { return GameConstInFo.GetInFo(313); }
        }

        public static string StringKillEnemyText
        {
            get { return GameConstInFo.GetInFo(2402); }
        }

        /// <summary>
        /// Also the first half of StringNeedRiftStone, so changing entry 2511 changes that message
        /// too.
        /// </summary>
        public static string StringRiftStone
        {
            get
            {
                return GameConstInFo.GetInFo(2511);
            }
        }

        /// <summary>
        /// Also the first half of StringNeedFeather.
        /// </summary>
        public static string StringFeather
        {
            get
            {
                return GameConstInFo.GetInFo(2512);
            }
        }

        public static string StringFree
        {
            get { return GameConstInFo.GetInFo(2513); }
        }

        public static string StringExp
        {
            get { return GameConstInFo.GetInFo(2514); }
        }

        /// <summary>
        /// Also the first half of StringNeedCoin, which GetTokenNeed returns for id 9001.
        /// </summary>
        public static string StringCoin
        {
            get { return GameConstInFo.GetInFo(2515); }
        }

        /// <summary>
        /// Also the first half of StringNeedDiamond, which GetTokenNeed returns for id 9002.
        /// </summary>
        public static string StringDiamond
        {
            get { return GameConstInFo.GetInFo(2516); }
        }

        /// <summary>
        /// Shared suffix of all seven StringNeed* properties below. It is appended with no
        /// separator, so any spacing between the item name and this text has to be part of the
        /// entries themselves.
        /// </summary>
        public static string StringNotEnough
        {
            get { return GameConstInFo.GetInFo(2599); }
        }

        /// <summary>
        /// Suffix that GetDiscountString appends to the number text.
        /// </summary>
        public static string StringDiscount
        {
            get { return GameConstInFo.GetInFo(2519); }
        }

        public static string StringStar
        {
            get { return GameConstInFo.GetInFo(2520); }
        }

        public static string StringSlotPart
        {
            get { return GameConstInFo.GetInFo(2521); }
        }

        public static string StringEquipmentSlot
        {
            get { return GameConstInFo.GetInFo(2522); }
        }

        public static string StringEquipment
        {
            get { return GameConstInFo.GetInFo(2523); }

        }

        public static string StringLv
        {
            get
            {
                return GameConstInFo.GetInFo(2524);
            }
        }

        public static string StringWingLv
        {
            get
            {
                return GameConstInFo.GetInFo(2525);
            }
        }

        public static string StringConfirm
        {
            get
            {
                return GameConstInFo.GetInFo(2526);
            }
        }

        public static string StringCancel
        {
            get
            {
                return GameConstInFo.GetInFo(2527);
            }
        }

        public static string StringUse
        {
            get
            {
                return GameConstInFo.GetInFo(2528);
            }
        }

        public static string StringSell
        {
            get
            {
                return GameConstInFo.GetInFo(2529);
            }
        }

        public static string StringOpen
        {
            get
            {
                return GameConstInFo.GetInFo(2530);
            }
        }

        public static string StringUnlock
        {
            get
            {
                return GameConstInFo.GetInFo(2531);
            }
        }

        public static string StringUpgrade
        {
            get
            {
                return GameConstInFo.GetInFo(2532);
            }
        }
		
		public static string StringOpenLater
		{
			get
			{
                return GameConstInFo.GetInFo(314);
			}
        }
		
		public static string StringTipUnlock
        {
			get
			{
                return GameConstInFo.GetInFo(315);
			}
		}

        public static string StringTipUnlockDay
        {
            get
            {
                return GameConstInFo.GetInFo(316);
            }
        }

        public static string StringDailyTimes
        {
            get
            {
                return GameConstInFo.GetInFo(2001);
            }
        }
		
		/// <summary>
		/// Also the first half of StringNeedKey.
		/// </summary>
		public static string StringKey
		{
			get
			{
                return GameConstInFo.GetInFo(317);
			}
		}
		
		public static string StringSlotStarDes
		{
			get
			{
                return GameConstInFo.GetInFo(318);
			}
		}
		
		/// <summary>
		/// StringMaxLevelStop (entry 1009) is a separate maximum-level message; the two can differ.
		/// </summary>
		public static string StringMaxLevel
		{
			get
			{
                return GameConstInFo.GetInFo(319);
			}
        }

        public static string StringContinueLvUpNext
        {
            get
            {
                return GameConstInFo.GetInFo(445);
            }
        }

        public static string StringDisActive
        {
            get
            {
                return GameConstInFo.GetInFo(320);
            }
        }

        public static string StringCurrent
		{
			get
			{
                return GameConstInFo.GetInFo(321);
			}
        }

        public static string StringNextLevel
		{
			get
			{
                return GameConstInFo.GetInFo(322);
			}
        }

        public static string StringGoBuy
        {
            get
            {
                return GameConstInFo.GetInFo(323);
            }
        }

        public static string StringBuy
        {
            get
            {
                return GameConstInFo.GetInFo(324);
            }
        }

        public static string StringGo
        {
            get { return GameConstInFo.GetInFo(325); }
        }

        public static string StringVipNotEnough
        {
            get { return GameConstInFo.GetInFo(326); }
        }

        public static string StringVipMax
        {
            get { return GameConstInFo.GetInFo(339); }
        }

        public static string StringLostSign
        {
            get { return GameConstInFo.GetInFo(1001); }
        }

        /// <summary>
        /// Typed object, not string, though the lookup returns text: string.Format and + accept it
        /// as it is, but string members such as Length need a cast first.
        /// </summary>
        public static object StringComplete
        {
            get { return GameConstInFo.GetInFo(327); }
        }

        public static string StringEquipGrade
        {
            get { return GameConstInFo.GetInFo(1002); }
        }

        public static string StringEquipNow
        {
            get { return GameConstInFo.GetInFo(1003); }
        }

        public static string StringReplaceNow
        {
            get { return GameConstInFo.GetInFo(1004); }
        }

        public static string StringIntensityPre
        {
            get { return GameConstInFo.GetInFo(329); }

        }

        public static string StringCombatePowerTextPre
        {
            get { return GameConstInFo.GetInFo(328); }

        }

        public static string StringCurrentCost
        {
            get { return GameConstInFo.GetInFo(2533); }

        }

        /// <summary>
        /// Two lookups joined by +, entries 2511 and 2599; the combined text is rebuilt on every
        /// read.
        /// </summary>
        public static string StringNeedRiftStone
        {
            get
            {
                return StringRiftStone + StringNotEnough;
            }
        }

        public static string StringNeedFeather
        {
            get
            {
                return StringFeather + StringNotEnough;
            }
        }

        public static string StringNeedKey
        {
            get
            {
                return StringKey + StringNotEnough;
            }
        }

        public static string StringNeedDiamond
        {
            get
            {
                return StringDiamond + StringNotEnough;
            }
        }

        public static string StringNeedCoin
        {
            get
            {
                return StringCoin + StringNotEnough;
            }
        }

        /// <summary>
        /// Token and item messages read their names straight from entries 2517 and 2518 rather than
        /// through a named property, then add the same StringNotEnough suffix; GetTokenNeed falls
        /// back to this one for any id other than 9001 and 9002.
        /// </summary>
        public static string StringNeedToken
        {
            get
            {
                return GameConstInFo.GetInFo(2517) + StringNotEnough;
            }
        }

        public static string StringNeedItem
        {
            get
            {
                return GameConstInFo.GetInFo(2518) + StringNotEnough;
            }
        }

        public static string StringChestIsNull
        {
            get { return GameConstInFo.GetInFo(2002); }
        }

        /// <summary>
        /// Named like the FormatString* constants above, but these four come from the text table
        /// (entries 215 to 218) and are looked up again on each read.
        /// </summary>
        public static string FormatStringShortTime
        {
            get
            {
                return GameConstInFo.GetInFo(215);
            }
        }

        public static string FormatStringLongTime
        {
            get
            {
                return GameConstInFo.GetInFo(216);
            }
        }

        public static string FormatStringMMddhhmm
        {
            get
            {
                return GameConstInFo.GetInFo(217);
            }
        }

        public static string FormatStringHourMinSec
        {
            get
            {
                return GameConstInFo.GetInFo(218);
            }
        }

        /// <summary>
        /// Reads entry 219, the same one StringTimeHourMinSecTextLit reads, so editing it also
        /// changes what GetFormatTimeHourMinSecLit produces.
        /// </summary>
        public static string StringHourMinSec
        {
            get
            {
                return GameConstInFo.GetInFo(219);
            }
        }

        /// <summary>
        /// Reads entry 354, the same one StringOrderLv reads; editing that entry changes both.
        /// </summary>
        public static string StringRebornLevelWithoutUnit
        {
            get { return GameConstInFo.GetInFo(354); }
        }

        public static string StringFailed
        {
            get { return GameConstInFo.GetInFo(2003); }
        }

        public static string StringWin
        {
            get { return GameConstInFo.GetInFo(2004); }
        }

        public static string StringPkTip
        {
            get { return GameConstInFo.GetInFo(2005); }
        }

        public static string StringPkRecode1
        {
            get { return GameConstInFo.GetInFo(2006); }

        }

        public static string StringPkRecorde2
        {
            get { return GameConstInFo.GetInFo(2007); }
        }

        public static string StringPkPlayerInfo
        {
            get { return GameConstInFo.GetInFo(2008); }
        }

        public static string StringPkBuyCount
        {
            get { return GameConstInFo.GetInFo(2009); }

        }

        public static string StringPkWinRecord1
        {
            get { return GameConstInFo.GetInFo(2010); }
        }

        public static string StringPkWinRecord2
        {
            get { return GameConstInFo.GetInFo(2011); }
        }

        public static string StringPkFailedRecord1
        {
            get { return GameConstInFo.GetInFo(2012); }
        }

        public static string StringPkFailedRecord2
        {
            get { return GameConstInFo.GetInFo(2013); }

        }

        public static string StringGetPkBox
        {
            get { return GameConstInFo.GetInFo(2014); }

        }

        public static string StringGrabPkBox
        {
            get { return GameConstInFo.GetInFo(2015); }

        }

        public static string StringLostPkBox
        {
            get { return GameConstInFo.GetInFo(2016); }

        }

        public static string StringMysteryPlayer
        {
            get { return GameConstInFo.GetInFo(2017); }
        }

        public static string StringTipTaskUndo
        {
            get { return GameConstInFo.GetInFo(330); }
        }

        public static string StringTipGuildApplySend
        {
            get
            {
                return GameConstInFo.GetInFo(2819);
            }
        }

        public static string StringTipGuildNameError
        {
            get
            {
                return GameConstInFo.GetInFo(2822);
            }
        }

        /// <summary>
        /// Reads entry 2823; StringTipGuildViceChairmanIsFull reads the same entry.
        /// </summary>
        public static string StringTipGuildVichairmanNumMax
        {
            get
            {
                return GameConstInFo.GetInFo(2823);
            }
        }

        public static string StringTipGuildManageVichairmanSuccsess
        {
            get
            {
                return GameConstInFo.GetInFo(2824);
            }
        }

        public static string StringTipGuildManageChairmanSuccsess
        {
            get
            {
                return GameConstInFo.GetInFo(2825);
            }
        }

        public static string StringTipGuildKickSuccsess
        {
            get
            {
                return GameConstInFo.GetInFo(2827);
            }
        }

        public static string StringTipGuildExitSuccsess
        {
            get
            {
                return GameConstInFo.GetInFo(2828);
            }
        }

        public static string StringTipGuildYouHaveBeKicked
        {
            get
            {
                return GameConstInFo.GetInFo(2829);
            }
        }

        public static string StringTipGuildApplyFrezzed
        {
            get
            {
                return GameConstInFo.GetInFo(2830);
            }
        }

        public static string StringTipGuildCreateFrezzed
        {
            get
            {
                return GameConstInFo.GetInFo(2831);
            }
        }

        public static string StringTipGuildJoinInSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(2836);
            }
        }

        /// <summary>
        /// Reads entry 2832, the same one StringDismissTip reads, so editing that entry changes
        /// both messages.
        /// </summary>
        public static string StringTipGuildDismissFailes
        {
            get
            {
                return GameConstInFo.GetInFo(2832);
            }
        }

        public static string StringTipGuildDismissSuccsess
        {
            get
            {
                return GameConstInFo.GetInFo(2833);
            }
        }

        public static string StringTipGuildAgreeError
        {
            get
            {
                return GameConstInFo.GetInFo(2834);
            }
        }

        public static string StringTipGuildMemberMax
        {
            get
            {
                return GameConstInFo.GetInFo(2835);
            }
        }

        public static string StringTipGuildMoneyIsNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(2840);
            }
        }

        public static string StringTipGuildReputationIsNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(2842);
            }
        }

        public static string StringTipGuildAurthortyIsNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(2839);
            }
        }

        public static string StringTipGuildIsNull
        {
            get
            {
                return GameConstInFo.GetInFo(2864);
            }
        }

        public static string StringTipGuildApplyIsNull
        {
            get
            {
                return GameConstInFo.GetInFo(2865);
            }
        }

        public static string StringTipGuildContributeTimeNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(2866);
            }
        }

        public static string StringTipGuildLevelNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(2867);
            }
        }

        public static string StringTipGuildSkillNotStudy
        {
            get
            {
                return GameConstInFo.GetInFo(2868);
            }
        }

        public static string StringTipGuildIsMember
        {
            get
            {
                return GameConstInFo.GetInFo(2869);
            }
        }

        public static string StringTipGuildOpenBossSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(2838);
            }
        }

        public static string StringTipGuildSkillStudySuccess
        {
            get
            {
                return GameConstInFo.GetInFo(2841);
            }
        }

        public static string StringTipGuildSkillLearnSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(2843);
            }
        }

        /// <summary>
        /// Fills {0} of entry 2847 with the Value of GameConfigConfig entry 1606, both read again
        /// on every access. If the template has no placeholder the value is simply left out; a
        /// placeholder above {0} makes string.Format throw FormatException.
        /// </summary>
        public static string StringTipGuildExitConfirm
        {
            get
            {
                return string.Format(GameConstInFo.GetInFo(2847), (GameConfigConfig.Get(1606)).Value);
            }
        }

        public static string StringTipGuildDemissConfirm
        {
            get
            {
                return GameConstInFo.GetInFo(2849);
            }
        }

        /// <summary>
        /// Same entry 2823 as StringTipGuildVichairmanNumMax, so both properties return identical
        /// text.
        /// </summary>
        public static string StringTipGuildViceChairmanIsFull
        {
            get
            {
                return GameConstInFo.GetInFo(2823);
            }
        }

        /// <summary>
        /// Transport tips occupy entries 3251 to 3257 in the order declared here.
        /// </summary>
        public static string StringTipIsTransporting
        {
            get { return GameConstInFo.GetInFo(3251); }
        }

        public static string StringTipTransportIsNull
        {
            get { return GameConstInFo.GetInFo(3252); }
        }

        public static string StringTipTransportIsLocked
        {
            get { return GameConstInFo.GetInFo(3253); }
        }

        public static string StringTipTransportIsFinished
        {
            get { return GameConstInFo.GetInFo(3254); }
        }

        public static string StringTipHasRobed
        {
            get { return GameConstInFo.GetInFo(3255); }
        }

        public static string StringTipTransportIsRobedOver
        {
            get { return GameConstInFo.GetInFo(3256); }
        }

        public static string StringTipTransportCountIsMax
        {
            get { return GameConstInFo.GetInFo(3257); }
        }

        /// <summary>
        /// Maps an item id to a ready shortage message: 9002 gives StringNeedDiamond, 9001 gives
        /// StringNeedCoin, and any other id, 0 included, falls back to the generic StringNeedToken.
        /// </summary>
        public static string GetTokenNeed(int tokenId)
        {
            switch (tokenId)
            {
                case 9002:
                    return StringNeedDiamond;
                case 9001:
                    return StringNeedCoin;
                default:
                    return StringNeedToken;
            }
        }

        /// <summary>
        /// Reads the stamp as whole seconds after the Unix epoch and returns local wall-clock time.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            // The epoch, built with an unspecified Kind, is converted as UTC into the machine's
            // current zone, using the offset in effect at the epoch itself. In a zone fixed at
            // UTC+8 it becomes 08:00 local, so a stamp of 3600 yields 09:00.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // AddSeconds accepts negative stamps for times before the epoch and throws
            // ArgumentOutOfRangeException if the result falls outside DateTime's range.
            return dtStart.AddSeconds(unixTimeStamp);
        }

        /// <summary>
        /// Inverse of UnixTimeStampToDateTime: it measures seconds from the same local epoch, so
        /// UnixTimeStampToDateTime(SwitchUTCTime(t)) gives back t when t holds whole seconds.
        /// </summary>
        public static int SwitchUTCTime(DateTime time)
        {
            double intResult = 0;
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Subtracting DateTime values ignores their Kind, so a time built as UTC is measured
            // as if it were local and comes out shifted by the zone offset.
            intResult = (time - startTime).TotalSeconds;
            // The cast truncates toward zero: 90.7 seconds becomes 90 and -0.5 becomes 0.
            return (int)intResult;
        }

        /// <summary>
        /// Six rank types map to entries 2201 to 2206 in the order listed; any other CommonRankType
        /// value yields string.Empty rather than throwing.
        /// </summary>
        public static string RankName(CommonRankType type)
        {
            switch (type)
            {
                case CommonRankType.RankPlayerLevel:
                    return GameConstInFo.GetInFo(2201);
                case CommonRankType.RankCombatPower:
                    return GameConstInFo.GetInFo(2202);
                case CommonRankType.RankWing:
                    return GameConstInFo.GetInFo(2203);
                case CommonRankType.RankLevel:
                    return GameConstInFo.GetInFo(2204);
                case CommonRankType.RankPlayerKill:
                    return GameConstInFo.GetInFo(2205);
                case CommonRankType.RankArena:
                    return GameConstInFo.GetInFo(2206);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same six cases as RankName shifted to entries 2241 to 2246, so a new rank type needs a
        /// case in both methods to get both a name and a title.
        /// </summary>
        public static string RanTitle(CommonRankType type)
        {
            switch (type)
            {
                case CommonRankType.RankPlayerLevel:
                    return GameConstInFo.GetInFo(2241);
                case CommonRankType.RankCombatPower:
                    return GameConstInFo.GetInFo(2242);
                case CommonRankType.RankWing:
                    return GameConstInFo.GetInFo(2243);
                case CommonRankType.RankLevel:
                    return GameConstInFo.GetInFo(2244);
                case CommonRankType.RankPlayerKill:
                    return GameConstInFo.GetInFo(2245);
                case CommonRankType.RankArena:
                    return GameConstInFo.GetInFo(2246);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Unknown values fall back to GodCard's entry 331, so the returned text cannot tell an
        /// unmatched type from GodCard.
        /// </summary>
        public static string GetMonthCardName(MonthCardType type)
        {
            switch (type)
            {
                case MonthCardType.GodCard:
                    return GameConstInFo.GetInFo(331);
                case MonthCardType.PlatinumCard:
                    return GameConstInFo.GetInFo(332);
                case MonthCardType.SuperCard:
                    return GameConstInFo.GetInFo(333);
                default:
                    return GameConstInFo.GetInFo(331);
            }
        }

        /// <summary>
        /// Returns fixed identifier literals, not table text; PlatinumCard maps to "MonthWGodCard",
        /// and unmatched types reuse the GodCard identifier.
        /// </summary>
        public static string GetMonthCardEffect(MonthCardType type)
        {
            switch (type)
            {
                case MonthCardType.GodCard:
                    return "MonthGodCard";
                case MonthCardType.PlatinumCard:
                    return "MonthWGodCard";
                case MonthCardType.SuperCard:
                    return "MonthSupremacyCard";
                default:
                    return "MonthGodCard";
            }
        }

        public static string StringMonthCardDayText
        {
            get { return GameConstInFo.GetInFo(351); }
        }

        public static string DropDataFormat
        {
            get { return GameConstInFo.GetInFo(335); }
        }

        public static string StringYue
        {
            get { return GameConstInFo.GetInFo(336); }
        }

        public static string StringDetail
        {
            get { return GameConstInFo.GetInFo(1005); }
        }

        public static string StringLockT1
        {
            get { return GameConstInFo.GetInFo(1007); }
        }

        public static string StringLockT2
        {
            get { return GameConstInFo.GetInFo(1008); }
        }

        public static string StringLevelAsset
        {
            get { return GameConstInFo.GetInFo(1101); }
        }

        public static string StringOriginPrice
        {
            get { return GameConstInFo.GetInFo(1102); }
        }

        
        public static string StringRMB
        {
            get { return GameConstInFo.GetInFo(1103); }
        }

        public static string StringTimeChestPre
        {
            get { return GameConstInFo.GetInFo(2018); }
        }

        public static string StringCanOpen
        {
            get { return GameConstInFo.GetInFo(2019); }
        }

        public static string StringMaxLevelStop
        {
            get { return GameConstInFo.GetInFo(1009); }
        }

        public static string StringBossAttack
        {
            get { return GameConstInFo.GetInFo(1006); }
        }

        public static string StringPleaseWait
        {
            get { return GameConstInFo.GetInFo(337); }
        }

        public static string StringRiftCount
        {
            get { return GameConstInFo.GetInFo(2020); }
        }

        public static string StringRiftBuyTime
        {
            get { return GameConstInFo.GetInFo(2021); }
        }

        /// <summary>
        /// Prefix that GetVipText places before the VIP level number.
        /// </summary>
        public static string StringVipTextPre
        {
            get { return GameConstInFo.GetInFo(338); }
        }

        /// <summary>
        /// Concatenates the StringVipTextPre entry with the level's digits: 3 gives that entry
        /// followed by "3". A level of 0 or below returns string.Empty, so no VIP text appears for
        /// it.
        /// </summary>
        public static string GetVipText(int vipLevel)
        {
            return vipLevel > 0 ? StringVipTextPre + vipLevel : string.Empty;
        }

        /// <summary>
        /// Checks the RedBagConfig dictionary by the enum's integer value before reading Name, so
        /// an enum value with no config row gets entry 4199 instead of a failed lookup; the check
        /// and the read are two separate lookups of the same key.
        /// </summary>
        public static string GetRedPacketTypeText(RedPacketType type)
        {
            if (RedBagConfig.GetDictionary().ContainsKey((int)type))
            {
                return RedBagConfig.Get((int)type).Name;
            }
            return GameConstInFo.GetInFo(4199);
        }

        public static string StringLevelProgressUncomplete
        {
            get { return GameConstInFo.GetInFo(1011); }
        }

        public static string StringArenaRefreshTip
        {
            get { return GameConstInFo.GetInFo(2101); }
        }

        public static string StringArenaClearCd
        {
            get { return GameConstInFo.GetInFo(2102); }
        }

        public static string StringArenaChallange
        {
            get { return GameConstInFo.GetInFo(2103); }
        }

        public static string StringArenaIsBuzy
        {
            get { return GameConstInFo.GetInFo(2104); }
        }

        public static string StringArenaRankUpdate
        {
            get { return GameConstInFo.GetInFo(2105); }
        }

        public static string StringArenaFailed
        {
            get { return GameConstInFo.GetInFo(2106); }
        }

        public static string StringArenaWin
        {
            get { return GameConstInFo.GetInFo(2107); }
        }

        public static string StringArenaWinRecord1
        {
            get { return GameConstInFo.GetInFo(2108); }
        }

        public static string StringArenaWinRecord2
        {
            get { return GameConstInFo.GetInFo(2109); }
        }

        public static string StringArenaWinRecord3
        {
            get { return GameConstInFo.GetInFo(2110); }
        }

        public static string StringArenaFailedRecord1
        {
            get { return GameConstInFo.GetInFo(2111); }
        }

        public static string StringArenaFailedRecord2
        {
            get { return GameConstInFo.GetInFo(2112); }
        }

        public static string StringArenaFailedRecord3
        {
            get { return GameConstInFo.GetInFo(2113); }
        }

        public static string StringArenaWinText
        {
            get { return GameConstInFo.GetInFo(2114); }

        }

        public static string StringArenaFailedText
        {
            get { return GameConstInFo.GetInFo(2115); }
        }

        public static string StringLevelAndNameModel
        {
            get { return GameConstInFo.GetInFo(2116); }
        }

        public static string StringRankText1
        {
            get { return GameConstInFo.GetInFo(2301); }
        }

        public static string StringRankText2
        {
            get { return GameConstInFo.GetInFo(2302); }
        }

        public static string StringMyRankText
        {
            get { return GameConstInFo.GetInFo(2303); }
        }

        public static string StringMyDamageText
        {
            get { return GameConstInFo.GetInFo(2304); }
        }

        /// <summary>
        /// Reads entry 2870, the same one StringGuildBattleRankMyScore reads.
        /// </summary>
        public static string StringMyScoreText
        {
            get { return GameConstInFo.GetInFo(2870); }
        }

        public static string StringLimitText
        {
            get { return GameConstInFo.GetInFo(2305); }
        }

        /// <summary>
        /// Template filled by GetFormatTimeMinSec and GetFormatTimeHourMin; StringTimeMinSecTextLit
        /// also reads this entry, 2306.
        /// </summary>
        public static string StringTimeText
        {
            get { return GameConstInFo.GetInFo(2306); }
        }

        public static string StringTimeHourText
        {
            get { return GameConstInFo.GetInFo(2307); }
        }

        /// <summary>
        /// Entry 340, separate from StringTimeText (2306) and the hour-minute-second entries 2308
        /// and 219.
        /// </summary>
        public static string StringTimeMinSecText
        {
            get { return GameConstInFo.GetInFo(340); }
        }

        public static string StringTimeHourMinSecText
        {
            get { return GameConstInFo.GetInFo(2308); }
        }

        /// <summary>
        /// Reads entry 219, shared with StringHourMinSec; GetFormatTimeHourMinSecLit fills it.
        /// </summary>
        public static string StringTimeHourMinSecTextLit
        {
            get { return GameConstInFo.GetInFo(219); }
        }

        /// <summary>
        /// Reads entry 2306, the same one StringTimeText reads; GetFormatTimeMinSecLit fills it.
        /// </summary>
        public static string StringTimeMinSecTextLit
        {
            get { return GameConstInFo.GetInFo(2306); }
        }

        /// <summary>
        /// Splits a second count into whole minutes and leftover seconds and fills them into
        /// StringTimeText as {0} and {1}: 125 gives 2 and 5. Minutes are not wrapped at 60, so 3725
        /// gives 62 and 5.
        /// </summary>
        public static string GetFormatTimeMinSec(int second)
        {
            return string.Format(StringTimeText, second / 60, second % 60);
        }

        /// <summary>
        /// Fills the same StringTimeText template with hours and minutes: 3725 gives 1 and 2,
        /// because 3725 / 60 = 62 and 62 % 60 = 2. Seconds are dropped and hours grow past 24, so
        /// 90000 gives 25 and 0.
        /// </summary>
        public static string GetFormatTimeHourMin(int second)
        {
            return string.Format(StringTimeText, second / 3600, second / 60 % 60);
        }

        /// <summary>
        /// Same minute and second split as GetFormatTimeMinSec, written through
        /// StringTimeMinSecTextLit: 59 gives 0 and 59.
        /// </summary>
        public static string GetFormatTimeMinSecLit(int second)
        {
            return string.Format(StringTimeMinSecTextLit, second / 60, second % 60);
        }

        /// <summary>
        /// Three-part split: 3725 gives 1, 2 and 5 (3725 % 3600 = 125, 125 / 60 = 2, 3725 % 60 =
        /// 5). Negative input yields negative parts, since C# integer / and % truncate toward zero.
        /// </summary>
        public static string GetFormatTimeHourMinSecLit(int second)
        {
            return string.Format(StringTimeHourMinSecTextLit, second / 3600, second % 3600 / 60, second % 60);
        }

        public static string StringRemainingTimeText
        {
            get { return GameConstInFo.GetInFo(2309); }
        }

        public static string StringBossReviveText
        {
            get { return GameConstInFo.GetInFo(2310); }
        }
        public static string StringBossDamageAddtionText
        {
            get { return GameConstInFo.GetInFo(2311); }
        }
        
        public static string StringBossDamageAdditionTimeText
        {
            get { return GameConstInFo.GetInFo(2312); }
        }

        public static string StringBossAutoReviveTips
        {
            get { return GameConstInFo.GetInFo(2313); }
         }

        public static string StringBossReviveTips
        {
            get { return GameConstInFo.GetInFo(2314); }
            
        }

        /// <summary>
        /// Despite the name this is table entry 2315, not string.Empty, so it need not be
        /// zero-length; checks with string.IsNullOrEmpty should not treat it as empty.
        /// </summary>
        public static string StringEmpty
        {
            get { return GameConstInFo.GetInFo(2315); }
        }

        public static string StringInfinity
        {
            get { return GameConstInFo.GetInFo(2316); }
        }

        public static string StringOpenTime
        {
            get { return GameConstInFo.GetInFo(2317); }
        }

        public static string StringFighting
        {
            get { return GameConstInFo.GetInFo(341); }
        }

        public static string StringSkipEliteTips
        {
            get { return GameConstInFo.GetInFo(2320); }
        }

        public static string StringSkipBossTips
        {
            get { return GameConstInFo.GetInFo(2321); }

        }

        public static string StringActivityEnd
        {
            get { return GameConstInFo.GetInFo(2318); }

        }

        public static string StringBossNotOpen
        {
            get { return GameConstInFo.GetInFo(2319); }

        }

        public static string StringServerArenaEndTimeText
        {
            get { return GameConstInFo.GetInFo(2403); }
        }

        public static string StringChallengeTimeText
        {
            get { return GameConstInFo.GetInFo(2404); }
        }

        public static string StringServerArenaRewaedTipText
        {
            get { return GameConstInFo.GetInFo(2405); }
        }

        public static string StringTaskRewardText
        {
            get { return GameConstInFo.GetInFo(1010); }
        }

        public static string StringArenaRewardText
        {
            get { return GameConstInFo.GetInFo(2406); }

        }

        public static string StringArenaNameInfo
        {
            get { return GameConstInFo.GetInFo(2407); }
        }

        public static string StringServerArenaWinRecord1
        {
            get { return GameConstInFo.GetInFo(2408); }
        }

        public static string StringServerArenaWinRecord2
        {
            get { return GameConstInFo.GetInFo(2409); }
        }

        public static string StringServerArenaWinRecord3
        {
            get { return GameConstInFo.GetInFo(2410); }
        }

        public static string StringServerArenaFailedRecord1
        {
            get { return GameConstInFo.GetInFo(2411); }
        }

        public static string StringServerArenaFailedRecord2
        {
            get { return GameConstInFo.GetInFo(2412); }
        }

        public static string StringServerArenaFailedRecord3
        {
            get { return GameConstInFo.GetInFo(2413); }
        }

        public static string StringCombatPowerText
        {
            get { return GameConstInFo.GetInFo(2414); }

        }

        public static string StringPlayerLevelText
        {
            get { return GameConstInFo.GetInFo(2415); }
        }

        public static string StringServerArenaFailedKill
        {
            get { return GameConstInFo.GetInFo(2416); }

        }

        public static string StringServerArenaWindKill
        {
            get { return GameConstInFo.GetInFo(2417); }

        }

        public static string StringServerArenaFailedRank
        {
            get { return GameConstInFo.GetInFo(2418); }

        }

        public static string StringServerArenaWindRank
        {
            get { return GameConstInFo.GetInFo(2419); }
        }

        public static string StringServerArenaChallange
        {
            get { return GameConstInFo.GetInFo(2420); }
        }

        public static string StringOutInServerArena
        {
            get { return GameConstInFo.GetInFo(2421); }
        }

        public static string StringKillPlayerYet
        {
            get { return GameConstInFo.GetInFo(2422); }
        }

        public static string StringServerArenaDayTime
        {
            get { return GameConstInFo.GetInFo(2423); }
        }

        public static string StringServerArenaHourTime
        {
            get { return GameConstInFo.GetInFo(2424); }
        }

        /// <summary>
        /// Entry 1014; StringOpenLater (314) and StringNoReachOpenTime (4059) are separate
        /// not-yet-open texts.
        /// </summary>
        public static string StringNotOpen
        {
            get { return GameConstInFo.GetInFo(1014); }
        }

        public static string StringSkillNotOpen
        {
            get { return GameConstInFo.GetInFo(1015); }
        }

        public static string StringNoRank
        {
            get { return GameConstInFo.GetInFo(2299); }
        }

        public static string StringActivityConsumeText
        {
            get { return GameConstInFo.GetInFo(3001); }
        }

        public static string StringCurrentBuyCount
        {
            get { return GameConstInFo.GetInFo(3002); }
        }

        public static string StringActivityTime
        {
            get { return GameConstInFo.GetInFo(3003); }
        }

        public static string StringActivityRule
        {
            get { return GameConstInFo.GetInFo(3004); }
        }

        public static string StringActivityLastTime 
        {
            get { return GameConstInFo.GetInFo(3005); }
        }

        public static string StringActivityVip
        {
            get { return GameConstInFo.GetInFo(3006); }
        }

        public static string StringCurrentOverBuyCount
        {
            get { return GameConstInFo.GetInFo(3007); }
        }

        public static string StringAcitivityComsume
        {
            get { return GameConstInFo.GetInFo(3008); }
        }

        public static string StringAcitivityMyComsume
        {
            get { return GameConstInFo.GetInFo(3009); }
        }

        public static string StringDisCondition
        {
            get { return GameConstInFo.GetInFo(3010); }
        }

        public static string StringFlopCardInfoText
        {
            get { return GameConstInFo.GetInFo(3011); }
        }

        public static string StringCardLuckyRewardText
        {
            get { return GameConstInFo.GetInFo(3012); }
        }

        public static string StringNeedRechargeText
        {
            get { return GameConstInFo.GetInFo(3013); }
        }

        public static string StringActivityLoginText
        {
            get { return GameConstInFo.GetInFo(3014); }
        }

        public static string StringActivityTargetTittle
        {
            get { return GameConstInFo.GetInFo(2701); }
        }

        public static string StringActivityRechargeTittle
        {
            get { return GameConstInFo.GetInFo(2702); }
        }

        public static string StringActivityTargetContent
        {
            get { return GameConstInFo.GetInFo(2703); }
        }

        public static string StringSevendayCompareName
        {
            get { return GameConstInFo.GetInFo(2704); }
        }

        public static string StringSevendayMyCurrent
        {
            get { return GameConstInFo.GetInFo(2705); }
        }

        public static string StringSevenDayRule
        {
            get { return GameConstInFo.GetInFo(2706); }
        }

        public static string StringSevenDayTime
        {
            get { return GameConstInFo.GetInFo(2708); }
        }

        public static string StringSevenDayOriginPrice
        {
            get { return GameConstInFo.GetInFo(2709); }
        }

        public static string StringSevenDayPrice
        {
            get { return GameConstInFo.GetInFo(2710); }
        }

        public static string StringSevenDayVipLimit
        {
            get { return GameConstInFo.GetInFo(2712); }
        }

        public static string StringDayIndex
        {
            get { return GameConstInFo.GetInFo(2713); }
        }

        public static string StringToday
        {
            get { return GameConstInFo.GetInFo(2714); }
        }

        public static string StringReincarnationLevel
        {
            get { return GameConstInFo.GetInFo(353); }
        }

        public static string StringOrder
        {
            get { return GameConstInFo.GetInFo(352); }
        }

        public static string StringOrderLv
        {
            get { return GameConstInFo.GetInFo(354); }
        }

        public static string StringCurrentRebornLevel
        {
            get { return GameConstInFo.GetInFo(2901); }
        }

        public static string StringCurrentRebornTittle
        {
            get { return GameConstInFo.GetInFo(2904); }
        }

        public static string StringCurrentRebornContent
        {
            get { return GameConstInFo.GetInFo(2905); }
        }

        public static string StringReincarnationIntensity
        {
            get { return GameConstInFo.GetInFo(2906); }
        }

        public static string StringReincarnationStar
        {
            get { return GameConstInFo.GetInFo(2907); }
        }

        public static string StringReincarnationStone
        {
            get { return GameConstInFo.GetInFo(2908); }
        }

        public static string StringReincarnationWing
        {
            get { return GameConstInFo.GetInFo(2909); }
        }

        public static string StringVipLevelUpText
        {
            get { return GameConstInFo.GetInFo(342); }
        }

        public static string StringVipOpenText
        {
            get { return GameConstInFo.GetInFo(343); }
        }

        public static string StringLevelOpenText
        {
            get { return GameConstInFo.GetInFo(344); }
        }

        public static string StringRiftStageCount
        {
            get { return GameConstInFo.GetInFo(345); }
        }

        public static string StringRiftSweepText
        {
            get { return GameConstInFo.GetInFo(346); }
        }

        public static string StringRiftVipTip
        {
            get { return GameConstInFo.GetInFo(347); }
        }

        public static string StringRiftVipTimesTip
        {
            get { return GameConstInFo.GetInFo(348); }
        }

        public static string StringGuildApply
        {
            get { return GameConstInFo.GetInFo(2810); }

        }

        public static string StringGuildApplyYet
        {
            get { return GameConstInFo.GetInFo(2811); }

        }

        public static string StringGuildOnLine
        {
            get { return GameConstInFo.GetInFo(2812); }

        }

        public static string StringGuildOutLineDay
        {
            get { return GameConstInFo.GetInFo(2813); }

        }

        public static string StringGuildOutLineHour
        {
            get { return GameConstInFo.GetInFo(2814); }
        }

        public static string StringGuildOutLineMinute
        {
            get { return GameConstInFo.GetInFo(2815); }

        }

        public static string StringGuildControlText
        {
            get { return GameConstInFo.GetInFo(2816); }

        }

        public static string StringGuildBackText
        {
            get { return GameConstInFo.GetInFo(2817); }
        }

        public static string StringGuileMemberNotEnough
        {
            get { return GameConstInFo.GetInFo(3501); }
        }

        public static string StringGuileBattleMatchFailed
        {
            get { return GameConstInFo.GetInFo(3502); }
        }
        
        public static string StringGuileBattleTeamInvalid
        {
            get { return GameConstInFo.GetInFo(3503); }
        }
        
        public static string StringGuileBattleInviteFailed
        {
            get { return GameConstInFo.GetInFo(3504); }
        }

        public static string StringGuileBattleInviteFrezz
        {
            get { return GameConstInFo.GetInFo(3505); }
        }

        public static string StringGuileBattleAlreadyPartner
        {
            get { return GameConstInFo.GetInFo(3506); }
        }

        public static string StringGuileBattleHasMatched
        {
            get { return GameConstInFo.GetInFo(3507); }
        }

        public static string StringGuildBoxHasRecieve
        {
            get { return GameConstInFo.GetInFo(2854); }
        }

        public static string StringGuildGuardHasDefeat
        {
            get { return GameConstInFo.GetInFo(2857); }
        }

        public static string StringGuildBattleIsOver
        {
            get { return GameConstInFo.GetInFo(2858); }
        }

        public static string StringGuildBattleIsSettling
        {
            get { return GameConstInFo.GetInFo(417); }
        }

        public static string StringGuildBattleSurrenderTip
        {
            get { return GameConstInFo.GetInFo(3508); }
        }

        public static string StringGuildFund
        {
            get { return GameConstInFo.GetInFo(4198); }
        }

        /// <summary>
        /// Reads entry 430, the same one GetGuildRankTittle returns for type 1.
        /// </summary>
        public static string StringGuildScore
        {
            get
            {
                return GameConstInFo.GetInFo(430);
            }
        }

        public static string StringRankGuildName
        {
            get
            {
                return GameConstInFo.GetInFo(418);
            }
        }

        public static string StringNoneGuild
        {
            get
            {
                return GameConstInFo.GetInFo(419);
            }
        }

        public static string StringExitGuildText
        {
            get
            {
                return GameConstInFo.GetInFo(420);
            }
        }

        public static string StringDismiss
        {
            get
            {
                return GameConstInFo.GetInFo(422);
            }
        }

        /// <summary>
        /// Table-driven, unlike StringDecomposeFail further down, which returns a fixed literal.
        /// </summary>
        public static string StringDecompose
        {
            get
            {
                return GameConstInFo.GetInFo(423);
            }
        }

        public static string StringGuildNumMax
        {
            get
            {
                return GameConstInFo.GetInFo(424);
            }
        }

        public static string StringKickComfirm
        {
            get
            {
                return GameConstInFo.GetInFo(425);
            }
        }

        public static string StringGuildManageMemberToNormal
        {
            get
            {
                return GameConstInFo.GetInFo(426);
            }
        }

        public static string StringGuildManageMemberToVichairman
        {
            get
            {
                return GameConstInFo.GetInFo(427);
            }
        }

        public static string StringGuildManageMemberToChairman
        {
            get
            {
                return GameConstInFo.GetInFo(428);
            }
        }

        public static string StringAllItemSoldOut
        {
            get
            {
                return GameConstInFo.GetInFo(1104);
            }
        }

        /// <summary>
        /// Separate from StringNeedDiamond, which joins entries 2516 and 2599; the two diamond
        /// shortage messages can differ.
        /// </summary>
        public static string StringDiamondNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(436);
            }
        }

        /// <summary>
        /// Reads entry 2832, shared with StringTipGuildDismissFailes.
        /// </summary>
        public static string StringDismissTip
        {
            get
            {
                return GameConstInFo.GetInFo(2832);
            }
        }

        public static string StringMaxSkillRebornLevel
        {
            get
            {
                return GameConstInFo.GetInFo(366);
            }
        }

        public static string StringMaxSkillLevel
        {
            get
            {
                return GameConstInFo.GetInFo(367);
            }
        }

        public static string StringRecharge
        {
            get
            {
                return GameConstInFo.GetInFo(368);
            }
        }

        public static string StringConstRecharge
        {
            get
            {
                return GameConstInFo.GetInFo(369);
            }
        }

        public static string StringConstActive
        {
            get
            {
                return GameConstInFo.GetInFo(370);
            }
        }

        public static string StringConstNotActive
        {
            get
            {
                return GameConstInFo.GetInFo(371);
            }
        }

        public static string StringHas
        {
            get
            {
                return GameConstInFo.GetInFo(372);
            }
        }

        /// <summary>
        /// Entry 373; StringLvNotEnough (4107) is a separate level shortage text.
        /// </summary>
        public static string StringLevelNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(373);
            }
        }

        /// <summary>
        /// Entry 374; StringTipGuildContributeTimeNotEnough reads a different entry, 2866.
        /// </summary>
        public static string StringGuildContributeTimesNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(374);
            }
        }

        public static string StringGuildDeputationNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(375);
            }
        }

        /// <summary>
        /// Entry 376; StringTipGuildMoneyIsNotEnough reads a different entry, 2840.
        /// </summary>
        public static string StringGuildMoneyNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(376);
            }
        }

        public static string StringNoMemberInGuild
        {
            get
            {
                return GameConstInFo.GetInFo(377);
            }
        }

        /// <summary>
        /// Template that GetStrSubColor uses when its flag is true; it needs a {0} placeholder for
        /// the content to appear.
        /// </summary>
        public static string StringGreenContent
        {
            get
            {
                return GameConstInFo.GetInFo(378);
            }
        }

        /// <summary>
        /// Template that GetStrSubColor uses when its flag is false; it also needs a {0}
        /// placeholder.
        /// </summary>
        public static string StringRedContent
        {
            get
            {
                return GameConstInFo.GetInFo(379);
            }
        }

        public static string StringLimitedAuthority
        {
            get
            {
                return GameConstInFo.GetInFo(380);
            }
        }

        public static string StringGuildAddminNumIsFull
        {
            get
            {
                return GameConstInFo.GetInFo(381);
            }
        }

        public static string StringActivityExchangeComfirm
        {
            get
            {
                return GameConstInFo.GetInFo(382);
            }
        }

        public static string StringCurrentItemNum
        {
            get
            {
                return GameConstInFo.GetInFo(383);
            }
        }

        public static string StringBaseCombatePowerTextPre
        {
            get
            {
                return GameConstInFo.GetInFo(384);
            }
        }

        public static string StringMaxCombatePowerTextPre
        {
            get
            {
                return GameConstInFo.GetInFo(385);
            }
        }

        public static string StringObtainTextPre
        {
            get
            {
                return GameConstInFo.GetInFo(386);
            }
        }

        public static string StringEquipmentGrade
        {
            get
            {
                return GameConstInFo.GetInFo(387);
            }
        }

        public static string StringDecomposeTip
        {
            get
            {
                return GameConstInFo.GetInFo(388);
            }
        }

        public static string StringRestartApp
        {
            get
            {
                return GameConstInFo.GetInFo(389);
            }
        }

        public static string StringTransportCountIsNotEnough
        {
            get { return GameConstInFo.GetInFo(390); }
        }

        public static string StringTransportItemIsNotEnough
        {
            get { return GameConstInFo.GetInFo(391); }
        }

        public static string StringBossHasDead
        {
            get { return GameConstInFo.GetInFo(392); }
        }

        public static string StringBossHasBeKilled
        {
            get { return GameConstInFo.GetInFo(393); }
        }

        public static string StringSetCaptainSuccess
        {
            get { return GameConstInFo.GetInFo(394); }
        }

        public static string StringBuyRobTransportCount
        {
            get { return GameConstInFo.GetInFo(3208); }
        }

        public static string StringBuyTransportCount
        {
            get { return GameConstInFo.GetInFo(3209); }
        }

        public static string StringAutoTransportVipLimit
        {
            get { return GameConstInFo.GetInFo(3207); }
        }

        public static string StringCancelTransport
        {
            get { return GameConstInFo.GetInFo(3211); }
        }

        public static string StringTransportStartOff
        {
            get { return GameConstInFo.GetInFo(3212); }
        }

        public static string StringTransportRobedTips
        {
            get { return GameConstInFo.GetInFo(3213); }
        }

        public static string StringTransportHasArrived
        {
            get { return GameConstInFo.GetInFo(3214); }
        }

        public static string StringTransportCloseAuto
        {
            get { return GameConstInFo.GetInFo(3215); }
        }

        public static string StringTransportOpenAuto
        {
            get { return GameConstInFo.GetInFo(3216); }
        }

        public static string StringTransportHasFinished
        {
            get
            {
                return GameConstInFo.GetInFo(395);
            }
        }

        public static string StringPayTip
        {
            get
            {
                return GameConstInFo.GetInFo(396);
            }
        }

        public static string StringRedPacketTotalMoneyError
        {
            get
            {
                return GameConstInFo.GetInFo(397);
            }
        }

        public static string StringRedPacketTotalNumsError
        {
            get
            {
                return GameConstInFo.GetInFo(398);
            }
        }

        public static string StringRedPacketAvgNotEqual
        {
            get
            {
                return GameConstInFo.GetInFo(399);
            }
        }

        public static string StringRedPacketNumsGreaterMoney
        {
            get
            {
                return GameConstInFo.GetInFo(400);
            }
        }

        public static string StringRedPacketIsNull
        {
            get
            {
                return GameConstInFo.GetInFo(401);
            }
        }

        public static string StringRedPacketIsOverTime
        {
            get
            {
                return GameConstInFo.GetInFo(402);
            }
        }

        public static string StringRedPacketHasRecieved
        {
            get
            {
                return GameConstInFo.GetInFo(403);
            }
        }

        public static string StringRedPacketCanNotCheck
        {
            get
            {
                return GameConstInFo.GetInFo(404);
            }
        }

        public static string StringRedPacketNoGuild
        {
            get
            {
                return GameConstInFo.GetInFo(2837);
            }
        }

        public static string StringRedPacketVipNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(405);
            }
        }

        public static string StringOpenFewDayLater
        {
            get
            {
                return GameConstInFo.GetInFo(406);
            }
        }

        public static string StringGoToPage
        {
            get
            {
                return GameConstInFo.GetInFo(407);
            }
        }

        public static string StringQqid
        {
            get
            {
                return GameConstInFo.GetInFo(361);
            }
        }

        public static string StringUnlockCondition
        {
            get
            {
                return GameConstInFo.GetInFo(408);
            }
        }

        public static string StringAdaptPre
        {
            get
            {
                return GameConstInFo.GetInFo(409);
            }
        }

        public static string StringAdapt
        {
            get
            {
                return GameConstInFo.GetInFo(410);
            }
        }

        /// <summary>
        /// Table entry 411, separate from the literal StringGrayContent template.
        /// </summary>
        public static string StringColorGray
        {
            get
            {
                return GameConstInFo.GetInFo(411);
            }
        }

        public static string StringIsOver
        {
            get
            {
                return GameConstInFo.GetInFo(412);
            }
        }

        public static string StringGuildBattleUnFrezzTip
        {
            get
            {
                return GameConstInFo.GetInFo(413);
            }
        }

        /// <summary>
        /// Differs from StringConfirmExit only in spelling but reads a different entry, 414 rather
        /// than 4018.
        /// </summary>
        public static string StringComfirmExit
        {
            get
            {
                return GameConstInFo.GetInFo(414);
            }
        }

        public static string StringGuildBattleAttackAdd
        {
            get
            {
                return GameConstInFo.GetInFo(415);
            }
        }

        public static string StringGuildBattleAttackTip
        {
            get
            {
                return GameConstInFo.GetInFo(416);
            }
        }

        public static string StringKingBattleDataIsNull
        {
            get { return GameConstInFo.GetInFo(3601); }
        }

        public static string StringKingBattleIsNotOpen
        {
            get { return GameConstInFo.GetInFo(3602); }
        }

        public static string StringKingBattleIsBatting
        {
            get { return GameConstInFo.GetInFo(3603); }
        }
        
        public static string StringKingBattleKingIsExist
        {
            get { return GameConstInFo.GetInFo(3604); }
        }

        public static string StringKingBattleKingIsChange
        {
            get { return GameConstInFo.GetInFo(3605); }
        }

        public static string StringKingBattleKingIsNull
        {
            get { return GameConstInFo.GetInFo(3606); }
        }

        public static string StringKingBattleHasWorshiped
        {
            get { return GameConstInFo.GetInFo(3607); }
        }

        public static string StringKingBattleCannotChanllengeSelf
        {
            get { return GameConstInFo.GetInFo(3608); }
        }

        public static string StringKingBattleIsInCd
        {
            get { return GameConstInFo.GetInFo(3609); }
        }

        public static string StringKingBattleName
        {
            get { return GameConstInFo.GetInFo(3610); }
        }

        public static string StringGuildBattleName
        {
            get { return GameConstInFo.GetInFo(3611); }
        }

        public static string StringGuildBattleTreasureName
        {
            get { return GameConstInFo.GetInFo(3612); }
        }

        public static string StringResourceRecoveryDataIsNull
        {
            get{ return GameConstInFo.GetInFo(441); }
        }

        public static string StringKingBattleSuccecssBeKing
        {
            get { return GameConstInFo.GetInFo(3613); }
        } 

        public static string StringKingBattleAuthorityLimit
        {
            get { return GameConstInFo.GetInFo(3614); }
        } 

        public static string StringKingBattleOpenTip
        {
            get { return GameConstInFo.GetInFo(3615); }
        }
        #endregion

        #region 逻辑方法
        
        /// <summary>
        /// Turns an accumulated inspire total into [level, progress]: it walks the
        /// GuildBattleInspireConfig entries in the order GetValues returns them, paying each
        /// entry's Exp out of the total until one cannot be paid. With Exp 100, 200 and 300, an
        /// input of 350 pays 100 (level 1, 250 left), pays 200 (level 2, 50 left), stops at 300 and
        /// returns [2, 50]. Zero or negative input returns [0, input] when the first Exp is
        /// positive.
        /// </summary>
        public static int[] GetInspireLv(int inspire)
        {
            var tempTotal = inspire;
            var level = 0;
            // Stops at the first entry it cannot pay, so a later, cheaper entry is not reached;
            // the count is a level only if GetValues returns entries in level order.
            foreach (var config in GuildBattleInspireConfig.GetValues())
            {
                if (tempTotal >= config.Exp)
                {
                    level++;
                    tempTotal -= config.Exp;
                }
                else
                {
                    break;
                }
            }
            // Caps the result at the last key from GetKeys. That only happens when every entry was
            // paid and there are more entries than the last key's value, as with keys numbered
            // from 0; level then becomes that key and the progress is set to that entry's full
            // Exp. With no entries, keys.Length - 1 is -1 and the index throws
            // IndexOutOfRangeException.
            var keys = GuildBattleInspireConfig.GetKeys();
            var maxkey = keys[keys.Length - 1];
            if (level > maxkey)
            {
                level = maxkey;
                tempTotal = GuildBattleInspireConfig.Get(level).Exp;
            }
            // Index 0 holds the level and index 1 the leftover total; callers read them by
            // position.
            return new [] {level, tempTotal};
        }

        /// <summary>
        /// Types 0 to 3 read entries 429 to 432 in order; any other value returns string.Empty.
        /// Type 1 reads 430, the entry StringGuildScore also reads.
        /// </summary>
        public static string GetGuildRankTittle(int type)
        {
            switch (type)
            {
                case 0: return GameConstInFo.GetInFo(429);
                case 1: return GameConstInFo.GetInFo(430);
                case 2: return GameConstInFo.GetInFo(431);
                case 3: return GameConstInFo.GetInFo(432);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// An index n from 1 to 9 reads entry 3800 + n, so index 4 reads 3804; 0, negatives and 10
        /// or more return string.Empty.
        /// </summary>
        public static string GetResourcesRecoveryTittle(int index)
        {
            switch (index)
            {
                case 1: return GameConstInFo.GetInFo(3801);
                case 2: return GameConstInFo.GetInFo(3802);
                case 3: return GameConstInFo.GetInFo(3803);
                case 4: return GameConstInFo.GetInFo(3804);
                case 5: return GameConstInFo.GetInFo(3805);
                case 6: return GameConstInFo.GetInFo(3806);
                case 7: return GameConstInFo.GetInFo(3807);
                case 8: return GameConstInFo.GetInFo(3808);
                case 9: return GameConstInFo.GetInFo(3809);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Places guild battle players in a fan around x = 0: GetPlayerPosIndex turns the slot into
        /// a signed offset, x becomes that offset negated, and each step away from the centre moves
        /// a quarter unit along z. Amicable and Justice camps fan toward -z, starting three units
        /// back; all other camps fan toward +z from z = 0. Slot 3 gives offset -2, so a friendly
        /// player stands at (2, 0, -3.5) and an opposing one at (2, 0, 0.5).
        /// </summary>
        public static Vector3 GetGuildPlayerPos(int posIndex, FightingCamp camp)
        {
            var i = GetPlayerPosIndex(posIndex);
            if (camp == FightingCamp.Amicable || camp == FightingCamp.Justice)
            {
                return Vector3Left * i + Vector3Back * 0.25f * Mathf.Abs(i) + Vector3Back * 3;
            }
            else
            {
                return Vector3Left * i - Vector3Back * 0.25f * Mathf.Abs(i);
            }
        }

        /// <summary>
        /// Turns 0, 1, 2, 3, 4, 5 into 0, -1, 1, -2, 2, -3: even slots go to the positive side and
        /// odd slots to the negative side, so consecutive slots alternate around the centre and
        /// move outward. Negative input collapses toward 0 (-1 and -2 both give 0), because C# %
        /// keeps the dividend's sign and / truncates toward zero.
        /// </summary>
        public static int GetPlayerPosIndex(int i)
        {
            return i % 2 == 0 ? (i + 1) / 2 : -((i + 1) / 2);
        }

        /// <summary>
        /// Replaces each ordinary space (StringSpace) with U+00A0, a no-break space that line
        /// wrapping does not treat as a break point; tabs and line feeds stay as they are. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public static string GetNoBreakStr(string str)
        {
            return str.Replace(StringSpace, "\u00A0");
        }

        /// <summary>
        /// Chooses the StringGreenContent template for true and StringRedContent for false, then
        /// puts content into {0}. content is passed as object, so string.Format formats numbers
        /// with the current culture.
        /// </summary>
        public static string GetStrSubColor(bool value, object content)
        {
            return
                string.Format((value
                    ? StringGreenContent
                    : StringRedContent), content);
        }

        #endregion

        #region 组合
        public static string GuildRank
        {
            get
            {
                return GameConstInFo.GetInFo(433);
            }
        }

        public static string VipExpAdditon
        {
            get
            {
                return GameConstInFo.GetInFo(437);
            }
        }

        public static string VipCoinAdditon
        {
            get
            {
                return GameConstInFo.GetInFo(438);
            }
        }

        public static string StringNoticeEmpty
        {
            get
            {
                return GameConstInFo.GetInFo(444);
            }
        }

        public static string StringActivityPrompt
        {
            get
            {
                return GameConstInFo.GetInFo(3401);
            }
        }

        public static string StringVipLevelTip
        {
            get
            {
                return GameConstInFo.GetInFo(434);
            }
        }

        public static string StringLotteryOne
        {
            get
            {
                return GameConstInFo.GetInFo(3015);
            }
        }

        public static string StringLotteryTen
        {
            get
            {
                return GameConstInFo.GetInFo(3016);
            }
        }

        public static string StringLotteryHud
        {
            get
            {
                return GameConstInFo.GetInFo(3017);
            }
        }

        public static string StringLotteryAll
        {
            get
            {
                return GameConstInFo.GetInFo(3018);
            }
        }

        public static string StringGuildBossNoTimes
        {
            get
            {
                return GameConstInFo.GetInFo(2859);
            }
        }

        public static string StringCanNotOperateSelf
        {
            get
            {
                return GameConstInFo.GetInFo(2860);
            }
        }

        public static string StringGuildBattleMatchSuccessfully
        {
            get
            {
                return GameConstInFo.GetInFo(2861);
            }
        }

        public static string StringGuildBattleRevengeConfirm
        {
            get
            {
                return GameConstInFo.GetInFo(2862);
            }
        }

        public static string StringGuildBattleNoNameGuild
        {
            get
            {
                return GameConstInFo.GetInFo(2863);
            }
        }

        /// <summary>
        /// Reads entry 2870, shared with StringMyScoreText.
        /// </summary>
        public static string StringGuildBattleRankMyScore
        {
            get
            {
                return GameConstInFo.GetInFo(2870);
            }
        }

        public static string StringTowerTimes
        {
            get
            {
                return GameConstInFo.GetInFo(4001);
            }
        }

        public static string StringTowerLevel
        {
            get
            {
                return GameConstInFo.GetInFo(4002);
            }
        }

        public static string SringTowerPassLevel
        {
            get
            {
                return GameConstInFo.GetInFo(4003);
            }
        }

        public static string StringRankJoinReward
        {
            get
            {
                return GameConstInFo.GetInFo(4004);
            }
        }

        public static string StringLastHitText
        {
            get
            {
                return GameConstInFo.GetInFo(4005);
            }
        }

        public static string StringGuildRankBottomTip
        {
            get
            {
                return GameConstInFo.GetInFo(4006);
            }
        }

        public static string StringIntensityLimit
        {
            get
            {
                return GameConstInFo.GetInFo(4011);
            }
        }

        public static string StringLevelProgress
        {
            get
            {
                return GameConstInFo.GetInFo(4012);
            }
        }

        public static string StringRefreshArena
        {
            get
            {
                return GameConstInFo.GetInFo(4013);
            }
        }

        public static string StringNextChallenge
        {
            get
            {
                return GameConstInFo.GetInFo(4014);
            }
        }

        public static string StringCanChallenge
        {
            get
            {
                return GameConstInFo.GetInFo(4015);
            }
        }

        public static string StringTotalBossDamage
        {
            get
            {
                return GameConstInFo.GetInFo(4016);
            }
        }

        public static string StringOver
        {
            get
            {
                return GameConstInFo.GetInFo(4017);
            }
        }

        /// <summary>
        /// Entry 4018; StringComfirmExit, spelled differently, reads 414.
        /// </summary>
        public static string StringConfirmExit
        {
            get
            {
                return GameConstInFo.GetInFo(4018);
            }
        }

        public static string StringWaitBossDead
        {
            get
            {
                return GameConstInFo.GetInFo(4019);
            }
        }

        public static string StringDefeatByMonster
        {
            get
            {
                return GameConstInFo.GetInFo(4020);
            }
        }

        public static string StringDefeatByPlayer
        {
            get
            {
                return GameConstInFo.GetInFo(4021);
            }
        }

        public static string StringHaveAppliedGuild
        {
            get
            {
                return GameConstInFo.GetInFo(4022);
            }
        }

        public static string StringGuildFullTip
        {
            get
            {
                return GameConstInFo.GetInFo(4023);
            }
        }

        public static string StringDefeatGuildGuardTip
        {
            get
            {
                return GameConstInFo.GetInFo(4024);
            }
        }

        public static string StringGuildTeamFullTip
        {
            get
            {
                return GameConstInFo.GetInFo(4025);
            }
        }

        public static string StringGuildOpenLvLimit
        {
            get
            {
                return GameConstInFo.GetInFo(4026);
            }
        }

        public static string StringLocked
        {
            get
            {
                return GameConstInFo.GetInFo(4027);
            }
        }

        public static string StringGuildBossUnOpen
        {
            get
            {
                return GameConstInFo.GetInFo(4028);
            }
        }

        public static string StringGuildBossOpened
        {
            get
            {
                return GameConstInFo.GetInFo(4029);
            }
        }

        public static string StringGuildReputation
        {
            get
            {
                return GameConstInFo.GetInFo(4030);
            }
        }

        public static string StringGuildExp
        {
            get
            {
                return GameConstInFo.GetInFo(4031);
            }
        }

        public static string StringGuildContribution
        {
            get
            {
                return GameConstInFo.GetInFo(4032);
            }
        }

        public static string StringGuildChairmanTitle
        {
            get
            {
                return GameConstInFo.GetInFo(4033);
            }
        }

        public static string StringGuildViceChairmanTitle
        {
            get
            {
                return GameConstInFo.GetInFo(4034);
            }
        }

        public static string StringGuildMemberTitle
        {
            get
            {
                return GameConstInFo.GetInFo(4035);
            }
        }

        public static string StringGuildSkillLimit
        {
            get
            {
                return GameConstInFo.GetInFo(4036);
            }
        }

        public static string StringGuildSkillMax
        {
            get
            {
                return GameConstInFo.GetInFo(4037);
            }
        }

        public static string StringGuildStudySkillTip
        {
            get
            {
                return GameConstInFo.GetInFo(4038);
            }
        }

        public static string StringGuildLackMember
        {
            get
            {
                return GameConstInFo.GetInFo(4039);
            }
        }

        /// <summary>
        /// Entry 4040; StringGuildBattleIsOver reads a separate entry, 2858.
        /// </summary>
        public static string StringGuildBattleOver
        {
            get
            {
                return GameConstInFo.GetInFo(4040);
            }
        }

        /// <summary>
        /// A general received message (4041), separate from StringRedPacketHasRecieved (403) and
        /// StringGuildBoxHasRecieve (2854).
        /// </summary>
        public static string StringHasRecieved
        {
            get
            {
                return GameConstInFo.GetInFo(4041);
            }
        }

        public static string StringInspireSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4042);
            }
        }

        public static string StringOpenInTip
        {
            get
            {
                return GameConstInFo.GetInFo(4043);
            }
        }

        public static string StringDisappearedInTip
        {
            get
            {
                return GameConstInFo.GetInFo(4044);
            }
        }

        public static string StringGuildName
        {
            get
            {
                return GameConstInFo.GetInFo(4045);
            }
        }

        public static string StringLackCharacter
        {
            get
            {
                return GameConstInFo.GetInFo(4046);
            }
        }

        public static string StringNotPureNumber
        {
            get
            {
                return GameConstInFo.GetInFo(4047);
            }
        }

        public static string StringCreateGuildFailure
        {
            get
            {
                return GameConstInFo.GetInFo(4048);
            }
        }

        public static string StringLeaveOfficeVichairman
        {
            get
            {
                return GameConstInFo.GetInFo(4049);
            }
        }

        public static string StringManagerVichairman
        {
            get
            {
                return GameConstInFo.GetInFo(4050);
            }
        }

        public static string StringOpSuccessTip
        {
            get
            {
                return GameConstInFo.GetInFo(4051);
            }
        }

        public static string StringGuildDemiss
        {
            get
            {
                return GameConstInFo.GetInFo(4052);
            }
        }

        public static string StringExitGuild
        {
            get
            {
                return GameConstInFo.GetInFo(4053);
            }
        }

        public static string StringDemissGuildSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4054);
            }
        }

        public static string StringExitGuildSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4055);
            }
        }

        public static string StringInputNotEmpty
        {
            get
            {
                return GameConstInFo.GetInFo(4056);
            }
        }

        public static string StringInputErrCharacter
        {
            get
            {
                return GameConstInFo.GetInFo(4057);
            }
        }

        public static string StringNotFindTargetGuild
        {
            get
            {
                return GameConstInFo.GetInFo(4058);
            }
        }

        public static string StringNoReachOpenTime
        {
            get
            {
                return GameConstInFo.GetInFo(4059);
            }
        }

        public static string StringEquipRequire
        {
            get
            {
                return GameConstInFo.GetInFo(4060);
            }
        }

        public static string StringNoLvLimit
        {
            get
            {
                return GameConstInFo.GetInFo(4061);
            }
        }

        public static string StringNoEquip
        {
            get
            {
                return GameConstInFo.GetInFo(4062);
            }
        }

        public static string StringNetConnectErr
        {
            get
            {
                return GameConstInFo.GetInFo(4063);
            }
        }

        public static string StringHasActive
        {
            get
            {
                return GameConstInFo.GetInFo(4066);
            }
        }

        public static string StringExchangeTimeNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4069);
            }
        }

        public static string StringGetPlayerInfoErr
        {
            get
            {
                return GameConstInFo.GetInFo(4070);
            }
        }

        public static string StringUnableOperation
        {
            get
            {
                return GameConstInFo.GetInFo(4071);
            }
        }

        public static string StringGuildBoxDisappear
        {
            get
            {
                return GameConstInFo.GetInFo(4072);
            }
        }

        public static string StringRecieveGuildBoxFailure
        {
            get
            {
                return GameConstInFo.GetInFo(4073);
            }
        }

        public static string StringKillMonsterDetail
        {
            get
            {
                return GameConstInFo.GetInFo(4074);
            }
        }

        public static string StringEquipDetail
        {
            get
            {
                return GameConstInFo.GetInFo(4075);
            }
        }

        public static string StringCoinDetail
        {
            get
            {
                return GameConstInFo.GetInFo(4076);
            }
        }

        public static string StringExpDetail
        {
            get
            {
                return GameConstInFo.GetInFo(4077);
            }
        }

        public static string StringPassLvRequire
        {
            get
            {
                return GameConstInFo.GetInFo(4078);
            }
        }

        public static string StringStageMonsterDetail
        {
            get
            {
                return GameConstInFo.GetInFo(4079);
            }
        }

        public static string StringLimitGiftOne
        {
            get
            {
                return GameConstInFo.GetInFo(4080);
            }
        }

        public static string StringLimitGiftTwo
        {
            get
            {
                return GameConstInFo.GetInFo(4081);
            }
        }

        public static string StringDeleteMail
        {
            get
            {
                return GameConstInFo.GetInFo(4082);
            }
        }

        /// <summary>
        /// Entry 4083; StringInventoryFull reads a separate entry, 312.
        /// </summary>
        public static string StringBagFull
        {
            get
            {
                return GameConstInFo.GetInFo(4083);
            }
        }

        /// <summary>
        /// Entry 4084; StringCombatPowerText (2414) and StringFullFightPower (4085) are separate
        /// entries.
        /// </summary>
        public static string StringFightPower
        {
            get
            {
                return GameConstInFo.GetInFo(4084);
            }
        }

        public static string StringFullFightPower
        {
            get
            {
                return GameConstInFo.GetInFo(4085);
            }
        }

        public static string StringActiveSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4086);
            }
        }

        public static string StringLvActiveLimit
        {
            get
            {
                return GameConstInFo.GetInFo(4087);
            }
        }

        public static string StringUpgradeLvActive
        {
            get
            {
                return GameConstInFo.GetInFo(4088);
            }
        }

        public static string StringBattleSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4089);
            }
        }

        public static string StringLeaveBattleSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4090);
            }
        }

        public static string StringHasNoActiveTitle
        {
            get
            {
                return GameConstInFo.GetInFo(4091);
            }
        }

        public static string StringHasNoTitle
        {
            get
            {
                return GameConstInFo.GetInFo(4092);
            }
        }

        public static string StringWearable
        {
            get
            {
                return GameConstInFo.GetInFo(4093);
            }
        }

        public static string StringTowerBuyTime
        {
            get
            {
                return GameConstInFo.GetInFo(4094);
            }
        }

        public static string StringFirstPayGiveDiamond
        {
            get
            {
                return GameConstInFo.GetInFo(4095);
            }
        }

        public static string StringExtraGiveDiamond
        {
            get
            {
                return GameConstInFo.GetInFo(4096);
            }
        }

        public static string StringMonthCardValue
        {
            get
            {
                return GameConstInFo.GetInFo(4097);
            }
        }

        public static string StringMonthCardTime
        {
            get
            {
                return GameConstInFo.GetInFo(4098);
            }
        }

        public static string StringRepeatBuy
        {
            get
            {
                return GameConstInFo.GetInFo(4099);
            }
        }

        public static string StringOverdue
        {
            get
            {
                return GameConstInFo.GetInFo(4100);
            }
        }

        public static string StringRedPackageMoneyTip
        {
            get
            {
                return GameConstInFo.GetInFo(4101);
            }
        }

        public static string StringRedPackageNumTip
        {
            get
            {
                return GameConstInFo.GetInFo(4102);
            }
        }

        public static string StringLootAll
        {
            get
            {
                return GameConstInFo.GetInFo(4103);
            }
        }

        public static string StringSuitRift
        {
            get
            {
                return GameConstInFo.GetInFo(4104);
            }
        }

        public static string StringWeaponRift
        {
            get
            {
                return GameConstInFo.GetInFo(4105);
            }
        }

        public static string StringOrnamentRift
        {
            get
            {
                return GameConstInFo.GetInFo(4106);
            }
        }

        public static string StringLvNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4107);
            }
        }

        public static string StringFailEnterRift
        {
            get
            {
                return GameConstInFo.GetInFo(4108);
            }
        }

        public static string StringTodayTimeOver
        {
            get
            {
                return GameConstInFo.GetInFo(4109);
            }
        }

        public static string StringFailEnterServerArena
        {
            get
            {
                return GameConstInFo.GetInFo(4110);
            }
        }

        public static string StringEveryDay
        {
            get
            {
                return GameConstInFo.GetInFo(4111);
            }
        }

        public static string StringEveryMonday
        {
            get
            {
                return GameConstInFo.GetInFo(4112);
            }
        }

        public static string StringCopySuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4113);
            }
        }

        public static string StringNickname
        {
            get
            {
                return GameConstInFo.GetInFo(4114);
            }
        }

        public static string StringInputNewNickname
        {
            get
            {
                return GameConstInFo.GetInFo(4115);
            }
        }

        public static string StringReviseNicknameErr
        {
            get
            {
                return GameConstInFo.GetInFo(4116);
            }
        }

        public static string StringCDKeyEmpty
        {
            get
            {
                return GameConstInFo.GetInFo(4117);
            }
        }

        public static string StringCDKeyLengthNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4118);
            }
        }

        public static string StringCDKeyFormatErr
        {
            get
            {
                return GameConstInFo.GetInFo(4119);
            }
        }

        public static string StringCDKeyExchangeSuccess
        {
            get
            {
                return GameConstInFo.GetInFo(4120);
            }
        }

        public static string StringCDKeyNotExist
        {
            get
            {
                return GameConstInFo.GetInFo(4121);
            }
        }

        public static string StringCDKeyInvalid
        {
            get
            {
                return GameConstInFo.GetInFo(4122);
            }
        }

        public static string StringExchangeFailure
        {
            get
            {
                return GameConstInFo.GetInFo(4123);
            }
        }

        public static string StringMonthCardNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4124);
            }
        }

        public static string StringMonthCardExpired
        {
            get
            {
                return GameConstInFo.GetInFo(4125);
            }
        }

        public static string StringTaskLiveAdd
        {
            get
            {
                return GameConstInFo.GetInFo(4126);
            }
        }
        
        public static string StringHasPassLv
        {
            get
            {
                return GameConstInFo.GetInFo(4127);
            }
        }
        
        /// <summary>
        /// Entry 4128; StringTipIsTransporting, its counterpart, reads 3251.
        /// </summary>
        public static string StringIsNotTransporting
        {
            get
            {
                return GameConstInFo.GetInFo(4128);
            }
        }

        public static string StringUpgradeCanActive
        {
            get
            {
                return GameConstInFo.GetInFo(4129);
            }
        }

        public static string StringOrderLimitLv
        {
            get
            {
                return GameConstInFo.GetInFo(4130);
            }
        }

        public static string StringUpgradeOrder
        {
            get
            {
                return GameConstInFo.GetInFo(4131);
            }
        }

        public static string StringSummaryTittle
        {
            get
            {
                return GameConstInFo.GetInFo(4132);
            }
        }

        public static string StringAttributeTittle
        {
            get
            {
                return GameConstInFo.GetInFo(4133);
            }
        }

        public static string StringRebornExpByLvNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4200);
            }
        }

        public static string StringRebornExpByLvCountLeft
        {
            get
            {
                return GameConstInFo.GetInFo(4201);
            }
        }

        public static string StringRebornGetExp
        {
            get
            {
                return GameConstInFo.GetInFo(4202);
            }
        }

        public static string StringRebornExpEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4203);
            }
        }

        public static string StringRebornExpNotEnough
        {
            get
            {
                return GameConstInFo.GetInFo(4204);
            }
        }

        public static string StringRebornExpName
        {
            get
            {
                return GameConstInFo.GetInFo(4206);
            }
        }

        public static string StringEquipReturnByMail
        {
            get
            {
                return GameConstInFo.GetInFo(4205);
            }
        }

        public static string StringSomethingIsNotEnough
        {
            get { return GameConstInFo.GetInFo(446);}
        }
        public static string StringRoleIsNotOpen
        {
            get { return GameConstInFo.GetInFo(447); }
        }
        public static string StringTipKingWorshipIsNotEnough
        {
            get { return GameConstInFo.GetInFo(448); }
        }
        public static string StringLvEnoughCanRec
        {
            get { return GameConstInFo.GetInFo(449); }

        }
        public static string StringFund
        {
            get { return GameConstInFo.GetInFo(450); }
        }
        public static string StringFundBuySuccess
        {
            get { return GameConstInFo.GetInFo(451); }

        }
        public static string StringFundNotBuy
        {
            get { return GameConstInFo.GetInFo(452); }
        }

        public static string StringNoInRank
        {
            get { return   GameConstInFo.GetInFo(2715);}
        }
        /// <summary>
        /// Read from GameConstInFo on every access, unlike the StringChineseNumber array, which is
        /// copied once from LocalTextAssetTip.
        /// </summary>
        public static string StringChineseLevel
        { get { return GameConstInFo.GetInFo(2716);} }
        public static string StringChineseArena
        { get { return GameConstInFo.GetInFo(2717); } }
        public static string StringVipOpenAdvanceText
        { get { return GameConstInFo.GetInFo(456); } }
        public static string StringRebornLevelOpenText
        { get { return GameConstInFo.GetInFo(457); } }
        public static string StringRoyalMailText
        { get { return GameConstInFo.GetInFo(458); } }

        public static string StringPayTextGet
        {
            get { return GameConstInFo.GetInFo(453); }
        }
        public static string StringPayTextBuy
        {
            get { return GameConstInFo.GetInFo(454); }
        }
        public static string StringPayTextRecharge
        {
            get { return GameConstInFo.GetInFo(455); }
        }
        public static string StringRewardsByEmail
        {
            get { return GameConstInFo.GetInFo(459); }
        }
        public static string StringBetaPlayerLoginContent
        {
            get { return GameConstInFo.GetInFo(460); }
        }
        public static string StringBetaPlayerPayContent
        {
            get { return GameConstInFo.GetInFo(461); }
        }
        public static string StringBetaPlayerEnoughAmount
        {
            get { return GameConstInFo.GetInFo(462); }

        }
        public static string StringBetaPlayerEmptyAmount
        {
            get { return GameConstInFo.GetInFo(463); }
        }
        public static string StringBetaPlayerLowPay
        {
            get { return GameConstInFo.GetInFo(464); }

        }
        public static string StringBetaPlayertoDiamond
        {
            get { return GameConstInFo.GetInFo(465); }
        }

        public static string StringBetaPlayerTipPay
        {
            get { return GameConstInFo.GetInFo(466); }
        }

        public static string StringBetaPlayerLostTime
        {
            get { return GameConstInFo.GetInFo(467); }
        }

        public static string StringContinueByReborn
        {
            get { return GameConstInFo.GetInFo(468); }
        }
        
        public static string StringMysteryContents
        {
            get { return GameConstInFo.GetInFo(472); }
        }

        public static string StringBaseAttributeColor
        {
            get { return GameConstInFo.GetInFo(473); }
        }

        public static string StringPVPAttributeColor
        {
            get { return GameConstInFo.GetInFo(474); }
        }

        public static string StringKingWeaponNoActive
        {
            get { return GameConstInFo.GetInFo(2425); }
        }

        public static string StringKingWeaponHasActived
        {
            get { return GameConstInFo.GetInFo(2426); }
        }

        public static string StringKingShopInventoryNoEnough
        {
            get { return GameConstInFo.GetInFo(2427); }
        }

        public static string StringKingWeaponItemAddSuccuss
        {
            get { return GameConstInFo.GetInFo(2428); }
        }

        public static string StringKingWeaponPutOnSuccuss
        {
            get { return GameConstInFo.GetInFo(2429); }
        }

        public static string StringKingWeaponPutOffSuccuss
        {
            get { return GameConstInFo.GetInFo(2430); }
        }

        /// <summary>
        /// Returns a fixed Chinese literal instead of a GameConstInFo entry, so it does not follow
        /// the text table; the same holds for StringDeputyAttributeStr, StringCombatPowerLess,
        /// StringTunnelSuccess, StringTunnelFail and StringDecomposeFail below.
        /// </summary>
        public static string StringMainAttributeStr
        {
	        get { return "全主属性"; }
        }

        public static string StringDeputyAttributeStr
        {
	        get { return "全副属性"; }
        }

        public static string StringCombatPowerLess
        {
	        get { return "您的战力没有达到挑战要求"; }
        }

        public static string StringTunnelSuccess
        {
	        get { return "登录成功"; }
        }

        public static string StringTunnelFail
        {
	        get { return "登录失败"; }
        }

        public static string StringDecomposeFail
        {
            get { return "分解失败"; }
        }

        public static string StringSpecialRingLvTooLow
        {
            get { return GameConstInFo.GetInFo(484); }
        }

        /// <summary>
        /// Pet, Trump and Tittle each have describe, exchange and no-item entries, 475 to 483 in
        /// groups of three; GetDecomposeDiscribe, GetExchangeDiscribe and DecomposeTipNoItem choose
        /// among them by DecomposeType.
        /// </summary>
        public static string StringPetDecomposeDiscribe
        {
            get { return GameConstInFo.GetInFo(475); }
        }

        public static string StringPetExchangeDiscribe
        {
            get { return GameConstInFo.GetInFo(476); }
        }

        public static string StringPetHasNoDecomposeItem
        {
            get { return GameConstInFo.GetInFo(477); }
        }

        public static string StringTrumpDecomposeDiscribe
        {
            get { return GameConstInFo.GetInFo(478); }
        }

        public static string StringTrumpExchangeDiscribe
        {
            get { return GameConstInFo.GetInFo(479); }
        }

        public static string StringTrumpHasNoDecomposeItem
        {
            get { return GameConstInFo.GetInFo(480); }
        }

        public static string StringTittleDecomposeDiscribe
        {
            get { return GameConstInFo.GetInFo(481); }
        }

        public static string StringTittleExchangeDiscribe
        {
            get { return GameConstInFo.GetInFo(482); }
        }

        public static string StringTittleHasNoDecomposeItem
        {
            get { return GameConstInFo.GetInFo(483); }
        }

        /// <summary>
        /// Passes the matching no-item text for Pet, Trump or Tittle to TipControl.Tip_One with
        /// true as its second argument. Any other DecomposeType falls through the switch and shows
        /// nothing. It is the one member here that acts on the UI instead of returning a value.
        /// </summary>
        public static void DecomposeTipNoItem(DecomposeType type)
        {
            switch (type)
            {
                case DecomposeType.Pet:
                    MonoBehaviourSingleton<Assets.Scripts.UI.Tips.TipControl>.Instance.Tip_One(StringPetHasNoDecomposeItem, true);
                    break;
                case DecomposeType.Trump:
                    MonoBehaviourSingleton<Assets.Scripts.UI.Tips.TipControl>.Instance.Tip_One(StringTrumpHasNoDecomposeItem, true);
                    break;
                case DecomposeType.Tittle:
                    MonoBehaviourSingleton<Assets.Scripts.UI.Tips.TipControl>.Instance.Tip_One(StringTittleHasNoDecomposeItem, true);
                    break;
            }
        }

        /// <summary>
        /// Pet, Trump and Tittle map to their exchange text; any other type returns String.Empty,
        /// which callers can test for.
        /// </summary>
        public static string GetExchangeDiscribe(DecomposeType type)
        {
            switch (type)
            {
                case DecomposeType.Pet:
                    return StringPetExchangeDiscribe;
                case DecomposeType.Trump:
                    return StringTrumpExchangeDiscribe;
                case DecomposeType.Tittle:
                    return StringTittleExchangeDiscribe;
            }
            return String.Empty;
        }

        /// <summary>
        /// Same three-way choice as GetExchangeDiscribe but with the decompose entries 475, 478 and
        /// 481; a new DecomposeType needs a case here, in GetExchangeDiscribe and in
        /// DecomposeTipNoItem to be handled by all three.
        /// </summary>
        public static string GetDecomposeDiscribe(DecomposeType type)
        {
            switch (type)
            {
                case DecomposeType.Pet:
                    return StringPetDecomposeDiscribe;
                case DecomposeType.Trump:
                    return StringTrumpDecomposeDiscribe;
                case DecomposeType.Tittle:
                    return StringTittleDecomposeDiscribe;
            }
            return String.Empty;
        }

        public static string StringServerArenaClose
        {
            get { return GameConstInFo.GetInFo(470); }
        }

	    /// <summary>
	    /// A literal template whose {0} takes the required skill level; like the literals above, it
	    /// does not come from the text table.
	    /// </summary>
	    public static string StringSkillLevelNeed
	    {
			get { return "需要技能等级达到:{0}级"; }
        }

        #endregion

        //其他

        #region 账号信息

        public static string StringAccountName = "<color=#D3C88DFF>{0}</color>";

        #endregion

        #region Json Rank数据

        /// <summary>
        /// Positions of fields in a rank entry array, from score at 0 to combat power at 6. They
        /// are plain public static ints, not const or readonly, so any code can reassign them and
        /// change the indexing for every reader.
        /// </summary>
        public static int RankJson_Score = 0;
        public static int RankJson_Uid = 1;
        public static int RankJson_Level = 2;
        public static int RankJson_NicakName = 3;
        public static int RankJson_VipLevel = 4;
        public static int RankJson_Avatar = 5;
        public static int RankJson_CombotPower = 6;

        #endregion

        #region 时间

        /// <summary>
        /// 86400 = 24 × 3600. Declared static readonly rather than const, so the value is read from
        /// the field at run time instead of being copied into callers.
        /// </summary>
        public static readonly int OneDaySeconds = 86400;
        public static readonly int OneHourSeconds = 3600;

        #endregion

        /// <summary>
        /// A literal held in an assignable public static field rather than a table entry;
        /// reassigning it changes the text for every later reader, and StringInvalidBattle below
        /// works the same way.
        /// </summary>
        public static string StringDiskFull = "存储空间不足，请清理！！！";

        public static string StringInvalidBattle = "战斗非法！";

    }
}
