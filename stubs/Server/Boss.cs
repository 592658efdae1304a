// Stand-in for the game servers' world boss, rift dungeons and endless tower (issue 18): the players' attempts, cleared
// stages and rewards, by the config tables of data/setting.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        public Dictionary<int, int> RiftUsed = new Dictionary<int, int>();     // attempts used today: by rift type, the VIP rift by stage id
        public Dictionary<int, int> RiftBought = new Dictionary<int, int>();   // attempts bought today, by rift type
        public List<int> RiftCleared = new List<int>();                        // type * 1000 + stage id, in the order cleared
        public long RiftDay;                                                   // the day (days since 1970) the counts are of
        public int RiftFight;                                                  // the stage of the fight entered: type * 1000 + stage id
        public int TowerLevel = 1;                                             // the endless tower's floor to challenge
        public int TowerFight;                                                 // the floor of the fight entered
        public int[] TowerTimes = new int[4];                                  // today's free challenges, free sweeps, paid challenges, paid sweeps
        public long TowerDay;

        // /infinite/info: [floor, [challenges, sweeps] free today, [challenges, sweeps] paid today].
        public JsonArray TowerJson()
        {
            var today = (long)(DateTime.UtcNow.Date - DateTime.UnixEpoch).TotalDays;
            if (TowerDay != today) TowerTimes = new int[4];
            TowerDay = today;
            return new JsonArray(TowerLevel, Ints(TowerTimes.Take(2)), Ints(TowerTimes.Skip(2)));
        }
    }

    public partial class GameServers
    {
        private const int VipRift = 1, EquipRift = 2, TowerRift = 6;   // RiftType
        private static readonly string[] RiftTables = { null, "DungeonVips", "DungeonEquipments", "DungeonGolds", "DungeonFeathers", "DungeonItems" };

        partial void AddBossRoutes()
        {
            _routes["/quest/badge"] = r => WithPlayer(r, p => Ok(Player.Ints(Enumerable.Range(1, 6).Select(t => RiftDot(p, t)))));
            _routes["/quest/list"] = r => WithPlayer(r, p => RiftType(r) is int t ? Ok(RiftList(p, t)) : Err(800));
            _routes["/quest/purchase"] = r => WithPlayer(r, p => RiftPurchase(p, r));
            _routes["/quest/enter"] = r => WithPlayer(r, p => RiftEnter(p, r));
            _routes["/quest/sweep"] = r => WithPlayer(r, p => RiftSweep(p, r));
            _routes["/quest/fight"] = r => WithPlayer(r, p => RiftFight(p, r));
            _routes["/infinite/info"] = r => WithPlayer(r, p => Ok(p.TowerJson()));
            _routes["/infinite/enter"] = r => WithPlayer(r, p => TowerEnter(p, r));
            _routes["/infinite/result"] = r => WithPlayer(r, p => TowerResult(p, r));
            _routes["/infinite/sweep"] = r => WithPlayer(r, p => TowerSweep(p));
            var ranks = _routes["/rank/list"];
            _routes["/rank/list"] = r => r.Query["t"] == TowerRank ? WithPlayer(r, TowerRanking) : ranks(r);
        }


        #region Rift

        private int? RiftType(Request request)
        {
            int type;
            return int.TryParse(request.Query["t"], out type) && type >= VipRift && type < RiftTables.Length ? type : null;
        }

        private void RiftNewDay(Player player)
        {
            var day = Today();
            if (player.RiftDay == day) return;
            player.RiftDay = day;
            player.RiftUsed.Clear();
            player.RiftBought.Clear();
        }

        // The attempts a day: the dungeon's Count, and the VIP's DungeonTimeList (by type, from the equipment rift) or
        // DungeonVipTime (by VIP stage) on top.
        private int RiftMax(Player player, int type, int stage)
        {
            var vip = player.Vip > 0 ? Row("Vips", player.Vip) : null;
            var extra = vip == null ? 0 : type == VipRift ? (int)vip["DungeonVipTime"][stage - 101] : (int)vip["DungeonTimeList"][type - 2];
            return (int)Row("Dungeons", type)["Count"] + extra;
        }

        private int RiftLeft(Player player, int type, int stage)
        {
            RiftNewDay(player);
            var key = type == VipRift ? stage : type;
            return RiftMax(player, type, stage) + (player.RiftBought.TryGetValue(type, out var bought) ? bought : 0)
                - (player.RiftUsed.TryGetValue(key, out var used) ? used : 0);
        }

        private int RiftDot(Player player, int type)
        {
            var dungeon = Row("Dungeons", type);
            if (dungeon == null || player.Level < (int)dungeon["Level"] || player.Vip < (int)dungeon["Vip"]) return 0;
            if (type == TowerRift) return TowerLeft(player) > 0 ? 1 : 0;
            if (type == VipRift) return Enumerable.Range(101, (int)dungeon["StageNum"]).Any(s => player.Vip >= (int)Row("DungeonVips", s)["Vip"] && RiftLeft(player, type, s) > 0) ? 1 : 0;
            return RiftLeft(player, type, 0) > 0 ? 1 : 0;
        }

        // The VIP rift: the attempts left of each stage; another: [the stages cleared (null for none), attempts left, bought].
        private JsonArray RiftList(Player player, int type)
        {
            if (type == VipRift) return Player.Ints(Enumerable.Range(101, (int)Row("Dungeons", type)["StageNum"]).Select(s => RiftLeft(player, type, s)));
            var cleared = player.RiftCleared.Where(c => c / 1000 == type).Select(c => c % 1000).ToList();
            return new JsonArray(cleared.Count == 0 ? null : Player.Ints(cleared), RiftLeft(player, type, 0), player.RiftBought.TryGetValue(type, out var bought) ? bought : 0);
        }

        // ?t=<type>: one more attempt for (bought so far) * 5 + 15 diamonds, as the client shows it. ret {y: [attempts left,
        // bought], z: tokens}; 800: the dungeon sells none, 802: not enough diamonds.
        private JsonObject RiftPurchase(Player player, Request request)
        {
            if (!(RiftType(request) is int type) || type == VipRift || (int)Row("Dungeons", type)["CanBuy"] != 1) return Err(800);
            RiftNewDay(player);
            var bought = player.RiftBought.TryGetValue(type, out var b) ? b : 0;
            if (!Take(player, 9002, bought * 5 + 15)) return Err(802);
            player.RiftBought[type] = bought + 1;
            return Ok(new JsonObject { ["y"] = new JsonArray(RiftLeft(player, type, 0), bought + 1), ["z"] = TokensJson(player) });
        }

        // The stage row of ?i=<stage>&t=<type> the player may fight: open by level (the VIP rift: by VIP), and in a dungeon
        // whose stages go one after another, at most the one after the last cleared; null if not.
        private JsonNode RiftStage(Player player, Request request, out int type, out int stage)
        {
            type = RiftType(request) ?? 0;
            if (!int.TryParse(request.Query["i"], out stage) || type == 0) return null;
            var dungeon = Row("Dungeons", type);
            var row = Row(RiftTables[type], stage);
            if (row == null || player.Level < (int)dungeon["Level"] || player.Vip < (int)dungeon["Vip"]) return null;
            if (type == EquipRift) return stage % 100 - 10 >= 1 && stage / 100 <= Math.Max(player.Level, 1) / 10 + (player.Level % 10 >= 7 ? 1 : 0) ? row : null;
            if (type == VipRift ? player.Vip < (int)row["Vip"] : player.Level < (int)row["Level"]) return null;
            var t = type;
            if ((int)dungeon["IsContinue"] == 1 && stage - 100 > player.RiftCleared.Count(c => c / 1000 == t) + 1) return null;
            return row;
        }

        // ?i=<stage>&t=<type>: ret {t: the fight token}; 840: no attempts left, 803: the equipment rift's stone (item 1)
        // missing, 800: a stage not open. The equipment rift takes its stone on entering.
        private JsonObject RiftEnter(Player player, Request request)
        {
            if (RiftStage(player, request, out var type, out var stage) == null) return Err(800);
            if (RiftLeft(player, type, stage) <= 0) return Err(840);
            if (type == EquipRift && !Take(player, 1, 1)) return Err(803);
            player.RiftFight = type * 1000 + stage;
            player.FightToken = Guid.NewGuid().ToString("N");
            return Ok(new JsonObject { ["t"] = player.FightToken });
        }

        // One clear's rewards: the stage's DropList ([[form, id, amount]...]); the equipment rift's gold between DropGoldMin
        // and DropGoldMax and its equipment (DropEquipList: id, quality).
        private IEnumerable<(int, long)> RiftRewards(int type, JsonNode row)
        {
            if (type != EquipRift)
            {
                foreach (var drop in JsonNode.Parse((string)row["DropList"]).AsArray()) yield return ((int)drop[1], (long)drop[2]);
                yield break;
            }
            yield return (9001, _random.Next((int)row["DropGoldMin"], (int)row["DropGoldMax"] + 1));
            var equipment = row["DropEquipList"].AsArray();
            for (int i = 0; i + 1 < equipment.Count; i += 2) yield return ((int)equipment[i], 1);
        }

        private JsonArray RiftClear(Player player, int type, int stage, JsonNode row, int times)
        {
            var key = type == VipRift ? stage : type;
            player.RiftUsed[key] = (player.RiftUsed.TryGetValue(key, out var used) ? used : 0) + times;
            if (!player.RiftCleared.Contains(type * 1000 + stage)) player.RiftCleared.Add(type * 1000 + stage);
            return Give(player, Enumerable.Range(0, times).SelectMany(_ => RiftRewards(type, row)).ToList());
        }

        // ?w=<1 won, 0 lost>, the fight token in the "token" header (847 without it), a win with the battle log: one target
        // must have taken the boss's Hp (1037: an invalid battle). A win uses an attempt: ret {y: [attempts left], d: rewards};
        // a loss: ret {}.
        private JsonObject RiftFight(Player player, Request request)
        {
            if (player.FightToken == null || request.Headers["token"] != player.FightToken || player.RiftFight == 0) return Err(847);
            int type = player.RiftFight / 1000, stage = player.RiftFight % 1000;
            var row = Row(RiftTables[type], stage);
            player.FightToken = null;
            player.RiftFight = 0;
            if (request.Query["w"] != "1") return Ok(new JsonObject());
            if (HitDamage(request) < (double)row["Hp"]) return Err(1037);
            var rewards = RiftClear(player, type, stage, row, 1);
            return Ok(new JsonObject { ["y"] = new JsonArray(RiftLeft(player, type, stage)), ["d"] = rewards });
        }

        // ?i=<stage>&t=<type>&a=<times>: clears a stage cleared before that many times at once (the equipment rift for a stone
        // each). ret {y: [attempts left], d: rewards}; 839: not cleared yet, 840: fewer attempts left, 803: fewer stones.
        private JsonObject RiftSweep(Player player, Request request)
        {
            var row = RiftStage(player, request, out var type, out var stage);
            int times;
            if (row == null || !int.TryParse(request.Query["a"], out times) || times < 1 || (int)Row("Dungeons", type)["CanSweep"] != 1) return Err(800);
            if (!player.RiftCleared.Contains(type * 1000 + stage)) return Err(839);
            if (RiftLeft(player, type, stage) < times) return Err(840);
            if (type == EquipRift && !Take(player, 1, times)) return Err(803);
            var rewards = RiftClear(player, type, stage, row, times);
            return Ok(new JsonObject { ["y"] = new JsonArray(RiftLeft(player, type, stage)), ["d"] = rewards });
        }

        #endregion

        #region Tower

        private const string TowerRank = "7";   // CommonRankType.RankTower

        // Free challenges left today (GameConfig 1501 a day).
        private int TowerLeft(Player player)
        {
            player.TowerJson();
            return Config(1501) - player.TowerTimes[0];
        }

        // Past the free ones (1501 challenges, 1511 sweeps a day) each costs 1502 diamonds and 1503 more for each one bought.
        private int TowerCost(Player player, bool sweep)
        {
            player.TowerJson();
            var free = Config(sweep ? 1511 : 1501) - player.TowerTimes[sweep ? 1 : 0];
            return free > 0 ? 0 : Config(1502) + player.TowerTimes[sweep ? 3 : 2] * Config(1503);
        }

        // ?l=<floor>&t=<0 free, 1 diamonds>: the floor to challenge, or with VIP (GameConfig 155) a jump up to the next
        // eighth floor (a reborn's TopTower at most). ret {t: fight token (the "token" header), y: tower info, z: tokens};
        // 800: another floor, 810: not enough diamonds.
        private JsonObject TowerEnter(Player player, Request request)
        {
            int level;
            var top = (int)Row("Reborns", 0)["TopTower"];
            var jump = Math.Min(top, (player.TowerLevel + 7) / 8 * 8);
            if (!int.TryParse(request.Query["l"], out level) || Row("EndlessTowers", level) == null
                || level != player.TowerLevel && (player.Vip < Config(155) || level != jump)) return Err(800);
            var cost = TowerCost(player, false);
            if ((request.Query["t"] == "0") != (cost == 0)) return Err(800);
            if (!Take(player, 9002, cost)) return Err(810);
            player.TowerTimes[cost == 0 ? 0 : 2]++;
            player.TowerFight = level;
            player.FightToken = Guid.NewGuid().ToString("N");
            var info = player.TowerJson();
            info[0] = level;
            return Ok(new JsonObject { ["t"] = player.FightToken, ["y"] = info, ["z"] = TokensJson(player) });
        }

        // ?w=<1 won>&t=<time>&token=<HMAC-SHA1 of "w=..&t=.." with the secret>, a win with the battle log: the floor's boss
        // must have taken its Hp (1037). A win goes up past the floor with its FirstDrop: ret {y: tower info, d: rewards};
        // 847: a bad signature or fight token.
        private JsonObject TowerResult(Player player, Request request)
        {
            var signed = "w=" + request.Query["w"] + "&t=" + request.Query["t"];
            if (request.Session.Secret == null || request.Query["token"] != Crypto.Sign(request.Session.Secret, signed)) return Err(847);
            if (player.FightToken == null || request.Headers["token"] != player.FightToken || player.TowerFight == 0) return Err(847);
            var row = Row("EndlessTowers", player.TowerFight);
            player.FightToken = null;
            var won = request.Query["w"] == "1";
            if (won && HitDamage(request) < (double)row["Hp"]) return Err(1037);
            var rewards = new JsonArray();
            if (won)
            {
                player.TowerLevel = Math.Max(player.TowerLevel, player.TowerFight + 1);
                var drop = row["FirstDrop"].AsArray();
                rewards = Give(player, Enumerable.Range(0, drop.Count / 3).Select(i => ((int)drop[3 * i + 1], (long)drop[3 * i + 2])).ToList());
            }
            player.TowerFight = 0;
            return Ok(new JsonObject { ["y"] = player.TowerJson(), ["d"] = rewards });
        }

        // The treasure of the highest floor cleared (its TreasuryDrop), once free a day, then for diamonds. ret {y: tower info,
        // d: rewards, z: tokens}; 800: no floor cleared, 810: not enough diamonds.
        private JsonObject TowerSweep(Player player)
        {
            if (player.TowerLevel <= 1) return Err(800);
            var cost = TowerCost(player, true);
            if (!Take(player, 9002, cost)) return Err(810);
            player.TowerTimes[cost == 0 ? 1 : 3]++;
            var drops = JsonNode.Parse((string)Row("EndlessTowers", player.TowerLevel - 1)["TreasuryDrop"]).AsArray();
            var rewards = Give(player, drops.Select(d => ((int)d[1], (long)d[2])).ToList());
            return Ok(new JsonObject { ["y"] = player.TowerJson(), ["d"] = rewards, ["z"] = TokensJson(player) });
        }

        // The tower's ranking (/rank/list?t=7): the floors cleared, in RankTopItem's row; m: [the player's place, floors].
        private JsonObject TowerRanking(Player player)
        {
            var ranking = _players.Values.Where(p => p.ServerId == player.ServerId && p.Created && p.TowerLevel > 1)
                .OrderByDescending(p => p.TowerLevel).ThenBy(p => p.Uid).Take(50).ToList();
            var rows = ranking.Select(p => (JsonNode)new JsonArray(p.TowerLevel - 1, p.Uid, p.Level, p.Name, 0, p.AvatarFrame, 0, new JsonArray(), "0"));
            var me = new JsonArray(ranking.IndexOf(player) + 1, player.TowerLevel - 1, 0, "0");
            return Ok(new JsonObject { ["l"] = new JsonArray(rows.ToArray()), ["m"] = me });
        }

        #endregion
    }
}
