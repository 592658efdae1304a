// Stand-in for the game servers (see GameServers.cs): the shops (main shop, gold for diamonds, mystery shop) and the
// recharge side (VIP, month cards, first pay, growth fund, limit gifts) with its orders. The billing side answers unpaid:
// an order is paid only when a test's own call has set BillingPaid, or by the player's pay-free test credit, which only a
// test's own call gives (SetPayFree). Nothing here sets a whitelist pay type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Player
    {
        public int ShopDay = -1;         // the day the daily counts below belong to
        public int ShopRefreshes;        // equipment shop refreshes today (/shop/data "c")
        public List<ShopGear> ShopGears = new List<ShopGear>();   // the equipment goods on show
        public int BuyGoldCount;         // gold bought with diamonds today ("s")
        public Dictionary<int, int> PetOffers = new Dictionary<int, int>();     // pet goods: id -> discount (10 = none)
        public Dictionary<int, int> TrumpOffers = new Dictionary<int, int>();   // trump goods: id -> discount
        public List<int> MysteryGoods = new List<int>();   // mystery shop goods (negative: bought)
        public int MysteryRefreshes;
        // Only payments (or a test's own call) change these; the players' file never gives them.
        [JsonIgnore] public int PaidMoney;                        // money paid in all (VIP exp)
        [JsonIgnore] public int Vip;                              // u[9]
        [JsonIgnore] public HashSet<int> PaidItems = new HashSet<int>();   // recharge packages bought (no more first-time bonus)
        [JsonIgnore] public bool FirstPaid;                       // u[30]
        [JsonIgnore] public long[] MonthCardEnds = new long[3];   // u[26..28]: end times of the gold, platinum, supreme cards
        [JsonIgnore] public int FundLevel;                        // growth fund bought (0: not)
        [JsonIgnore] public HashSet<int> FundClaimed = new HashSet<int>();  // Funds ids claimed
        [JsonIgnore] public HashSet<int> GiftsBought = new HashSet<int>();  // LimitGifts ids bought
        [JsonIgnore] public int PayFree;                          // beta tester's pay-free credit ("q")
        [JsonIgnore] public long PayFreeEnd;

        // u[29], /pay/info [7]: per LimitGifts id (1, 2...), 1 if bought.
        public JsonArray GiftsJson()
        {
            return Ints(Enumerable.Range(1, GiftsBought.DefaultIfEmpty(0).Max()).Select(id => GiftsBought.Contains(id) ? 1 : 0));
        }
    }

    // An equipment good of the shop: the piece as it will reach the bag, its place in the shop and its price.
    public class ShopGear
    {
        public Gear Gear;
        public int Index;
        public int Token;
        public long Price;
        public int Discount;   // 10: full price

        // The equipment tab's entry (ShopData.RefreshEquipData): [item id, quality, attributes, index, [token, price], discount].
        public JsonArray ToJson()
        {
            return new JsonArray(Gear.ItemId, Gear.Quality, Gear.AttrsJson(), Index, new JsonArray(Token, Price), Discount);
        }
    }

    public partial class GameServers
    {
        private const int MonthCardDays = 30;
        private const int ShopGearsShown = 6;
        private static readonly string[] QualityPrices = { null, null, "Green", "Blue", "Purple", "Orange", "Red" };   // ShopEquipPrices by quality
        private const int MysteryGoodsShown = 3;   // ModelMaker holds three places for their models
        // The first recharge's bonus, as UIFirstPayForm lists it ([item type, id, amount]: 1 consumable, 4 token).
        private static readonly int[][] FirstPayReward = { new[] { 4, 9002, 200 }, new[] { 4, 9001, 50000 }, new[] { 1, 893, 5 } };

        // A payment order; paid when the billing side says so (a test's call) or by the player's pay-free credit.
        private class Order
        {
            public string Id;
            public Player Player;
            public int Type;     // PayType
            public int Level;    // the package, card, gift, fund or goods id
            public int Price;
            public bool Credit;  // paid with pay-free credit
            public int Channel;  // PayChannelType: 0 the build's SDK, 1 AliPay, 2 WeChat
            public bool Granted;
        }

        private readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
        private int _nextOrder = 1;

        // The billing side's answer for every order: false (unpaid) unless a test's own call sets it.
        public bool BillingPaid { get; set; }

        // The player this server keeps under that role name (null: none).
        public Player PlayerNamed(string name)
        {
            lock (_lock) return _players.Values.FirstOrDefault(p => p.Name == name);
        }

        // A test's own call: gives the player of that role name pay-free credit (the beta tester's path).
        public void SetPayFree(string name, int amount, long seconds)
        {
            lock (_lock)
            {
                var player = _players.Values.First(p => p.Name == name);
                player.PayFree = amount;
                player.PayFreeEnd = Now() + seconds;
            }
        }

        // A test's own call: that many days pass for the player of that role name, away meanwhile (his last visit and his
        // month cards' ends move back).
        public void LetDaysPass(string name, int days)
        {
            lock (_lock)
            {
                var player = _players.Values.First(p => p.Name == name);
                player.LastSeen -= days * 86400L;
                for (int i = 0; i < player.MonthCardEnds.Length; i++)
                    if (player.MonthCardEnds[i] > 0) player.MonthCardEnds[i] -= days * 86400L;
            }
        }

        // The orders made for the player (/pay/pay), and whether each was granted.
        public List<(int Type, int Level, bool Granted)> OrdersOf(Player player)
        {
            lock (_lock) return _orders.Values.Where(o => o.Player == player).Select(o => (o.Type, o.Level, o.Granted)).ToList();
        }

        // The pay channels (PayChannelType) of the player's orders.
        public List<int> OrderChannelsOf(Player player)
        {
            lock (_lock) return _orders.Values.Where(o => o.Player == player).Select(o => o.Channel).ToList();
        }

        partial void AddShopRoutes()
        {
            _routes["/shop/data"] = r => WithPlayer(r, p => Ok(ShopJson(p)));
            _routes["/shop/refresh"] = ShopRefresh;
            _routes["/shop/purchase"] = ShopPurchase;
            _routes["/shop/change"] = BuyGold;
            _routes["/pay/info"] = PayInfo;
            _routes["/pay/pay"] = PayPay;
            _routes["/pay/result"] = PayResult;
            _routes["/pay/reward"] = FundReward;
            _routes["/pay/shop"] = r => WithPlayer(r, p => Ok(MysteryJson(p)));
            _routes["/pay/refresh"] = MysteryRefresh;
        }

        #region Shop

        private int Today()
        {
            return (int)(DateTime.UtcNow.Date - DateTime.UnixEpoch).TotalDays;
        }

        // The daily counts start again each day; the pet and trump offers are drawn again then.
        private void ShopDay(Player player)
        {
            if (player.ShopDay == Today()) return;
            player.ShopDay = Today();
            player.ShopRefreshes = 0;
            player.BuyGoldCount = 0;
            player.MysteryRefreshes = 0;
            player.MysteryGoods.Clear();
            player.PetOffers = Offers("ShopPets");
            player.TrumpOffers = Offers("ShopTrumps");
            player.ShopGears = DrawGears(player);
        }

        // Six pieces for the player's classes at the highest equipment level band the player has reached, each of a quality
        // that ShopEquipQualitys sells (its PriceOff: the chances of 10, 9, 8... tenths of the price), priced by ShopEquipPrices
        // (the band's row, the quality's [token, price]) times the slot's ShopPricePer.
        private List<ShopGear> DrawGears(Player player)
        {
            var careers = player.RoleList().Select(role => role.Career).ToList();
            var rows = _tables["Equipments"].AsArray().Where(row => (int)row["Id"] < 100000 && careers.Contains((int)row["EqpClass"])
                && (int)row["EqpLevel"] <= player.Level).ToList();
            var qualities = _tables["ShopEquipQualitys"].AsArray().ToList();
            if (rows.Count == 0 || qualities.Count == 0) return new List<ShopGear>();
            var band = rows.Max(row => (int)row["EqpLevel"]);
            rows = rows.Where(row => (int)row["EqpLevel"] == band).ToList();
            var gears = new List<ShopGear>();
            for (int i = 0; i < ShopGearsShown; i++)
            {
                var row = rows[_random.Next(rows.Count)];
                var quality = qualities[_random.Next(qualities.Count)];
                var gear = new Gear { ItemId = (int)row["Id"], Quality = (int)quality["Id"] };
                RollAttrs(gear);
                int discount = 10, roll = _random.Next(100);
                foreach (var chance in quality["PriceOff"].AsArray())
                {
                    if (roll < (int)Math.Round((double)chance * 100)) break;
                    roll -= (int)Math.Round((double)chance * 100);
                    discount--;
                }
                var price = Row("ShopEquipPrices", band)[QualityPrices[gear.Quality]];
                var full = (long)((int)price[1] * (double)Row("EquipmentSlots", (int)row["EqpSlot"])["ShopPricePer"]);
                gears.Add(new ShopGear { Gear = gear, Index = i, Token = (int)price[0], Price = full * discount / 10, Discount = discount });
            }
            return gears;
        }

        // Each good of the table at a discount drawn by its OffProb ("discount:weight,...", 10 = full price).
        private Dictionary<int, int> Offers(string table)
        {
            var offers = new Dictionary<int, int>();
            foreach (var row in _tables[table].AsArray())
            {
                var chances = Text(row, "OffProb").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split(':').Select(int.Parse).ToArray()).ToArray();
                int roll = _random.Next(Math.Max(1, chances.Sum(c => c[1]))), discount = 10;
                foreach (var c in chances)
                {
                    if (roll < c[1]) { discount = c[0]; break; }
                    roll -= c[1];
                }
                offers[(int)row["Id"]] = discount;
            }
            return offers;
        }

        private static JsonObject OffersJson(Dictionary<int, int> offers)
        {
            var json = new JsonObject();
            foreach (var pair in offers) json[pair.Key.ToString()] = pair.Value;
            return json;
        }

        // {c: refreshes today, d: equipment goods, p: pet goods {id: discount}, t: trump goods}.
        private JsonObject ShopJson(Player player)
        {
            ShopDay(player);
            return new JsonObject
            {
                ["c"] = player.ShopRefreshes, ["d"] = new JsonArray(player.ShopGears.Select(good => (JsonNode)good.ToJson()).ToArray()),
                ["p"] = OffersJson(player.PetOffers), ["t"] = OffersJson(player.TrumpOffers),
            };
        }

        // The equipment goods drawn again for the ShopRefreshs price of this refresh (the last row's for all further ones);
        // 809/810: not enough gold/diamonds.
        private JsonObject ShopRefresh(Request request)
        {
            return WithPlayer(request, player =>
            {
                ShopDay(player);
                var rows = _tables["ShopRefreshs"].AsArray();
                var price = rows[Math.Min(player.ShopRefreshes, rows.Count - 1)]["Price"];
                if (!Take(player, (int)price[0], (int)price[1])) return Err(NotEnough((int)price[0]));
                player.ShopRefreshes++;
                player.ShopGears = DrawGears(player);
                var ret = ShopJson(player);
                ret["z"] = TokensJson(player);
                return Ok(ret);
            });
        }

        private static int NotEnough(int token)
        {
            return token == 9002 ? 810 : token == 9001 ? 809 : 811;
        }

        // ?t=<ShopTabs + 1>&i=<the good's index in its tab>&a=<amount>: the price leaves the player's tokens and the goods
        // reach the bag; ret {d: [[item id, amount]] (equipment: [[item id, quality, attributes, id]]), z: tokens}.
        // 800: no such good (or sold), 809/810: not enough gold/diamonds.
        private JsonObject ShopPurchase(Request request)
        {
            return WithPlayer(request, player =>
            {
                ShopDay(player);
                int tab, index, amount;
                if (!int.TryParse(request.Query["t"], out tab) || !int.TryParse(request.Query["i"], out index)
                    || !int.TryParse(request.Query["a"], out amount) || amount < 1 || amount > 9999 || index < 0) return Err(800);
                int itemId, count = 1, token, price;
                switch (tab)
                {
                    case 1:   // equipment, one piece each, sold once
                        var good = player.ShopGears.FirstOrDefault(g => g.Index == index);
                        if (good == null || amount != 1) return Err(800);
                        if (!Take(player, good.Token, good.Price)) return Err(NotEnough(good.Token));
                        player.ShopGears.Remove(good);
                        good.Gear.Id = player.NextGearId++;
                        player.Equipments.Add(good.Gear);
                        return Ok(new JsonObject { ["d"] = new JsonArray(good.Gear.RewardJson()), ["z"] = TokensJson(player) });
                    case 2:   // consumables: ShopItems in key order, Buy [item type 1, id, count]
                    case 3:   // stones: ShopGems, the key is the item
                        var rows = _tables[tab == 2 ? "ShopItems" : "ShopGems"].AsArray().OrderBy(row => (int)row["Id"]).ToList();
                        if (index >= rows.Count || tab == 2 && (int)rows[index]["Buy"][0] != 1) return Err(800);
                        itemId = tab == 2 ? (int)rows[index]["Buy"][1] : (int)rows[index]["Id"];
                        if (tab == 2) count = (int)rows[index]["Buy"][2];
                        token = (int)rows[index]["Price"][0];
                        price = (int)rows[index]["Price"][1];
                        break;
                    case 4:   // pets and trumps: the offers' order, at their discount
                    case 5:
                        var offers = (tab == 4 ? player.PetOffers : player.TrumpOffers).ToList();
                        if (index >= offers.Count) return Err(800);
                        itemId = offers[index].Key;
                        var full = Row(tab == 4 ? "ShopPets" : "ShopTrumps", itemId)["Price"];
                        token = (int)full[0];
                        price = (int)Math.Floor((int)full[1] * offers[index].Value / 10.0);
                        break;
                    default:
                        return Err(800);
                }
                if (!Take(player, token, (long)price * amount)) return Err(NotEnough(token));
                Give(player, new[] { (itemId, (long)count * amount) });
                return Ok(new JsonObject { ["d"] = new JsonArray(new JsonArray(itemId, count * amount)), ["z"] = TokensJson(player) });
            });
        }

        // Diamonds for gold (GameConfigs 141 diamonds for 142 gold), 143 times a day and the VIP level's BuyGold more;
        // ret {y: [bought today], z: tokens}. 1019: no tries left, 810: not enough diamonds.
        private JsonObject BuyGold(Request request)
        {
            return WithPlayer(request, player =>
            {
                ShopDay(player);
                var vip = Row("Vips", player.Vip);
                if (player.BuyGoldCount >= Config(143) + (vip == null ? 0 : (int)vip["BuyGold"])) return Err(1019);
                if (!Take(player, 9002, Config(141))) return Err(810);
                AddToken(player, 9001, Config(142));
                player.BuyGoldCount++;
                return Ok(new JsonObject { ["y"] = new JsonArray(player.BuyGoldCount), ["z"] = TokensJson(player) });
            });
        }

        private int Config(int id)
        {
            return (int)Row("GameConfigs", id)["Value"];
        }

        #endregion

        #region Recharge

        // ?t=<PayInfoType>: 1 the month cards [[days, 0, 0, 0, price, 0, seconds left, end time] x3];
        // 2 [money paid, 0, 0, 0, per Pays package 1 if bought (no first-time bonus), 0, 1 if the first pay is done,
        //    per LimitGifts id 1 if bought, fund level bought (0 none), per Funds row 1 if claimed (null: fund not bought)];
        // 3 [1 if the first pay is done, the first pay's reward [[type, id, amount]...]].
        private JsonObject PayInfo(Request request)
        {
            return WithPlayer(request, player =>
            {
                switch (request.Query["t"])
                {
                    case "1":
                        var cards = new JsonArray();
                        for (int i = 0; i < 3; i++)
                        {
                            var left = Math.Max(0, player.MonthCardEnds[i] - Now());
                            cards.Add(new JsonArray(MonthCardDays, 0, 0, 0, Price(player, 2, i + 1), 0, left, player.MonthCardEnds[i]));
                        }
                        return Ok(cards);
                    case "2":
                        return Ok(new JsonArray(player.PaidMoney, 0, 0, 0, DoublesJson(player), 0, player.FirstPaid ? 1 : 0,
                            player.GiftsJson(), player.FundLevel, FundJson(player)));
                    case "3":
                        return Ok(new JsonArray(player.FirstPaid ? 1 : 0, new JsonArray(FirstPayReward.Select(r => (JsonNode)Player.Ints(r)).ToArray())));
                }
                return Err(800);
            });
        }

        private JsonArray DoublesJson(Player player)
        {
            return Player.Ints(_tables["Pays"].AsArray().Select(row => player.PaidItems.Contains((int)row["Id"]) ? 1 : 0));
        }

        private List<JsonNode> FundRows(int level)
        {
            return _tables["Funds"].AsArray().Where(row => (int)row["Id"] / 100 == level).OrderBy(row => (int)row["Id"]).ToList();
        }

        private JsonArray FundJson(Player player)
        {
            return player.FundLevel == 0 ? null : Player.Ints(FundRows(player.FundLevel).Select(row => player.FundClaimed.Contains((int)row["Id"]) ? 1 : 0));
        }

        // The price of what ?t=<PayType>&l=<level> buys, or 0 when the player can't buy it (already bought, gated, unknown).
        private int Price(Player player, int type, int level)
        {
            switch (type)
            {
                case 1:   // a recharge package
                    var pay = Row("Pays", level);
                    return pay == null || player.Vip < (int)pay["VipLimit"] ? 0 : (int)pay["Price"];
                case 2:   // a month card (1 gold, 2 platinum, 3 supreme), bought again to add its days
                    var card = level >= 1 && level <= 3 ? Row("PayProducts", 2000 + level) : null;
                    return card == null ? 0 : (int)card["Price"] / 100;
                case 3:   // a limit gift, at the VIP price from its VipLimit on
                case 4:
                    var gift = Row("LimitGifts", level);
                    if (gift == null || player.GiftsBought.Contains(level) || player.Level < (int)gift["Level"]) return 0;
                    return player.Vip >= (int)gift["VipLimit"] ? (int)gift["VipCost"] : (int)gift["Cost"];
                case 5:   // the growth fund
                    var fund = Row("PayProducts", 5000 + level);
                    return fund == null || player.FundLevel != 0 ? 0 : (int)fund["Price"] / 100;
                case 10:  // a mystery shop good on show, not bought
                    var goods = Row("MysteriousStores", level);
                    return goods == null || !MysteryGoods(player).Contains(level) ? 0 : (int)goods["Price"];
            }
            return 0;
        }

        // ?t=<PayType>&l=<level>&c=<channel>&n=<1: pay with the pay-free credit>&p=<pay channel>: makes the order;
        // ret [order id, price, {sign, base, info, orderId, quota: credit left}] for the SDK's pay.
        // 1014: already bought (or not to be bought), 1026: no credit for it.
        private JsonObject PayPay(Request request)
        {
            return WithPlayer(request, player =>
            {
                int type, level;
                if (!int.TryParse(request.Query["t"], out type) || !int.TryParse(request.Query["l"], out level)) return Err(800);
                var price = Price(player, type, level);
                if (price == 0) return Err(1014);
                var credit = request.Query["n"] == "1";
                if (credit)
                {
                    if (player.PayFree < price || player.PayFreeEnd <= Now()) return Err(1026);
                    player.PayFree -= price;
                }
                int.TryParse(request.Query["p"], out var channel);
                var order = new Order { Id = "L" + Now() + (_nextOrder++).ToString("D4"), Player = player, Type = type, Level = level, Price = price, Credit = credit, Channel = channel };
                _orders[order.Id] = order;
                var info = new JsonObject { ["orderId"] = order.Id, ["amount"] = price, ["channel"] = channel };
                return Ok(new JsonArray(order.Id, price, new JsonObject
                {
                    ["sign"] = string.Empty, ["base"] = string.Empty, ["info"] = info, ["orderId"] = order.Id, ["quota"] = player.PayFree,
                }));
            });
        }

        // ?o=<order id>: 882 while the billing side has not paid it; a paid order grants once and answers
        // [gold, platinum, supreme card end times, per Pays package 1 if bought, money paid, diamonds, VIP level, bag size,
        //  PayType, the diamonds of a recharge or the mystery good's items].
        private JsonObject PayResult(Request request)
        {
            return WithPlayer(request, player =>
            {
                Order order;
                if (!_orders.TryGetValue(request.Query["o"] ?? string.Empty, out order) || order.Player != player) return Err(800);
                if (!order.Credit && !BillingPaid) return Err(882);
                JsonNode given = 0;
                if (!order.Granted) given = Grant(player, order);
                order.Granted = true;
                return Ok(new JsonArray(player.MonthCardEnds[0], player.MonthCardEnds[1], player.MonthCardEnds[2], DoublesJson(player),
                    player.PaidMoney, player.Money, player.Vip, player.Capacity, order.Type, given));
            });
        }

        // What a paid order brings: the money counts to the VIP level (its gifts come with each level reached).
        private JsonNode Grant(Player player, Order order)
        {
            JsonNode given = 0;
            switch (order.Type)
            {
                case 1:
                    var pay = Row("Pays", order.Level);
                    var diamonds = (int)pay["Diamond"] + (int)pay["ExtraDiamond"] + (player.PaidItems.Add(order.Level) ? (int)pay["FirstPay"] : 0);
                    AddToken(player, 9002, diamonds);
                    if (!player.FirstPaid) Give(player, FirstPayReward.Select(r => (r[1], (long)r[2])));
                    player.FirstPaid = true;
                    given = diamonds;
                    break;
                case 2:
                    player.MonthCardEnds[order.Level - 1] = Math.Max(Now(), player.MonthCardEnds[order.Level - 1]) + MonthCardDays * 86400L;
                    break;
                case 3:
                case 4:
                    var gift = Row("LimitGifts", order.Level);
                    player.GiftsBought.Add(order.Level);
                    Give(player, Triples(gift[order.Type == 4 ? "VipItemList" : "ItemList"]));
                    break;
                case 5:
                    player.FundLevel = order.Level;
                    break;
                case 10:
                    var goods = Row("MysteriousStores", order.Level);
                    var items = Triples(JsonNode.Parse(Text(goods, "Contents")));
                    Give(player, items);
                    player.MysteryGoods[player.MysteryGoods.IndexOf(order.Level)] = -order.Level;
                    given = new JsonArray(items.Select(i => (JsonNode)new JsonArray(1, i.Id, i.Amount)).ToArray());
                    break;
            }
            player.PaidMoney += order.Price;
            var before = player.Vip;
            player.Vip = _tables["Vips"].AsArray().Where(row => (int)row["Pay"] <= player.PaidMoney).Select(row => (int)row["Id"]).DefaultIfEmpty(0).Max();
            for (int level = before + 1; level <= player.Vip; level++) Give(player, Triples(Row("Vips", level)["Gift"]));
            return given;
        }

        // [type, id, amount, type, id, amount...] or [[type, id, amount]...] as (id, amount) pairs.
        private static List<(int Id, long Amount)> Triples(JsonNode list)
        {
            var flat = list.AsArray().SelectMany(n => n is JsonArray a ? a.Select(v => (int)v) : new[] { (int)n }).ToArray();
            return Enumerable.Range(0, flat.Length / 3).Select(i => (flat[i * 3 + 1], (long)flat[i * 3 + 2])).ToList();
        }

        // ?i=<index of the fund's level reward>: the fund's diamonds for a level reached; ret {y: per reward 1 if claimed}.
        // 1014: not bought or claimed already, 800: no such reward, 1012: level too low.
        private JsonObject FundReward(Request request)
        {
            return WithPlayer(request, player =>
            {
                int index;
                var rows = FundRows(player.FundLevel);
                if (player.FundLevel == 0) return Err(1014);
                if (!int.TryParse(request.Query["i"], out index) || index < 0 || index >= rows.Count) return Err(800);
                var row = rows[index];
                if (player.Level < (int)row["Lv"]) return Err(1012);
                if (!player.FundClaimed.Add((int)row["Id"])) return Err(1014);
                AddToken(player, 9002, (int)row["Num"]);
                return Ok(new JsonObject { ["y"] = FundJson(player), ["z"] = TokensJson(player) });
            });
        }

        #endregion

        #region Mystery shop

        // The goods on show today: drawn from the MysteriousMonths row of the server's month that the player's VIP level may see.
        private List<int> MysteryGoods(Player player)
        {
            ShopDay(player);
            if (player.MysteryGoods.Count == 0) player.MysteryGoods = DrawMystery(player);
            return player.MysteryGoods;
        }

        private List<int> DrawMystery(Player player)
        {
            var month = (int)(DateTime.UtcNow.Date - _openDay).TotalDays / 30 + 1;
            var row = Row("MysteriousMonths", month) ?? _tables["MysteriousMonths"].AsArray().Last();
            return row["GoodsId"].AsArray().Select(id => (int)id).Where(id =>
            {
                var goods = Row("MysteriousStores", id);
                return goods != null && player.Vip >= (int)goods["VipLimitMin"] && player.Vip <= (int)goods["VipLimitMax"];
            }).OrderBy(id => _random.Next()).Take(MysteryGoodsShown).ToList();
        }

        // [goods (negative: bought), refreshes today]
        private JsonArray MysteryJson(Player player)
        {
            return new JsonArray(Player.Ints(MysteryGoods(player)), player.MysteryRefreshes);
        }

        // New goods for GameConfigs 161 + 162 x refreshes today diamonds; ret {y: [goods, refreshes], z: tokens}. 810: not enough.
        private JsonObject MysteryRefresh(Request request)
        {
            return WithPlayer(request, player =>
            {
                MysteryGoods(player);
                if (!Take(player, 9002, Config(161) + Config(162) * player.MysteryRefreshes)) return Err(810);
                player.MysteryRefreshes++;
                player.MysteryGoods = DrawMystery(player);
                return Ok(new JsonObject { ["y"] = MysteryJson(player), ["z"] = TokensJson(player) });
            });
        }

        #endregion
    }
}
