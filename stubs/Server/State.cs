// Stand-in for the game servers' storage: the accounts, sessions and players that the client creates, kept in memory.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class Account
    {
        public long Id;
        public string UserName;
        public string PassWord;
        public bool Guest;
        public string DeviceCode;
        public int Status; // AccountStatus: 0 default (no white or green list)
    }

    public class Session
    {
        public string Id;
        public Account Account;
        public int ServerId; // chosen at /auth/login
        public string Secret; // handed out at /user/enter, signs the tower result
    }

    public partial class Player
    {
        public long Uid;
        public int ServerId;
        public bool Created; // false until /user/init made the role
        public string Name = string.Empty;
        public int Career;
        public int Gender;
        public int Avatar;
        public int Level = 1;
        public long Exp;
        public long Gold;
        public long Money;
        [JsonIgnore] public long VipMoney; // only a payment gives it, never the players' file
        public int StageId = 1;
        public int Wave;
        public string FightToken;
        public readonly List<int> Guides = new List<int>();

        // The shape PlayerServerData.Load reads: "u" the 35 player fields, "r" one row per role, the item lists, "l" overlord.
        // u[11] is frame*10000+avatar (BasePlayerData.GetPlayerAvatarId/FrameId); /user/init brings the avatar alone, so the
        // frame starts at 1 (a guess: the code shows no other source of the frame) and /user/avatar changes either.
        public JsonObject ToJson(long now)
        {
            var u = new JsonArray(
                Level, Exp, Gold, Money, Name, 0, StageId, Wave, null, Vip,
                Capacity, Frame * 10000 + Avatar, ExpandTimes, 0, 0, Ints(Guides), new JsonArray(new JsonArray(), (int)now), VipMoney, 0, MainTitle,
                TitlesJson(), 0, Captain > 0 ? Captain : Career, TrumpsJson(), Contribution, EquipedPet, MonthCardEnds[0], MonthCardEnds[1], MonthCardEnds[2], GiftsJson(),
                FirstPaid ? 1 : 0, 0, StageId, LeagueCurrency, now);
            return new JsonObject
            {
                ["u"] = u,
                ["r"] = RolesJson(),
                ["e"] = EquipmentsJson(),
                ["i"] = Pairs(Items),
                ["b"] = Pairs(Chests),
                ["m"] = Pairs(Titles),
                ["p"] = PetsJson(),
                ["l"] = 0,
                ["guide"] = AchievementId,
                ["o"] = OnlineJson(now),
                ["s"] = new JsonArray(ShopDay == (int)(DateTime.UtcNow.Date - DateTime.UnixEpoch).TotalDays ? BuyGoldCount : 0),
                ["q"] = new JsonArray(PayFree, PaidMoney, PayFreeEnd),   // pay-free credit (a test's call only), paid in all, credit's end
                ["g"] = GuildJson(),
            };
        }

        public static JsonArray Ints(IEnumerable<int> values)
        {
            var array = new JsonArray();
            foreach (var value in values) array.Add(value);
            return array;
        }
    }
}
