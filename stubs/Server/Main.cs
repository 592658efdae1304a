// Stand-in for the game servers: the main screen's requests: the main-line goal, the online-time reward, the
// offline reward at /user/enter, the session-start activity boards and the red dots' values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        public int AchievementId = 1;   // the main-line goal (MainQuests) shown, "guide"; 0 when all are done
        public int OnlineIndex;         // online-time rewards (OnlineRewards) claimed, "o"[0]
        public long OnlineFrom;         // when the online time for the next reward started (the last enter or claim)
        public long LastSeen;           // the last request; a kept player's "LastSeen": 1 was away long ago
        public int FightStage;          // the stage whose boss fight /stage/enter opened (the current one, or a passed one)

        public static JsonArray OnlineRewardRows = new JsonArray();   // the OnlineRewards table

        // "o": [rewards claimed, seconds still to be online for the next]; null once all are claimed.
        public JsonArray OnlineJson(long now)
        {
            var row = OnlineRewardRows.FirstOrDefault(r => (int)r["Id"] == OnlineIndex + 1);
            return row == null ? null : new JsonArray(OnlineIndex, (int)Math.Max(0, OnlineFrom + (int)row["Time"] - now));
        }
    }

    public partial class GameServers
    {
        private const long OfflineMinSeconds = 60;          // away less than this: no offline reward
        private const long OfflineMaxSeconds = 8 * 3600;    // the idle fight goes on for at most this long
        private const int OfflineWaveSeconds = 10;          // one wave of the current stage cleared every this many seconds

        // The server's red dots (/user/badge) by kind (the client's RedDotType): its value for the player (a number, or the
        // array a kind reads, e.g. KingBattle's [state, seconds left]); a kind no area registered here is 0. Each area may
        // add its kinds in its Add...Routes.
        private readonly Dictionary<int, Func<Player, JsonNode>> _badges = new Dictionary<int, Func<Player, JsonNode>>();

        partial void AddMainRoutes()
        {
            _routes["/user/badge"] = Badges;
            _badges[3] = p => Mails(p).Any(m => m.State == 0 || m.State != 2 && m.Items.Count > 0) ? 1 : 0;  // MailRed: unread or unclaimed
            Player.OnlineRewardRows = _tables["OnlineRewards"].AsArray();
            _routes["/achievement/guide"] = AchievementGuide;
            _routes["/achievement/next"] = AchievementNext;
            _routes["/user/online"] = OnlineReward;
            _routes["/server/board"] = r => Ok(new JsonArray(_tables["ActivityBoards"].AsArray().Where(OnNow).Select(b => (JsonNode)(int)b["Id"]).ToArray()));
        }

        // ?t=<kind>,<kind>...: ret {kind: value} (-1, the client asleep, asks nothing).
        private JsonObject Badges(Request request)
        {
            return WithPlayer(request, player =>
            {
                var ret = new JsonObject();
                foreach (var kind in (request.Query["t"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Where(k => k >= 0))
                    ret[kind.ToString()] = _badges.TryGetValue(kind, out var badge) ? badge(player) : 0;
                return Ok(ret);
            });
        }

        // A board with no OpenTime/EndTime is always on; else between them ("yyyy-MM-dd HH:mm:ss").
        private static bool OnNow(JsonNode board)
        {
            DateTime open, end;
            var now = DateTime.Now;
            return (!DateTime.TryParse(Text(board, "OpenTime"), out open) || open <= now) && (!DateTime.TryParse(Text(board, "EndTime"), out end) || now < end);
        }

        // The goal's progress toward its TargetNum, by its TargetId (TaskType): 1 the role's level, 2 and 69 the stages passed.
        private static int AchievementProgress(Player player, JsonNode quest)
        {
            switch ((int)quest["TargetId"])
            {
                case 1: return player.Level;
                case 2:
                case 69: return player.StageId - 1;
                default: return 0;
            }
        }

        // ?i=<goal id>: ret [goal id, progress]; 800 if it is not the player's goal.
        private JsonObject AchievementGuide(Request request)
        {
            return WithPlayer(request, player =>
            {
                var quest = Row("MainQuests", player.AchievementId);
                if (quest == null || request.Query["i"] != player.AchievementId.ToString()) return Err(800);
                return Ok(new JsonArray(player.AchievementId, AchievementProgress(player, quest)));
            });
        }

        // ?i=<goal id>: claims the reward of a reached goal and moves to the next one: ret {z: tokens, d: the reward list,
        // n: [next goal id, its progress] (0 when none is left)}. 800: not the player's goal; 1032: not reached yet.
        private JsonObject AchievementNext(Request request)
        {
            return WithPlayer(request, player =>
            {
                var quest = Row("MainQuests", player.AchievementId);
                if (quest == null || request.Query["i"] != player.AchievementId.ToString()) return Err(800);
                if (AchievementProgress(player, quest) < (int)quest["TargetNum"]) return Err(1032);
                var reward = JsonNode.Parse(Text(quest, "Reward")).AsArray().Select(r => ((int)r[1], (long)(int)r[2]));
                var given = Give(player, reward);
                player.AchievementId = (int)quest["Next"];
                var next = Row("MainQuests", player.AchievementId);
                var n = next == null ? new JsonArray(0, 0) : new JsonArray(player.AchievementId, AchievementProgress(player, next));
                return Ok(new JsonObject { ["z"] = TokensJson(player), ["d"] = given, ["n"] = n });
            });
        }

        // Claims the next online-time reward once the player has been online its Time: ret {d: the reward list}.
        // 800: none left; 1033: not yet.
        private JsonObject OnlineReward(Request request)
        {
            return WithPlayer(request, player =>
            {
                var row = Row("OnlineRewards", player.OnlineIndex + 1);
                if (row == null) return Err(800);
                if (Now() - player.OnlineFrom < (int)row["Time"]) return Err(1033);
                var ids = row["Reward"].AsArray().Select(v => (int)v).ToArray();
                var items = new List<(int, long)>();
                for (int i = 0; i + 2 < ids.Length; i += 3) items.Add((ids[i + 1], ids[i + 2]));
                player.OnlineIndex++;
                player.OnlineFrom = Now();
                return Ok(new JsonObject { ["d"] = Give(player, items) });
            });
        }

        // At /user/enter: the online timer starts, and a player away for a while gets what the idle fight on the current
        // stage brought meanwhile (capped): answer c 1, t seconds away, p 1 if the role levelled up, g [[items], [equipment
        // counts by quality], [chests], [gold, 0, exp]], which UIOfflineRewardForm shows; /user/info then brings the totals.
        private void EnterRewards(Player player, JsonObject answer)
        {
            long now = Now(), away = player.LastSeen > 0 ? Math.Min(now - player.LastSeen, OfflineMaxSeconds) : 0;
            player.OnlineFrom = now;
            player.LastSeen = now;
            JsonNode stage, drop;
            if (!player.Created || away < OfflineMinSeconds || !_stages.TryGetValue(player.StageId, out stage) || !_stageDrops.TryGetValue(player.StageId, out drop)) return;
            long enemies = away / OfflineWaveSeconds * (int)stage["wave"];
            long exp = enemies * (long)drop["Exp"];
            long gold = (long)(enemies * (double)drop["DropCoinProp"] * ((int)drop["DropCoinMin"] + (int)drop["DropCoinMax"]) / 2);
            int level = player.Level;
            Drops(player, exp, new JsonArray(new JsonArray(9001, gold)));
            answer["c"] = 1;
            answer["t"] = away;
            answer["p"] = player.Level > level ? 1 : 0;
            answer["g"] = new JsonArray(new JsonArray(), new JsonArray(0, 0, 0, 0, 0), new JsonArray(), new JsonArray(gold, 0, exp));
        }
    }
}
