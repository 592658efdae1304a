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

        // The player's characters; the first (the class chosen at /user/init) is made on first use.
        public List<Role> RoleList()
        {
            if (Roles.Count == 0 && Career > 0) Roles.Add(new Role { Id = 1, Career = Career, Gender = Gender });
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
