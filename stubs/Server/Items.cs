// Stand-in for the game servers (see GameServers.cs): the player's tokens and items, and the reward lists the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        public long Contribution;    // 9004, u[24]
        public long LeagueCurrency;  // 9007, u[33]
        public long RebornExp;       // 9006, reborn exp (修为), /user/reborn "d"
        public int RebornLvBuys;     // levels traded for reborn exp today (/user/turnexp)
        public long RebornLvBuyDay;
        public Dictionary<int, long> Items = new Dictionary<int, long>();   // consumables (Items table), "i"
        public Dictionary<int, long> Chests = new Dictionary<int, long>();  // chests (ItemChests), "b"
        public Dictionary<int, long> Titles = new Dictionary<int, long>();  // titles (ItemTitles), "m"
        public List<TimedChest> TimedChests = new List<TimedChest>();        // chests with an OpenTime, one by one (/bag/timebox)
        public List<Gear> Equipments = new List<Gear>();                    // equipment (Equipments), "e", in the bag or worn
        public List<Role> Roles = new List<Role>();                         // the characters, "r"; the first made from Career
        public int NextGearId = 1;
        public int Capacity = 100;       // bag slots for equipment, u[10]
        public int ExpandTimes;          // u[12]
        public int Captain;              // the leading class, u[22] (0: the first role's)

        public static Dictionary<int, int> SkillOpenLevels = new Dictionary<int, int>();   // Skills: id -> OpenLevel

        // The player's characters; the first (the class chosen at /user/init) is made on first use. A skill opens (level 1)
        // once the level within the reborn reaches its OpenLevel, or after a reborn.
        public List<Role> RoleList()
        {
            if (Roles.Count == 0 && Career > 0) Roles.Add(new Role { Id = 1, Career = Career, Gender = Gender });
            foreach (var role in Roles)
                for (int i = 0; i < role.Skills.Length; i++)
                    if (role.Skills[i][0] == 0 && SkillOpenLevels.TryGetValue(role.SkillId(i), out var open) && (Level >= 10000 || Level >= open))
                        role.Skills[i][0] = 1;
            return Roles;
        }

        public Role RoleById(int id)
        {
            return RoleList().FirstOrDefault(role => role.Id == id);
        }

        public Gear GearById(long id)
        {
            return Equipments.FirstOrDefault(gear => gear.Id == id);
        }

        // Worn: in a slot of one of the characters.
        public bool IsWorn(Gear gear)
        {
            return RoleList().Any(role => role.Slots.Contains(gear.Id));
        }

        // "e": [[database id, item id, quality, [[attribute, value]...], bag (1 worn, 0 bag), locked 1/0], ...]
        public JsonArray EquipmentsJson()
        {
            return new JsonArray(Equipments.Select(gear => (JsonNode)new JsonArray(gear.Id, gear.ItemId, gear.Quality, gear.AttrsJson(), IsWorn(gear) ? 1 : 0, gear.Locked ? 1 : 0)).ToArray());
        }

        public JsonArray RolesJson()
        {
            return new JsonArray(RoleList().Select(role => (JsonNode)role.ToJson()).ToArray());
        }

        // [[id, amount], ...]
        public static JsonArray Pairs(Dictionary<int, long> items)
        {
            return new JsonArray(items.Where(pair => pair.Value > 0).Select(pair => (JsonNode)new JsonArray(pair.Key, pair.Value)).ToArray());
        }
    }

    // A piece of equipment the player holds (Equipments table row ItemId), its attributes fixed when it was made.
    public class Gear
    {
        public int Id;
        public int ItemId;
        public int Quality;
        public List<int[]> Attrs = new List<int[]>();   // [attribute type, value]
        public bool Locked;

        public JsonArray AttrsJson()
        {
            return new JsonArray(Attrs.Select(attr => (JsonNode)new JsonArray(attr[0], attr[1])).ToArray());
        }

        // An entry of a reward list's equipment part (InventoryManager.AddEquipmentByJson): [item id, quality, attributes, database id].
        public JsonArray RewardJson()
        {
            return new JsonArray(ItemId, Quality, AttrsJson(), Id);
        }
    }

    // A chest that opens at a time (ItemChests OpenTime); in data/players.json OpenAt counts seconds from the server's start.
    public class TimedChest
    {
        public int ItemId;
        public long OpenAt;
    }

    // One character (RoleData): its 8 slots (SlotType - 1) with the worn equipment's id and the slots' forge levels, 5 skills.
    public class Role
    {
        public int Id;
        public int Career;
        public int Gender;
        public int[] Slots = new int[8];
        public int[] Stones = new int[8];
        public int[] Stars = new int[8];
        public int[] Intensities = new int[8];
        public int[][] Skills = { new[] { 1, 0, 0, 0 }, new int[4], new int[4], new int[4], new int[4] };  // [level, evolution 1-3]
        public int WingStar;
        public int WingOrder;
        public int WingValue;
        public int SuitId;
        public int ArtifactId;
        public List<int> Suits = new List<int>();
        public List<int> Artifacts = new List<int>();
        public int[] Rings = new int[4];   // special rings' levels (SpecialRingType - 1)
        public int Treasure;
        public bool HandKingWeapon;
        public int KingWeaponLevel;

        // The id (Skills) of the class's skill at that index: 1-5 for the first class, 101-105 for the second...
        public int SkillId(int index)
        {
            return (Career - 1) * 100 + index + 1;
        }

        public JsonArray SkillLevels()
        {
            return new JsonArray(Skills.Select(skill => (JsonNode)skill[0]).ToArray());
        }

        // RoleData's shape.
        public JsonArray ToJson()
        {
            return new JsonArray(Id, Career, Gender, Player.Ints(Slots), Player.Ints(Stones), Player.Ints(Stars), Player.Ints(Intensities),
                new JsonArray(Skills.Select(skill => (JsonNode)Player.Ints(skill)).ToArray()), WingStar, WingOrder, WingValue, SuitId, ArtifactId,
                Player.Ints(Suits), Player.Ints(Artifacts), Player.Ints(Rings), Treasure, HandKingWeapon ? 1 : 0, KingWeaponLevel);
        }
    }

    public partial class GameServers
    {
        private static readonly int[] TokenIds = { 9001, 9002, 9004, 9005, 9006, 9007 };

        // The amount of a token (ItemTokens) or item the player holds.
        private long Amount(Player player, int id)
        {
            switch (id)
            {
                case 9001: return player.Gold;
                case 9002: return player.Money;
                case 9004: return player.Contribution;
                case 9005: return player.VipMoney;
                case 9006: return player.RebornExp;
                case 9007: return player.LeagueCurrency;
            }
            var bag = Bag(player, id);
            long amount;
            return bag != null && bag.TryGetValue(id, out amount) ? amount : 0;
        }

        // The bag that holds an item id, by the config table that defines it; null for a token or an unknown id.
        private Dictionary<int, long> Bag(Player player, int id)
        {
            if (Row("ItemChests", id) != null) return player.Chests;
            if (Row("ItemTitles", id) != null) return player.Titles;
            if (Row("Items", id) != null) return player.Items;
            return null;
        }

        private void AddToken(Player player, int id, long amount)
        {
            switch (id)
            {
                case 9001: player.Gold += amount; break;
                case 9002: player.Money += amount; break;
                case 9004: player.Contribution += amount; break;
                case 9005: player.VipMoney += amount; break;
                case 9006: player.RebornExp += amount; break;
                case 9007: player.LeagueCurrency += amount; break;
            }
        }

        // Takes the amount of a token or item if the player holds it all; false (nothing taken) if not.
        private bool Take(Player player, int id, long amount)
        {
            if (Amount(player, id) < amount) return false;
            Spent(player, id, amount);
            if (TokenIds.Contains(id)) AddToken(player, id, -amount);
            else Bag(player, id)[id] -= amount;
            return true;
        }

        // Gives the [id, amount] pairs and answers the reward list that InventoryManager.AddItemByJson reads:
        // [0] [gold, diamonds, [exp, level], contribution, 0, 0, league currency], [1] consumables, [2] equipment (none here),
        // [3] chests, [4] the tokens given (their tips), [5] titles. An equipment id gives that many pieces of its table quality.
        private JsonArray Give(Player player, IEnumerable<(int Id, long Amount)> items)
        {
            var consumables = new JsonArray();
            var equipment = new JsonArray();
            var chests = new JsonArray();
            var tokens = new JsonArray();
            var titles = new JsonArray();
            foreach (var (id, amount) in items)
            {
                if (id == 9003)   // exp: the levels it makes
                {
                    Drops(player, amount, new JsonArray());
                    tokens.Add(new JsonArray(id, amount));
                    continue;
                }
                if (TokenIds.Contains(id))
                {
                    AddToken(player, id, amount);
                    tokens.Add(new JsonArray(id, amount));
                    continue;
                }
                var row = Row("Equipments", id);
                if (row != null)
                {
                    for (long i = 0; i < amount; i++) equipment.Add(NewGear(player, id, (int)row["EqpQuality"]).RewardJson());
                    continue;
                }
                var chest = Row("ItemChests", id);
                if (chest != null && chest["OpenTime"] != null && (int)chest["OpenTime"] > 0)
                {
                    for (long i = 0; i < amount; i++) player.TimedChests.Add(new TimedChest { ItemId = id, OpenAt = Now() + (int)chest["OpenTime"] });
                    chests.Add(new JsonArray(id, amount));
                    continue;
                }
                var bag = Bag(player, id);
                if (bag == null) continue;
                bag[id] = (bag.TryGetValue(id, out var held) ? held : 0) + amount;
                (bag == player.Chests ? chests : bag == player.Titles ? titles : consumables).Add(new JsonArray(id, amount));
            }
            return new JsonArray(TokensJson(player), consumables, equipment, chests, tokens, titles);
        }

        partial void AddItemRoutes()
        {
            foreach (var skill in _tables["Skills"].AsArray()) Player.SkillOpenLevels[(int)skill["Id"]] = (int)skill["OpenLevel"];
            _routes["/bag/lock"] = r => WithPlayer(r, p => LockGear(p, r, true));
            _routes["/bag/unlock"] = r => WithPlayer(r, p => LockGear(p, r, false));
            _routes["/bag/partequip"] = r => WithPlayer(r, p => Decompose(p, BagGear(p, r) is Gear g && !g.Locked ? new[] { g } : null));
            _routes["/role/recruit"] = r => WithPlayer(r, p => Recruit(p, r));
            _routes["/role/equip"] = r => WithPlayer(r, p => Wear(p, r.Query["r"], r.Query["i"], r.Query["s"]));
            _routes["/role/equips"] = r => WithPlayer(r, p => Wear(p, r.Query["r"], r.Query["i"], r.Query["s"]));
            _routes["/user/captain"] = r => WithPlayer(r, p =>
            {
                int career;
                if (!int.TryParse(r.Query["c"], out career) || !p.RoleList().Any(role => role.Career == career)) return Err(800);
                p.Captain = career;
                return Ok(new JsonObject());
            });
            _routes["/role/armory"] = r => WithPlayer(r, p => Armory(p, r));
            _routes["/bag/expand"] = r => WithPlayer(r, p => Expand(p, r));
            _routes["/bag/sellitem"] = r => WithPlayer(r, p => Sell(p, r));
            _routes["/bag/useitem"] = r => WithPlayer(r, p => Use(p, r));
            _routes["/bag/timebox"] = r => WithPlayer(r, p => Ok(new JsonArray(p.TimedChests.Select(c => (JsonNode)new JsonArray(c.ItemId, Math.Max(0, c.OpenAt - Now()))).ToArray())));
            _routes["/bag/usebox"] = r => WithPlayer(r, p => OpenChest(p, r));
            _routes["/role/skillUp"] = r => WithPlayer(r, p => SkillUp(p, r.Query["r"], r.Query["i"]));
            _routes["/role/skillsUp"] = r => WithPlayer(r, p => SkillUp(p, r.Query["r"], null));
            _routes["/role/skillGradeUp"] = r => WithPlayer(r, p => SkillEvolve(p, r));
            _routes["/role/levelUp"] = r => WithPlayer(r, p => Forge(p, r, Strengthen, true));
            _routes["/role/levelsUp"] = r => WithPlayer(r, p => Forge(p, r, Strengthen, false));
            _routes["/role/starUp"] = r => WithPlayer(r, p => Forge(p, r, Star, true));
            _routes["/role/starsUp"] = r => WithPlayer(r, p => Forge(p, r, Star, false));
            _routes["/role/gemUp"] = r => WithPlayer(r, p => Forge(p, r, Gem, true));
            _routes["/role/gemsUp"] = r => WithPlayer(r, p => Forge(p, r, Gem, false));
            _routes["/role/redEquip"] = r => WithPlayer(r, p => RedEquip(p, r));
            _routes["/user/reborn"] = r => WithPlayer(r, p => Ok(new JsonObject { ["c"] = RebornConditions(p), ["d"] = new JsonArray(p.RebornExp, RebornLvBuys(p)) }));
            _routes["/user/turnexp"] = r => WithPlayer(r, RebornExpByLevel);
            _routes["/user/turn"] = r => WithPlayer(r, Reborn);
            _routes["/user/data"] = r => WithPlayer(r, p => PeakPlayer(r));   // another player's profile (UIUserCheckForm)
            _routes["/bag/partequips"] = r => WithPlayer(r, p =>
            {
                var keep = Ids(r.Query["i"]);
                return Decompose(p, p.Equipments.Where(g => !g.Locked && !p.IsWorn(g) && !keep.Contains(g.Id)).ToArray());
            });
        }

        // ?o=<class>&s=<its suit, 0 for none>: a new character of a class not yet active, when the player's level reaches the
        // GameConfig level for the second (101) or third (102) class (or the VIP level 111, 112). ret {r: the role, e: its
        // worn equipment (none)}; 818: level too low, 800: a bad class or suit.
        private JsonObject Recruit(Player player, Request request)
        {
            int career, suit;
            var roles = player.RoleList();
            if (!int.TryParse(request.Query["o"], out career) || !int.TryParse(request.Query["s"], out suit) || Row("RoleClasss", career) == null
                || roles.Any(role => role.Career == career) || roles.Count > 2) return Err(800);
            var suitRow = suit == 0 ? null : Row("GodSuits", suit);
            if (suit != 0 && (suitRow == null || (int)suitRow["Class"] != career)) return Err(800);
            if (player.Level < Config(roles.Count == 1 ? 101 : 102)) return Err(818);   // the VIP way (111, 112): no VIP here (u[9] 0)
            var added = new Role { Id = roles.Max(role => role.Id) + 1, Career = career, Gender = player.Gender, SuitId = suit };
            if (suit != 0) added.Suits.Add(suit);
            roles.Add(added);
            return Ok(new JsonObject { ["r"] = added.ToJson(), ["e"] = new JsonArray() });
        }

        private const int LevelOrder = 10000;   // the level id: reborn times * 10000 + the level within the reborn

        // Equipment.CanEquip: a reborn-order piece (EqpLevel from GameConfig 3103 on) wants that many reborns, else the level.
        private bool CanWear(Player player, JsonNode row)
        {
            int order = Math.Max(0, ((int)row["EqpLevel"] - Config(3103)) / 10), need = (int)row["NeedLevel"];
            if (need == 0) return true;
            if (player.Level >= LevelOrder || order > 0) return player.Level / LevelOrder >= order;
            return player.Level % LevelOrder >= need;
        }

        // ?r=<role>&i=<database ids>&s=<slot types (SlotType), one each>: puts each piece of the bag into the role's slot, the
        // piece there going back to the bag. All or none: 800 for a bad role, piece or slot (another class's piece, a slot of
        // another type, a level too low), 814 for a piece another slot wears.
        private JsonObject Wear(Player player, string roleId, string gearIds, string slots)
        {
            int id;
            var role = int.TryParse(roleId, out id) ? player.RoleById(id) : null;
            List<int> ids, types;
            try
            {
                ids = Ids(gearIds);
                types = Ids(slots);
            }
            catch (FormatException)
            {
                return Err(800);
            }
            if (role == null || ids.Count == 0 || ids.Count != types.Count || ids.Distinct().Count() != ids.Count) return Err(800);
            for (int i = 0; i < ids.Count; i++)
            {
                var gear = player.GearById(ids[i]);
                var forge = Row("Forges", types[i]);
                if (gear == null || forge == null) return Err(800);
                var row = Row("Equipments", gear.ItemId);
                if ((int)row["EqpClass"] != role.Career || (int)row["EqpSlot"] != (int)forge["EquipSlot"] || !CanWear(player, row)) return Err(800);
                if (player.IsWorn(gear)) return Err(814);
            }
            for (int i = 0; i < ids.Count; i++) role.Slots[types[i] - 1] = ids[i];
            return Ok(new JsonObject());
        }

        // ?r=<role>&p=<ring (SpecialRingType)>: activates or levels up the role's special ring for the EmblemLevels Cost of the
        // next level in its Emblems Item. ret {y: [[the 4 rings' levels], the item left]}; 811 not enough, 813 at the top.
        private JsonObject Armory(Player player, Request request)
        {
            int roleId, ring;
            var role = int.TryParse(request.Query["r"], out roleId) ? player.RoleById(roleId) : null;
            var emblem = int.TryParse(request.Query["p"], out ring) ? Row("Emblems", ring) : null;
            if (role == null || emblem == null) return Err(800);
            var next = Row("EmblemLevels", role.Rings[ring - 1] + 1);
            if (next == null) return Err(813);
            int item = (int)emblem["Item"];
            if (!Take(player, item, (int)next["Cost"])) return Err(811);
            role.Rings[ring - 1]++;
            return Ok(new JsonObject { ["y"] = new JsonArray(Player.Ints(role.Rings), Amount(player, item)) });
        }

        // ?a=<steps>: 5 more bag slots a step, up to 450, each step for the ExtendedBackpacks Price (diamonds) of the player's next
        // expansion. ret {z: the tokens, y: [slots, expansions]}; 812 past 450, 811 not enough diamonds.
        private JsonObject Expand(Player player, Request request)
        {
            int steps;
            if (!int.TryParse(request.Query["a"], out steps) || steps < 1) return Err(800);
            if (player.Capacity + steps * 5 > 450) return Err(812);
            long price = 0;
            for (int i = 1; i <= steps; i++)
            {
                var row = _tables["ExtendedBackpacks"].AsArray().FirstOrDefault(r => (int)r["Time"] == player.ExpandTimes + i);
                if (row == null) return Err(812);
                price += (int)row["Price"];
            }
            if (!Take(player, 9002, price)) return Err(811);
            player.Capacity += steps * 5;
            player.ExpandTimes += steps;
            return Ok(new JsonObject { ["z"] = TokensJson(player), ["y"] = new JsonArray(player.Capacity, player.ExpandTimes) });
        }

        // ?i=<item>&a=<amount>: sells consumables for their Items Price in gold. ret {d: [[9001, gold]], z: the tokens};
        // 800 an item with no price, 811 not that many.
        private JsonObject Sell(Player player, Request request)
        {
            int id, amount;
            var row = int.TryParse(request.Query["i"], out id) ? Row("Items", id) : null;
            if (row == null || !int.TryParse(request.Query["a"], out amount) || amount < 1 || (int)row["Price"] <= 0) return Err(800);
            if (!Take(player, id, amount)) return Err(811);
            long gold = (long)(int)row["Price"] * amount;
            AddToken(player, 9001, gold);
            return Ok(new JsonObject { ["d"] = new JsonArray(new JsonArray(9001, gold)), ["z"] = TokensJson(player) });
        }

        // ?i=<item>&a=<amount>: uses consumables: each gives its ItemUses GetItem, or, decomposed, its Items Resolve ([type, id,
        // amount]...). ret {d: the reward list, y: [the amount left]}; 800 an item with neither, 811 not that many.
        private JsonObject Use(Player player, Request request)
        {
            int id, amount;
            var row = int.TryParse(request.Query["i"], out id) ? Row("Items", id) : null;
            if (row == null || !int.TryParse(request.Query["a"], out amount) || amount < 1) return Err(800);
            var use = Row("ItemUses", id);
            var gives = (use != null ? use["GetItem"] : row["Resolve"]).AsArray();
            if (gives.Count < 3) return Err(800);
            if (!Take(player, id, amount)) return Err(811);
            var items = new List<(int, long)>();
            for (int i = 0; i + 2 < gives.Count; i += 3) items.Add(((int)gives[i + 1], (long)(int)gives[i + 2] * amount));
            return Ok(new JsonObject { ["d"] = Give(player, items), ["y"] = new JsonArray(Amount(player, id)) });
        }

        // ?i=<chest>&a=<amount>: opens chests, each taking its ItemChests NeedKeyNum of the key NeedKeyId and giving its
        // ChestContentsFix ([type, id, amount]...); a timed chest opens one whose time has come. ret {d: the reward list};
        // 818 level below the chest's, 811 not enough chests or keys, 855 no timed chest of it ready.
        private JsonObject OpenChest(Player player, Request request)
        {
            int id, amount;
            var row = int.TryParse(request.Query["i"], out id) ? Row("ItemChests", id) : null;
            if (row == null || !int.TryParse(request.Query["a"], out amount) || amount < 1) return Err(800);
            if (player.Level < (int)row["Level"]) return Err(818);   // ChestItem.IsLevelEnough
            if ((int)row["OpenTime"] > 0)
            {
                var timed = player.TimedChests.FirstOrDefault(c => c.ItemId == id && c.OpenAt <= Now());
                if (timed == null) return Err(855);
                player.TimedChests.Remove(timed);
                amount = 1;
            }
            else
            {
                int key = (int)row["NeedKeyId"];
                long keys = (long)(int)row["NeedKeyNum"] * amount;
                if (Amount(player, id) < amount || key > 0 && Amount(player, key) < keys) return Err(811);
                Take(player, id, amount);
                if (key > 0) Take(player, key, keys);
            }
            var fix = row["ChestContentsFix"].AsArray();
            var items = new List<(int, long)>();
            for (int i = 0; i + 2 < fix.Count; i += 3) items.Add(((int)(float)fix[i + 1], (long)(float)fix[i + 2] * amount));
            return Ok(new JsonObject { ["d"] = Give(player, items) });
        }

        private Role RoleOf(Player player, string roleId)
        {
            int id;
            return int.TryParse(roleId, out id) ? player.RoleById(id) : null;
        }

        // A skill's top level: the reborn's TopSkill, before the first reborn no higher than the player's level.
        private int TopSkill(Player player)
        {
            int top = (int)Row("Reborns", player.Level / LevelOrder)["TopSkill"];
            return player.Level < LevelOrder ? Math.Min(top, player.Level) : top;
        }

        // ?r=<role>&i=<skill 1-5>: one level up for its SkillUpgrades Gold; without i (/role/skillsUp) the lowest open skill
        // again and again while the gold lasts. ret {y: the 5 levels, z: the tokens}; 821 not open, 820 at the top, 809 gold.
        private JsonObject SkillUp(Player player, string roleId, string skill)
        {
            var role = RoleOf(player, roleId);
            int index = 0;
            if (role == null || skill != null && (!int.TryParse(skill, out index) || index < 1 || index > 5)) return Err(800);
            int top = TopSkill(player), raised = 0;
            while (true)
            {
                var open = role.Skills.Where(s => s[0] > 0 && s[0] < top).ToList();
                var next = skill != null ? role.Skills[index - 1] : open.OrderBy(s => s[0]).FirstOrDefault();
                if (next == null || next[0] == 0 || next[0] >= top) break;
                if (!Take(player, 9001, (int)Row("SkillUpgrades", next[0])["Gold"])) break;
                next[0]++;
                raised++;
                if (skill != null) break;
            }
            if (raised == 0)
            {
                var asked = skill != null ? new[] { role.Skills[index - 1] } : role.Skills;
                if (asked[0][0] == 0 && skill != null) return Err(821);
                return asked.Any(s => s[0] > 0 && s[0] < top) ? Err(809) : Err(820);
            }
            return Ok(new JsonObject { ["y"] = role.SkillLevels(), ["z"] = TokensJson(player) });
        }

        // ?r=<role>&i=<skill 1-5>&t=<evolution 1-3>: the skill's next level of that evolution (SkillAdaptUpgrades: up to MaxLv,
        // the skill at its Condition level, for CostItem of ItemId and CostCoin gold). ret {y: the 3 evolution levels, z: the
        // tokens}; 818 skill level too low, 813 at the top, 811 items, 809 gold.
        private JsonObject SkillEvolve(Player player, Request request)
        {
            var role = RoleOf(player, request.Query["r"]);
            int index, branch;
            if (role == null || !int.TryParse(request.Query["i"], out index) || index < 1 || index > 5 || !int.TryParse(request.Query["t"], out branch)
                || branch < 1 || branch > 3) return Err(800);
            var row = Row("SkillAdaptUpgrades", role.SkillId(index - 1));
            var skill = role.Skills[index - 1];
            int level = skill[branch];
            Func<string, int> cost = field => (int)JsonNode.Parse((string)row[field])[branch - 1][level];
            if (level >= (int)JsonNode.Parse((string)row["MaxLv"])[branch - 1]) return Err(813);
            if (skill[0] < cost("Condition")) return Err(818);
            int item = (int)row["ItemId"];
            if (Amount(player, item) < cost("CostItem")) return Err(811);
            if (Amount(player, 9001) < cost("CostCoin")) return Err(809);
            Take(player, item, cost("CostItem"));
            Take(player, 9001, cost("CostCoin"));
            skill[branch]++;
            return Ok(new JsonObject { ["y"] = new JsonArray(skill[1], skill[2], skill[3]), ["z"] = TokensJson(player) });
        }

        // A kind of forging of the slots: the role's levels of it, the reborn's top field (Reborns), and for a level its cost
        // [item, items, gold] (null past the table).
        private sealed class ForgeKind
        {
            public Func<Role, int[]> Levels;
            public string Top;
            public Func<GameServers, int, int, int[]> Cost;   // (server, slot type, level)
        }

        private static readonly ForgeKind Strengthen = new ForgeKind
        {
            Levels = role => role.Intensities, Top = "TopStreng",
            Cost = (s, slot, level) => s.Row("ForgeStrengthens", level) is JsonNode row
                ? new[] { (int)s.Row("Forges", slot)["StrengthenID"], (int)row["UpgradeNeedStone"], (int)row["UpgradeNeedMoney"] } : null
        };

        private static readonly ForgeKind Star = new ForgeKind
        {
            Levels = role => role.Stars, Top = "TopStar",
            Cost = (s, slot, level) => s.Row("ForgeStars", level) is JsonNode row
                ? new[] { (int)s.Row("Forges", slot)["StarID"], (int)row["StarNeedStone"], (int)row["StarNeedMoney"] } : null
        };

        // Gems: levels 0-9 the slot's first gem (GemID[0]), 10-19 the second...
        private static readonly ForgeKind Gem = new ForgeKind
        {
            Levels = role => role.Stones, Top = "TopGem",
            Cost = (s, slot, level) => s.Row("ForgeGems", level) is JsonNode row && level / 10 < 4
                ? new[] { (int)s.Row("Forges", slot)["GemID"][level / 10], (int)row["UpgradeNeedGem"], (int)row["UpgradeNeedMoney"] } : null
        };

        // ?r=<role>&s=<slot type>: one level of the slot (one); without s (all), the lowest of the worn slots again and again
        // while the items and gold last. The slot needs a worn piece; its level stays below the table's last and the reborn's
        // top. ret {x: the item left (all gems: [the 4 gems left]), y: [the 8 slots' levels], z: the tokens}; 820 at the top,
        // 811 not enough items, 809 gold, 800 no piece worn there.
        private JsonObject Forge(Player player, Request request, ForgeKind kind, bool one)
        {
            var role = RoleOf(player, request.Query["r"]);
            int slot = 0;
            if (role == null || one && (!int.TryParse(request.Query["s"], out slot) || slot < 1 || slot > 8)) return Err(800);
            if (one && role.Slots[slot - 1] == 0) return Err(800);
            var levels = kind.Levels(role);
            int top = (int)Row("Reborns", player.Level / LevelOrder)[kind.Top], err = 820, raised = 0, item = 0;
            while (true)
            {
                var slots = Enumerable.Range(1, 8).Where(s => (one ? s == slot : role.Slots[s - 1] != 0) && levels[s - 1] < top
                    && Cost(kind, s, levels[s - 1]) != null).OrderBy(s => levels[s - 1]).ToList();
                int next = slots.FirstOrDefault(s => Amount(player, Cost(kind, s, levels[s - 1])[0]) >= Cost(kind, s, levels[s - 1])[1]
                    && Amount(player, 9001) >= Cost(kind, s, levels[s - 1])[2]);
                if (next == 0)
                {
                    if (slots.Count > 0) err = Amount(player, 9001) >= Cost(kind, slots[0], levels[slots[0] - 1])[2] ? 811 : 809;
                    break;
                }
                var cost = Cost(kind, next, levels[next - 1]);
                Take(player, cost[0], cost[1]);
                Take(player, 9001, cost[2]);
                item = cost[0];
                levels[next - 1]++;
                raised++;
                if (one) break;
            }
            if (raised == 0) return Err(err);
            JsonNode left = kind == Gem && !one ? new JsonArray(Enumerable.Range(0, 4).Select(i => (JsonNode)Amount(player, 21 + i)).ToArray()) : Amount(player, item);
            return Ok(new JsonObject { ["x"] = left, ["y"] = Player.Ints(levels), ["z"] = TokensJson(player) });
        }

        private int[] Cost(ForgeKind kind, int slot, int level)
        {
            return kind.Cost(this, slot, level);
        }

        // ?r=<role>&i=<slot type>: makes the slot's red piece (EquipmentSlot.GetTargetRedEquip: a red one worn, the next band's;
        // else the band of the player's level, or of the reborn) of the role's class, 100000 above the plain piece's id, for the
        // plain piece's Compose in red-equipment pieces (34), less a worn red piece's Decompose; a worn red piece goes into it, another
        // comes back by mail. ret {y: the pieces left, e: [the red piece, as a reward list's], f: 1 when a piece was mailed}; 818 level too low, 811 not enough pieces.
        private JsonObject RedEquip(Player player, Request request)
        {
            var role = RoleOf(player, request.Query["r"]);
            int slot;
            if (role == null || !int.TryParse(request.Query["i"], out slot) || Row("Forges", slot) == null) return Err(800);
            var worn = player.GearById(role.Slots[slot - 1]);
            int type = (int)Row("Forges", slot)["EquipSlot"], reborn = player.Level / LevelOrder;
            int plain = worn != null && worn.Quality >= 6 ? worn.ItemId % 100000 + 100
                : role.Career * 10000 + (reborn > 0 ? (10 + reborn) * 100 : Math.Min(100, player.Level % LevelOrder) / 10 * 100) + type;
            var row = Row("Equipments", plain);
            if (row == null || Row("Equipments", 100000 + plain) == null) return Err(800);
            if (player.Level < (int)row["NeedLevel"]) return Err(818);
            int cost = (int)row["Compose"] - (worn != null && worn.Quality >= 6 ? (int)Row("Equipments", worn.ItemId)["Decompose"] : 0);
            if (!Take(player, 34, cost)) return Err(811);
            if (worn != null) player.Equipments.Remove(worn);
            var red = NewGear(player, 100000 + plain, 6);
            role.Slots[slot - 1] = red.Id;
            var ret = new JsonObject { ["y"] = Amount(player, 34), ["e"] = new JsonArray(red.RewardJson()) };
            if (worn == null || worn.Quality >= 6) return Ok(ret);
            SendMail(player, 0, new string[0], new[] { new long[] { 2, worn.ItemId, worn.Quality } }, "装备返还", Text(Row("Infos", 4205), "Text"));
            ret["f"] = 1;   // the piece worn before, returned by mail
            return Ok(ret);
        }

        // The reborn's conditions (its Reborns Cond: [task type, target]...): [[type, progress, 1 done / 0]...]; progress of a
        // player level (1) or stage (2), after a reborn counted with the reborn's 10000s (24, 23), or of the highest skill (8).
        private JsonArray RebornConditions(Player player)
        {
            var cond = Row("Reborns", player.Level / LevelOrder)["Cond"].AsArray();
            var ret = new JsonArray();
            for (int i = 0; i + 1 < cond.Count; i += 2)
            {
                int type = (int)cond[i], target = (int)cond[i + 1];
                long progress = type switch
                {
                    1 or 24 => player.Level,
                    2 => player.StageId,
                    23 => player.Level / LevelOrder * LevelOrder + player.StageId,
                    8 => player.RoleList().SelectMany(role => role.Skills).Max(skill => skill[0]),
                    _ => 0
                };
                ret.Add(new JsonArray(type, progress, progress >= target ? 1 : 0));
            }
            return ret;
        }

        private int RebornLvBuys(Player player)
        {
            long day = Now() / 86400;
            if (player.RebornLvBuyDay != day) player.RebornLvBuys = 0;
            player.RebornLvBuyDay = day;
            return player.RebornLvBuys;
        }

        // A level traded for reborn exp: the level's RoleUpgrades Cultivate by the reborn's CultivatePer, when the level is above
        // the reborn's Lv, GameConfig 3108 times a day. ret [exp, level, reborn exp, trades today]; 818 level, 817 no trades left.
        private JsonObject RebornExpByLevel(Player player)
        {
            var reborn = Row("Reborns", player.Level / LevelOrder);
            if (player.Level % LevelOrder <= (int)reborn["Lv"]) return Err(818);
            if (RebornLvBuys(player) >= Config(3108)) return Err(817);
            player.RebornExp += (long)((long)Row("RoleUpgrades", player.Level % LevelOrder)["Cultivate"] * (float)reborn["CultivatePer"]);
            player.Level--;
            player.RebornLvBuys++;
            return Ok(new JsonArray(player.Exp, player.Level, player.RebornExp, player.RebornLvBuys));
        }

        // The reborn, when its conditions are done and the reborn exp reaches its Cultivate (spent): the next reborn's LastLv,
        // the Reward of the reborn done (the one UIReBornForm lists). ret {d: the reward list, y: [level, reborns, exp, stage]};
        // 830 conditions not done, 831 not enough reborn exp, 813 no next reborn.
        private JsonObject Reborn(Player player)
        {
            int times = player.Level / LevelOrder;
            var row = Row("Reborns", times);
            var next = Row("Reborns", times + 1);
            if (next == null) return Err(813);
            if (RebornConditions(player).Any(cond => (int)cond[2] == 0)) return Err(830);
            if (player.RebornExp < (int)row["Cultivate"]) return Err(831);
            player.RebornExp -= (int)row["Cultivate"];
            player.Level = (times + 1) * LevelOrder + (int)next["LastLv"];
            player.Exp = 0;
            var reward = row["Reward"].AsArray();
            var items = new List<(int, long)>();
            for (int i = 0; i + 2 < reward.Count; i += 3) items.Add(((int)reward[i + 1], (int)reward[i + 2]));
            return Ok(new JsonObject { ["d"] = Give(player, items), ["y"] = new JsonArray(player.Level, times + 1, player.Exp, player.StageId) });
        }

        private static List<int> Ids(string list)
        {
            return (list ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        // ?i=<database id>: the bag's piece of equipment, or null; a worn one answers 814 through the callers.
        private static Gear BagGear(Player player, Request request)
        {
            long id;
            return long.TryParse(request.Query["i"], out id) ? player.GearById(id) : null;
        }

        // ?i=<database id>: 800 no such piece, 814 it is worn.
        private JsonObject LockGear(Player player, Request request, bool locked)
        {
            var gear = BagGear(player, request);
            if (gear == null) return Err(800);
            if (player.IsWorn(gear)) return Err(814);
            gear.Locked = locked;
            return Ok(new JsonObject());
        }

        // Decomposes the pieces: each gives its PartToGold by the quality's PartScore in gold, a strengthen stone (11) per quality
        // step above white, and a red one its Decompose in red-equipment pieces (34). ret {d: the reward list}; 814: none
        // to decompose (or the one asked for is worn), 800: no such piece or it is locked.
        private JsonObject Decompose(Player player, Gear[] gears)
        {
            if (gears == null) return Err(800);
            if (gears.Length == 0 || gears.Any(player.IsWorn)) return Err(814);
            long gold = 0, stones = 0, pieces = 0;
            foreach (var gear in gears)
            {
                var row = Row("Equipments", gear.ItemId);
                gold += (long)((int)row["PartToGold"] * (float)Row("EquipmentQualitys", gear.Quality)["PartScore"]);
                stones += gear.Quality - 1;
                pieces += row["Decompose"] == null ? 0 : (int)row["Decompose"];
                player.Equipments.Remove(gear);
            }
            var items = new List<(int, long)> { (9001, gold) };
            if (stones > 0) items.Add((11, stones));
            if (pieces > 0) items.Add((34, pieces));
            return Ok(new JsonObject { ["d"] = Give(player, items) });
        }

        // Makes a piece of equipment into the player's bag.
        private Gear NewGear(Player player, int itemId, int quality)
        {
            var gear = new Gear { Id = player.NextGearId++, ItemId = itemId, Quality = quality };
            RollAttrs(gear);
            player.Equipments.Add(gear);
            return gear;
        }

        // The attributes as the client's Equipment.Init(itemId, quality) makes them: the slot's main attribute from
        // MainAttrValue, then the quality's number of deputy attributes from DeputyAttrValue.
        private void RollAttrs(Gear gear)
        {
            var row = Row("Equipments", gear.ItemId);
            var slot = Row("EquipmentSlots", (int)row["EqpSlot"]);
            var quality = Row("EquipmentQualitys", gear.Quality);
            var score = (float)quality["AttrScore"];
            gear.Attrs.Clear();
            gear.Attrs.Add(new[] { (int)slot["ToAttrId"], (int)Math.Floor((int)Math.Floor((int)row["MainAttrValue"] * score) * 1.5f) });
            var deputy = (int)Math.Floor((int)row["DeputyAttrValue"] * score);
            var types = slot["ToDeptAttrId"].AsArray();
            for (int i = 0; i < (int)quality["DeputyAttrNum"] && i < types.Count; i++)
            {
                var value = (int)Math.Floor((float)Row("EquipmentAttrs", (int)types[i])["DeputyAttr"] * deputy);
                gear.Attrs.Add(new[] { (int)types[i], (int)Math.Floor(value * 1.5f) });
            }
        }

        // A kept player's equipment (data/players.json) names item and quality; its attributes and ids are made at load, as are
        // the opening times of its timed chests.
        private void KeepGears(Player player)
        {
            foreach (var chest in player.TimedChests) chest.OpenAt += Now();
            player.NextGearId = Math.Max(player.NextGearId, player.Equipments.Select(gear => gear.Id + 1).DefaultIfEmpty(1).Max());
            foreach (var gear in player.Equipments)
            {
                if (gear.Id == 0) gear.Id = player.NextGearId++;
                if (gear.Attrs.Count == 0) RollAttrs(gear);
            }
        }

        // The tokens' part of a reward list, and what RefreshServerToken reads ("z").
        private static JsonArray TokensJson(Player player)
        {
            return new JsonArray(player.Gold, player.Money, new JsonArray(player.Exp, player.Level), player.Contribution, 0, 0, player.LeagueCurrency);
        }
    }
}
