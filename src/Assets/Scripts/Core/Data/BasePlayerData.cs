/*
 * Builds and holds the data shared by any displayed player: level, avatar, month cards, roles,
 * equipment slots, treasures, pets, titles and guild. The Init methods replace or refill their
 * collections from server JSON. InitTreasure depends on RolesData from InitRoleData, and
 * InitTitlesLevel depends on InitShareCombateAttribute having created TitleCombatAttribute and
 * cleared old title state. Title attributes are pooled CombatAttribute objects summed into
 * TitleCombatAttribute. That total is copied into ShareCombatAttribute and announced through
 * OnShareCombatAttributeChange. Protected helpers raise the other events.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Guild;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.Recharge;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Assets.Scripts.Core.Data
{
    /// <summary>
    /// 玩家数据的公共部分：自己(PlayerServerData)和其他玩家(EnemyPlayerData)都由它建立角色、装备、法宝、灵宠、称号、公会技能。
    /// 等级按服务器的写法：转生次数*10000+当前转生内的等级
    /// </summary>
    public class BasePlayerData
    {
        /// <summary>
        /// Example: level 20035 means 2 reincarnations and level 35 within the current
        /// reincarnation.
        /// </summary>
        private const int LevelOrder = 10000;
        /// <summary>
        /// Example: 30012 means frame 3 and avatar 12.
        /// </summary>
        private const int AvatarFrameOrder = 10000;
        private const int DefaultFrameId = 1;

        public long UserId;
        public string PlayerName;
        public string Appellation;

        public ObscuredInt PlayerLevel;       //带转生的等级(转生*10000+等级)
        public ObscuredInt PlayerLevelMute;   //当前转生内的等级
        public ObscuredInt ReincarnationLevel;
        public bool IsReincarnation;
        public ObscuredInt PlayerVip;
        public ObscuredLong ServerCombatPower;

        public int PlayerAvatarFrame;         //头像框*10000+头像
        public int PlayerAvatarId;
        public int PlayerFrameId;

        public ObscuredInt MainTitleId;
        public ObscuredInt EquipedPetId;
        /// <summary>
        /// One expiry timestamp per month card type, indexed by type minus 1.
        /// </summary>
        public ObscuredInt[] MonthCardTime = new ObscuredInt[3];
        public bool IsOverlord;

        public List<RoleData> RolesData = new List<RoleData>();
        /// <summary>
        /// Filled with Add, so two roles with the same occupation make InitRoleData throw.
        /// </summary>
        public Dictionary<Occupation, RoleData> RoleDatasWithOccuption = new Dictionary<Occupation, RoleData>();
        /// <summary>
        /// Keyed by database id. A later AddSlotEquipment with the same id replaces the earlier
        /// entry.
        /// </summary>
        private Dictionary<int, Equipment> _slotEquipments = new Dictionary<int, Equipment>();

        //法宝Id -> 星级(所有职业)
        public Dictionary<int, ObscuredInt> AllActiveTreasure = new Dictionary<int, ObscuredInt>();

        //灵宠Id -> 等级
        public Dictionary<int, ObscuredInt> PetData = new Dictionary<int, ObscuredInt>();
        /// <summary>
        /// Keeps pet ids in server order, while PetData gives each pet's level.
        /// </summary>
        public List<int> ActivePetKeys = new List<int>();

        //称号
        public List<int> ActiveTitleKeys = new List<int>();
        public Dictionary<int, ObscuredInt> ActiveTitlesLevel = new Dictionary<int, ObscuredInt>();
        public Dictionary<int, CombatAttribute> ActiveTitlesAttributes = new Dictionary<int, CombatAttribute>();
        public CombatAttribute TitleCombatAttribute;
        public CombatAttribute ShareCombatAttribute; //所有角色共享的属性

        //公会
        public bool IsInGuild;
        public int GuilDId;
        public string GuilDName;
        public Dictionary<GuildSkillType, ObscuredInt> GuildSkillData = new Dictionary<GuildSkillType, ObscuredInt>();

        public event Action OnShareCombatAttributeChange;
        public event Action OnGuildChanged;
        public event Action<Occupation> OnGuildSkillChanged;
        public event Action OnOverlordStateChanged;
        public event Action OnReincarnationLevelChanged;

        public bool HasAcitvePet
        {
            get { return ActivePetKeys.Count > 0; }
        }

        /// <summary>
        /// C# events can be invoked only inside their declaring class, so these helpers let
        /// subclasses raise them.
        /// </summary>
        protected void GuildChange()
        {
            if (OnGuildChanged != null)
            {
                OnGuildChanged();
            }
        }

        protected void GuildSkillChange(Occupation occupation)
        {
            if (OnGuildSkillChanged != null)
            {
                OnGuildSkillChanged(occupation);
            }
        }

        protected void OverlordStateChanged()
        {
            if (OnOverlordStateChanged != null)
            {
                OnOverlordStateChanged();
            }
        }

        protected void ReincarnationLevelChanged()
        {
            if (OnReincarnationLevelChanged != null)
            {
                OnReincarnationLevelChanged();
            }
        }

        #region Level

        public void InitLevel(int level)
        {
            PlayerLevel = level;
            // Example: 20035 gives PlayerLevelMute 35 and ReincarnationLevel 2.
            PlayerLevelMute = level % LevelOrder;
            ReincarnationLevel = level / LevelOrder;
            // True from 10000 up, including an exact multiple such as 10000 itself.
            IsReincarnation = level >= LevelOrder;
        }

        public string GetLevelString()
        {
            int level = PlayerLevel;
            int order = level / LevelOrder;
            // There are three output forms. 30000 uses StringOrder with 3, 20035 uses
            // StringReincarnationLevel with 2 and 35, and 87 gives "87" followed by StringLevel.
            if (order > 0)
            {
                int showLevel = level % LevelOrder;
                if (showLevel == 0)
                {
                    return string.Format(GameConst.StringOrder, order);
                }
                return string.Format(GameConst.StringReincarnationLevel, order, showLevel);
            }
            return level + GameConst.StringLevel;
        }

        #endregion

        #region Avatar

        public int GetPlayerAvatarId(int avatarFrame)
        {
            return avatarFrame % AvatarFrameOrder;
        }

        public int GetPlayerFrameId(int avatarFrame)
        {
            return avatarFrame / AvatarFrameOrder;
        }

        /// <summary>
        /// 只有头像编号(没有头像框)时配上默认头像框
        /// </summary>
        public int GetPlayerAvatarFrame(int avatarFrame)
        {
            // Example: a bare avatar 12 becomes 10012 with the default frame 1. The value 30012 is
            // returned unchanged.
            if (avatarFrame < AvatarFrameOrder)
            {
                return DefaultFrameId * AvatarFrameOrder + avatarFrame;
            }
            return avatarFrame;
        }

        #endregion

        #region MonthCard

        /// <summary>
        /// MonthCardTime[类型-1] 为该月卡到期的时间戳
        /// </summary>
        public bool IsMonthCardActive(MonthCardType cardType)
        {
            // cardType must map to index 0 to 2, or the array access throws. An end time of 0
            // means the card was never active.
            int endTime = MonthCardTime[(int)cardType - 1];
            return endTime > 0 && endTime > GameConst.SwitchUTCTime(DateTime.Now);
        }

        #endregion

        #region Role

        /// <summary>
        /// "r"：每个角色一个数组，由 RoleData 读取
        /// </summary>
        public void InitRoleData(JsonData rolesData)
        {
            // The collections are replaced, not cleared, so any reference held to the old ones
            // keeps the old roles.
            RolesData = new List<RoleData>(rolesData.Count);
            RoleDatasWithOccuption = new Dictionary<Occupation, RoleData>(rolesData.Count);
            for (int i = 0; i < rolesData.Count; i++)
            {
                RoleData roleData = new RoleData(rolesData[i], this);
                RolesData.Add(roleData);
                RoleDatasWithOccuption.Add(roleData.RoleOccupation, roleData);
            }
        }

        /// <summary>
        /// 队长排在第一位
        /// </summary>
        public void SetCaptain(Occupation occupation)
        {
            // Moves the captain to index 0 and keeps the others in order. Example: [A,B,C] with
            // captain C becomes [C,A,B]. An occupation with no role leaves the list unchanged.
            for (int i = 0; i < RolesData.Count; i++)
            {
                if (RolesData[i].RoleOccupation == occupation)
                {
                    RoleData captain = RolesData[i];
                    RolesData.RemoveAt(i);
                    RolesData.Insert(0, captain);
                    break;
                }
            }
        }

        #endregion

        #region Equipment

        public Equipment GetSlotEquiment(int databaseId)
        {
            Equipment equipment;
            // Returns null when no equipment is stored for that id.
            _slotEquipments.TryGetValue(databaseId, out equipment);
            return equipment;
        }

        public void AddSlotEquipment(int databaseId, Equipment equipment)
        {
            _slotEquipments[databaseId] = equipment;
        }

        public void ClearSlotEquipment()
        {
            _slotEquipments.Clear();
        }

        #endregion

        #region Treasure

        /// <summary>
        /// 法宝：[[法宝Id, 等级, 星级], ...]，按 TrumpConfig.Class 分给各职业
        /// </summary>
        public virtual void InitTreasure(JsonData treasureData)
        {
            // Replaced with an empty dictionary. This method itself adds nothing to it.
            AllActiveTreasure = new Dictionary<int, ObscuredInt>();
            Dictionary<Occupation, List<JsonData>> roleTreasures = new Dictionary<Occupation, List<JsonData>>(RolesData.Count);
            for (int i = 0; i < RolesData.Count; i++)
            {
                // Every role gets a list, even an empty one, so the lookup in the last loop always
                // finds a key.
                roleTreasures.Add(RolesData[i].RoleOccupation, new List<JsonData>());
            }
            if (treasureData != null)
            {
                for (int i = 0; i < treasureData.Count; i++)
                {
                    // The treasure's occupation comes from TrumpConfig's Class for its id. Entries
                    // for occupations with no role are skipped.
                    Occupation occupation = (Occupation)TrumpConfig.Get((int)treasureData[i][0]).Class;
                    if (roleTreasures.ContainsKey(occupation))
                    {
                        roleTreasures[occupation].Add(treasureData[i]);
                    }
                }
            }
            for (int i = 0; i < RolesData.Count; i++)
            {
                RolesData[i].InitTreasureLevel(roleTreasures[RolesData[i].RoleOccupation]);
            }
            // Resonance is refreshed only after every role has received its treasures.
            RefresTreasureResonance();
        }

        public void AddActiveTreasure(int treasureId, int star)
        {
            // A repeated id overwrites the earlier star.
            AllActiveTreasure[treasureId] = star;
        }

        public void RefresTreasureResonance()
        {
            for (int i = 0; i < RolesData.Count; i++)
            {
                RolesData[i].RefreshResonance();
            }
        }

        #endregion

        #region Pet

        /// <summary>
        /// "p"：[[灵宠Id, 等级], ...]
        /// </summary>
        protected virtual void InitPetData(JsonData petData)
        {
            // Null data gives empty collections. A repeated pet id makes Add throw.
            int count = petData == null ? 0 : petData.Count;
            PetData = new Dictionary<int, ObscuredInt>(count);
            ActivePetKeys = new List<int>(count);
            for (int i = 0; i < count; i++)
            {
                int petId = (int)petData[i][0];
                ActivePetKeys.Add(petId);
                PetData.Add(petId, (int)petData[i][1]);
            }
        }

        #endregion

        #region Title

        public void InitShareCombateAttribute()
        {
            // The first call takes two attributes from the pool. Later calls zero them in place,
            // so references held elsewhere stay valid.
            if (ShareCombatAttribute == null)
            {
                ShareCombatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                TitleCombatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            }
            else
            {
                ShareCombatAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
                TitleCombatAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            }
            // Per-title attributes go back to the pool before their map is cleared.
            foreach (CombatAttribute attribute in ActiveTitlesAttributes.Values)
            {
                attribute.Recycle();
            }
            ActiveTitleKeys.Clear();
            ActiveTitlesLevel.Clear();
            ActiveTitlesAttributes.Clear();
        }

        /// <summary>
        /// 已激活的称号：[[称号Id, 强化等级], ...]
        /// </summary>
        public void InitTitlesLevel(JsonData titlesData)
        {
            // InitShareCombateAttribute must run first: TitleCombatAttribute must exist, and Add
            // throws if a title id is already present.
            for (int i = 0; i < titlesData.Count; i++)
            {
                int titleId = (int)titlesData[i][0];
                int level = (int)titlesData[i][1];
                ActiveTitleKeys.Add(titleId);
                ActiveTitlesLevel.Add(titleId, level);
                CombatAttribute attribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
                ResetTitleAttribute(attribute, titleId, level);
                ActiveTitlesAttributes.Add(titleId, attribute);
                // TitleCombatAttribute ends as the sum of every active title's attribute.
                TitleCombatAttribute.CombineAttribute(attribute);
            }
            RefreshShareCombatAttribute();
        }

        public bool HasActiveTitle()
        {
            return ActiveTitleKeys.Count > 0;
        }

        public CombatAttribute GetActiveTitleAttribute(int titleId)
        {
            // Throws KeyNotFoundException for a title that is not active.
            return ActiveTitlesAttributes[titleId];
        }

        public void UpdateTitleLevel(int titleId, int level)
        {
            CombatAttribute attribute = ActiveTitlesAttributes[titleId];
            // The title's old share is taken out, recomputed, then added back, so the total always
            // equals the sum of the current titles.
            TitleCombatAttribute.SeparateAttibute(attribute);
            ActiveTitlesLevel[titleId] = level;
            ResetTitleAttribute(attribute, titleId, level);
            TitleCombatAttribute.CombineAttribute(attribute);
            RefreshShareCombatAttribute();
        }

        /// <summary>
        /// 称号属性 = 基础属性 + 每级加成 * 强化等级
        /// </summary>
        private void ResetTitleAttribute(CombatAttribute attribute, int titleId, int level)
        {
            ItemTitleConfig config = ItemTitleConfig.Get(titleId);
            // The title's attribute is its base attribute plus AttrAdd times the level. Example:
            // AttrAdd with 10 attack at level 3 adds 30. The temporary level attribute goes back
            // to the pool.
            attribute.ResetValue(config.Attr);
            if (level > 0)
            {
                CombatAttribute levelAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(config.AttrAdd);
                attribute.CombineAttribute(levelAttribute * level);
                levelAttribute.Recycle();
            }
        }

        public virtual void SetMainTitle(int titleId)
        {
            MainTitleId = titleId;
        }

        public void RefreshShareCombatAttribute()
        {
            // ShareCombatAttribute is overwritten with the title total, so title attributes are
            // the only source shown here.
            ShareCombatAttribute.ResetValue(TitleCombatAttribute);
            if (OnShareCombatAttributeChange != null)
            {
                OnShareCombatAttributeChange();
            }
        }

        #endregion

        #region Guild

        /// <summary>
        /// "g"：[公会Id, 公会名, [[技能Id, 等级], ...]]；null 时只保留现有的公会技能
        /// </summary>
        public void InitGuildData(JsonData guildData)
        {
            // Null data returns early and leaves IsInGuild, the id, the name and the skills
            // unchanged.
            if (guildData == null)
            {
                return;
            }
            IsInGuild = true;
            GuilDId = (int)guildData[0];
            GuilDName = (string)guildData[1];
            // Skills are cleared and refilled. A repeated skill id keeps its last level, and a
            // null skill list leaves the map empty.
            GuildSkillData.Clear();
            JsonData skillsData = guildData[2];
            if (skillsData != null)
            {
                for (int i = 0; i < skillsData.Count; i++)
                {
                    GuildSkillData[(GuildSkillType)(int)skillsData[i][0]] = (int)skillsData[i][1];
                }
            }
        }

        #endregion

        #region Overlord

        public virtual void SetOverlord(bool active)
        {
            IsOverlord = active;
        }

        #endregion
    }
}
