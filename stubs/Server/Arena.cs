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

        public int AvatarFrame => 10000 + Avatar;
    }

    public partial class GameServers
    {
        public const int PkTries = 10;
        private const int PkTimeConfig = 1001;    // GameConfigs: minutes for a PK try to come back
        private const int PkRankType = 3;         // CommonRankType.RankPlayerKill
        private const int PkCategory = 2;         // CateGory.PK
        private const int ScoreToken = 9021;
        private const int ExpToken = 9003;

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
            var rankList = _routes.TryGetValue("/rank/list", out var other) ? other : null;
            _routes["/rank/list"] = r => r.Query["t"] == PkRankType.ToString() && r.Query["c"] == PkCategory.ToString() || rankList == null
                ? WithPlayer(r, PkRank) : rankList(r);
        }

        #region Players and robots

        private long Minutes(int configId)
        {
            var row = Row("GameConfigs", configId);
            return row == null ? 0 : (long)row["Value"] * 60;
        }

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

        // The combat power the rival lists show (the client works out the fighters' own from their level and gear).
        private static long Power(Player player)
        {
            return player.Level * 1000L;
        }

        // A rival as the fight reads him (EnemyPlayerData): his player data, with the combat power the lists show.
        private static JsonObject Fighter(Player rival)
        {
            var json = rival.ToJson(Now());
            json["u"][5] = Power(rival);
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
            var now = Now();
            var period = Math.Max(60, Minutes(PkTimeConfig));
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
                var tries = PkTriesJson(player);
                if (player.PkCount > 0)
                {
                    if (player.PkCount-- == PkTries) player.PkNextTry = Now() + Math.Max(60, Minutes(PkTimeConfig));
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
                    player.Chests[chest] = (player.Chests.TryGetValue(chest, out var held) ? held : 0) + 1;
                    drops[3] = new JsonArray(new JsonArray(chest, 1));
                    player.PkEvents.Add(new JsonArray(0, rival.Name, chest, now));
                }
                return Ok(new JsonObject { ["d"] = drops, ["z"] = TokensJson(player) });
            });
        }

        #endregion
    }
}
