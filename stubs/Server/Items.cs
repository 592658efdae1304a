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
        public Dictionary<int, long> Items = new Dictionary<int, long>();   // consumables (Items table), "i"
        public Dictionary<int, long> Chests = new Dictionary<int, long>();  // chests (ItemChests), "b"
        public Dictionary<int, long> Titles = new Dictionary<int, long>();  // titles (ItemTitles), "m"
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
        private static readonly int[] TokenIds = { 9001, 9002, 9004, 9005, 9007 };

        // The amount of a token (ItemTokens) or item the player holds.
        private long Amount(Player player, int id)
        {
            switch (id)
            {
                case 9001: return player.Gold;
                case 9002: return player.Money;
                case 9004: return player.Contribution;
                case 9005: return player.VipMoney;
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
                var bag = Bag(player, id);
                if (bag == null) continue;
                bag[id] = (bag.TryGetValue(id, out var held) ? held : 0) + amount;
                (bag == player.Chests ? chests : bag == player.Titles ? titles : consumables).Add(new JsonArray(id, amount));
            }
            return new JsonArray(TokensJson(player), consumables, equipment, chests, tokens, titles);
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

        // A kept player's equipment (data/players.json) names item and quality; its attributes and ids are made at load.
        private void KeepGears(Player player)
        {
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
