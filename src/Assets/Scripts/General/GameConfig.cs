/*
 * Collects game tuning values in one static class that callers read by name. Two kinds of member
 * sit side by side: const and static fields whose values are fixed here, and get-only properties
 * that call GameConfigConfig.Get, GuildBattleParamConfig.Get or RoyalContendParamConfig.Get with a
 * fixed id on every read and return its Value, sometimes converted or scaled. The properties keep
 * no copy, so each read goes back to the table at that moment. The members do not depend on one
 * another, and no call order is needed inside this class.
 */
using System;

namespace Assets.Scripts.General
{
    /// <summary>
    /// Static, so it is never instantiated. Const members are copied into calling code when that
    /// code is compiled, so changing one means rebuilding the callers. The non-const static fields
    /// (AttackStoneId, ShowDefendButtonTime, GuildBattleGuardDurabilityRelive, GuildBattleTime,
    /// UnlockedOccuptionCount) can instead be reassigned at runtime by any code, and every later
    /// reader sees the new value.
    /// </summary>
    public static class GameConfig
    {
        //------以下内容id即将在表格配置---------
        //切换场景等待时间
        public const float SwitchLevelTime = 2.2f;

        //背包容量
        public const int InventoryItemNum = 20;
        /// <summary>
        /// Inventory sizes are plain consts, so a different value needs a rebuild rather than a
        /// table change; 20 is a whole multiple of 5 (20 / 5 = 4), and so is 450 (450 / 5 = 90).
        /// </summary>
        public const int InventoryRowNum = 5;
        public const int MaxInventoryCapacity = 450;

        //商店物品槽
        public const int ShopItemNum = 6;
        /// <summary>
        /// Refresh count and coin cost are separate consts; this class does not multiply them
        /// together.
        /// </summary>
        public const int ShopRefreshTimes = 10;
        public const int ShopRefreshCoin = 1000;

        //装备栏位
        public const int EquipBarNum = 4;
        public const int PlayerSkillNum = 5;
        public const int PlayerSlotNum = 8;


        /// <summary>
        /// A float const, so callers dividing by it get float arithmetic, for example 100 / 20f =
        /// 5f.
        /// </summary>
        public const float HpRecsRate = 20f;

        /// <summary>
        /// The three rate getters read ids 1109, 1110 and 1111 in the order of their 1, 2, 3
        /// suffixes, matching the GoldWeaponUpLvItem1..3 item consts further down; keep that
        /// pairing when adding a fourth.
        /// </summary>
        public static int GoldWeaponUpLvItem1Rate
        {
            get
            {
                return GameConfigConfig.Get(1109).Value;
            }
        }

        public static int GoldWeaponUpLvItem2Rate
        {
            get
            {
                return GameConfigConfig.Get(1110).Value;
            }
        }

        public static int GoldWeaponUpLvItem3Rate
        {
            get
            {
                return GameConfigConfig.Get(1111).Value;
            }
        }

        /// <summary>
        /// Static but not const, so this id can be reassigned at runtime, and every later read sees
        /// the new value.
        /// </summary>
        public static int AttackStoneId = 21;

        //QQ玩家跳转界面显示时间
        public static int ShowDefendButtonTime = 600;

        //帧数设置
        public const int FrameLow = 30;     //低帧数
        /// <summary>
        /// Three fixed steps; at 30, 45 and 60 frames per second, one frame lasts about 33.3, 22.2
        /// and 16.7 milliseconds.
        /// </summary>
        public const int FrameMid = 45;     //中帧数
        public const int FrameHigh = 60;     //高帧数

        /// <summary>
        /// 24 hours × 3600 seconds = 86400, usable to turn day counts into seconds, for example 2
        /// days = 172800.
        /// </summary>
        public const int OneDaySeconds = 86400;//一天的时间

        /// <summary>
        /// The map-id getters use GameConfigConfig ids 901 to 909, and each id in that range is
        /// read by exactly one getter here (CrossServerArenaMapId takes 903 and WorldBossMapId
        /// takes 904, which is not declaration order), so a new map should take a fresh id.
        /// </summary>
        public static int PkMapId   //PK模式的地图ID
        {
            get
            {
                return GameConfigConfig.Get(901).Value;
            }
        }

        public static int ArenaMapId// 竞技场地图ID
        {
            get
            {
                return GameConfigConfig.Get(902).Value;
            }
        }
        public static int WorldBossMapId   // 世界boss地图ID
        {
            get
            {
                return GameConfigConfig.Get(904).Value;
            }
        }
        public static int CrossServerArenaMapId // 跨服竞技场地图ID
        {
            get
            {
                return GameConfigConfig.Get(903).Value;
            }
        }

        public static int EndlessTowerMapId   // 无尽之塔地图ID
        {
            get
            {
                return GameConfigConfig.Get(905).Value;
            }
        }

        public static int DefenceMapId  // 奇兵地图ID
        {
            get
            {
                return GameConfigConfig.Get(907).Value;
            }
        }

        public static int RobTransportMapId  //抢镖
        {
            get
            {
                return GameConfigConfig.Get(906).Value;
            }
        }

        public static int GuildBattleMapId   //行会战
        {
            get
            {
                return GameConfigConfig.Get(908).Value;
            }
        }

        public static int KingBattleMapId   //Bosswar
        {
            get
            {
                return GameConfigConfig.Get(909).Value;
            }
        }

        /// <summary>
        /// Read from id 1305 on each access, like the other getters; nothing here checks the value
        /// against a level range.
        /// </summary>
        public static int SpecialPlayerShowLvLimit  //玩家开始显示等级
        {
            get
            {
                return GameConfigConfig.Get(1305).Value;
            }
        }

        /// <summary>
        /// The pair bounds a range from 0.25 to 0.5; nothing here enforces that min stays below max
        /// if either is edited.
        /// </summary>
        public const float EquipMinExtraRate = 0.25f;
        public const float EquipMaxExtraRate = 0.5f;

        public const int CheckBetterEquipLevel = 50;

        //装备加成系数
        public const float EquipExtraRate = 1.5f;

        //装备图标颜色
        public const float EquipGradeAlpha = 1f;

        //词条最大值
        public const int PkMaxCount = 10;

        //------以上是动态获取--------
        public const int SweepRiftConsumableItemId = 1;

        //扫荡一次消耗次数
        public const int SweepRiftConsumeAmount = 1;

        //经验道具
        public const int ItemExpMinId = 893;
        /// <summary>
        /// Together with ItemExpMinId this bounds a span of 899 − 893 = 6, which is seven ids if
        /// both ends count.
        /// </summary>
        public const int ItemExpMaxId = 899;


        //------以下为特殊道具---------
        //道具界面的标记项
        public const int ItemMedelId = 101;
        /// <summary>
        /// These item ids are small integers next to other item-id consts in this class (4, 5, 31
        /// to 42, 65, 72); keep them distinct when adding more, since nothing here detects a
        /// duplicate.
        /// </summary>
        public const int ItemSoulStoneId = 102;
        public const int ItemSpititStoneId = 103;
        public const int ItemPetSoulStoneId = 104;
        public const int ItemFeatherId = 5;
        public const int ItemNameCard = 4;

        /// <summary>
        /// Token ids sit in the 9001 to 9021 band, away from the small item ids above; 9006 and
        /// 9007 below belong to the same band.
        /// </summary>
        public const int TokenItemCoinId = 9001;    //钱币
        public const int TokenItemDiamondId = 9002; //钻石
        public const int TokenItemExpId = 9003;    //玩家经验
        public const int TokenItemReputationId = 9004;    //声望
        public const int TokenItemPrestigeId = 9005;    //威望
        public const int TokenItemHonorId = 9011;    //荣誉
        public const int TokenItemPkScoreId = 9021;    //PK积分

        public const int TokenRebornExpId = 9006;    //重生经验

        public const int TokenWorshipId = 9007;    //膜拜

        //红包假装备
        public const int RedPacketShellId = 33;

        public const int RedEquipPiece = 34;


        //重生球id
        public const int RebornBallId = 31;
        /// <summary>
        /// Paired with RebornBallId (31); their experience values come from table ids 3106 and 3107
        /// through RebornBallExp and RebornSuperBallExp.
        /// </summary>
        public const int RebornSuperBallId = 35;

        //霸者武器
        public const int KingWeaponUpLvItemId = 36;

        //坐骑碎片
        public const int PetPieceItemId = 65;

        //战旗碎片
        public const int TrumpPieceItemId = 72;

        /// <summary>
        /// Items 39 to 41 correspond, by suffix, to the rate getters GoldWeaponUpLvItem1Rate..3Rate
        /// at table ids 1109 to 1111.
        /// </summary>
        public const int GoldSandItemId = 38;    //淬炼金沙
        public const int GoldWeaponUpLvItem1 = 39;    //圣斗士金沙
        public const int GoldWeaponUpLvItem2 = 40;    //主角黄金宝箱
        public const int GoldWeaponUpLvItem3 = 41;    //主角大黄金宝箱
        public const int GoldWeaponProtectItem = 42;  //金沙保护符


        //------以下动态获取-----
        public static int JumpVipLevel  //跳过主线需要vip等级
        {
            // Ids 154, 155 (TowerJumpVipNeed) and 156 form one block of skip-related settings.
            get
            {
                return GameConfigConfig.Get(154).Value;
            }
        }

        public static int JumpPlayerRebornLevel  //跳过主线需要角色转生等级
        {
            get
            {
                return GameConfigConfig.Get(156).Value;
            }
        }


        //战斗结算系数
        public const float SuperCardDamageAddtion = 1.1f;
        /// <summary>
        /// Two float consts on either side of 1: multiplying 100 by them gives 110 and 90.
        /// </summary>
        public const float SuperCardReductionAddition = 0.9f;
        public const float InvincibleHpPercent = 0.2f;

        //公会
        public static int Reputation_RefreshGuildShopCost  //公会商店刷新开销个数
        {
            // The field name carries an underscore that the surrounding members lack; callers
            // refer to it by this exact spelling.
            get
            {
                return GameConfigConfig.Get(1603).Value;
            }
        }

        //故事
        public static int StoryInTime  //开始淡入时间
        {
            // Story timing reads ids 211 to 213 as raw ints; this class attaches no unit to them.
            get
            {
                return GameConfigConfig.Get(211).Value;
            }
        }

        public static int StoryOutTime  //结束淡出时间
        {
            get
            {
                return GameConfigConfig.Get(212).Value;
            }
        }

        public static int StoryStayTime  //停留时间
        {
            get
            {
                return GameConfigConfig.Get(213).Value;
            }
        }

        /// <summary>
        /// Divides by 255f, so the table stores a byte-style 0 to 255 value and this returns float
        /// opacity: 255 gives 1.0, 128 gives about 0.502, 0 gives 0. A stored value above 255 would
        /// give more than 1, because nothing clamps it.
        /// </summary>
        public static float StoryBgMaxAlpha  //背景最大透明度
        {
            get
            {
                return GameConfigConfig.Get(214).Value / 255f;
            }
        }

        /// <summary>
        /// Same scaling as StoryBgMaxAlpha but from id 215, so 51 gives 0.2.
        /// </summary>
        public static float StoryTextMaxAlpha  //文字最大透明度
        {
            get
            {
                return GameConfigConfig.Get(215).Value / 255f;
            }
        }

        //跳关设置设置进过时间显示跳关按钮
        public static float JumpLevelButtonShow
        {
            // The property type is float while the table value is an int, so the int converts
            // implicitly; a stored 3 comes back as 3f with no fraction possible.
            get
            {
                return GameConfigConfig.Get(225).Value;
            }
        }

        /// <summary>
        /// Base price and increment are read separately from ids 131 and 132; this class does not
        /// combine them into a price.
        /// </summary>
        public static int FillSignPrice        //补签价格
        {
            get
            {
                return GameConfigConfig.Get(131).Value;
            }
        }

        public static int FillSignPriceIncrease //补签价格增量
        {
            get
            {
                return GameConfigConfig.Get(132).Value;
            }
        }

        //押镖
        public static int TransportItemId
        {
            // Transport ids are grouped by tens: 3001 to 3003 general, 3011 to 3016 time windows,
            // 3021 to 3023 escort pricing, 3031 to 3033 rob pricing, and 3041 to 3043 refresh
            // pricing.
            get
            {
                return GameConfigConfig.Get(3001).Value;
            }
        }

        public static int TransportVipLimit
        {
            get
            {
                return GameConfigConfig.Get(3002).Value;
            }
        }

        public static int TransportCountMax
        {
            get
            {
                return GameConfigConfig.Get(3003).Value;
            }
        }

        /// <summary>
        /// Start and end are separate raw ints with no unit or ordering check here, so a table with
        /// the end before the start passes through unchanged.
        /// </summary>
        public static int TransportBeginTime   //押镖开启开始时间
        {
            get
            {
                return GameConfigConfig.Get(3011).Value;
            }
        }

        public static int TransportEndTime  //押镖开启结束时间
        {
            get
            {
                return GameConfigConfig.Get(3012).Value;
            }
        }

        //双倍时间1
        public static int TransportDoubleBeginTime1
        {
            // Two double windows, each as a begin/end pair from consecutive ids (3013/3014,
            // 3015/3016).
            get
            {
                return GameConfigConfig.Get(3013).Value;
            }
        }

        public static int TransportDoubleEndTime1
        {
            get
            {
                return GameConfigConfig.Get(3014).Value;
            }
        }

        //双倍时间2
        public static int TransportDoubleBeginTime2
        {
            get
            {
                return GameConfigConfig.Get(3015).Value;
            }
        }

        public static int TransportDoubleEndTime2
        {
            get
            {
                return GameConfigConfig.Get(3016).Value;
            }
        }

        /// <summary>
        /// Each pricing group is a triple of count, base price and increase; the getters only
        /// return the raw values.
        /// </summary>
        public static int TransportBaseCount     //起步次数
        {
            get
            {
                return GameConfigConfig.Get(3021).Value;
            }
        }

        public static int TransportBasePrice //起步价格
        {
            get
            {
                return GameConfigConfig.Get(3022).Value;
            }
        }

        public static int TransportBasePriceIncrease     //价格增量
        {
            get
            {
                return GameConfigConfig.Get(3023).Value;
            }
        }

        /// <summary>
        /// The rob group mirrors the escort group one tens-block higher (3031 to 3033 against 3021
        /// to 3023).
        /// </summary>
        public static int TransportRobBaseCount     //起步次数
        {
            get
            {
                return GameConfigConfig.Get(3031).Value;
            }
        }

        public static int TransportRobBasePrice //起步价格
        {
            get
            {
                return GameConfigConfig.Get(3032).Value;
            }
        }

        public static int TransportRobBasePriceIncrease     //价格增量
        {
            get
            {
                return GameConfigConfig.Get(3033).Value;
            }
        }

        /// <summary>
        /// The refresh group follows the same triple pattern at 3041 to 3043.
        /// </summary>
        public static int TransportRefreshCount //刷新次数
        {
            get
            {
                return GameConfigConfig.Get(3041).Value;
            }
        }

        public static int TransportRefreshBasePrice    //刷新价格
        {
            get
            {
                return GameConfigConfig.Get(3042).Value;
            }
        }

        public static int TransportRefreshBasePriceInCrease    //刷新增量
        {
            get
            {
                return GameConfigConfig.Get(3043).Value;
            }
        }

        /// <summary>
        /// Unlike the other transport settings this is a compile-time float, not a table value.
        /// </summary>
        public const float TransportSpeed = 2.5f;   //镖车速度

        //秘宝大厅
        public static int RiftEquipMaxCount
        {
            // Shares the 31xx block with the rebirth settings below (3103, 3106 to 3108).
            get
            {
                return GameConfigConfig.Get(3109).Value;
            }
        }

        //重生球
        public static int RebornLevel //开放重生等级
        {
            // Reads id 3103; ids 3104 and 3105 are not read anywhere in this class.
            get
            {
                return GameConfigConfig.Get(3103).Value;
            }
        }

        /// <summary>
        /// Ids 141 to 143 are read as three independent ints; this class does no arithmetic on
        /// them.
        /// </summary>
        public static int BuyGold_Diamond  //购买金币增加倍数
        {
            get
            {
                return GameConfigConfig.Get(141).Value;
            }
        }

        public static int BuyGold_Gold     //购买金币总共花费金币数
        {
            get
            {
                return GameConfigConfig.Get(142).Value;
            }
        }

        public static int BuyGold_TotalCount //购买金币总共倍数
        {
            get
            {
                return GameConfigConfig.Get(143).Value;
            }
        }

        /// <summary>
        /// Paired with RebornSuperBallExp (3107), one per ball item id (31 and 35).
        /// </summary>
        public static int RebornBallExp
        {
            get
            {
                return GameConfigConfig.Get(3106).Value;
            }
        }

        public static int RebornSuperBallExp
        {
            get
            {
                return GameConfigConfig.Get(3107).Value;
            }
        }

        public static int RebornLvBuyMaxCount
        {
            get
            {
                return GameConfigConfig.Get(3108).Value;
            }
        }

        //跳关和QQ互通
        public static int TowerJumpVipNeed//本服定制，避免跳关需VIP6
        {
            // Reads id 155, between JumpVipLevel (154) and JumpPlayerRebornLevel (156).
            get
            {
                return GameConfigConfig.Get(155).Value;
            }
        }

        /// <summary>
        /// Plain consts, so changing these day thresholds needs a rebuild, unlike the table-backed
        /// flags below.
        /// </summary>
        public const int CheckAutoChallengeLevel = 7;     //竞技场连续挑战所需开服天数
        public const int CheckFirstPayLevel = 11;      //新人首充开服天数

        /// <summary>
        /// Returned as an int, not a bool; any truth test on it is up to the caller.
        /// </summary>
        public static int CheckBuyText//是否显示充值 （由内网配置）
        {
            get
            {
                return GameConfigConfig.Get(3118).Value;
            }
        }

        public static int QQInfoShow
        {
            get
            {
                return GameConfigConfig.Get(3119).Value;
            }
        }

        public static int LevelBossBubbleLevel
        {
            get
            {
                return GameConfigConfig.Get(3124).Value;
            }
        }


        public const int MaxWingStar = 10;
        public const int MonthCarCount = 2;//月卡运镖次数

        //跨服pk
        public const int BuyServerArenaTimes = 50;////跨服pk购买挑战次数时，每次所需钻石数量 50
        /// <summary>
        /// Two diamond costs as consts; 50 per purchase means three purchases cost 150.
        /// </summary>
        public const int RefreshServerArenaList = 20;////跨服pk刷新挑战队列时，每次所需钻石数量 20

        /// <summary>
        /// Both list sizes are fixed; 5 is a tenth of 50.
        /// </summary>
        public const int MaxRankListCount = 50;//最大排行榜人数50
        public const int MiniRankListCount = 5;//膜拜排行榜人数5
        public const int SpecialRingCount = 4;//特戒总数

        /// <summary>
        /// At 25 points each, 4 feathers give 100 points.
        /// </summary>
        public const int FeatherValue = 25;//羽毛1个=25积分

        //公会
        public const int GuildCreateDiamondId = 1601;//创建公会花费
        /// <summary>
        /// These consts hold the numbers 1601 and 1602, which sit next to the GameConfigConfig ids
        /// 1603 to 1610 read here; this class does not look them up itself.
        /// </summary>
        public const int GuildMaxNumId = 1602;          //初始公会玩家人数

        /// <summary>
        /// The table stores hours and this returns seconds: 2 gives 7200 and 24 gives 86400. The
        /// multiply runs in int, so a stored value above 596523 goes past int.MaxValue.
        /// </summary>
        public static int GuildFrezzTime//公会被占领冻结时间
        {
            get
            {
                return GameConfigConfig.Get(1606).Value * 3600;
            }
        }

        /// <summary>
        /// Notice timings come from ids 222 and 223 as raw ints with no conversion.
        /// </summary>
        public static int GetNoticeListTime //GetNotice时间
        {
            get
            {
                return GameConfigConfig.Get(222).Value;
            }
        }

        public static int GetNoticePlayerTime//请求详细玩家时间
        {
            get
            {
                return GameConfigConfig.Get(223).Value;
            }
        }

        public static int GetGuildNiticeTime//公会公告时间
        {
            get
            {
                return GameConfigConfig.Get(1610).Value;
            }
        }

        /// <summary>
        /// Initial cost and step come from ids 161 and 162; this class does not compute the cost of
        /// the nth refresh.
        /// </summary>
        public static int MysteryShopRefreshCostInit//刷新商店花费初始
        {
            get
            {
                return GameConfigConfig.Get(161).Value;
            }
        }

        public static int MysteryShopRefreshCostIncr//刷新商店花费递增
        {
            get
            {
                return GameConfigConfig.Get(162).Value;
            }
        }

        //邮件每页数量
        public const int MailPageItemCount = 6;

        //秘境
        public const int MaxRiftEquipStageIndex = 15;

        //系统提示
        public const int MaxTipCount = 30;//系统提示最大个数

        //昵称长度
        public const int MinNickNameLength = 2;
        //账号长度
        public const int MinAcountLength = 6;
        /// <summary>
        /// Together with MinAcountLength this gives an inclusive-looking range of 6 to 12, which is
        /// seven possible lengths.
        /// </summary>
        public const int MaxAcountLength = 12;

        //行会战
        public static int GuildBattleAttackCount               //行会战初始挑战次数
        {
            // Guild battle settings come from GuildBattleParamConfig, a separate table whose small
            // ids (2 to 18, 202 to 207) do not collide with GameConfigConfig ids. Convert.ToInt32
            // turns its Value into an int on every read and throws if the value cannot be
            // converted or is outside int range.
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(2).Value);
            }
        }

        public static int GuildBattleAttackPriceBase           //行会战每次挑战钻石基数
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(3).Value);
            }
        }

        public static int GuildBattleAttackPriceAdd            //行会战每次挑战钻石递增
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(4).Value);
            }
        }

        public static int GuildBattleUnFrezzPrice              //行会战清除冻结时间钻石价格
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(6).Value);
            }
        }

        public static int GuildBattleInspirePriceCoin          //行会战鼓舞花费钱币
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(7).Value);
            }
        }

        public static int GuildBattleInspireExpCoin            //行会战鼓舞加经验
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(8).Value);
            }
        }

        public static int GuildBattleInspirePriceDiamond       //行会战鼓舞花费钻石
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(9).Value);
            }
        }

        public static int GuildBattleInspireExpDiamond         //行会战鼓舞加经验
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(10).Value);
            }
        }

        /// <summary>
        /// A mutable static set to 1 here; it is separate from
        /// GuildBattleGuardDurabilityReliveInterval, which reads table id 205.
        /// </summary>
        public static int GuildBattleGuardDurabilityRelive = 1;     //行会战哨站重置血量时间

        public static int GuildBattleStoreClickTime            //行会战据点点击次数
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(12).Value);
            }
        }

        public static int GuildBattleMatchPriceBase            //行会战匹配基础价格
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(16).Value);
            }
        }

        public static int GuildBattleMatchPriceAdd             //行会战匹配价格递增
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(17).Value);
            }
        }

        /// <summary>
        /// 172800 seconds is 2 × 86400, two days, and this static can be reassigned at runtime.
        /// </summary>
        public static int GuildBattleTime = 172800;                      //行会战存活时间 秒

        public static int GuildBattleAttackInterval            //行会战挑战CD
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(18).Value);
            }
        }

        /// <summary>
        /// Durability and its win and lose changes read ids 204, 206 and 207; the getters only
        /// return raw values.
        /// </summary>
        public static int GuildBattleGuardDurability           //行会战要塞血量
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(204).Value);
            }
        }

        public static int GuildBattleGuardDurabilityReliveInterval //行会战要塞复活时间
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(205).Value);
            }
        }

        public static int GuildBattleGuardDurabilityWin        //行会战攻击玩家要塞血量减少
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(206).Value);
            }
        }

        public static int GuildBattleGuardDurabilityLose       //行会战防守玩家要塞血量减少
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(207).Value);
            }
        }

        /// <summary>
        /// Win and lose scores come from ids 202 and 203, read before the durability block's ids
        /// even though they are declared after it.
        /// </summary>
        public static int GuildBattleScoreWin                  //行会战积分胜利增加
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(202).Value);
            }
        }

        public static int GuildBattleScoreLose                 //行会战积分失败增加
        {
            get
            {
                return Convert.ToInt32(GuildBattleParamConfig.Get(203).Value);
            }
        }

        /// <summary>
        /// 300 seconds is five minutes.
        /// </summary>
        public const int GuildBattleTimeCount = 300;                 //行会战时间推送300秒倒计时

        //霸者之战
        public static int KingBattleOccupyOverTime         //发放霸者武器的间隔时间
        {
            // Reads RoyalContendParamConfig, a third table with its own ids; Convert.ToInt32
            // applies as in the guild battle getters.
            get
            {
                return Convert.ToInt32(RoyalContendParamConfig.Get(4).Value);
            }
        }

        public static int KingBattleClearFrezzTimeCost     //霸者战清除冻结时间的花费
        {
            get
            {
                return Convert.ToInt32(RoyalContendParamConfig.Get(6).Value);
            }
        }

        //跨服竞技场
        public static int ClearArenaCdDiamonds             //清除竞技场挑战时间CD花费
        {
            // Arena costs read ids 1002 to 1005; ForceChallangeRival takes 1004 and ArenaRivalsAdd
            // takes 1005, so declaration order does not follow id order.
            get
            {
                return GameConfigConfig.Get(1002).Value;
            }
        }

        public static int RefreshArenaRivals               //刷新竞技场对手花费
        {
            get
            {
                return GameConfigConfig.Get(1003).Value;
            }
        }

        public static int ArenaRivalsAdd                   //竞技场对手想剑个数
        {
            get
            {
                return GameConfigConfig.Get(1005).Value;
            }
        }

        public static int ForceChallangeRival              //强制挑战多少人开始
        {
            get
            {
                return GameConfigConfig.Get(1004).Value;
            }
        }

        //world boss
        public static int GuildBossLiveTime                //boss存活时间
        {
            // Guild boss settings read ids 1604, 1605 and 1661.
            get
            {
                return GameConfigConfig.Get(1604).Value;
            }
        }

        public static int GuildBossChallengeTimes          //boss挑战次数
        {
            get
            {
                return GameConfigConfig.Get(1605).Value;
            }
        }

        public static int GuildBossShowMinCount  //公会boss最少入场人数
        {
            get
            {
                return GameConfigConfig.Get(1661).Value;
            }
        }

        /// <summary>
        /// Unlock ids follow a pattern: 101 and 102 for level, 111 and 112 for VIP, with the last
        /// digit naming the first or second unlock.
        /// </summary>
        public static int UnlockOccuption1Level  //玩家解锁第一个职业 等级限制
        {
            get
            {
                return GameConfigConfig.Get(101).Value;
            }
        }

        public static int UnlockOccuption1Vip   //玩家解锁第一个职业 Vip限制
        {
            get
            {
                return GameConfigConfig.Get(111).Value;
            }
        }

        public static int UnlockOccuption2Level  //玩家解锁第二个职业 等级限制
        {
            get
            {
                return GameConfigConfig.Get(102).Value;
            }
        }

        public static int UnlockOccuption2Vip   //玩家解锁第二个职业 vip限制
        {
            get
            {
                return GameConfigConfig.Get(112).Value;
            }
        }

        /// <summary>
        /// A mutable static, not read from the table like the unlock limits above.
        /// </summary>
        public static int UnlockedOccuptionCount = 3;   //玩家解锁职业数量

        /// <summary>
        /// Paths ending in "/" are folder prefixes that get a name appended; the ones without a
        /// trailing slash are complete paths on their own.
        /// </summary>
        public const string PlayerModelPath = "Player/";
        public const string PlayerModelShowPath = "Player/Show/";
        public const string PlayerWeaponPath = "Weapon/";
        /// <summary>
        /// This prefix ends in "s" rather than "/", so appending "01" gives "Sheild/s01".
        /// </summary>
        public const string PlayerSheildPath = "Sheild/s";
        public const string PlayerWeaponShowPath = "Weapon/Show/";
        public const string PlayerWingPath = "Wing/";
        public const string PlayerPetPath = "Pet/";
        public const string EnemyPath = "Enemy/";
        public const string BossPath = "Boss/";
        /// <summary>
        /// A complete path inside the "Enemy/" folder that EnemyPath also names.
        /// </summary>
        public const string EnemyPlayerPath = "Enemy/EnemyPlayer";
        public const string PlayerTitlePath = "Title/";
        public const string PlayerTrumpPath = "TrumpEffect/";
        public const string SuperCardParticlePath = "Effects/SuperCardBanner";
        public const string RankFirstpariclePath = "Effects/RankFirstBg";
        public const string RankFirstSuperPaticlePath = "Effects/RankFirstBgSuper";

        public const string TransportCarPath = "TransportCar/";
        /// <summary>
        /// A literal display name stored as a const string.
        /// </summary>
        public const string TransportRobertName = "荒野大镖客";
        public const string TreasureBoxPath = "TreasureBox/";

        //充值类型
        public const int PayMonth = 1;//月卡
        /// <summary>
        /// This numbering (1 to 3) is separate from PayType_* below, where 1 means something else;
        /// PayMonth is 1 but PayType_Month is 2, so the two sets are not interchangeable.
        /// </summary>
        public const int PayNormal = 2;//礼包
        public const int PayFirst = 3;//首冲

        /// <summary>
        /// Four pay types numbered 1 to 4; a value outside that range matches none of these consts.
        /// </summary>
        public const int PayType_Normal = 1;//充值类型1普通
        public const int PayType_Month = 2;//充值类型2月卡
        public const int PayType_Box = 3;//充值类型3宝箱
        public const int PayType_BoxVip = 4;//充值类型4宝箱vip
    }
}
