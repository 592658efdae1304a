// Stand-in for the game servers (see GameServers.cs): online PK, the ranked arena, the cross-server (peak) arena with its
// king weapons and shop, and the king battle. Rivals are the other players the server keeps, or the robots of the
// DuelRobots table (uid = their Rank, named from the random-name tables).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Player
    {
        public int PkScore;                                                  // PK points (9021), the PK ranking
        [JsonIgnore] public int PkCount = GameServers.PkTries;                // PK tries left
        [JsonIgnore] public long PkNextTry;                                  // when the next try comes back (0: all there)
        [JsonIgnore] public int PkBought;                                    // tries bought with diamonds
        [JsonIgnore] public long PkRival;                                    // the rival of the fight being fought
        [JsonIgnore] public int PkType;                                      // how he was challenged (ConnectServer.PvPPlayerType)
        [JsonIgnore] public List<long> PkRivals = new List<long>();          // the rivals /pk/info showed
        [JsonIgnore] public readonly List<long> PkEnemies = new List<long>();  // who beat this player (the revenge list)
        [JsonIgnore] public readonly List<JsonArray> PkRecords = new List<JsonArray>(); // [won, attacked, rival, avatar, time]
        [JsonIgnore] public readonly List<JsonArray> PkEvents = new List<JsonArray>();  // [0 chest won, rival, chest, time]

        public long Honor;                                                   // arena honour (9011), the arena shop's money
        [JsonIgnore] public int PeakUsed;                                    // peak arena challenges used today
        [JsonIgnore] public int PeakRefresh;                                 // peak arena rival refreshes bought today
        [JsonIgnore] public long PeakCd;                                     // when the next peak challenge may start
        [JsonIgnore] public int PeakKills;                                   // peak arena wins this season (the chests)
        [JsonIgnore] public int[] PeakBoxes = new int[3];                    // the three chests: 1 taken
        [JsonIgnore] public readonly List<long> PeakKilled = new List<long>(); // rivals beaten this season
        [JsonIgnore] public readonly List<JsonArray> PeakRecords = new List<JsonArray>(); // [won, attacked, rank before, after, 0, avatar, rival, time]
        [JsonIgnore] public long ArenaDay;                                   // the day the daily counts are of
        [JsonIgnore] public Dictionary<int, int> PeakShopBought = new Dictionary<int, int>(); // peak shop goods bought, by PeakShops Id

        [JsonIgnore] public long KingWorshipDay;                             // the day the player last worshipped the king
        [JsonIgnore] public long KingBenefitsOf;                             // the reign (its start) whose guild benefits he took

        public int AvatarFrame => Frame * 10000 + Avatar;
    }

    // The king battle's throne, one a server: its holder, since when, its cool-down, the battle's start, the logs.
    public class KingThrone
    {
        public long King;                 // the holder's uid, 0: none
        public long Since;                // when he took it
        public long FrozenUntil;          // a challenge before then costs diamonds
        public long Start;                // the battle's start (the server's first look at it)
        public bool Crowned;              // the battle is over and its king logged
        public int Worships;              // the king's worships
        public readonly List<JsonArray> Logs = new List<JsonArray>();   // [RoyalContendMsgs Id, [names], time]
    }

    public partial class GameServers
    {
        public const int PkTries = 10;
        private const int PkTimeConfig = 1001;    // GameConfigs: minutes for a PK try to come back
        private const int PkRankType = 3;         // CommonRankType.RankPlayerKill
        private const int PkCategory = 2;         // CateGory.PK
        private const int ScoreToken = 9021;
        private const int ExpToken = 9003;
        private const int HonorToken = 9011;
        private const int ClearCdConfig = 1002;   // GameConfigs: diamonds to clear the peak arena's cool-down
        private const int PeakTries = 5;          // peak arena challenges a day; one more costs 50 diamonds
        private const int PeakCdSeconds = 300;    // the cool-down after a peak challenge
        private const int WeaponRateConfig = 1109; // GameConfigs 1109-1111: the success % the three luck charms (items 39-41) add
        private const int WeaponProtectItem = 42; // keeps the level on a failed level-up
        private readonly List<long> _arenaLadder = new List<long>();  // uids by ranked-arena rank
        private readonly List<long> _peakLadder = new List<long>();   // uids by peak-arena rank
        public readonly KingThrone Throne = new KingThrone();

        partial void AddArenaRoutes()
        {
            _routes["/pk/info"] = r => WithPlayer(r, PkInfo);
            _routes["/pk/time"] = r => WithPlayer(r, p => Ok(PkTriesJson(p)));
            _routes["/pk/enter"] = PkEnter;
            _routes["/pk/result"] = PkResult;
            _routes["/pk/record"] = r => WithPlayer(r, p => Ok(Newest(p.PkRecords)));
            _routes["/pk/event"] = r => WithPlayer(r, p => Ok(Newest(p.PkEvents)));
            _routes["/pk/enemy"] = r => WithPlayer(r, p => Ok(new JsonArray(p.PkEnemies.Select(Rival).Where(e => e != null)
                .Select(e => (JsonNode)new JsonArray(e.Uid, e.Level, e.Name, 0, e.AvatarFrame, Power(e))).ToArray())));
            // The ranked arena (game server) and the peak arena (the cross-server address, whose requests name the "server")
            // share their paths.
            _routes["/arena/list"] = r => WithPlayer(r, p => Cross(r) ? PeakList(p) : ArenaList(p));
            _routes["/arena/enter"] = r => Cross(r) ? PeakEnter(r) : ArenaEnter(r);
            _routes["/arena/result"] = r => Cross(r) ? PeakResult(r) : ArenaResult(r);
            _routes["/arena/purchase"] = r => WithPlayer(r, p => Cross(r) ? PeakShopBuy(r, p) : ArenaBuy(r, p));
            _routes["/arena/refresh"] = r => WithPlayer(r, PeakRefresh);
            _routes["/arena/unfreeze"] = r => WithPlayer(r, PeakUnfreeze);
            _routes["/arena/reward"] = r => WithPlayer(r, p => PeakBox(r, p));
            _routes["/arena/record"] = r => WithPlayer(r, p => Ok(Newest(p.PeakRecords)));
            _routes["/arena/condition"] = r => WithPlayer(r, p => Ok(WeaponConditions(p, int.TryParse(r.Query["t"], out var t) ? t : 0)));
            _routes["/arena/activate"] = r => WithPlayer(r, p => WeaponActivate(r, p));
            _routes["/arena/levelUp"] = r => WithPlayer(r, p => WeaponLevelUp(r, p));
            _routes["/arena/model"] = r => WithPlayer(r, p => WeaponPut(r, p));
            _routes["/arena/shop"] = r => WithPlayer(r, PeakShop);
            _routes["/sabug/info"] = r => WithPlayer(r, KingInfo);
            _routes["/sabug/enter"] = r => WithPlayer(r, KingEnter);
            _routes["/sabug/fight"] = r => WithPlayer(r, KingFight);
            _routes["/sabug/result"] = r => WithPlayer(r, p => KingResult(r, p));
            _routes["/sabug/thumbsup"] = r => WithPlayer(r, KingWorship);
            _routes["/sabug/benefits"] = r => WithPlayer(r, KingBenefits);
            _routes["/sabug/event"] = r => WithPlayer(r, p => Ok(Newest(Throne.Logs)));
            _routes["/sabug/shop"] = r => WithPlayer(r, p => KingShopBuy(r, p));
            _badges[27] = KingBadge;   // RedDotType.KingBattle: the main screen's king battle button
            var info = _routes["/user/info"];   // "l": 1 for the king battle's crowned king (PlayerServerData.SetOverlord: the overlord's addition)
            _routes["/user/info"] = r => WithPlayer(r, p =>
            {
                var answer = info(r);
                if (answer["ret"] is JsonObject ret) ret["l"] = Throne.King == p.Uid && KingState(Now()) == 2 ? 1 : 0;
                return answer;
            });
            var rankList = _routes.TryGetValue("/rank/list", out var other) ? other : null;
            _routes["/rank/list"] = r => Cross(r) ? WithPlayer(r, PeakRank)
                : r.Query["t"] == PkRankType.ToString() && r.Query["c"] == PkCategory.ToString() || rankList == null ? WithPlayer(r, PkRank) : rankList(r);
        }

        #region Players and robots

        // A kept player (by uid) or a DuelRobots robot (by its rank); null if neither.
        private Player Rival(long uid)
        {
            var player = _players.Values.FirstOrDefault(p => p.Uid == uid && p.Created);
            if (player != null) return player;
            var row = _tables["DuelRobots"].AsArray().FirstOrDefault(r => (int)r["Rank"] == uid);
            if (row == null) return null;
            var first = _tables["LoginRndName1s"].AsArray();
            var second = _tables["LoginRndName2s"].AsArray();
            return new Player
            {
                Uid = uid, Created = true, Level = (int)row["Level"], Career = (int)(uid % 3) + 1, Gender = 1, Avatar = 1,
                Name = Text(first[(int)(uid % first.Count)], "Name1") + Text(second[(int)(uid / first.Count % second.Count)], "Name2"),
            };
        }

        private IEnumerable<Player> Robots()
        {
            return _tables["DuelRobots"].AsArray().Select(r => Rival((int)r["Rank"]));
        }

        private IEnumerable<Player> Others(Player player)
        {
            return _players.Values.Where(p => p.Created && p != player && p.ServerId == player.ServerId);
        }

        // Another player as a fight or his profile reads him (EnemyPlayerData, UIUserCheckForm): his player data with only his
        // worn equipment, "i" his uid, and the combat power the lists show.
        private static JsonObject Fighter(Player other)
        {
            var json = other.ToJson(Now());
            json["e"] = new JsonArray(json["e"].AsArray().Where(gear => (int)gear[4] == 1).Select(gear => gear.DeepClone()).ToArray());
            json["i"] = other.Uid;
            json["u"][5] = Power(other);
            return json;
        }

        private static JsonArray Newest(List<JsonArray> list)
        {
            return new JsonArray(list.AsEnumerable().Reverse().Take(20).Select(a => a.DeepClone()).ToArray());
        }

        #endregion

        #region Online PK

        // [tries, tries bought, seconds until the next try comes back]; a try comes back every GameConfigs 1001 minutes.
        private JsonArray PkTriesJson(Player player)
        {
            Daily(player);
            var now = Now();
            var period = Config(PkTimeConfig) * 60L;
            while (player.PkCount < PkTries && player.PkNextTry > 0 && now >= player.PkNextTry)
            {
                player.PkCount++;
                player.PkNextTry = player.PkCount < PkTries ? player.PkNextTry + period : 0;
            }
            return new JsonArray(player.PkCount, player.PkBought, player.PkNextTry > 0 ? player.PkNextTry - now : 0);
        }

        // {y: tries, d: three rivals near the player's level [uid, level, name, vip, avatar, power, [0, class, god suit,
        // god weapon, wing, sword, sword level], title, mystery], b: the tabs' red dots}.
        private JsonObject PkInfo(Player player)
        {
            var near = Others(player).Concat(Robots()).OrderBy(p => Math.Abs(p.Level - player.Level)).Take(6).ToList();
            var rivals = near.OrderBy(p => _random.Next()).Take(3).ToList();
            player.PkRivals = rivals.Select(p => p.Uid).ToList();
            var list = new JsonArray(rivals.Select(p => (JsonNode)new JsonArray(p.Uid, p.Level, p.Name, 0, p.AvatarFrame, Power(p),
                new JsonArray(0, p.Career, 0, 0, 0, 0, 0), 0, 0)).ToArray());
            return Ok(new JsonObject { ["y"] = PkTriesJson(player), ["d"] = list, ["b"] = new JsonArray(0, 0, 0) });
        }

        // The players with PK points, best first.
        private List<Player> PkRanking(Player player)
        {
            return Others(player).Append(player).Where(p => p.PkScore > 0).OrderByDescending(p => p.PkScore).ThenBy(p => p.Uid).ToList();
        }

        // {l: [[points, uid, level, name, vip, avatar, 0, 0 (may be challenged), guild]...], m: [rank (0: none), points, 0, guild]}.
        private JsonObject PkRank(Player player)
        {
            var ranking = PkRanking(player);
            var list = new JsonArray(ranking.Take(50).Select(p => (JsonNode)new JsonArray(p.PkScore, p.Uid, p.Level, p.Name, 0, p.AvatarFrame, 0, 0, "0")).ToArray());
            return Ok(new JsonObject { ["l"] = list, ["m"] = new JsonArray(ranking.IndexOf(player) + 1, player.PkScore, 0, "0") });
        }

        // ?i=<uid>&t=<0 shown rival, 1 from the ranking, 2 revenge>: takes a try, or with none left buys one for
        // tries bought * 5 + 10 diamonds (811: not enough). ret {t: fight token, d: the rival, y: tries, z: tokens}.
        private JsonObject PkEnter(Request request)
        {
            return WithPlayer(request, player =>
            {
                long uid;
                int type;
                long.TryParse(request.Query["i"], out uid);
                int.TryParse(request.Query["t"], out type);
                var rival = uid == player.Uid ? null : Rival(uid);
                var allowed = type == 0 ? player.PkRivals.Contains(uid) : type == 1 ? PkRanking(player).Contains(rival) : type == 2 && player.PkEnemies.Contains(uid);
                if (rival == null || !allowed) return Err(800);
                PkTriesJson(player);   // the tries that came back first
                if (player.PkCount > 0)
                {
                    if (player.PkCount-- == PkTries) player.PkNextTry = Now() + Config(PkTimeConfig) * 60L;
                }
                else
                {
                    if (!Take(player, 9002, player.PkBought * 5 + 10)) return Err(811);
                    player.PkBought++;
                }
                player.PkRival = uid;
                player.PkType = type;
                player.FightToken = Guid.NewGuid().ToString("N");
                return Ok(new JsonObject { ["t"] = player.FightToken, ["d"] = Fighter(rival), ["y"] = PkTriesJson(player), ["z"] = TokensJson(player) });
            });
        }

        // ?w=<1 won, 0 lost> with the fight token of /pk/enter (847 without it). By the rival's level (the first DuelRewards
        // row whose TopLevel is above it): a win gives Gold, Exp, the ChestID chest and the DuelScores points of the rival's
        // PK rank (unranked: the last row), and the rival's PK record shows a defeat and the winner on his revenge list; a
        // loss gives FailGold and FailExp. ret {d: the reward list ([1] and [3] null when empty), its [4] the gold, exp and points, z: tokens}.
        private JsonObject PkResult(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
                player.FightToken = null;
                var rival = Rival(player.PkRival);
                var win = request.Query["w"] == "1";
                var rewards = _tables["DuelRewards"].AsArray();
                var reward = rewards.FirstOrDefault(r => (int)r["TopLevel"] > rival.Level) ?? rewards.LastOrDefault();
                long gold = reward == null ? 0 : (long)reward[win ? "Gold" : "FailGold"];
                long exp = reward == null ? 0 : (long)reward[win ? "Exp" : "FailExp"];
                var tokens = new JsonArray(new JsonArray(9001, gold), new JsonArray(ExpToken, exp));
                var now = Now();
                int chest = 0;
                if (win)
                {
                    var rank = PkRanking(player).IndexOf(rival) + 1;
                    var scores = _tables["DuelScores"].AsArray();
                    var score = scores.FirstOrDefault(r => rank > 0 && (int)r["RankMin"] <= rank && rank <= (int)r["RankMax"]) ?? scores.LastOrDefault();
                    var points = score == null ? 0 : (int)score["Score"];
                    player.PkScore += points;
                    tokens.Add(new JsonArray(ScoreToken, points));
                    chest = reward == null ? 0 : (int)reward["ChestID"];
                    if (player.PkType == 2) player.PkEnemies.Remove(rival.Uid);
                    if (!rival.PkEnemies.Contains(player.Uid)) rival.PkEnemies.Add(player.Uid);
                }
                player.PkRecords.Add(new JsonArray(win ? 1 : 0, 1, rival.Name, rival.AvatarFrame, now));
                rival.PkRecords.Add(new JsonArray(win ? 0 : 1, 0, player.Name, player.AvatarFrame, now));
                var drops = Drops(player, exp, tokens);
                drops[1] = null;   // no consumables, no chest: the result forms read null
                drops[3] = null;
                if (chest > 0 && Row("ItemChests", chest) != null)
                {
                    drops[3] = Give(player, new[] { (chest, 1L) })[3].DeepClone();   // a chest that opens in its OpenTime
                    player.PkEvents.Add(new JsonArray(0, rival.Name, chest, now));
                }
                return Ok(new JsonObject { ["d"] = drops, ["z"] = TokensJson(player) });
            });
        }

        #endregion

        #region Ranked arena and peak arena

        private static bool Cross(Request request)
        {
            return request.Headers["server"] != null;
        }

        // A ladder of uids by rank, the DuelRobots robots first; the player (if any) joins at its end.
        private List<long> Ladder(List<long> ladder, Player player)
        {
            if (ladder.Count == 0) ladder.AddRange(_tables["DuelRobots"].AsArray().OrderBy(r => (int)r["Rank"]).Select(r => (long)(int)r["Rank"]));
            if (player != null && !ladder.Contains(player.Uid)) ladder.Add(player.Uid);
            return ladder;
        }

        // The ranked arena's ladder as its leaderboard reads it (no one joins by looking).
        private List<long> ArenaLadder()
        {
            return Ladder(_arenaLadder, null);
        }

        // The count ranks above the player's (the best count + 1 but him when he is among them).
        private static List<long> Above(List<long> ladder, Player player, int count)
        {
            var rank = ladder.IndexOf(player.Uid) + 1;
            var from = Math.Max(0, Math.Min(rank - count - 1, ladder.Count - count - 1));
            return ladder.Skip(from).Take(rank <= count + 1 ? count + 1 : count).Where(uid => uid != player.Uid).ToList();
        }

        private void Daily(Player player)
        {
            var day = Now() / 86400;
            if (player.ArenaDay == day) return;
            player.ArenaDay = day;
            player.PkBought = 0;
            player.PeakUsed = 0;
            player.PeakRefresh = 0;
        }

        // {l: rivals [power, uid, level, name, vip, avatar, rank, month cards, guild], m: [rank]}.
        private JsonObject ArenaList(Player player)
        {
            var ladder = Ladder(_arenaLadder, player);
            var list = new JsonArray(Above(ladder, player, 4).Select(uid => Rival(uid)).Where(p => p != null)
                .Select(p => (JsonNode)new JsonArray(Power(p), p.Uid, p.Level, p.Name, 0, p.AvatarFrame, ladder.IndexOf(p.Uid) + 1, null, "0")).ToArray());
            return Ok(new JsonObject { ["l"] = list, ["m"] = new JsonArray(ladder.IndexOf(player.Uid) + 1) });
        }

        // ?i=<uid>&r=<his rank>&c=0: 903 when he no longer holds that rank. ret {t: fight token, d: the rival, z: tokens}.
        private JsonObject ArenaEnter(Request request)
        {
            return WithPlayer(request, player => LadderEnter(request, player, Ladder(_arenaLadder, player), false));
        }

        // The same at the peak arena: while no cool-down is on (905), a challenge a day of the five, or one for 50 diamonds
        // (c=1; 811: not enough); it starts the cool-down. ret also y: [challenges left, cool-down seconds].
        private JsonObject PeakEnter(Request request)
        {
            return WithPlayer(request, player => LadderEnter(request, player, Ladder(_peakLadder, player), true));
        }

        private JsonObject LadderEnter(Request request, Player player, List<long> ladder, bool peak)
        {
            long uid;
            int rank;
            long.TryParse(request.Query["i"], out uid);
            int.TryParse(request.Query["r"], out rank);
            var rival = uid == player.Uid ? null : Rival(uid);
            if (rival == null) return Err(800);
            if (ladder.IndexOf(uid) + 1 != rank) return Err(903);
            if (peak)
            {
                Daily(player);
                if (player.PeakCd > Now()) return Err(905);
                if (player.PeakUsed < PeakTries) player.PeakUsed++;
                else if (request.Query["c"] != "1") return Err(800);
                else if (!Take(player, 9002, 50)) return Err(811);
                player.PeakCd = Now() + PeakCdSeconds;
            }
            player.PkRival = uid;
            player.FightToken = Guid.NewGuid().ToString("N");
            var ret = new JsonObject { ["t"] = player.FightToken, ["d"] = Fighter(rival), ["z"] = TokensJson(player) };
            if (peak) ret["y"] = new JsonArray(PeakTries - player.PeakUsed, player.PeakCd - Now());
            return Ok(ret);
        }

        // A won ladder fight: the winner takes the rival's rank when it is better; [rank before, rank after].
        private static JsonArray Climb(List<long> ladder, Player player, long rival, bool win)
        {
            var before = ladder.IndexOf(player.Uid) + 1;
            var other = ladder.IndexOf(rival);
            if (win && other >= 0 && other + 1 < before)
            {
                ladder[other] = player.Uid;
                ladder[before - 1] = rival;
            }
            return new JsonArray(before, ladder.IndexOf(player.Uid) + 1);
        }

        // ?w=<1 won, 0 lost>, the fight token of /arena/enter (847 without it). The ArenaScores row of the player's rank after
        // it gives PlayerGold and PlayerHonor for a win, OpponentGold and OpponentHonor for a loss. ret {d: the reward list
        // (its [4] the gold and the honour), y: [rank before, after], z: tokens}.
        private JsonObject ArenaResult(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
                player.FightToken = null;
                var win = request.Query["w"] == "1";
                var ranks = Climb(_arenaLadder, player, player.PkRival, win);
                var rank = (int)ranks[1];
                var row = _tables["ArenaScores"].AsArray().FirstOrDefault(r => (int)r["RankMin"] <= rank && rank <= (int)r["RankMax"]);
                long gold = row == null ? 0 : (long)row[win ? "PlayerGold" : "OpponentGold"];
                long honor = row == null ? 0 : (long)row[win ? "PlayerHonor" : "OpponentHonor"];
                player.Honor += honor;
                var drops = Drops(player, 0, new JsonArray(new JsonArray(9001, gold), new JsonArray(HonorToken, honor)));
                drops[1] = null;
                drops[3] = null;
                return Ok(new JsonObject { ["d"] = drops, ["y"] = ranks, ["z"] = TokensJson(player) });
            });
        }

        // ?i=<ShopArenas Id>&n=<count>: the row's Item [kind, id, amount] for its Price [9011, honour] each (811: not enough).
        // ret {d: the reward list, z: tokens}.
        private JsonObject ArenaBuy(Request request, Player player)
        {
            int id, count;
            int.TryParse(request.Query["i"], out id);
            int.TryParse(request.Query["n"], out count);
            var row = Row("ShopArenas", id);
            if (row == null || count < 1) return Err(800);
            long price = (long)row["Price"][1] * count;
            if (player.Honor < price) return Err(811);
            player.Honor -= price;
            var item = row["Item"];
            return Ok(new JsonObject { ["d"] = Give(player, new[] { ((int)item[1], (long)item[2] * count) }), ["z"] = TokensJson(player) });
        }

        // Seconds to the season's end: Monday 00:00 UTC.
        private static long SeasonLeft()
        {
            var now = DateTimeOffset.UtcNow;
            var end = now.Date.AddDays(((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7 + 0.0);
            if (end <= now.UtcDateTime) end = end.AddDays(7);
            return (long)(end - now.UtcDateTime).TotalSeconds;
        }

        // Peak arena rivals: [uid, level, name, vip, 0, power, [0, class, god suit, god weapon, wing, sword, sword level],
        // month cards, title, rank, server, 1 when beaten this season].
        private JsonArray PeakRivals(Player player, IEnumerable<long> uids)
        {
            var ladder = Ladder(_peakLadder, player);
            return new JsonArray(uids.Select(uid => Rival(uid)).Where(p => p != null).Select(p => (JsonNode)new JsonArray(p.Uid, p.Level, p.Name, 0, 0,
                Power(p), new JsonArray(0, p.Career, 0, 0, 0, 0, 0), null, 0, ladder.IndexOf(p.Uid) + 1, ServerId, player.PeakKilled.Contains(p.Uid) ? 1 : 0)).ToArray());
        }

        // {s: [rank, used, challenges a day, 0, 0, cool-down seconds, wins, the chests taken, refreshes, season seconds], l: rivals}.
        private JsonObject PeakList(Player player)
        {
            Daily(player);
            var ladder = Ladder(_peakLadder, player);
            var s = new JsonArray(ladder.IndexOf(player.Uid) + 1, player.PeakUsed, PeakTries, 0, 0, Math.Max(0, player.PeakCd - Now()),
                player.PeakKills, Player.Ints(player.PeakBoxes), player.PeakRefresh, SeasonLeft());
            return Ok(new JsonObject { ["s"] = s, ["l"] = PeakRivals(player, Above(ladder, player, 3)) });
        }

        // ?c=1: other rivals, three picked from the twenty ranks above, for (refreshes + 1) * 20 diamonds (811: not enough).
        private JsonObject PeakRefresh(Player player)
        {
            Daily(player);
            if (!Take(player, 9002, (player.PeakRefresh + 1) * 20)) return Err(811);
            player.PeakRefresh++;
            var ladder = Ladder(_peakLadder, player);
            var rank = ladder.IndexOf(player.Uid);
            var pool = ladder.Take(rank).Skip(Math.Max(0, rank - 20)).OrderBy(uid => _random.Next()).Take(3).OrderBy(uid => ladder.IndexOf(uid));
            return Ok(new JsonObject { ["l"] = PeakRivals(player, pool), ["z"] = TokensJson(player) });
        }

        // Clears the cool-down for GameConfigs 1002 diamonds (811: not enough, 800: none to clear).
        private JsonObject PeakUnfreeze(Player player)
        {
            if (player.PeakCd <= Now()) return Err(800);
            if (!Take(player, 9002, Config(ClearCdConfig))) return Err(811);
            player.PeakCd = 0;
            return Ok(new JsonObject { ["z"] = TokensJson(player) });
        }

        // ?i=<chest 1-3>: the PeakArenaChests row 100+i, once the season's wins reach its KillNum; its ItemList [kind, id, amount...].
        private JsonObject PeakBox(Request request, Player player)
        {
            int box;
            int.TryParse(request.Query["i"], out box);
            var row = Row("PeakArenaChests", 100 + box);
            if (row == null || box < 1 || box > 3 || player.PeakBoxes[box - 1] == 1) return Err(800);
            if (player.PeakKills < (int)row["KillNum"]) return Err(800);
            player.PeakBoxes[box - 1] = 1;
            var list = row["ItemList"].AsArray();
            var items = Enumerable.Range(0, list.Count / 3).Select(i => ((int)list[3 * i + 1], (long)(int)list[3 * i + 2]));
            return Ok(new JsonObject { ["d"] = Give(player, items) });
        }

        // ?w=<1 won, 0 lost>: a win counts for the chests, marks the rival beaten and may take his rank; both keep a record.
        // ret {y: [rank before, after], z: tokens}.
        private JsonObject PeakResult(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
                player.FightToken = null;
                var win = request.Query["w"] == "1";
                var rival = Rival(player.PkRival);
                var otherBefore = _peakLadder.IndexOf(rival.Uid) + 1;
                var ranks = Climb(_peakLadder, player, rival.Uid, win);
                if (win)
                {
                    player.PeakKills++;
                    player.PeakKilled.Add(rival.Uid);
                }
                var now = Now();
                player.PeakRecords.Add(new JsonArray(win ? 1 : 0, 1, (int)ranks[0], (int)ranks[1], 0, rival.AvatarFrame, rival.Name, now));
                rival.PeakRecords.Add(new JsonArray(win ? 0 : 1, 0, otherBefore, _peakLadder.IndexOf(rival.Uid) + 1, 0, player.AvatarFrame, player.Name, now));
                return Ok(new JsonObject { ["y"] = ranks, ["z"] = TokensJson(player) });
            });
        }

        // {l: [[rank, uid, level, name, vip, avatar, power, month cards, guild, server]...] the best 50, m: [rank, 0, power]}.
        private JsonObject PeakRank(Player player)
        {
            var ladder = Ladder(_peakLadder, player);
            var list = new JsonArray(ladder.Take(50).Select(uid => Rival(uid)).Where(p => p != null).Select(p => (JsonNode)new JsonArray(
                ladder.IndexOf(p.Uid) + 1, p.Uid, p.Level, p.Name, 0, p.AvatarFrame, Power(p), null, "0", ServerId)).ToArray());
            return Ok(new JsonObject { ["l"] = list, ["m"] = new JsonArray(ladder.IndexOf(player.Uid) + 1, 0, Power(player)) });
        }

        #region King weapons and the peak shop

        // ?t=<weapon 1-3, the class that wields it>: its three ExcaliburQuests conditions (t*100+1..3) [0, target, progress],
        // by their AchivRequires task: 1 the level, 790 the peak arena's wins this season, 791 an item held (target: its id).
        private JsonArray WeaponConditions(Player player, int weapon)
        {
            return new JsonArray(Enumerable.Range(1, 3).Select(i =>
            {
                var quest = Row("ExcaliburQuests", weapon * 100 + i);
                if (quest == null) return (JsonNode)new JsonArray(0, 0, 0);
                int target = (int)quest["TaskNum"];
                long progress = (int)quest["TaskId"] == 1 ? player.Level : (int)quest["TaskId"] == 790 ? player.PeakKills : Amount(player, target);
                return new JsonArray(0, target, progress);
            }).ToArray());
        }

        private Role WeaponRole(Request request, Player player, out int weapon)
        {
            int.TryParse(request.Query["t"], out weapon);
            var career = weapon;
            return player.RoleList().FirstOrDefault(role => role.Career == career);
        }

        // ?t=<weapon>: with its conditions met, takes the held item of the third and gives the class's character the weapon's
        // level 1 (800: no such character or conditions not met, 1032: active already).
        private JsonObject WeaponActivate(Request request, Player player)
        {
            int weapon;
            var role = WeaponRole(request, player, out weapon);
            if (role == null) return Err(800);
            if (role.KingWeaponLevel > 0) return Err(1032);
            var conditions = WeaponConditions(player, weapon);
            for (int i = 0; i < 3; i++)
                if ((long)conditions[i][2] < ((int)Row("ExcaliburQuests", weapon * 100 + i + 1)["TaskId"] == 791 ? 1 : (int)conditions[i][1])) return Err(800);
            if (!Take(player, (int)conditions[2][1], 1)) return Err(800);
            role.KingWeaponLevel = 1;
            return Ok(new JsonObject());
        }

        // ?t=<weapon>&l=<luck charm 1-3, 0 none>&f=<1: protect>: pays the Excaliburs row's UpgradeCost (of this weapon) and the
        // charms, then at UpgradeProb plus the charm's GameConfigs % the level goes up (1033: not active, 811: not enough,
        // 800: top level). ret {s: 1 up 0 not, l: level, z: tokens}.
        private JsonObject WeaponLevelUp(Request request, Player player)
        {
            int weapon, charm;
            var role = WeaponRole(request, player, out weapon);
            int.TryParse(request.Query["l"], out charm);
            if (role == null) return Err(800);
            if (role.KingWeaponLevel == 0) return Err(1033);
            var row = Row("Excaliburs", role.KingWeaponLevel);
            if (row == null || Row("Excaliburs", role.KingWeaponLevel + 1) == null) return Err(800);
            var costs = JsonNode.Parse((string)row["UpgradeCost"])[weapon - 1].AsArray().Select(c => ((int)c[1], (long)c[2])).ToList();
            if (charm > 0) costs.Add((38 + charm, 1));
            if (request.Query["f"] == "1") costs.Add((WeaponProtectItem, 1));
            if (costs.Any(c => Amount(player, c.Item1) < c.Item2)) return Err(811);
            foreach (var (id, amount) in costs) Take(player, id, amount);
            var chance = (double)row["UpgradeProb"] + (charm > 0 ? Config(WeaponRateConfig + charm - 1) / 100.0 : 0);
            var up = _random.NextDouble() < chance;
            if (up) role.KingWeaponLevel++;
            return Ok(new JsonObject { ["s"] = up ? 1 : 0, ["l"] = role.KingWeaponLevel, ["z"] = TokensJson(player) });
        }

        // ?t=<weapon>&s=<1 wield, 0 put away> (1033: not active).
        private JsonObject WeaponPut(Request request, Player player)
        {
            int weapon;
            var role = WeaponRole(request, player, out weapon);
            if (role == null) return Err(800);
            if (role.KingWeaponLevel == 0) return Err(1033);
            role.HandKingWeapon = request.Query["s"] == "1";
            return Ok(new JsonObject());
        }

        // The peak shop's goods: [PeakShops Id, 0, 0, stock left to this player].
        private JsonObject PeakShop(Player player)
        {
            return Ok(new JsonArray(_tables["PeakShops"].AsArray().Select(row => (JsonNode)new JsonArray((int)row["Id"], 0, 0,
                (int)row["Inventory"] - (player.PeakShopBought.TryGetValue((int)row["Id"], out var bought) ? bought : 0))).ToArray()));
        }

        // ?t=<PeakShops Id>&a=<count>: the row's Item [kind, id, amount] for its Price [kind, token, price] each, within the stock
        // (800: more than the stock, 811: not enough). ret {d: the reward list, z: tokens}.
        private JsonObject PeakShopBuy(Request request, Player player)
        {
            int id, count;
            int.TryParse(request.Query["t"], out id);
            int.TryParse(request.Query["a"], out count);
            var row = Row("PeakShops", id);
            if (row == null || count < 1) return Err(800);
            var bought = player.PeakShopBought.TryGetValue(id, out var held) ? held : 0;
            if (bought + count > (int)row["Inventory"]) return Err(800);
            var price = JsonNode.Parse((string)row["Price"]);
            var item = JsonNode.Parse((string)row["Item"]);
            if (!Take(player, (int)price[1], (long)price[2] * count)) return Err(811);
            player.PeakShopBought[id] = bought + count;
            return Ok(new JsonObject { ["d"] = Give(player, new[] { ((int)item[1], (long)item[2] * count) }), ["z"] = TokensJson(player) });
        }

        #endregion

        #region King battle

        // ?: [state, seconds to the battle's end, king uid, name, level, vip, guild id, guild name, seconds held, cool-down
        // seconds, the player's worships today, the king's worships, 1 if the player took his guild's benefits, 1 if he is a
        // guild chairman, the king's team (his guild's players, him first) or null].
        private JsonObject KingInfo(Player player)
        {
            var now = Now();
            var throne = Throne;
            var state = KingState(now);
            var king = throne.King > 0 ? PlayerByUid(throne.King) : null;
            var team = king == null ? null : new JsonArray(Team(king).Select(p => (JsonNode)Fighter(p)).ToArray());
            return Ok(new JsonArray(state, state == 1 ? Math.Max(0, throne.Start + KingParam(3) * 60 - now) : 0, throne.King, king?.Name, king?.Level ?? 0, 0,
                king?.Guild?.Id ?? 0, king?.Guild?.Name, king == null ? 0 : now - throne.Since, Math.Max(0, throne.FrozenUntil - now),
                player.KingWorshipDay == now / 86400 ? 1 : 0, throne.Worships, player.KingBenefitsOf == throne.Since && king != null ? 1 : 0,
                IsChairman(player) ? 1 : 0, team));
        }

        private long KingParam(int id)
        {
            var row = Row("RoyalContendParams", id);
            return row == null ? 0 : long.Parse((string)row["Value"]);
        }

        // 1 battling (from the server's start, RoyalContendParams 3 minutes long, or until a king has held the throne for
        // param 4 seconds), 2 over.
        private int KingState(long now)
        {
            var throne = Throne;
            if (throne.Start == 0) throne.Start = now;
            var held = throne.King > 0 && now - throne.Since >= KingParam(4);
            var over = held || now >= throne.Start + KingParam(3) * 60;
            if (over && !throne.Crowned && throne.King > 0)
            {
                throne.Crowned = true;
                var king = PlayerByUid(throne.King);
                KingLog(102, king.Guild?.Name, king.Name);
            }
            return over ? 2 : 1;
        }

        private static bool IsChairman(Player player)
        {
            return player.Guild != null && player.Guild.Members.Any(m => m.Uid == player.Uid && m.Title == 3);
        }

        // A guild's fighters: the player and four more of his guild.
        private List<Player> Team(Player player)
        {
            var others = player.Guild == null ? new List<Player>() : player.Guild.Members.Where(m => m.Uid != player.Uid).Select(m => PlayerByUid(m.Uid)).Where(p => p != null).Take(4).ToList();
            others.Insert(0, player);
            return others;
        }

        private void KingLog(int type, params string[] names)
        {
            Throne.Logs.Add(new JsonArray(type, new JsonArray(names.Select(n => (JsonNode)(n ?? string.Empty)).ToArray()), Now()));
        }

        // A guild chairman takes the empty throne (1003: the battle is over, 1005: it has a king, 800: not a chairman).
        private JsonObject KingEnter(Player player)
        {
            var now = Now();
            if (KingState(now) != 1) return Err(1003);
            if (Throne.King > 0) return Err(1005);
            if (!IsChairman(player)) return Err(800);
            Throne.King = player.Uid;
            Throne.Since = now;
            KingLog(4, player.Guild.Name, player.Name);
            return Ok(new JsonObject());
        }

        // A chairman challenges the king's team with his own (1003: over, 1007: no king, 800: not a chairman or the king
        // himself); while the throne cools down, for RoyalContendParams 6 diamonds (811: not enough).
        // ret {t: fight token, p: his team, e: the king's, i: 0 (no inspire)}, each fighter with "i" his uid.
        private JsonObject KingFight(Player player)
        {
            var now = Now();
            if (KingState(now) != 1) return Err(1003);
            var king = Throne.King > 0 ? PlayerByUid(Throne.King) : null;
            if (king == null) return Err(1007);
            if (!IsChairman(player) || king == player) return Err(800);
            if (Throne.FrozenUntil > now && !Take(player, 9002, KingParam(6))) return Err(811);
            player.PkRival = king.Uid;
            player.FightToken = Guid.NewGuid().ToString("N");
            JsonArray Fighters(Player leader) => new JsonArray(Team(leader).Select(p => (JsonNode)Fighter(p)).ToArray());
            return Ok(new JsonObject { ["t"] = player.FightToken, ["p"] = Fighters(player), ["e"] = Fighters(king), ["i"] = 0, ["z"] = TokensJson(player) });
        }

        // ?w=<1 won, 0 lost> with the fight token: a win takes the throne (if the same king still holds it; it then cools
        // down a minute); 20000 gold for a win, 5000 for a loss. ret {d: the reward list, z: tokens}.
        private JsonObject KingResult(Request request, Player player)
        {
            if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
            player.FightToken = null;
            var win = request.Query["w"] == "1";
            var king = PlayerByUid(player.PkRival);
            KingLog(win ? 2 : 3, player.Guild?.Name, player.Name, king?.Guild?.Name, king?.Name);
            if (win && Throne.King == player.PkRival && KingState(Now()) == 1)
            {
                Throne.King = player.Uid;
                Throne.Since = Now();
                Throne.FrozenUntil = Now() + 60;
            }
            var drops = Drops(player, 0, new JsonArray(new JsonArray(9001, win ? 20000L : 5000L)));
            drops[1] = null;
            drops[3] = null;
            return Ok(new JsonObject { ["d"] = drops, ["z"] = TokensJson(player) });
        }

        // Once the battle is over, once a day: worships the king for 100 辉煌之证 and 10000 gold (1004: battling, 1007: no
        // king, 1008: done today).
        private JsonObject KingWorship(Player player)
        {
            var now = Now();
            if (KingState(now) != 2) return Err(1004);
            var king = Throne.King > 0 ? PlayerByUid(Throne.King) : null;
            if (king == null) return Err(1007);
            if (player.KingWorshipDay == now / 86400) return Err(1008);
            player.KingWorshipDay = now / 86400;
            Throne.Worships++;
            KingLog(101, player.Name, king.Name);
            return Ok(new JsonObject { ["d"] = Give(player, new[] { (9007, 100L), (9001, 10000L) }) });
        }

        // Once the battle is over, a member of the king's guild takes the guild's benefits (RoyalContendParams 10) once a reign.
        private JsonObject KingBenefits(Player player)
        {
            if (KingState(Now()) != 2) return Err(1004);
            if (!BenefitsDue(player)) return Err(800);
            player.KingBenefitsOf = Throne.Since;
            var list = JsonNode.Parse(Row("RoyalContendParams", 10)["Value"].ToString()).AsArray();
            return Ok(new JsonObject { ["d"] = Give(player, list.Select(item => ((int)item[1], (long)item[2]))) });
        }

        // The king's guild's benefits not yet taken by the player.
        private bool BenefitsDue(Player player)
        {
            var king = Throne.King > 0 ? PlayerByUid(Throne.King) : null;
            return king != null && player.Guild != null && king.Guild == player.Guild && player.KingBenefitsOf != Throne.Since;
        }

        // [1, seconds to its end] while the throne is fought for (the button's countdown); once over, [3, 0] (its red dot)
        // while the player's guild holds benefits he has not taken, else [0, 0].
        private JsonNode KingBadge(Player player)
        {
            var now = Now();
            if (KingState(now) == 1) return new JsonArray(1, Math.Max(0, Throne.Start + KingParam(3) * 60 - now));
            return new JsonArray(BenefitsDue(player) ? 3 : 0, 0);
        }

        // ?i=<KingShops row, by its place>&a=<count>: its Item [kind, id, amount] for its Price [kind, 9007, price] each.
        private JsonObject KingShopBuy(Request request, Player player)
        {
            int index, count;
            int.TryParse(request.Query["i"], out index);
            int.TryParse(request.Query["a"], out count);
            var rows = _tables["KingShops"].AsArray();
            if (index < 0 || index >= rows.Count || count < 1) return Err(800);
            var price = JsonNode.Parse((string)rows[index]["Price"]);
            var item = JsonNode.Parse((string)rows[index]["Item"]);
            if (!Take(player, (int)price[1], (long)price[2] * count)) return Err(811);
            return Ok(new JsonObject { ["d"] = Give(player, new[] { ((int)item[1], (long)item[2] * count) }), ["z"] = TokensJson(player) });
        }

        #endregion

        // ?i=<uid>&s=<server>: a kept player or an arena robot as his profile reads him (his player data); 803: none.
        private JsonObject PeakPlayer(Request request)
        {
            long uid;
            long.TryParse(request.Query["i"], out uid);
            var player = Rival(uid);
            return player == null ? Err(803) : Ok(Fighter(player));
        }

        #endregion
    }
}
