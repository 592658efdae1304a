/*
 * Holds the signed-in player's state as sent by the server, parses it, and keeps lookup tables
 * built from it in step with later changes. Load reads the "u" array by fixed index and the keyed
 * sections "r", "e", "i", "b", "m" and others, fills InventoryManager, and sets FinishLoadData
 * only after every step has finished. The setters write fields and raise the matching events, and
 * a few values also go to LocalDataBase on the device. InitTreasure and InitPetData build
 * item-to-id maps and subscribe rescans to OnPlayerLevelChanged, so a level-up rechecks which
 * treasures and pets have become available. Levels past a reincarnation are packed as order *
 * 10000 + level, and several text and config helpers split them on that rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Guild;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using Assets.Scripts.UI.PopUp.Guild;
using Assets.Scripts.UI.Tips;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Data
{
    public class PlayerServerData : BasePlayerData
    {
        /// <summary>
        /// Highest packed level reached; Load seeds it from u[32] and SetPlayerLevel only ever
        /// raises it with Mathf.Max.
        /// </summary>
        public int HistoryMaxLevel;
        /// <summary>
        /// Level held before the latest SetPlayerLevel call; Load sets it equal to the loaded
        /// level, so no change shows right after loading.
        /// </summary>
        public int PlayerLastLevel;
        /// <summary>
        /// Ids of pets whose unlock item is held and whose level requirement is met, but which are
        /// not yet active; ActivePet removes an id from here.
        /// </summary>
        public List<int> _allReadyPets = new List<int>();

        /// <summary>
        /// Item id to treasure id, for treasures not yet active or pending for their class's role;
        /// an entry is removed once its treasure is queued as pending.
        /// </summary>
        private Dictionary<int, int> _treasureItemCorrelation;
        /// <summary>
        /// Item id to treasure id for every treasure config, used for lookups that must work
        /// whatever the player owns.
        /// </summary>
        private Dictionary<int, int> _allTreasureItemCorrelation;
        /// <summary>
        /// Item id to pet id for pets the player does not own yet; entries leave when the pet
        /// becomes ready.
        /// </summary>
        private Dictionary<int, int> _petItemCorrelation;
        /// <summary>
        /// Item id to pet id for every pet config.
        /// </summary>
        private Dictionary<int, int> _allPetItemCorrelation;
        public GuildData GuildData = new GuildData();

        //用户数据
        public ObscuredLong PlayerExp;
        public ObscuredInt PlayerLevelId;
        public ObscuredInt PlayerLevelWave;
        public ObscuredInt InventoryCapacity;
        public ObscuredInt PlayerVelocityPerHour;
        public ObscuredInt LastDungeon;
        public ObscuredInt DungeonTimes;
        public ObscuredInt DungeonTokenTimes;
        public ObscuredInt DungeonPurchaseTimes;
        public ObscuredInt InventoryExpondTimes;
        public int[] PlayerChapter;
        public int TutorialSection;
        public List<int> TutorialCompleteList;
        public List<int> DisActiveTitleItems;
        public int BuyGoldCount;
        public long LastStageTime;
        public bool ISAuto_Boss;
        public List<int> LimitGiftTimeList;
        public List<int> LimitGiftLevelList;
        public ObscuredInt[] LimitGiftReward;
        public bool HaveFirstPay;
        public OnLineRewardData OnLineReward;
        public List<Occupation> ActiveOccuption;
        public List<Occupation> DisActiveOccuption;
        public bool FinishLoadData;

        public bool IsAutoDefend = false;
        public long EnterDefendTime;
        /// <summary>
        /// LocalDataBase keys for the auto-defend flag and entry time; they carry no user id, so
        /// every account on the device shares them.
        /// </summary>
        private const string ISAUTODEFEND = "IsAutoDefend";
        private const string ENTERDEFENDTIME = "EnterDefendTime";

        /**以下是用户免费充值数据**/
        public int PayFreeAmount; //剩余可免费支付额度
        public int HistoryPayAmount; //累计充值额度
        public long LostAmountTime; //清空免费支付额度的时间
        public bool isBetaPlayerFirstLogin; //测试服玩家第一次进入游戏

        private long loginServerTime; //服务器登录时间戳

        private RebornConfig rebornConfig;
        public int AchievementId;

        public event Action OnExpChanged;
        public event Action OnPlayerLevelChanged;
        public event Action OnPlayerLevelIdChanged;
        public event Action OnPlayerWaveChanged;
        public event Action OnOccuptionAcitve;
        public event Action OnMainTittleChanged;
        public event Action OnAppellationChanged;
        public event Action<int> OnPetActived; //激活灵宠
        public event Action<int> OnPetLevelChanged; //灵宠等级变化
        public event Action OnEquipedPetIdChanged; //当前装备的绑定灵宠变化

        public bool FirstLoginInDays;
        /// <summary>
        /// Prefix of the LocalDataBase key; UserId is appended so each account keeps its own count.
        /// </summary>
        private const string LOGINDAYS = "LoginDays";
        /// <summary>
        /// -1 until Load reads the stored value, so the first UpdateFirstLogin with any real day
        /// count marks a first login.
        /// </summary>
        public int LoginDays = -1;

        protected void PlayerLevelChanged()
        {
            // Reports the new level and sends player info before listeners run; after InitTreasure
            // and InitPetData the listeners include the treasure and pet rescans.
            Statistics.UserLevel(PlayerLevel);
            ChannelControl.SendPlayerInfo(false, false, false);
            if (OnPlayerLevelChanged != null)
            {
                OnPlayerLevelChanged();
            }
        }

        protected void ExpChanged()
        {
            if (OnExpChanged != null)
            {
                OnExpChanged();
            }
        }

        protected void PlayerLevelIdChanged()
        {
            if (OnPlayerLevelIdChanged != null)
            {
                OnPlayerLevelIdChanged();
            }
        }

        protected void PlayerWaveChanged()
        {
            if (OnPlayerWaveChanged != null)
            {
                OnPlayerWaveChanged();
            }
        }

        protected void AppellationChanged()
        {
            if (OnAppellationChanged != null)
            {
                OnAppellationChanged();
            }
        }

        public bool HasOnlineReward
        {
            get
            {
                // Null-safe: no online reward state means no reward.
                return OnLineReward != null && OnLineReward.HasReward;
            }
        }

        public void Load(JsonData playerJsonData)
        {
            // Reset first so that code checking FinishLoadData sees false while the snapshot is
            // only partly applied.
            UserId = ServerData.gameUseID;
            FinishLoadData = false;
            InitShareCombateAttribute();
            ClearSlotEquipment();
            ICollection<string> keys = playerJsonData.Keys;
            JsonData playerData = playerJsonData["u"];
            // Index 32 is optional and read before SetPlayerLevel, so the Max in SetPlayerLevel
            // keeps the larger of the stored history and the current level.
            if (playerData.Count > 32 && playerData[32] != null)
            {
                HistoryMaxLevel = int.Parse(playerData[32].ToString());
            }

            // Runs before InitTreasure and InitPetData subscribe their rescans, so this first
            // level set does not trigger them.
            SetPlayerLevel((int) playerData[0]);
            PlayerLastLevel = PlayerLevelMute;
            // Exp and combat power are parsed from the JSON text, so values beyond int range still
            // load as long.
            PlayerExp = long.Parse(playerData[1].ToJson());
            PlayerName = (string)playerData[4];
            ServerCombatPower = long.Parse(playerData[5].ToJson());
            PlayerLevelId = (int) playerData[6];
            PlayerLevelWave = (int) playerData[7];
            SetPlayerChapterData(playerData[8]);
            PlayerVip = (int) playerData[9];
            InventoryCapacity = (int) playerData[10];
            PlayerAvatarFrame = (int) playerData[11];
            // Avatar and frame ids are both taken from the one packed value at u[11];
            // SetPlayerAvatarId and SetPlayerFrameId pack them back as frame * 10000 + avatar.
            PlayerAvatarId = GetPlayerAvatarId(PlayerAvatarFrame);
            PlayerFrameId = GetPlayerFrameId(PlayerAvatarFrame);
            InventoryExpondTimes = (int) playerData[12];
            PlayerVelocityPerHour = (int) playerData[13];
            TutorialSection = (int) playerData[14];
            TutorialCompleteList = new List<int>();
            // u[15] may be null, which leaves the completed tutorial list empty.
            if (playerData[15] != null)
            {
                UpdateCompleteSection(playerData[15]);
            }
            if (playerData.Count > 16)
            {
                if (playerData[16] != null)
                {
                    // u[16] holds per-reborn gift times, and its last element is the server login
                    // time read by UpdateLimitGiftTime.
                    UpdateLimitGiftTime(playerData[16]);
                }
            }
            if (playerData[18] != null)
            {
                // The stored pay type is parsed as a byte and cast to UserPayType.
                PayControl.UserType = (UserPayType) byte.Parse(playerData[18].ToString());
            }
            // Created before SetMainTitle and InitTitlesLevel so that title checks during setup
            // have a list to use.
            DisActiveTitleItems = new List<int>();
            SetMainTitle((int)playerData[19]);
            if (playerData[20] != null)
            {
                InitTitlesLevel(playerData[20]);
            }

            InitRoleData(playerJsonData["r"]);
            // ActiveOccuption is still null on the first Load here, which is why SetCaptain checks
            // it for null.
            SetCaptain((Occupation) (int) playerData[22]);
            InitTreasure(playerData[23]);
            UpdatePayData(playerData);
            EquipedPetId = (int)playerData[25];
            // The guild section is optional; null is passed when the player has none.
            InitGuildData(keys.Contains("g") ? playerJsonData["g"] : null);
            InitPetData(playerJsonData["p"]);
            // Every occupation from 1 to UnlockedOccuptionCount starts inactive, then each loaded
            // role moves its own to the active list. With a count of 3 and roles 1 and 2, Active
            // is [1, 2] and DisActive is [3].
            ActiveOccuption = new List<Occupation>(GameConfig.UnlockedOccuptionCount);
            DisActiveOccuption = new List<Occupation>(GameConfig.UnlockedOccuptionCount);
            for (var i = 1; i <= GameConfig.UnlockedOccuptionCount; i++)
            {
                DisActiveOccuption.Add((Occupation)i);
            }

            for (int i = 0; i < RolesData.Count; i++)
            {
                AddActiveOccuption(RolesData[i].RoleOccupation);
            }
            BuglyAgent.SetUserId(string.Format("C:{0} uid:{1} {2}", 68, ServerData.gameUseID, PlayerName));
            // The inventory is sized from the entry counts of the chest, chip and title sections
            // before any items are added.
            InventoryManager.Instance.Init(playerJsonData["b"].Count,
                                            playerJsonData["i"].Count,
                                            playerJsonData["m"].Count);
            // Currency balances come from u[2], u[3], u[17] and u[24] and are parsed as UInt64
            // from their JSON text.
            InventoryManager.Instance.AddTokenItem((int)ItemTypes.User_Gold, UInt64.Parse(playerData[2].ToString()));
            InventoryManager.Instance.AddTokenItem((int)ItemTypes.User_Money, UInt64.Parse(playerData[3].ToString()));
            InventoryManager.Instance.AddTokenItem((int)ItemTypes.User_VipMoney, UInt64.Parse(playerData[17].ToString()));
            InventoryManager.Instance.AddTokenItem((int)ItemTypes.User_GuildContribution, UInt64.Parse(playerData[24].ToString()));
            if (playerData.Count > 33 && playerData[33] != null)
            {
                InventoryManager.Instance.AddTokenItem((int)ItemTypes.User_LeagueCurrency, UInt64.Parse(playerData[33].ToString()));
            }
            // The last element of u[16] is the login server time, so this is u[34] minus that
            // timestamp.
            LastStageTime = Int64.Parse(playerData[34].ToString()) - (int) playerData[16][playerData[16].Count - 1];
            // The auto-boss flag is stored under the bare user id string; CheckAutoBoss writes the
            // same key.
            ISAuto_Boss = LocalDataBase.GetBool(ServerData.gameUseID.ToString(), false);

            JsonData equipsData = playerJsonData["e"];

            for (var i = 0; i < equipsData.Count; i++)
            {
                // Items whose bag field equals the body bag are worn and go to the slot given by
                // field 0; all other items go into the inventory.
                if ((int)equipsData[i][4] == (byte)BagType.BAG_TYPE_BODY)
                {
                    AddSlotEquipment((int)equipsData[i][0], SingletonObject<ItemPool>.Instance.GetEquipment(equipsData[i]));
                }
                else
                {
                    InventoryManager.Instance.AddEquipment(SingletonObject<ItemPool>.Instance.GetEquipment(equipsData[i]));
                }
            }
            // The "a" section is optional; each entry adds its first two fields as a consumable
            // item.
            if (keys.Contains("a"))
            {
                var propsDataCompatible = playerJsonData["a"];
                for (var i = 0; i < propsDataCompatible.Count; i++)
                {
                    InventoryManager.Instance.AddConsumableItem((int)propsDataCompatible[i][0], (int)propsDataCompatible[i][1]);
                }
            }

            JsonData chipsData = playerJsonData["i"];
            for (var i = 0; i < chipsData.Count; i++)
            {
                InventoryManager.Instance.AddConsumableItem((int)chipsData[i][0], (int)chipsData[i][1]);
            }

            JsonData chestsData = playerJsonData["b"];
            for (var i = 0; i < chestsData.Count; i++)
            {
                InventoryManager.Instance.AddChestItem((int)chestsData[i][0], (int)chestsData[i][1]);
            }

            // Online reward state is set only when "o" is present and not null; otherwise
            // OnLineReward keeps its previous value.
            if (keys.Contains("o"))
            {
                JsonData onlineJson = playerJsonData["o"];
                if (onlineJson != null)
                {
                    InitOnlineReward(onlineJson);
                }
            }
            JsonData titlesData = playerJsonData["m"];
            for (var i = 0; i < titlesData.Count; i++)
            {
                InventoryManager.Instance.AddTitleItem((int)titlesData[i][0], (int)titlesData[i][1]);
            }
            // Gold purchases default to 0 when the "s" section is missing.
            if (keys.Contains("s"))
            {
                BuyGoldCount = (int) playerJsonData["s"][0];
            }
            else
            {
                BuyGoldCount = 0;
            }
            // Auto-defend state is read from device storage with -1 meaning no stored entry time.
            IsAutoDefend = LocalDataBase.GetBool(ISAUTODEFEND, false);
            EnterDefendTime = LocalDataBase.GetLong(ENTERDEFENDTIME, -1);

            // The "l" key is read without a presence check, so the snapshot must contain it; 1
            // means overlord.
            SetOverlord((int)playerJsonData["l"] == 1);

            // The optional "guide" value becomes AchievementId; otherwise the field keeps its
            // previous value.
            if (playerJsonData.Keys.Contains("guide") && playerJsonData["guide"] != null)
            {
                var id = (int) playerJsonData["guide"];
                AchievementId = id;
            }

            /**以下为新付费数据暂时先放在这里**/
            if (keys.Contains("q"))
            {
                JsonData payAmountSo = playerJsonData["q"];
                PayFreeAmount = (int)payAmountSo[0];
                HistoryPayAmount = (int)payAmountSo[1];
                LostAmountTime = long.Parse(payAmountSo[2].ToString());
                // Marks a first login on the free-pay server: level 1, zero exp and some free
                // amount left.
                isBetaPlayerFirstLogin = PlayerLevel == 1 && PlayerExp == 0 && PayFreeAmount > 0;
            }
            else
            {
                // HistoryPayAmount is left unchanged when "q" is missing; only the free amount and
                // its expiry are cleared.
                PayFreeAmount = 0;
                LostAmountTime = 0;
                isBetaPlayerFirstLogin = false;
            }
            // Last of all, so FinishLoadData becomes true only after every section has been
            // applied.
            LoginDays = LocalDataBase.GetInt(LOGINDAYS+UserId, -1);
            FinishLoadData = true;
        }

        /// <summary>
        /// 更新测试服免费充值额度
        /// </summary>
        /// <param name="betaPayData"></param>
        public void UpdateBetaPayAmount(JsonData betaPayData)
        {
            // Expects an array of at least three elements whose third is an object carrying
            // "quota"; any other shape leaves PayFreeAmount as it was.
            if (betaPayData != null && betaPayData.Count > 2)
            {
                JsonData tempJson = betaPayData[2];
                if (tempJson != null && tempJson.Keys.Contains("quota"))
                {
                    PayFreeAmount = int.Parse(tempJson["quota"].ToString());
                }
            }
        }
        
        /// <summary>
        /// 检测测试服剩余充值额度是否为0
        /// </summary>
        /// <returns></returns>
        public int CheckBetaPayAmount()
        {
            // Seconds until the free amount is cleared, measured from the login server time, plus
            // seconds since the level loaded. Returns 1 only when more than 6 remains and that
            // figure is positive; for example 7200 s apart plus 100 s gives 7300, so the result is
            // 1.
            long time = (long) (GameConst.UnixTimeStampToDateTime(LostAmountTime) - GameConst.UnixTimeStampToDateTime(loginServerTime)).TotalSeconds +
                        (long)(Time.timeSinceLevelLoad);
            return PayFreeAmount > 6 && time > 0 ? 1 : 0;
        }

        public string GetBetaPayLostDays()
        {
            // Same remaining-seconds figure as CheckBetaPayAmount; under one day it is shown in
            // whole hours, otherwise in whole days. For example 7300 s gives "2小时" and 200000 s
            // gives "2天".
            long time = (long)(GameConst.UnixTimeStampToDateTime(LostAmountTime) - GameConst.UnixTimeStampToDateTime(loginServerTime)).TotalSeconds +
                        (long)(Time.timeSinceLevelLoad);
            float day = time / 86400f;
            day = day < 0 ? 0 : day;
            if (day < 1)
            {
                int hour = (int)(time / 3600);
                return String.Format("{0}小时", hour);
            }
            return String.Format("{0}天", (int)day);
        }

        public string GetPlayerLevelText(int level)
        {
            // Packed level: order = level / 10000 and displayed level = level % 10000. 20035 gives
            // the reincarnation format with (2, 35), 30000 gives only order 3, and 85 gives "85"
            // plus the level suffix.
            int order = level / 10000;
            if (order > 0)
            {
                int showLevel = level % 10000;
                if (showLevel == 0)
                {
                    return String.Format(GameConst.StringOrder, order);
                }
                else
                {
                    return String.Format(GameConst.StringReincarnationLevel, order, showLevel);
                }
            }
            return level + GameConst.StringLevel;
        }

        public string GetPlayerLevelTextWithoutUnit(int level)
        {
            // Unlike GetPlayerLevelText, an exact order is still shown with level 0; 30000 formats
            // as (3, 0).
            int order = level / 10000;
            if (order > 0)
            {
                return String.Format(GameConst.StringOrderLv, order, level % 10000);
            }
            return level.ToString();
        }

        public string GetRiftLevelText(int level)
        {
            // Only the order is shown past a reincarnation and the remainder is dropped, so 20035
            // and 20099 both show order 2.
            int order = level / 10000;
            if (order > 0)
            {
                return String.Format(GameConst.StringOrder, order);
            }
            return level + GameConst.StringLevel;
        }

        public void SetPlayerChapterData(JsonData jsonData)
        {
            // A missing or empty list becomes null, which isGetChapterRewardNow treats as no
            // chapter rewarded.
            if (jsonData != null && jsonData.Count > 0)
            {
                PlayerChapter = new int[jsonData.Count];
                for (int i = 0; i < PlayerChapter.Length; i++)
                {
                    PlayerChapter[i] = (int) jsonData[i];
                }
            }
            else
            {
                PlayerChapter = null;
            }
        }

        public bool idGetChapterReward(int chapterId, int maxChapter, bool isLeft)
        {
            // Counts chapters whose reward is not yet claimed, on one side of chapterId: the left
            // side checks 1 to chapterId - 1 and the right side checks chapterId + 1 to maxChapter
            // - 1, so maxChapter itself is excluded. For example chapterId 3 on the left checks 1
            // and 2.
            int ids = 0;
            if (isLeft)
            {
                for (int i = 1; i < chapterId; i++)
                {
                    if (!isGetChapterRewardNow(i))
                    {
                        ids += 1;
                    }
                }
            }
            else
            {
                for (int i = chapterId + 1; i < maxChapter; i++)
                {
                    if (!isGetChapterRewardNow(i))
                    {
                        ids += 1;
                    }
                }
            }
            return ids > 0;
        }

        public bool isGetChapterRewardNow(int chapterId)
        {
            // Linear search of the rewarded chapter ids; null means none.
            if (PlayerChapter != null)
            {
                for (int i = 0; i < PlayerChapter.Length; i++)
                {
                    if (chapterId == PlayerChapter[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void UpdatePayData(JsonData usejson)
        {
            // Month card times always hold three entries, read from u[26], u[27] and u[28].
            MonthCardTime = new ObscuredInt[3];
            SetMonthCardTime(usejson);
            // One reward flag per LimitGiftConfig key, all zero first; server values are copied
            // only for indexes present in u[29], and null entries stay 0.
            LimitGiftReward = new ObscuredInt[LimitGiftConfig.GetKeys().Length];
            JsonData jsonDice = usejson[29];
            for (int i = 0; i < LimitGiftReward.Length; i++)
            {
                LimitGiftReward[i] = 0;
            }
            if (jsonDice != null)
            {
                int giftnum = jsonDice.Count;
                for (int i = 0; i < LimitGiftReward.Length; i++)
                {
                    if (i < giftnum)
                    {
                        if (jsonDice[i] != null)
                        {
                            LimitGiftReward[i] = (int)jsonDice[i];
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // First payment is recorded as any positive value at u[30].
            HaveFirstPay = (int)usejson[30] > 0 ;
        }

        public void SetMonthCardTime(JsonData jsonData)
        {
            for (int i = 0; i < MonthCardTime.Length; i++)
            {
                // Reads the three month card values at u[26] onward of the user array.
                MonthCardTime[i] = (int)jsonData[26 + i];
            }
        }

        /// <summary>
        /// Takes the three month card values from indexes 0 to 2 of a payment result; MonthCardTime
        /// must already be allocated by UpdatePayData.
        /// </summary>
        public void PayResultSetMonthCardTime(JsonData jsonData)
        {
            for (int i = 0; i < MonthCardTime.Length; i++)
            {
                MonthCardTime[i] = (int)jsonData[i];
            }
        }

        public void UpdateLimitGiftTime(JsonData limitJson)
        {
            // Every element except the last is an array of gift times for one reborn stage, and
            // the last is the server login timestamp. For [[t1, t2], [t3], ts] this builds times
            // [t1, t2, t3], levels [10, 20, 10010] and loginServerTime ts.
            if (limitJson != null && limitJson.IsArray && limitJson.Count > 0)
            {
                LimitGiftTimeList = new List<int>();
                LimitGiftLevelList = new List<int>();
                int count = limitJson.Count;
                int rebornNum = 0;
                for (int i = 0; i < count - 1; i++)
                {
                    if (limitJson[i] != null && limitJson[i].IsArray && limitJson[i].Count > 0)
                    {
                        for (int j = 0; j < limitJson[i].Count; j++)
                        {
                            if (limitJson[i][j] != null)
                            {
                                LimitGiftTimeList.Add((int)limitJson[i][j]);
                            }
                            else
                            {
                                // A null time is stored as 0 so the two lists stay the same length
                                // and in step.
                                LimitGiftTimeList.Add(0);
                            }
                            // Gift levels fall every 10 levels within a stage and are packed with
                            // the stage as rebornNum * 10000.
                            LimitGiftLevelList.Add((j + 1) * 10 + rebornNum * 10000);
                        }
                    }
                    // Advances even when a stage's entry is empty or not an array, so later stages
                    // keep their packed level.
                    rebornNum++;
                }
                loginServerTime = long.Parse(limitJson[limitJson.Count - 1].ToString());
            }
            else
            {
                // With no data both lists are emptied and loginServerTime keeps its previous
                // value.
                LimitGiftTimeList = new List<int>();
                LimitGiftLevelList = new List<int>();
            }
        }

        public int GetLimitGiftRebornIndex()
        {
            // Sums Lv / 10 over every earlier reborn stage, which counts the gift slots at one per
            // 10 levels before the current stage. The shared rebornConfig field is overwritten as
            // a side effect.
            int index = 0;
            if (IsReincarnation)
            {
                for (int i = 0; i < ReincarnationLevel; i++)
                {
                    rebornConfig = RebornConfig.Get(i);
                    index += rebornConfig.Lv / 10;
                }
            }
            return index;
        }

        private void InitOnlineReward(JsonData onlineJson)
        {
            // Creates the reward state only while the stored index is below the number of
            // configured online rewards.
            if ((int)onlineJson[0] < OnlineRewardConfig.GetDictionary().Count)
            {
                OnLineReward = new OnLineRewardData(onlineJson);
            }
        }

        public void UpdateOnlineReward()
        {
            // Requires OnLineReward to have been created by InitOnlineReward.
            OnLineReward.CheckNextReward();
        }

        public void CheckAutoBoss(bool auto)
        {
            ISAuto_Boss = auto;
            LocalDataBase.SetBool(ServerData.gameUseID.ToString(), ISAuto_Boss);
        }

        public bool LevelModeCombatPowerCheck(int levelId = 0)
        {
            // Zero or a negative value means the player's current stage; the config lookup uses
            // the stage part, levelId % 10000.
            if (levelId <= 0)
            {
                levelId = PlayerLevelId;
            }
            StageConfig stageConfig = StageConfig.Get(levelId % 10000);
            long suggestPower = stageConfig.SuggestPower;
            if (IsReincarnation)
            {
                rebornConfig = RebornConfig.Get(ReincarnationLevel);
                // After a reincarnation the suggestion blends this stage's value with the reborn
                // config's reference stage: floor(base * StandStagePer + refPower *
                // StandStageList[0]).
                suggestPower = Convert.ToInt64(Mathf.Floor(suggestPower * rebornConfig.StandStagePer +
                    StageConfig.Get(rebornConfig.StandStage).SuggestPower * rebornConfig.StandStageList[0]));
            }
            // Blocks entry and shows a tip when the suggestion is at least ten times the current
            // combat power; a suggestion of 5000 against a power of 400 fails, because 5000 is at
            // least 4000.
            if (suggestPower >= 10L * PlayerController.Instance.CombatPower)
            {
                TipControl.Instance.Tip_One(GameConst.StringCombatPowerLess, true);
                return false;
            }

            return true;
        }

        public void SetReincarnationLevel(int level)
        {
            ReincarnationLevel = level;
            // Any level above 0 counts as reincarnated, and this flag controls the config blending
            // in the power and gift code.
            IsReincarnation = level > 0;
            ReincarnationLevelChanged();
        }

        public override void SetMainTitle(int titleId)
        {
            base.SetMainTitle(titleId);
            if (OnMainTittleChanged != null)
            {
                OnMainTittleChanged();
            }
        }

        public bool HasDisActiveTitle()
        {
            return DisActiveTitleItems.Count > 0;
        }

        public bool HasNewOrCanIntensityTitle()
        {
            if (HasDisActiveTitle())
            {
                return true;
            }
            // Checks whether any active title can be strengthened, after first treating any
            // pending unseen title as enough.
            if (ActiveTitleKeys.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < ActiveTitleKeys.Count; i++)
            {
                if (CanIntensityTitle(ActiveTitleKeys[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanIntensityTitle(int titleId)
        {
            ItemTitleConfig itemTitleConfig = ItemTitleConfig.Get(titleId);
            // Assumes titleId is active; its level is capped by both the title's MaxLevel and the
            // current reborn stage's TopTitle.
            int titleLv = ActiveTitlesLevel[titleId];
            if (titleLv >= itemTitleConfig.MaxLevel || titleLv >= RebornConfig.Get(ReincarnationLevel).TopTitle)
            {
                return false;
            }
            // The first intensify type is paid in this title's own items and the second in
            // consumable item 101, each priced at ExpendNum[titleLv]. A cost of 0 skips its check.
            TitleIntensifyConfig titleIntensifyConfig = TitleIntensifyConfig.Get(itemTitleConfig.IntensifyType[0]);
            if (titleIntensifyConfig.ExpendNum[titleLv] > 0 && InventoryManager.Instance.GetTitleItem(titleId).CurrentAmount < titleIntensifyConfig.ExpendNum[titleLv])
            {
                return false;
            }
            titleIntensifyConfig = TitleIntensifyConfig.Get(itemTitleConfig.IntensifyType[1]);
            if (titleIntensifyConfig.ExpendNum[titleLv] > 0 && InventoryManager.Instance.GetConsumableItem(101).CurrentAmount < titleIntensifyConfig.ExpendNum[titleLv])
            {
                return false;
            }
            return true;
        }

        public void CheckIsNewTitle(int titleId)
        {
            // A title that is not yet active is queued once as pending, for the new-title
            // indicator.
            if (!ActiveTitleKeys.Contains(titleId))
            {
                AddDisActiveTitle(titleId);
            }
        }

        private void AddDisActiveTitle(int titleId)
        {
            if (!DisActiveTitleItems.Contains(titleId))
            {
                DisActiveTitleItems.Add(titleId);
            }
        }

        public void ActiveTitle(int titleId)
        {
            if (DisActiveTitleItems.Contains(titleId))
            {
                DisActiveTitleItems.Remove(titleId);
            }
            // Dictionary.Add throws on a duplicate key, so the title must not already be active;
            // it starts at level 0 and its attributes are merged into the shared totals.
            ActiveTitleKeys.Add(titleId);
            ActiveTitlesLevel.Add(titleId, 0);
            ItemTitleConfig itemTitleConfig = ItemTitleConfig.Get(titleId);
            ActiveTitlesAttributes.Add(titleId, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(itemTitleConfig.Attr));
            TitleCombatAttribute.CombineAttribute(ActiveTitlesAttributes[titleId]);
            RefreshShareCombatAttribute();
        }

        public void ActiveNewOccuption(JsonData jsonData)
        {
            // Builds the role from "r" and puts every item from "e" straight into equipment slots
            // without checking the bag type.
            RoleData newRoleData = new RoleData(jsonData["r"], this);

            JsonData equipsData = jsonData["e"];

            for (var i = 0; i < equipsData.Count; i++)
            {
                AddSlotEquipment((int)equipsData[i][0], SingletonObject<ItemPool>.Instance.GetEquipment(equipsData[i]));
            }
            // The new role's treasure list is sized from the first role's active treasure count.
            newRoleData.InitTreasure(RolesData[0].ActiveTreasureKeys.Count);
            RolesData.Add(newRoleData);
            // Must run after the role is added to RolesData, since the scan finds the role there
            // by occupation.
            CheckNewTreasure(newRoleData.RoleOccupation);
            AddActiveOccuption(newRoleData.RoleOccupation);
            // Dictionary.Add throws if this occupation already has a role, so each occupation may
            // be activated only once.
            RoleDatasWithOccuption.Add(newRoleData.RoleOccupation, newRoleData);

            PlayerController.Instance.ActiveOccuption(newRoleData);
            if (OnOccuptionAcitve != null)
            {
                OnOccuptionAcitve();
            }

            TipControl.Instance.ShowAttributeTip(newRoleData.RoleOccupation, string.Empty,
                                                  PlayerController.Instance.GetPlayer(newRoleData.RoleOccupation).MainPlayerStatus.CombatPower);
        }

        public bool CanAciveNewOccuption()
        {
            // The second role needs the first level or VIP threshold and the third the second one;
            // any other count, or all occupations unlocked, returns false.
            if (ActiveOccuption.Count < GameConfig.UnlockedOccuptionCount)
            {
                switch (ActiveOccuption.Count)
                {
                    case 1:
                        return PlayerLevel >= GameConfig.UnlockOccuption1Level || PlayerVip >= GameConfig.UnlockOccuption1Vip;
                    case 2:
                        return PlayerLevel >= GameConfig.UnlockOccuption2Level || PlayerVip >= GameConfig.UnlockOccuption2Vip;
                    default:
                        return false;
                }
            }
            return false;
        }

        public bool IsOccuptionActive(Occupation occuption)
        {
            return ActiveOccuption.Contains(occuption);
        }

        public void AddActiveOccuption(Occupation occupation)
        {
            // No duplicate check is made; the caller must pass an occupation that is not yet
            // active.
            ActiveOccuption.Add(occupation);
            DisActiveOccuption.Remove(occupation);
        }

        public void UpdateCompleteSection(JsonData jsonData)
        {
            // Replaces the whole completed list with the server's entries.
            TutorialCompleteList.Clear();
            for (int i = 0; i < jsonData.Count; i++)
            {
                TutorialCompleteList.Add((int) jsonData[i]);
            }
        }

        public int GetRoleDataBaseId(Occupation occupation)
        {
            for (int i = 0; i < RolesData.Count; i++)
            {
                if (RolesData[i].RoleOccupation == occupation)
                {
                    return RolesData[i].DataBaseId;
                }
            }
            // 0 is returned when no role has the occupation.
            return 0;
        }

        public RoleData GetRoleData(Occupation occupation)
        {
            for (int i = 0; i < RolesData.Count; i++)
            {
                if (RolesData[i].RoleOccupation == occupation)
                {
                    return RolesData[i];
                }
            }
            return null;
        }
        
        public void SetPlayerLevel(int level)
        {
            // Keeps the old level for PlayerLastLevel, keeps the history maximum, then raises the
            // level event.
            PlayerLastLevel = PlayerLevelMute;
            InitLevel(level);
            HistoryMaxLevel = Mathf.Max(PlayerLevelMute, HistoryMaxLevel);
            PlayerLevelChanged();
        }

        public void SetPlayerExp(long exp)
        {
            PlayerExp = exp;
            ExpChanged();
        }

        public void SetPlayerAvatarId(int avatarId)
        {
            PlayerAvatarId = avatarId;
            // Packs frame and avatar as frame * 10000 + avatar; frame 3 with avatar 12 gives
            // 30012.
            PlayerAvatarFrame = PlayerFrameId * 10000 + PlayerAvatarId;
        }

        public void SetPlayerFrameId(int frameId)
        {
            PlayerFrameId = frameId;
            PlayerAvatarFrame = PlayerFrameId * 10000 + PlayerAvatarId;
        }

        public void SetPlayerName(string playerName)
        {
            PlayerName = playerName;
        }

        public void SetPlayerAppellation(string appellation)
        {
            Appellation = appellation;
            AppellationChanged();
        }

        public void SetInventoryCapacity(int capacity)
        {
            InventoryCapacity = capacity;
        }

        public void SetPlayerVip(int vip)
        {
            PlayerVip = vip;
        }

        public bool IsDungeonPass(int dungeonId)
        {
            // The pass flag is keyed only by the dungeon id, so it is shared by every account on
            // the device.
            return LocalDataBase.GetBool(string.Empty + dungeonId, false);
        }

        public void PassDungeon(int dungeonId)
        {
            LocalDataBase.SetBool(string.Empty + dungeonId, true);
        }

        public void SetLevelId(int levelId)
        {
            PlayerLevelId = levelId;
            PlayerLevelIdChanged();
        }

        public void SetPlayerWave(int wave)
        {
            PlayerLevelWave = wave;
            PlayerWaveChanged();
        }

        public void SetPlayerVelocity(int value)
        {
            PlayerVelocityPerHour = value;
        }

        public void SetDungeonTimes(int dungeonTimes)
        {
            DungeonTimes = dungeonTimes;
        }

        public void SetDungeonTokenTimes(int dungeonTimes)
        {
            DungeonTokenTimes = dungeonTimes;
        }

        public void SetDungeonPurchase(int times)
        {
            DungeonPurchaseTimes = times;
        }

        public void SetLastDungeon(int dungeonId)
        {
            LastDungeon = dungeonId;
        }

        public void SetInventoryExpondTimes(int times)
        {
            InventoryExpondTimes = times;
        }

        public void SaveLocal()
        {
            LocalDataBase.Save();
        }

        /// <summary>
        /// Each Total method below adds a value over every role.
        /// </summary>
        public int TotalSuitCount()
        {
            int suitCount = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                suitCount += RolesData[i].ActiveSuits.Length;
            }
            return suitCount;
        }

        public int TotalArtifactCount()
        {
            int artifactCount = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                artifactCount += RolesData[i].ActiveArtifacts.Length;
            }
            return artifactCount;
        }

        public int TotalRolesCount()
        {
            return RolesData.Count;
        }

        public int TotalWingsLevel()
        {
            int wingsLevel = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                wingsLevel += RolesData[i].WingOrder;
            }
            return wingsLevel;
        }

        public int TotalSkillLevel()
        {
            int skillLevel = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                for (int j = 0; j < RolesData[i].SkillsLevel.Length; j++)
                {
                    skillLevel += RolesData[i].SkillsLevel[j];
                }
            }
            return skillLevel;
        }

        public int TotalSlotIntensitysLevel()
        {
            int slotLevel = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                for (int j = 0; j < RolesData[i].SlotIntensitysLevel.Length; j++)
                {
                    slotLevel += RolesData[i].SlotIntensitysLevel[j];
                }
            }
            return slotLevel;
        }

        public int TotalSlotStarsLevel()
        {
            int slotLevel = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                for (int j = 0; j < RolesData[i].SlotStarsLevel.Length; j++)
                {
                    slotLevel += RolesData[i].SlotStarsLevel[j];
                }
            }
            return slotLevel;
        }

        public int TotalSlotStonesLevel()
        {
            int slotLevel = 0;
            for (var i = 0; i < RolesData.Count; i++)
            {
                for (int j = 0; j < RolesData[i].SlotStonesLevel.Length; j++)
                {
                    slotLevel += RolesData[i].SlotStonesLevel[j];
                }
            }
            return slotLevel;
        }

        public int GetTreasureIdByItem(int itemId)
        {
            // -1 when the item unlocks no treasure.
            if (_allTreasureItemCorrelation.ContainsKey(itemId))
            {
                return _allTreasureItemCorrelation[itemId];
            }
            return -1;
        }

        public bool IsTrumpLevelMax(int treasureId)
        {
            for (int i = 0; i < RolesData.Count; i++)
            {
                // True when any role has the treasure at MaxLevel and at least MaxLevel / 10
                // stars; for a MaxLevel of 100 that is 10 stars. The star entry is read without a
                // key check once the level entry exists.
                if (RolesData[i].ActiveTreasureLevel.ContainsKey(treasureId) && RolesData[i].ActiveTreasureLevel[treasureId] >= TrumpConfig.Get(treasureId).MaxLevel
                    && RolesData[i].ActiveTreasureStar[treasureId] >= TrumpConfig.Get(treasureId).MaxLevel / 10)
                {
                    return true;
                }
            }
            return false;
        }

        public override void InitTreasure(JsonData treasureData)
        {
            base.InitTreasure(treasureData);
            // The pending map keeps treasures whose class has no role, or whose class's role has
            // not activated them; the full map keeps them all. Dictionary.Add throws if two
            // configs share an item id.
            _treasureItemCorrelation = new Dictionary<int, int>();
            _allTreasureItemCorrelation = new Dictionary<int, int>(TrumpConfig.GetDictionary().Count);
            Dictionary<int, TrumpConfig>.ValueCollection trumpConfigs = TrumpConfig.GetDictionary().Values;
            foreach (var trumpConfig in trumpConfigs)
            {
                if (!RoleDatasWithOccuption.ContainsKey((Occupation) trumpConfig.Class) ||
                    !RoleDatasWithOccuption[(Occupation) trumpConfig.Class].ActiveTreasureKeys.Contains(trumpConfig.Id))
                {
                    _treasureItemCorrelation.Add(trumpConfig.Item, trumpConfig.Id);
                }
                _allTreasureItemCorrelation.Add(trumpConfig.Item, trumpConfig.Id);
            }
            // Binds to the overload without parameters, the only one matching Action, so each
            // level-up runs a full rescan.
            OnPlayerLevelChanged += CheckNewTreasure;
        }
        
        public void CheckNewTreasure(int itemId)
        {
            // Called for a newly gained item: when the level requirement is met, the treasure is
            // queued as pending on its class's role and its item leaves the pending map.
            if (_treasureItemCorrelation.ContainsKey(itemId))
            {
                TrumpConfig trumpConfig = TrumpConfig.Get(_treasureItemCorrelation[itemId]);
                if (PlayerLevel < trumpConfig.Level)
                {
                    return;
                }
                for (int i = 0; i < RolesData.Count; i++)
                {
                    if (RolesData[i].RoleOccupation == (Occupation) trumpConfig.Class)
                    {
                        RolesData[i].AddDisActiveTreasure(trumpConfig.Id);
                        _treasureItemCorrelation.Remove(itemId);
                    }
                }
            }
        }

        public void CheckRemoveNewTreasure(int itemId)
        {
            // Same steps as CheckNewTreasure(int).
            if (_treasureItemCorrelation.ContainsKey(itemId))
            {
                TrumpConfig trumpConfig = TrumpConfig.Get(_treasureItemCorrelation[itemId]);
                if (PlayerLevel < trumpConfig.Level)
                {
                    return;
                }
                for (int i = 0; i < RolesData.Count; i++)
                {
                    if (RolesData[i].RoleOccupation == (Occupation)trumpConfig.Class)
                    {
                        RolesData[i].AddDisActiveTreasure(trumpConfig.Id);
                        _treasureItemCorrelation.Remove(itemId);
                    }
                }
            }
        }

        private void CheckNewTreasure(Occupation occupation)
        {
            // Falls back to the last role if none matches, but after ActiveNewOccuption the new
            // role is last.
            RoleData roleData = RolesData[RolesData.Count - 1];
            for (int i = RolesData.Count - 1; i > -1; i--)
            {
                if (RolesData[i].RoleOccupation == occupation)
                {
                    roleData = RolesData[i];
                    break;
                }
            }
            // The keys are copied to an array first, because removing from a dictionary while
            // enumerating its Keys would throw.
            int[] treasureItemCorrelationKeys = new int[_treasureItemCorrelation.Count];
            _treasureItemCorrelation.Keys.CopyTo(treasureItemCorrelationKeys, 0);
            for (int i = treasureItemCorrelationKeys.Length - 1; i > -1; i--)
            {
                int trumpId = _treasureItemCorrelation[treasureItemCorrelationKeys[i]];
                if (InventoryManager.Instance.GetConsumableItemKeys().Contains(treasureItemCorrelationKeys[i]))
                {
                    TrumpConfig trumpConfig = TrumpConfig.Get(trumpId);
                    if ((Occupation)trumpConfig.Class == occupation && PlayerLevel >= trumpConfig.Level)
                    {
                        roleData.AddDisActiveTreasure(trumpConfig.Id);
                        _treasureItemCorrelation.Remove(treasureItemCorrelationKeys[i]);
                    }
                }
            }
        }

        private void CheckNewTreasure()
        {
            foreach (var trump in TrumpConfig.GetDictionary())
            {
                for (int i = 0; i < RolesData.Count; i++)
                {
                    // Skips roles of another class and treasures that the role already has active
                    // or pending, so nothing is queued twice.
                    if (RolesData[i].RoleOccupation != (Occupation) trump.Value.Class || RolesData[i].ActiveTreasureKeys.Contains(trump.Key) || 
                        RolesData[i].DisActiveTreasure.Contains(trump.Key))
                    {
                        continue;
                    }
                    if (InventoryManager.Instance.GetConsumableItemKeys().Contains(trump.Value.Item) && PlayerLevel >= trump.Value.Level)
                    {
                        if (_treasureItemCorrelation.ContainsKey(trump.Value.Item))
                        {
                            _treasureItemCorrelation.Remove(trump.Value.Item);
                        }
                        RolesData[i].AddDisActiveTreasure(trump.Key);
                    }
                }
            }
        }

        public void UpdateGuildSkillLevel(GuildSkillType skillId, int level)
        {
            // Insert or update, then tell the class that owns the skill to recompute.
            if (GuildSkillData.ContainsKey(skillId))
            {
                GuildSkillData[skillId] = level;
            }
            else
            {
                GuildSkillData.Add(skillId, level);
            }
            GuildSkillChange((Occupation)GuildSkillConfig.Get((int) skillId).Class);
        }

        public void QuitGuild()
        {
            // The guild event fires only on a real change from in-guild to not.
            if (IsInGuild)
            {
                IsInGuild = false;
                GuildChange();
            }
        }

        public void JoinInGuild(string guildName, int guildId)
        {
            // Ignored when the player is already in a guild; the guild data is reset with no
            // server section.
            if (IsInGuild)
            {
                return;
            }
            IsInGuild = true;
            GuilDId = guildId;
            GuilDName = guildName;
            InitGuildData(null);
            GuildChange();
        }

        public int GetPetIdByItem(int itemId)
        {
            if (_allPetItemCorrelation.ContainsKey(itemId))
            {
                return _allPetItemCorrelation[itemId];
            }
            // -1 when the item unlocks no pet.
            return -1;
        }

        public bool IsPetLevelMax(int petId)
        {
            // The key check guards the config lookup; pets not owned are never at max.
            if (PetData.ContainsKey(petId) && PetData[petId] >= PetConfig.Get(petId).MaxLevel)
            {
                return true;
            }
            return false;
        }

        public void UpdatePetLevel(int petId, int level)
        {
            if (PetData.ContainsKey(petId))
            {
                PetData[petId] = level;
            }
            else
            {
                PetData.Add(petId, level);
            }
            if (OnPetLevelChanged != null)
            {
                OnPetLevelChanged(petId);
            }
        }

        protected override void InitPetData(JsonData data)
        {
            base.InitPetData(data);
            if (_petItemCorrelation == null)
            {
                // On the first call the capacity is set to the number of pets not yet owned; later
                // reloads only clear the map.
                _petItemCorrelation = new Dictionary<int, int>(PetConfig.GetDictionary().Count - PetData.Count);
            }
            _petItemCorrelation.Clear();
            _allPetItemCorrelation = new Dictionary<int, int>(PetConfig.GetDictionary().Count);
            foreach (var petConfig in PetConfig.GetDictionary().Values)
            {
                if (!PetData.ContainsKey(petConfig.Id))
                {
                    _petItemCorrelation.Add(petConfig.Item, petConfig.Id);
                }
                _allPetItemCorrelation.Add(petConfig.Item, petConfig.Id);
            }
            // As with treasures, level-ups trigger a full pet rescan through the overload without
            // parameters.
            OnPlayerLevelChanged += CheckNewPet;
        }

        public void CheckNewPet(int itemId)
        {
            // Marks the pet ready once its item is gained and its level requirement is met, then
            // stops tracking the item.
            if (_petItemCorrelation.Count > 0 && _petItemCorrelation.ContainsKey(itemId))
            {
                if (!_allReadyPets.Contains(_petItemCorrelation[itemId]) && PlayerLevel >= PetConfig.Get(_petItemCorrelation[itemId]).Level)
                {
                    _allReadyPets.Add(_petItemCorrelation[itemId]);
                    _petItemCorrelation.Remove(itemId);
                }
            }
        }

        public void CheckNewPet()
        {
            foreach (var d in PetConfig.GetDictionary())
            {
                var key = d.Key;
                // Skips pets already ready or active; any other pet whose item is held and whose
                // level is reached becomes ready.
                if (_allReadyPets.Contains(key) || ActivePetKeys.Contains(key))
                {
                    continue;
                }
                PetConfig petConfig = PetConfig.Get(key);
                if (InventoryManager.Instance.GetConsumableItemKeys().Contains(petConfig.Item) && PlayerLevel >= petConfig.Level)
                {
                    _allReadyPets.Add(key);
                    if (_petItemCorrelation.ContainsKey(petConfig.Item))
                    {
                        _petItemCorrelation.Remove(petConfig.Item);
                    }
                }
            }
        }

        public void ActivePet(int petId)
        {
            // New pets start at level 1; the event is raised even when the pet was already active.
            if (!ActivePetKeys.Contains(petId))
            {
                ActivePetKeys.Add(petId);
                PetData.Add(petId, 1);
            }
            if (_allReadyPets.Contains(petId))
            {
                _allReadyPets.Remove(petId);
            }
            if (OnPetActived != null)
            {
                OnPetActived(petId);
            }
        }

        public bool IsPetActive(int petId)
        {
            return ActivePetKeys.Contains(petId);
        }

        public bool IsPetReady(int petId)
        {
            // Ready means queued and still holding at least one unlock item.
            return _allReadyPets.Contains(petId) && InventoryManager.Instance.GetConsumableItem(PetConfig.Get(petId).Item).CurrentAmount > 0;
        }

        public void ChangeEquipPet(int petId)
        {
            EquipedPetId = petId;
            if (OnEquipedPetIdChanged != null)
            {
                OnEquipedPetIdChanged();
            }
        }

        public bool HasReadyPet()
        {
            return _allReadyPets.Count > 0;
        }

        public bool HasIntensityPet()
        {
            // Calls the check that has no key guard, relying on every active pet having a PetData
            // entry, which ActivePet adds.
            for (int i = 0; i < ActivePetKeys.Count; i++)
            {
                if (CheckPetIntensity(ActivePetKeys[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanPetIntensity(int petId)
        {
            // Guards the PetData indexer, which would throw for a pet not owned.
            if (!PetData.ContainsKey(petId))
            {
                return false;
            }
            return CheckPetIntensity(petId);
        }

        private bool CheckPetIntensity(int petId)
        {
            PetConfig petConfig = PetConfig.Get(petId);
            // The level is capped by the pet's MaxLevel and the reborn stage's TopPet. The two
            // costs are indexed by the current level and paid in the pet's own item and in
            // consumable item 104.
            if (PetData[petId] >= petConfig.MaxLevel || PetData[petId] >= RebornConfig.Get(ReincarnationLevel).TopPet)
            {
                return false;
            }
            if (InventoryManager.Instance.GetConsumableItem(petConfig.Item).CurrentAmount < PetCostConfig.Get(petConfig.UpgradeCost[0]).CostList[PetData[petId]])
            {
                return false;
            }
            if (InventoryManager.Instance.GetConsumableItem(104).CurrentAmount < PetCostConfig.Get(petConfig.UpgradeCost[1]).CostList[PetData[petId]])
            {
                return false;
            }
            return true;
        }

        public void SetCaptain(Occupation occ)
        {
            base.SetCaptain(occ);
            // Moves the captain to the front of the active list; this is skipped while the list is
            // still null during the first Load.
            if (ActiveOccuption != null && ActiveOccuption.Contains(occ))
            {
                ActiveOccuption.Remove(occ);
                ActiveOccuption.Insert(0, occ);
            }
        }

        public void SetAutoDefend(long enterTime)
        {
            // Persists only the entry time; IsAutoDefend is not changed here.
            EnterDefendTime = enterTime;
            LocalDataBase.SetLong(ENTERDEFENDTIME, EnterDefendTime);
        }

        public override void SetOverlord(bool active)
        {
            // The overlord event is raised only when the state actually changes.
            if (IsOverlord != active)
            {
                base.SetOverlord(active);
                OverlordStateChanged();
            }
        }

        public void UpdateFirstLogin(int days)
        {
            // A day count that differs from the stored one, including the first after the -1
            // default, saves it and flags a first login for those days.
            if (days != LoginDays)
            {
                LoginDays = days;
                LocalDataBase.SetInt(LOGINDAYS + UserId, LoginDays);
                FirstLoginInDays = true;
            }
            else
            {
                FirstLoginInDays = false;
            }
        }
    }
}
