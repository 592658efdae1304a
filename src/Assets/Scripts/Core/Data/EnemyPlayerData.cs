/*
 * Turns another player's server JSON into a BasePlayerData so battle and display code can use it
 * like any player. Load first resets shared combat attributes, slot equipment and guild fields. It
 * then reads the "u" array by fixed index, followed by the role, guild, pet and equipment
 * sections, and sets the overlord flag last. Because of the resets, those fields do not carry
 * values over from an earlier load into a later one.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using LitJson;

namespace Assets.Scripts.Core.Data
{
    /// <summary>
    /// 其他玩家的数据：PK/竞技场对手、组队Boss和守卫家园里的其他玩家、公会战成员、王者争霸的队伍。
    /// JSON 与自己的 /user/info 同形，只读战斗和显示用到的部分：
    /// "u"：[0]等级(转生*10000+等级), [4]名字, [5]战力, [9]VIP, [11]头像框*10000+头像, [19]主称号,
    ///      [20]称号[[Id,强化等级],...], [22]队长职业, [23]法宝[[Id,等级,星级],...], [25]出战灵宠, [26..28]三种月卡到期时间；
    /// "r"：角色；"e"：穿戴的装备；"p"：灵宠[[Id,等级],...]；"g"：公会[Id,名字,[[技能Id,等级],...]](不在公会时没有)；"l"：1为霸主(可没有)
    /// </summary>
    public class EnemyPlayerData : BasePlayerData
    {
        public void Load(long playerId, JsonData jsonData)
        {
            UserId = playerId;
            // These resets must come first because the equipment loop below only adds to the slots
            // and never replaces them.
            InitShareCombateAttribute();
            ClearSlotEquipment();
            // The keys are captured once so that the optional "g", "p" and "l" sections are tested
            // for presence instead of being indexed while missing.
            ICollection<string> keys = jsonData.Keys;
            JsonData userData = jsonData["u"];

            // The packed rebirth*10000+level value is passed whole, so 20045 stands for rebirth 2,
            // level 45.
            InitLevel((int)userData[0]);
            PlayerName = (string)userData[4];
            // Power is parsed from text as a long, so values beyond int range are kept.
            ServerCombatPower = long.Parse(userData[5].ToString());
            PlayerVip = (int)userData[9];
            PlayerAvatarFrame = (int)userData[11];
            // Both ids come from the one packed value: 30012 gives frame 3 and avatar 12.
            PlayerAvatarId = GetPlayerAvatarId(PlayerAvatarFrame);
            PlayerFrameId = GetPlayerFrameId(PlayerAvatarFrame);
            SetMainTitle((int)userData[19]);
            // A null title list skips title levels entirely.
            if (userData[20] != null)
            {
                InitTitlesLevel(userData[20]);
            }

            InitRoleData(jsonData["r"]);
            SetCaptain((Occupation)(int)userData[22]);
            InitTreasure(userData[23]);
            EquipedPetId = (int)userData[25];
            // Reads consecutive indexes from 26, one per MonthCardTime slot; three slots means
            // indexes 26 to 28.
            for (int i = 0; i < MonthCardTime.Length; i++)
            {
                MonthCardTime[i] = (int)userData[26 + i];
            }

            // The guild fields are cleared before InitGuildData, so a player with no "g" section
            // does not keep guild values from a previous load.
            IsInGuild = false;
            GuilDId = 0;
            GuilDName = string.Empty;
            GuildSkillData.Clear();
            InitGuildData(keys.Contains("g") ? jsonData["g"] : null);
            InitPetData(keys.Contains("p") ? jsonData["p"] : null);

            JsonData equipsData = jsonData["e"];
            // The first element of each entry is the slot key, and the whole entry is handed to
            // the item pool to build the equipment.
            for (int i = 0; i < equipsData.Count; i++)
            {
                AddSlotEquipment((int)equipsData[i][0], SingletonObject<ItemPool>.Instance.GetEquipment(equipsData[i]));
            }

            // Only an "l" value of exactly 1 marks an overlord; a missing key counts as false.
            SetOverlord(keys.Contains("l") && (int)jsonData["l"] == 1);
        }
    }
}
