// Stand-in for the game servers (see GameServers.cs): the player's tokens and items, and the reward lists the client reads.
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

        // [[id, amount], ...]
        public static JsonArray Pairs(Dictionary<int, long> items)
        {
            return new JsonArray(items.Where(pair => pair.Value > 0).Select(pair => (JsonNode)new JsonArray(pair.Key, pair.Value)).ToArray());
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
            if (TokenIds.Contains(id)) AddToken(player, id, -amount);
            else Bag(player, id)[id] -= amount;
            return true;
        }

        // Gives the [id, amount] pairs and answers the reward list that InventoryManager.AddItemByJson reads:
        // [0] [gold, diamonds, [exp, level], contribution, 0, 0, league currency], [1] consumables, [2] equipment (none here),
        // [3] chests, [4] the tokens given (their tips), [5] titles.
        private JsonArray Give(Player player, IEnumerable<(int Id, long Amount)> items)
        {
            var consumables = new JsonArray();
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
                var bag = Bag(player, id);
                if (bag == null) continue;
                bag[id] = (bag.TryGetValue(id, out var held) ? held : 0) + amount;
                (bag == player.Chests ? chests : bag == player.Titles ? titles : consumables).Add(new JsonArray(id, amount));
            }
            return new JsonArray(TokensJson(player), consumables, new JsonArray(), chests, tokens, titles);
        }

        // The tokens' part of a reward list, and what RefreshServerToken reads ("z").
        private static JsonArray TokensJson(Player player)
        {
            return new JsonArray(player.Gold, player.Money, new JsonArray(player.Exp, player.Level), player.Contribution, 0, 0, player.LeagueCurrency);
        }
    }
}
