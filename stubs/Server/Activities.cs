// Stand-in for the game servers (see GameServers.cs): the operational activities, the daily tasks and their activity-point
// chests, the achievements, the sign-in, the seven-day carnival, the artifact unlock tasks and the resource recovery, on the
// players it keeps. Days are this machine's local days, as the client counts them (DateTime.Now).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Player
    {
        public Dictionary<int, long> Counts = new Dictionary<int, long>();        // what the player did in all, by kind
        public Dictionary<int, long> TodayCounts = new Dictionary<int, long>();   // ... today (TaskDate)
        public string TaskDate;                                                   // the day of TodayCounts and the daily claims
        public List<int> TasksClaimed = new List<int>();                          // daily tasks rewarded today
        public List<int> LiveBoxes = new List<int>();                             // activity-point chests opened today
        public Dictionary<int, List<int>> Missed = new Dictionary<int, List<int>>();   // recovery kind -> yesterday's missed ids
        public Dictionary<int, int> AchievementLevels = new Dictionary<int, int>();    // achievement id -> rewards taken
        public Dictionary<int, SignBook> Signs = new Dictionary<int, SignBook>();      // by sign type (1 plain, 2/3 month cards)
        public List<int> SignBoxes = new List<int>();                                  // cumulative sign boxes opened this month
        public Dictionary<int, ActivityRecord> Activities = new Dictionary<int, ActivityRecord>();   // by activity id
        public Dictionary<int, int[][]> SevenDays = new Dictionary<int, int[][]>();    // day -> [targets, sales, rebates] taken (1)
        public List<long[]> Spends = new List<long[]>();                               // [time, token id, amount] spent
        [JsonIgnore] public List<long[]> Payments = new List<long[]>();                // [time, money] of the orders paid
    }

    public class SignBook
    {
        public string Month;     // yyyy-MM of the counts
        public int Days;         // days signed this month
        public string LastDate;  // the day of the last sign
    }

    // A player's part in one activity.
    public class ActivityRecord
    {
        public int Count;                          // draws, flops today, login rewards...
        public int Lucky;                          // luck gathered towards the lucky item
        public string Date;                        // the day Count is of (daily activities)
        public List<long> Record = new List<long>();   // per reward: 1 (or the time) once taken, or the times bought
        public List<long[]> Daily = new List<long[]>(); // daily recharge: per standard [rewards taken, time of the last]
    }

    public partial class GameServers
    {
        // Kinds of things counted (the achievements' and artifact tasks' TaskType numbers, and the daily tasks' own).
        private const int KindStage = 2, KindUseCoin = 12, KindUseDiamond = 14, KindSign = 15, KindLive = 21;
        private const int KindWave = 101, KindFlop = 102, KindDraw = 103;
        private const int LotteryNotice = 301;   // the PresetNotices row of a lottery record

        // Daily task id -> what it counts (the Tasks rows' Condition is the amount).
        private static readonly Dictionary<int, int> TaskKinds = new Dictionary<int, int>
        {
            [1] = KindWave, [2] = KindStage, [3] = KindUseCoin, [4] = KindUseDiamond, [5] = KindSign, [6] = KindFlop,
        };

        // Seven-day carnival: day -> what its ranking and targets count (day 1 the place in the stage ranking).
        private static readonly Dictionary<int, int> SevenDayKinds = new Dictionary<int, int>
        {
            [1] = 0, [2] = 1, [3] = KindUseCoin, [4] = KindUseDiamond, [5] = KindLive, [6] = KindSign, [7] = KindStage,
        };

        // Activity tables (ActivityConfig.ListName) -> ActivityType.
        private static readonly Dictionary<string, int> ActivityTypes = new Dictionary<string, int>
        {
            ["ActvRoulettes"] = 1, ["ActvConsumes"] = 2, ["ActvOnSales"] = 3, ["ActvDrawCards"] = 4, ["ActvPayTotals"] = 5,
            ["ActvLoginTotals"] = 6, ["ActvDayDayPays"] = 7, ["ActvLimExchs"] = 8, ["ActvLimStands"] = 9, ["Actv10Stores"] = 10,
            ["Actv11Boards"] = 11,
        };

        private readonly List<JsonArray> _lotteryNotices = new List<JsonArray>();   // the server's lottery records, newest first
        private readonly Dictionary<int, long> _activityClosed = new Dictionary<int, long>();   // activities the operator closed: when
        private readonly HashSet<int> _activityEnded = new HashSet<int>();                     // activities whose end was dealt with

        partial void AddActivityRoutes()
        {
            _routes["/task/list"] = r => WithPlayer(r, p => Ok(TaskList(p)));
            _routes["/task/task"] = TaskReward;
            _routes["/task/live"] = TaskLive;
            _routes["/task/info"] = r => WithPlayer(r, p => Ok(RecoveryList(p)));
            _routes["/task/retrieve"] = Retrieve;
            _routes["/achievement/list"] = r => WithPlayer(r, p => Ok(new JsonArray(Table("Achievements").Select(a => (JsonNode)new JsonArray(
                (int)a["Id"], AchievementCurrent(p, (int)a["Type"]), Level(p, (int)a["Id"]))).ToArray())));
            _routes["/achievement/reward"] = AchievementReward;
            _routes["/sign/list"] = SignList;
            _routes["/sign/sign"] = Sign;
            _routes["/sign/keep"] = SignBox;
            _routes["/activity/list"] = r => WithPlayer(r, p => Ok(new JsonArray(RunningActivities().Select(a => (JsonNode)ActivityJson(p, a)).ToArray())));
            _routes["/activity/info"] = r => WithActivity(r, (p, a) => Ok(ActivityInfo(p, a)));
            _routes["/activity/action"] = r => WithActivity(r, (p, a) => ActivityAction(r, p, a));
            _routes["/activity/record"] = r => WithActivity(r, (p, a) => Ok(ConsumeRanking(p, a)));
            _routes["/activity/notice"] = r => WithActivity(r, (p, a) => Ok(new JsonArray(_lotteryNotices.Where(n => (int)n[3] == a.Id).Take(20)
                .Select(n => (JsonNode)new JsonArray(n[0].DeepClone(), n[1].DeepClone(), n[2].DeepClone())).ToArray())));
            _routes["/seven/info"] = SevenDayInfo;
            _routes["/seven/action"] = SevenDayAction;
            _routes["/seven/badge"] = r => WithPlayer(r, p => Ok(Player.Ints(Enumerable.Range(1, 7).Select(d => SevenDayClaimable(p, d) ? 1 : 0))));
            _routes["/god/info"] = GodInfo;
            _routes["/god/activate"] = GodActivate;
            // What the player does elsewhere counts: waves cleared, stage bosses beaten, orders paid; and the red dots.
            Counting("/stage/fight", (r, p, answer) => { Count(p, KindWave, 1); ActivityDrops(p, answer); });
            Counting("/stage/boss", (r, p, answer) => { if (r.Query["w"] == "1") Count(p, KindStage, 1); });
            var result = _routes["/pay/result"];
            _routes["/pay/result"] = r => WithPlayer(r, p =>
            {
                var paid = p.PaidMoney;
                var answer = result(r);
                if (p.PaidMoney > paid) p.Payments.Add(new[] { Now(), p.PaidMoney - paid });
                return answer;
            });
            var badge = _routes["/user/badge"];
            _routes["/user/badge"] = r => WithPlayer(r, p => Badges(r, p, badge(r)));
        }

        #region Counting and days

        // Wraps a route: a successful answer counts for the player.
        private void Counting(string path, Action<Request, Player, JsonObject> count)
        {
            var route = _routes[path];
            _routes[path] = r =>
            {
                var answer = route(r);
                if ((int)answer["err"] == 0) WithPlayer(r, p => { count(r, p, answer); return answer; });
                return answer;
            };
        }

        // A cleared wave of the map (ItemDropType 1) may drop the item of a running exchange or collect activity, at the
        // chance of its DropType [1, chance]: into the bag and the wave's drop list ([1] consumables).
        private void ActivityDrops(Player player, JsonObject answer)
        {
            var drops = answer["ret"]?["d"];
            if (drops == null) return;
            foreach (var activity in RunningActivities().Where(a => (a.Type == 8 || a.Type == 9) && (int)a.Config["DropType"][0] == 1))
            {
                if (_random.NextDouble() >= (double)activity.Config["DropType"][1]) continue;
                foreach (var item in Give(player, new[] { ((int)activity.Config["ItemId"], 1L) })[1].AsArray()) drops[1].AsArray().Add(item.DeepClone());
            }
        }

        private static string DayText()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        private static string DateOf(long time)
        {
            return DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime.ToString("yyyy-MM-dd");
        }

        // A new day: yesterday's unclaimed tasks and chests go to the resource recovery (a whole day missed: all of them),
        // today's counts and claims start from nothing. A player's first day misses nothing.
        private void NewDay(Player player)
        {
            var today = DayText();
            if (player.TaskDate == today) return;
            player.Missed.Clear();
            if (player.TaskDate != null)
            {
                var yesterday = DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd");
                var claimed = player.TaskDate == yesterday ? player.TasksClaimed : new List<int>();
                var opened = player.TaskDate == yesterday ? player.LiveBoxes : new List<int>();
                player.Missed[1] = Table("Tasks").Select(t => (int)t["Id"]).Where(id => !claimed.Contains(id)).ToList();
                player.Missed[2] = Table("TaskActives").Select(t => (int)t["Id"]).Where(id => !opened.Contains(id)).ToList();
            }
            player.TaskDate = today;
            player.TodayCounts.Clear();
            player.TasksClaimed.Clear();
            player.LiveBoxes.Clear();
        }

        private void Count(Player player, int kind, long amount)
        {
            NewDay(player);
            player.TodayCounts[kind] = Get(player.TodayCounts, kind) + amount;
            player.Counts[kind] = Get(player.Counts, kind) + amount;
        }

        // Take's bookkeeping: gold and diamonds spent count for the tasks, the consumption ranking and the carnival.
        private void Spent(Player player, int id, long amount)
        {
            if (id != 9001 && id != 9002 || amount <= 0) return;
            Count(player, id == 9001 ? KindUseCoin : KindUseDiamond, amount);
            player.Spends.Add(new[] { Now(), id, amount });
        }

        private static long Get(Dictionary<int, long> counts, int kind)
        {
            return counts.TryGetValue(kind, out var value) ? value : 0;
        }

        // Money paid in orders between the two times (only orders the billing side has paid are there).
        private static long Paid(Player player, long from, long to)
        {
            return player.Payments.Where(p => p[0] >= from && p[0] < to).Sum(p => p[1]);
        }

        private IEnumerable<JsonNode> Table(string name)
        {
            return _tables[name].AsArray().Where(row => row != null);
        }

        private static JsonNode Parsed(JsonNode row, string key)
        {
            return JsonNode.Parse((string)row[key]);
        }

        private JsonObject Badges(Request request, Player player, JsonObject answer)
        {
            if ((int)answer["err"] != 0) return answer;
            var ret = answer["ret"].AsObject();
            NewDay(player);
            var dots = new Dictionary<string, int>
            {
                ["0"] = (Table("Tasks").Any(t => TaskDone(player, t) && !player.TasksClaimed.Contains((int)t["Id"])) ? 1 : 0)
                    | (Table("Achievements").Any(a => AchievementClaimable(player, a)) ? 2 : 0),
                ["1"] = Sign(player, 1).LastDate == DayText() ? 0 : 1,
                ["19"] = Enumerable.Range(1, 7).Any(d => SevenDayClaimable(player, d)) ? 1 : 0,
                ["26"] = RunningActivities().Any(a => ActivityDot(player, a)) ? 1 : 0,
                ["28"] = player.Missed.Values.Any(ids => ids.Count > 0) ? 1 : 0,
            };
            foreach (var dot in dots)
                if (ret.ContainsKey(dot.Key)) ret[dot.Key] = dot.Value;
            return answer;
        }

        #endregion

        #region Daily tasks, achievements, recovery

        private bool TaskDone(Player player, JsonNode task)
        {
            return Get(player.TodayCounts, TaskKinds.TryGetValue((int)task["Id"], out var kind) ? kind : 0) >= (int)task["Condition"];
        }

        private int LivePoints(Player player)
        {
            return Table("Tasks").Where(t => player.TasksClaimed.Contains((int)t["Id"])).Sum(t => (int)t["Active"]);
        }

        // {y: [activity points, per chest 1 if opened], d: [[task id, progress, 1 if rewarded, [head, id, amount]]...]}
        private JsonObject TaskList(Player player)
        {
            NewDay(player);
            var tasks = Table("Tasks").Select(t => (JsonNode)new JsonArray((int)t["Id"],
                Get(player.TodayCounts, TaskKinds.TryGetValue((int)t["Id"], out var kind) ? kind : 0), player.TasksClaimed.Contains((int)t["Id"]) ? 1 : 0,
                new JsonArray((int)t["RewardHead"], (int)t["RewardId"], (int)t["RewardNum"])));
            return new JsonObject { ["y"] = TaskPoints(player), ["d"] = new JsonArray(tasks.ToArray()) };
        }

        private JsonArray TaskPoints(Player player)
        {
            return new JsonArray(LivePoints(player), Player.Ints(Table("TaskActives").Select(b => player.LiveBoxes.Contains((int)b["Id"]) ? 1 : 0)));
        }

        // ?i=<task id>: its reward once done; the points count for the chests. 800: no such task or not done, 854: taken.
        private JsonObject TaskReward(Request request)
        {
            return WithPlayer(request, player =>
            {
                NewDay(player);
                var task = int.TryParse(request.Query["i"], out var id) ? Row("Tasks", id) : null;
                if (task == null || !TaskDone(player, task)) return Err(800);
                if (player.TasksClaimed.Contains(id)) return Err(854);
                player.TasksClaimed.Add(id);
                Count(player, KindLive, (int)task["Active"]);
                var reward = Give(player, new[] { ((int)task["RewardId"], (long)(int)task["RewardNum"]) });
                return Ok(new JsonObject { ["y"] = TaskPoints(player), ["d"] = reward });
            });
        }

        // ?i=<chest 1-3>: the chest's reward once today's points reach its ActiveNeed. 800: not reached, 854: opened.
        private JsonObject TaskLive(Request request)
        {
            return WithPlayer(request, player =>
            {
                NewDay(player);
                var box = int.TryParse(request.Query["i"], out var id) ? Row("TaskActives", id) : null;
                if (box == null || LivePoints(player) < int.Parse((string)box["ActiveNeed"])) return Err(800);
                if (player.LiveBoxes.Contains(id)) return Err(854);
                player.LiveBoxes.Add(id);
                return Ok(new JsonObject { ["d"] = Give(player, Triples(box["Reward"])) });
            });
        }

        private long AchievementCurrent(Player player, int type)
        {
            return type == 1 ? player.Level : Get(player.Counts, type);
        }

        private static int Level(Player player, int id)
        {
            return player.AchievementLevels.TryGetValue(id, out var level) ? level : 0;
        }

        // An achievement's steps: ConditionType 1 [first, step, last], 2 the list; the rewards likewise ([first, step] or the list).
        private static int MaxLevel(JsonNode a)
        {
            var c = a["Condition"].AsArray();
            return (int)a["ConditionType"] == 1 ? ((int)c[2] - (int)c[0]) / (int)c[1] : c.Count - 1;
        }

        private static int Step(JsonNode a, string key, int level)
        {
            var v = a[key].AsArray();
            return (int)a["ConditionType"] == 1 ? (int)v[0] + (int)v[1] * level : (int)v[level];
        }

        private bool AchievementClaimable(Player player, JsonNode a)
        {
            var level = Level(player, (int)a["Id"]);
            if (level > MaxLevel(a)) return false;
            var current = AchievementCurrent(player, (int)a["Type"]);
            var need = Step(a, "Condition", level);
            var countType = Row("AchivRequires", (int)a["Type"]);
            return current > 0 && ((int?)countType?["CountType"] == 2 ? current <= need : current >= need);
        }

        // ?t=<achievement type, 0: all>: the reward of each reached step (all reached steps for 0). 800: none reached.
        private JsonObject AchievementReward(Request request)
        {
            return WithPlayer(request, player =>
            {
                int.TryParse(request.Query["t"], out var type);
                var rewards = new List<(int, long)>();
                foreach (var a in Table("Achievements").Where(a => type == 0 || (int)a["Type"] == type))
                {
                    do
                    {
                        if (!AchievementClaimable(player, a)) break;
                        var level = Level(player, (int)a["Id"]);
                        foreach (var key in new[] { "Reward1", "Reward2" })
                            if (a[key + "Num"].AsArray().Count > 0) rewards.Add(((int)a[key][1], Step(a, key + "Num", level)));
                        player.AchievementLevels[(int)a["Id"]] = level + 1;
                    } while (type == 0);
                }
                if (rewards.Count == 0) return Err(800);
                return Ok(new JsonObject { ["d"] = Give(player, rewards) });
            });
        }

        // Yesterday's missed tasks (1) and chests (2): [[kind, done, total, gold price, diamond price, [head, id, amount...]]...]
        private JsonArray RecoveryList(Player player)
        {
            NewDay(player);
            var list = new JsonArray();
            foreach (var missed in player.Missed.Where(m => m.Value.Count > 0))
            {
                var price = Row("FindBacks", missed.Key);
                var total = missed.Key == 1 ? Table("Tasks").Count() : Table("TaskActives").Count();
                var rewards = new JsonArray();
                foreach (var (id, amount) in RecoveryRewards(missed.Key, missed.Value)) { rewards.Add(Head(id)); rewards.Add(id); rewards.Add(amount); }
                list.Add(new JsonArray(missed.Key, total - missed.Value.Count, total, (int)price["GoldPrice"] * missed.Value.Count,
                    (int)price["DiamondPrice"] * missed.Value.Count, rewards));
            }
            return list;
        }

        private IEnumerable<(int Id, long Amount)> RecoveryRewards(int kind, List<int> ids)
        {
            var all = kind == 1 ? ids.SelectMany(id => new[] { ((int)Row("Tasks", id)["RewardId"], (long)(int)Row("Tasks", id)["RewardNum"]) })
                : ids.SelectMany(id => Triples(Row("TaskActives", id)["Reward"]));
            return all.GroupBy(r => r.Item1).Select(g => (g.Key, g.Sum(r => r.Item2)));
        }

        // The item head (ItemTransformer) of an id: 4 token, 3 chest, 5 title, 1 consumable.
        private int Head(int id)
        {
            return TokenIds.Contains(id) ? 4 : Row("ItemChests", id) != null ? 3 : Row("ItemTitles", id) != null ? 5 : 1;
        }

        // ?i=<kind>&t=<0 gold, 1 diamonds (VIP only)>: pays and gives the missed rewards. 800: nothing to retrieve,
        // 818: VIP needed, 811: not enough gold or diamonds.
        private JsonObject Retrieve(Request request)
        {
            return WithPlayer(request, player =>
            {
                NewDay(player);
                int.TryParse(request.Query["i"], out var kind);
                if (!player.Missed.TryGetValue(kind, out var ids) || ids.Count == 0) return Err(800);
                var diamonds = request.Query["t"] == "1";
                if (diamonds && player.Vip <= 0) return Err(818);
                var price = Row("FindBacks", kind);
                if (!Take(player, diamonds ? 9002 : 9001, (int)price[diamonds ? "DiamondPrice" : "GoldPrice"] * ids.Count)) return Err(811);
                var reward = Give(player, RecoveryRewards(kind, ids));
                ids.Clear();
                return Ok(new JsonObject { ["d"] = reward, ["z"] = TokensJson(player) });
            });
        }

        #endregion

        #region Sign-in

        private SignBook Sign(Player player, int type)
        {
            if (!player.Signs.TryGetValue(type, out var book)) player.Signs[type] = book = new SignBook();
            var month = DateTime.Now.ToString("yyyy-MM");
            if (book.Month != month)
            {
                book.Month = month;
                book.Days = 0;
                if (type == 1) player.SignBoxes.Clear();
            }
            return book;
        }

        // ?t=<type>: {y: [days signed, 1 if signed today, per box 1 if opened, days for the boxes, days signed],
        // k: per box its [head, id, amount...], d: per day of the month its [head, id, amount] for this type}
        private JsonObject SignList(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (!int.TryParse(request.Query["t"], out var type) || type < 1 || type > 3) return Err(800);
                var book = Sign(player, type);
                var boxes = Table("SignInActives").ToList();
                var days = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                return Ok(new JsonObject
                {
                    ["y"] = new JsonArray(book.Days, book.LastDate == DayText() ? 1 : 0, Player.Ints(boxes.Select(b => player.SignBoxes.Contains((int)b["Id"]) ? 1 : 0)),
                        Sign(player, 1).Days, book.Days),
                    ["k"] = new JsonArray(boxes.Select(b => b["ItemList"].DeepClone()).ToArray()),
                    ["d"] = new JsonArray(Enumerable.Range(1, days).Select(d => (JsonNode)SignReward(d, type)).ToArray()),
                });
            });
        }

        private JsonArray SignReward(int day, int type)
        {
            var row = Row("SignIns", day);
            return new JsonArray((int)row["Item" + type + "_Head"], (int)row["Item" + type + "_Id"], (int)row["Item" + type + "_Num"]);
        }

        // ?t=<type>: signs today, or, signed already, a missed day of this month for diamonds (FillSignPrice, and
        // FillSignPriceIncrease more for each day signed before it after the first, as the client shows the price).
        // The gold (2) and platinum (3) card's signs need the card: 809. 854: nothing left to sign, 811: diamonds.
        private JsonObject Sign(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (!int.TryParse(request.Query["t"], out var type) || type < 1 || type > 3) return Err(800);
                if (type > 1 && player.MonthCardEnds[type - 2] <= Now()) return Err(809);
                var book = Sign(player, type);
                if (book.LastDate == DayText())
                {
                    if (book.Days >= DateTime.Now.Day) return Err(854);
                    var price = (int)Row("GameConfigs", 131)["Value"] + (int)Row("GameConfigs", 132)["Value"] * (book.Days - 1);
                    if (!Take(player, 9002, price)) return Err(811);
                }
                book.LastDate = DayText();
                book.Days++;
                Count(player, KindSign, 1);
                var reward = SignReward(book.Days, type);
                return Ok(new JsonObject { ["d"] = Give(player, new[] { ((int)reward[1], (long)(int)reward[2]) }), ["z"] = new JsonArray(player.Gold, player.Money) });
            });
        }

        // ?i=<box 1-4>: the box once this month's plain signs reach its SignDay. 800: not reached, 854: opened.
        private JsonObject SignBox(Request request)
        {
            return WithPlayer(request, player =>
            {
                var box = int.TryParse(request.Query["i"], out var id) ? Row("SignInActives", 100 + id) : null;
                if (box == null || Sign(player, 1).Days < (int)box["SignDay"]) return Err(800);
                if (player.SignBoxes.Contains(100 + id)) return Err(854);
                player.SignBoxes.Add(100 + id);
                return Ok(new JsonObject { ["d"] = Give(player, Triples(box["ItemList"])) });
            });
        }

        #endregion

        #region Activities

        private sealed class Activity
        {
            public int Id;
            public int Type;
            public JsonNode Config;   // the row of its table with the same Id
            public long Start, End;
        }

        private int ServerDay()
        {
            return (int)(DateTime.UtcNow.Date - _openDay).TotalDays + 1;
        }

        // The activities running now: each ActivityStarts row (a server day) starts its ActivityList (ActivityConfig ids)
        // that day, each for its Duration in days.
        private List<Activity> RunningActivities()
        {
            var list = new List<Activity>();
            var opened = new DateTimeOffset(_openDay).ToUnixTimeSeconds();
            foreach (var start in Table("ActivityStarts"))
                foreach (var id in start["ActivityList"].AsArray().Select(i => (int)i))
                {
                    var row = Row("Activitys", id);
                    var from = opened + ((int)start["Id"] - 1) * 86400L;
                    var end = Math.Min(from + (int)row["Duration"] * 86400L, _activityClosed.GetValueOrDefault(id, long.MaxValue));
                    var activity = new Activity { Id = id, Type = ActivityTypes[(string)row["ListName"]], Config = Row((string)row["ListName"], id), Start = from, End = end };
                    if (activity.Start <= Now() && Now() < activity.End) list.Add(activity);
                    else if (Now() >= activity.End && _activityEnded.Add(id)) EndActivity(activity);
                }
            return list;
        }

        // The operator's close=<activity id>: that running activity ends now, as at the end of its days.
        public void CloseActivity(int id)
        {
            lock (_lock)
            {
                _activityClosed[id] = Now();
                RunningActivities();
            }
        }

        // An activity's end, dealt with once: a consumption ranking mails its first RankLimit players their place's RankBonus.
        private void EndActivity(Activity activity)
        {
            if (activity.Type != 2) return;
            var ranked = ConsumeRanked(activity);
            var bonus = Parsed(activity.Config, "RankBonus").AsArray();
            for (int i = 0; i < ranked.Count && i < (int)activity.Config["RankLimit"] && i < bonus.Count; i++)
                SendMail(ranked[i].Player, 0, new string[0], bonus[i].AsArray().Select(t => new[] { (long)t[0], (long)t[1], (long)t[2] }),
                    Text(activity.Config, "Name") + "奖励", Text(activity.Config, "Name") + "活动已结束，你的排名第" + (i + 1) + "，请查收奖励。");
        }

        private JsonObject WithActivity(Request request, Func<Player, Activity, JsonObject> answer)
        {
            return WithPlayer(request, player =>
            {
                var activity = int.TryParse(request.Query["i"], out var id) ? RunningActivities().FirstOrDefault(a => a.Id == id) : null;
                return activity == null ? Err(800) : answer(player, activity);
            });
        }

        private ActivityRecord Record(Player player, Activity activity, bool daily = false)
        {
            if (!player.Activities.TryGetValue(activity.Id, out var record)) player.Activities[activity.Id] = record = new ActivityRecord();
            if (daily && record.Date != DayText())
            {
                record.Date = DayText();
                record.Count = 0;
            }
            return record;
        }

        // [id, config id, type, start, end, finish, 1 for a red dot]
        private JsonArray ActivityJson(Player player, Activity activity)
        {
            return new JsonArray(activity.Id, activity.Id, activity.Type, activity.Start, activity.End, activity.End, ActivityDot(player, activity) ? 1 : 0);
        }

        private long Spent(Player player, Activity activity)
        {
            var token = activity.Config["ItemId"] == null ? 9002 : (int)activity.Config["ItemId"];
            return player.Spends.Where(s => s[1] == token && s[0] >= activity.Start && s[0] <= activity.End).Sum(s => s[2]);
        }

        // The amount that a standard-reward activity measures: diamonds spent, money paid, the collected item held.
        private long Measure(Player player, Activity activity)
        {
            switch (activity.Type)
            {
                case 2: return Spent(player, activity);
                case 5: return Paid(player, activity.Start, activity.End);
                case 7: return Paid(player, new DateTimeOffset(DateTime.Now.Date).ToUnixTimeSeconds(), new DateTimeOffset(DateTime.Now.Date.AddDays(1)).ToUnixTimeSeconds());
                case 8:
                case 9: return Amount(player, (int)activity.Config["ItemId"]);
            }
            return 0;
        }

        private bool ActivityDot(Player player, Activity activity)
        {
            var record = Record(player, activity, activity.Type == 4);
            var c = activity.Config;
            switch (activity.Type)
            {
                case 1: return Paid(player, activity.Start, activity.End) / (int)c["PayLimit"] > record.Count;
                case 4: return record.Count < (int)c["FreeCount"];
                case 6: return record.Count < c["Standard"].AsArray().Count && (record.Count == 0 || DateOf(record.Record[record.Count - 1]) != DayText());
                case 2:
                case 5:
                case 9: return c["Standard"].AsArray().Select((s, i) => Measure(player, activity) >= (int)s && !Taken(record, i)).Any(x => x);
                case 7: return Enumerable.Range(0, 3).Any(s => DailyClaimable(player, activity, s));
            }
            return false;
        }

        private static bool Taken(ActivityRecord record, int index)
        {
            return index < record.Record.Count && record.Record[index] > 0;
        }

        private static void Take(ActivityRecord record, int index, long value)
        {
            while (record.Record.Count <= index) record.Record.Add(0);
            record.Record[index] = value;
        }

        // Info: [draws or flops used, luck, 0, the measured amount, per reward its record, now].
        private JsonArray ActivityInfo(Player player, Activity activity)
        {
            var record = Record(player, activity, activity.Type == 4);
            var c = activity.Config;
            var size = (c["Standard"] ?? (c["ExchangeList"] != null ? Parsed(c, "ExchangeList") : c["ShopList"] != null ? Parsed(c, "ShopList") : new JsonArray())).AsArray().Count;
            JsonNode records = new JsonArray(Enumerable.Range(0, Math.Max(size, record.Record.Count)).Select(i => (JsonNode)(i < record.Record.Count ? record.Record[i] : 0)).ToArray());
            var amount = Measure(player, activity);
            if (activity.Type == 1) amount = Paid(player, activity.Start, activity.End);
            if (activity.Type == 7) records = DailyRecord(player, activity);
            return new JsonArray(record.Count, record.Lucky, 0, amount, records, Now());
        }

        private JsonArray DailyRecord(Player player, Activity activity)
        {
            var record = Record(player, activity);
            while (record.Daily.Count < 3) record.Daily.Add(new long[2]);
            return new JsonArray(record.Daily.Select(d => (JsonNode)new JsonArray(d[0], d[1] == 0 ? null : (JsonNode)d[1])).ToArray());
        }

        private bool DailyClaimable(Player player, Activity activity, int standard)
        {
            var record = Record(player, activity);
            var daily = standard < record.Daily.Count ? record.Daily[standard] : new long[2];
            return Measure(player, activity) >= (int)activity.Config["StandPay"][standard] && daily[0] < (int)activity.Config["StandDay"]
                && (daily[1] == 0 || DateOf(daily[1]) != DayText());
        }

        // ?i=<activity>&a=<ActivityAction>&p=<parameter>: 800 for what the activity does not offer or has not reached,
        // 854 for what is taken already, 811 for what the player cannot pay.
        private JsonObject ActivityAction(Request request, Player player, Activity activity)
        {
            int.TryParse(request.Query["a"], out var action);
            int.TryParse(request.Query["p"], out var p);
            var c = activity.Config;
            var record = Record(player, activity, activity.Type == 4);
            switch (activity.Type * 100 + action)
            {
                case 101:   // lottery: p draws, one for each PayLimit of money paid in the activity
                    if (p < 1 || Paid(player, activity.Start, activity.End) / (int)c["PayLimit"] - record.Count < p) return Err(811);
                    record.Count += p;
                    return Draw(player, activity, record, p, new List<(int, long)> { ((int)c["BuyItem"][1], p) });
                case 405:   // flop card p: FreeCount free a day, then Cost of ItemId each
                    if (record.Count >= (int)c["FreeCount"] && !Take(player, (int)c["ItemId"], (int)c["Cost"])) return Err(811);
                    record.Count++;
                    Count(player, KindFlop, 1);
                    return Draw(player, activity, record, 1, new List<(int, long)>());
                case 606:   // the next login reward, one a day
                    if (record.Count >= c["Standard"].AsArray().Count || record.Count > 0 && DateOf(record.Record[record.Count - 1]) == DayText()) return Err(854);
                    Take(record, record.Count, Now());
                    return Ok(new JsonObject { ["d"] = Give(player, Triples(Parsed(c, "StandardBonus")[record.Count++])) });
                case 203:   // p-th standard reached: diamonds spent, money paid, items collected
                case 502:
                case 903:
                    if (p < 1 || p > c["Standard"].AsArray().Count || Measure(player, activity) < (int)c["Standard"][p - 1]) return Err(800);
                    if (Taken(record, p - 1)) return Err(854);
                    Take(record, p - 1, 1);
                    return Ok(new JsonObject { ["d"] = Give(player, Triples(Parsed(c, "StandardBonus")[p - 1])), ["y"] = new JsonArray(record.Record.Select(v => (JsonNode)v).ToArray()) });
                case 707:   // daily recharge standard p: its next day's reward, once a day while the money paid today reaches it
                    if (p < 1 || p > 3) return Err(800);
                    DailyRecord(player, activity);
                    if (!DailyClaimable(player, activity, p - 1)) return Err(800);
                    var daily = record.Daily[p - 1];
                    var bonus = Parsed(c, "StandBonus" + p)[(int)daily[0]];
                    daily[0]++;
                    daily[1] = Now();
                    return Ok(new JsonObject { ["d"] = Give(player, Triples(bonus)), ["y"] = DailyRecord(player, activity) });
                case 808:   // exchange p (from 0): [head, id, amount, price in ItemId, times]
                case 1009:  // shop good p (from 1): [head, id, amount, times, cost head, cost id, price, discount]
                    var goods = Parsed(c, activity.Type == 8 ? "ExchangeList" : "ShopList").AsArray();
                    var index = activity.Type == 8 ? p : p - 1;
                    if (index < 0 || index >= goods.Count) return Err(800);
                    var good = goods[index];
                    var limit = (int)good[activity.Type == 8 ? 4 : 3];
                    if (index < record.Record.Count && record.Record[index] >= limit) return Err(854);
                    var cost = activity.Type == 8 ? (int)c["ItemId"] : (int)good[5];
                    var price = activity.Type == 8 ? (int)good[3] : (int)good[6];
                    if (Amount(player, cost) < price) return Err(811);
                    Take(record, index, (index < record.Record.Count ? record.Record[index] : 0) + 1);
                    // the tokens in "d" are those before the price is taken: the client's callbacks take it themselves
                    var given = Give(player, new[] { ((int)good[1], (long)(int)good[2]) });
                    Take(player, cost, price);
                    return Ok(new JsonObject { ["d"] = given, ["y"] = new JsonArray(record.Record[index], activity.Type == 8 ? Amount(player, cost) : 0) });
            }
            return Err(800);
        }

        // Draws from ItemList ([head, id, amount, weight, rare, quality]) by weight; each draw adds LuckyNum luck, and luck
        // reaching LuckyLimit gives the LuckyItem. A rare draw goes to the server's records (PresetNotices row of the
        // activity type). {c: the entries drawn (from 1), d: rewards, y: [used, luck], m: 1 if the lucky item came, z: tokens}
        private JsonObject Draw(Player player, Activity activity, ActivityRecord record, int times, List<(int, long)> rewards)
        {
            var c = activity.Config;
            var entries = Parsed(c, "ItemList").AsArray();
            var drawn = new JsonArray();
            var lucky = 0;
            for (int n = 0; n < times; n++)
            {
                var roll = _random.Next(entries.Sum(e => (int)e[3]));
                var i = 0;
                while (roll >= (int)entries[i][3]) roll -= (int)entries[i++][3];
                drawn.Add(i + 1);
                rewards.Add(((int)entries[i][1], (int)entries[i][2]));
                if (entries[i].AsArray().Count > 4 && (int)entries[i][4] == 1 && activity.Type == 1)
                    _lotteryNotices.Insert(0, new JsonArray(Now(), LotteryNotice, new JsonArray(player.Name, 0, entries[i][0] + "," + entries[i][1], (int)entries[i][2]), activity.Id));
                record.Lucky += (int)c["LuckyNum"];
                if (record.Lucky >= (int)c["LuckyLimit"])
                {
                    record.Lucky -= (int)c["LuckyLimit"];
                    rewards.Add(((int)c["LuckyItem"][1], (int)c["LuckyItem"][2]));
                    lucky = 1;
                }
            }
            if (activity.Type == 1) Count(player, KindDraw, times);
            return Ok(new JsonObject
            {
                ["c"] = drawn, ["d"] = Give(player, rewards), ["y"] = new JsonArray(record.Count, record.Lucky), ["m"] = lucky, ["z"] = TokensJson(player),
            });
        }

        // Diamonds spent in the activity, ranked: {l: the first ten [uid, level, name, power, amount], m: [place (0: none), amount]}.
        private JsonObject ConsumeRanking(Player player, Activity activity)
        {
            var ranked = ConsumeRanked(activity);
            var place = ranked.FindIndex(e => e.Player == player) + 1;
            return new JsonObject
            {
                ["l"] = new JsonArray(ranked.Take(10).Select(e => (JsonNode)new JsonArray(e.Player.Uid, e.Player.Level, e.Player.Name, Power(e.Player), e.Spent)).ToArray()),
                ["m"] = new JsonArray(place, Spent(player, activity)),
            };
        }

        private List<(Player Player, long Spent)> ConsumeRanked(Activity activity)
        {
            return _players.Values.Where(p => p.Created).Select(p => (Player: p, Spent: Spent(p, activity))).Where(e => e.Spent > 0)
                .OrderByDescending(e => e.Spent).ToList();
        }

        #endregion

        #region Seven-day carnival

        private long SevenDayCurrent(Player player, int day)
        {
            var kind = SevenDayKinds[day];
            if (kind == 0) return _players.Values.Count(p => p.Created && p.StageId > player.StageId) + 1;
            return kind == 1 ? player.Level : Get(player.Counts, kind);
        }

        private bool SevenDayReached(Player player, int day, int standard)
        {
            var current = SevenDayCurrent(player, day);
            return day == 1 ? current > 0 && current <= standard : current >= standard;
        }

        private int[][] SevenDayTaken(Player player, int day)
        {
            var config = Row("SevenDayTargets", day);
            if (!player.SevenDays.TryGetValue(day, out var taken))
                player.SevenDays[day] = taken = new[] { new int[config["StandardLevel"].AsArray().Count], new int[Parsed(config, "OnSaleContent").AsArray().Count],
                    new int[config["RebateLevel"].AsArray().Count] };
            return taken;
        }

        private long SevenDayPaid(int day, Player player)
        {
            var from = new DateTimeOffset(_openDay.AddDays(day - 1)).ToUnixTimeSeconds();
            return Paid(player, from, from + 86400);
        }

        private bool SevenDayClaimable(Player player, int day)
        {
            if (day > ServerDay()) return false;
            var config = Row("SevenDayTargets", day);
            var taken = SevenDayTaken(player, day);
            return config["StandardLevel"].AsArray().Select((s, i) => taken[0][i] == 0 && SevenDayReached(player, day, (int)s)).Any(x => x)
                || config["RebateLevel"].AsArray().Select((s, i) => taken[2][i] == 0 && SevenDayPaid(day, player) >= (int)s).Any(x => x);
        }

        // ?d=<day 1-7>: [the player's current value, the first three [uid, value, level, name, vip], per target 1 if taken,
        // per sale 1 if bought, per rebate 1 if taken, money paid that day]
        private JsonObject SevenDayInfo(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (!int.TryParse(request.Query["d"], out var day) || Row("SevenDayTargets", day) == null) return Err(800);
                var ranked = _players.Values.Where(p => p.Created).Select(p => (Player: p, Value: SevenDayCurrent(p, day)));
                ranked = day == 1 ? ranked.OrderBy(e => e.Value) : ranked.Where(e => e.Value > 0).OrderByDescending(e => e.Value);
                var taken = SevenDayTaken(player, day);
                return Ok(new JsonArray(SevenDayCurrent(player, day),
                    new JsonArray(ranked.Take(3).Select(e => (JsonNode)new JsonArray(e.Player.Uid, day == 1 ? e.Player.StageId : e.Value, e.Player.Level, e.Player.Name, 0)).ToArray()),
                    Player.Ints(taken[0]), Player.Ints(taken[1]), Player.Ints(taken[2]), SevenDayPaid(day, player)));
            });
        }

        // ?d=<day>&a=<1 target, 2 sale, 3 rebate>&p=<index>: {y: that list's states, d: rewards, z: tokens}. 800: a day not yet
        // open, no such entry or not reached, 854: taken, 818: VIP needed, 811: not enough diamonds.
        private JsonObject SevenDayAction(Request request)
        {
            return WithPlayer(request, player =>
            {
                int.TryParse(request.Query["a"], out var action);
                int.TryParse(request.Query["p"], out var index);
                var config = int.TryParse(request.Query["d"], out var day) ? Row("SevenDayTargets", day) : null;
                if (config == null || day > ServerDay() || action < 1 || action > 3) return Err(800);
                var list = SevenDayTaken(player, day)[action - 1];
                if (index < 0 || index >= list.Length) return Err(800);
                if (list[index] != 0) return Err(854);
                JsonNode rewards;
                if (action == 1)
                {
                    if (!SevenDayReached(player, day, (int)config["StandardLevel"][index])) return Err(800);
                    rewards = Parsed(config, "StandardReward")[index];
                }
                else if (action == 2)
                {
                    if ((int)config["OnSaleVip"][index] > 0 && player.Vip <= 0) return Err(818);
                    if (!Take(player, 9002, (int)Parsed(config, "OnSaleConsume")[index][2])) return Err(811);
                    rewards = Parsed(config, "OnSaleContent")[index];
                }
                else
                {
                    if (SevenDayPaid(day, player) < (int)config["RebateLevel"][index]) return Err(800);
                    rewards = Parsed(config, "RebateContent")[index];
                }
                list[index] = 1;
                return Ok(new JsonObject { ["y"] = Player.Ints(list), ["d"] = Give(player, Triples(rewards)), ["z"] = TokensJson(player) });
            });
        }

        #endregion

        #region Artifact unlock tasks

        private JsonNode GodRow(Request request, out int type)
        {
            int.TryParse(request.Query["t"], out type);
            return int.TryParse(request.Query["i"], out var id) ? Row(type == 1 ? "GodWeapons" : type == 2 ? "GodSuits" : "", id) : null;
        }

        // The unlock tasks of an artifact: [task type, progress, target]; the item tasks (31-39) target an item held.
        private JsonArray GodTasks(Player player, JsonNode row)
        {
            var tasks = new JsonArray();
            for (int i = 1; i <= 3; i++)
            {
                int task = (int)row["TaskID" + i], target = (int)row["TaskNum" + i];
                if (task == 0) continue;
                long progress = task >= 31 && task <= 39 ? Amount(player, target) : task == 1 ? player.Level : task == KindStage ? player.StageId : Get(player.Counts, task);
                tasks.Add(new JsonArray(task, progress, target));
            }
            return tasks;
        }

        private static bool GodTaskDone(JsonNode task)
        {
            var task0 = (int)task[0];
            return task0 >= 31 && task0 <= 39 ? (long)task[1] >= 1 : (long)task[1] >= (int)task[2];
        }

        // ?t=<1 weapon, 2 suit>&i=<id>: its unlock tasks.
        private JsonObject GodInfo(Request request)
        {
            return WithPlayer(request, player =>
            {
                var row = GodRow(request, out _);
                return row == null ? Err(800) : Ok(GodTasks(player, row));
            });
        }

        // ?t=&i=: activates it for the role of its class once every task is done (an item task uses up its item):
        // ret the role's activated ids of that kind. 800: no such artifact or role, or a task not done; 854: active already.
        private JsonObject GodActivate(Request request)
        {
            return WithPlayer(request, player =>
            {
                var row = GodRow(request, out var type);
                var role = row == null ? null : player.RoleList().FirstOrDefault(r => r.Career == (int)row["Class"]);
                if (role == null) return Err(800);
                var active = type == 1 ? role.Artifacts : role.Suits;
                if (active.Contains((int)row["Id"])) return Err(854);
                var tasks = GodTasks(player, row);
                if (!tasks.All(GodTaskDone)) return Err(800);
                foreach (var task in tasks.Where(t => (int)t[0] >= 31 && (int)t[0] <= 39)) Take(player, (int)task[2], 1);
                active.Add((int)row["Id"]);
                return Ok(Player.Ints(active));
            });
        }

        #endregion
    }
}
