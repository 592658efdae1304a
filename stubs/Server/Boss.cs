// Stand-in for the game servers' world boss, rift dungeons and endless tower: the players' attempts, cleared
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
        public long BossDamage;                                                // a kept fighter's damage to each world boss as it opens
        public int BossFight;                                                  // the world boss the player has entered (0: none)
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

    // A world boss of the stand-in's schedule: open from OpenAt to CloseAt; a limited one (HpType 2) dies once its damage
    // reaches its Hp, DyingUntil ending it. Damages, inspiration ends and revive cool-downs by player uid.
    public class WorldBossFight
    {
        public int Id;
        public int HpType;
        public int Tid;
        public long Hp;
        public long OpenAt;
        public long CloseAt;
        public long DyingUntil;
        public long Killer;
        public bool Fought;   // the kept fighters have struck
        public Dictionary<long, long> Damages = new Dictionary<long, long>();
        public Dictionary<long, long> Inspired = new Dictionary<long, long>();
        public Dictionary<long, long> Revive = new Dictionary<long, long>();

        public long Total => Damages.Values.Sum();

        // BossStatus at that time: 0 alive, 1 dying, 2 dead, 3 the activity's end.
        public int Status(long now)
        {
            return now >= CloseAt ? 3 : DyingUntil == 0 ? 0 : now < DyingUntil ? 1 : 2;
        }

        public List<long> Ranking()
        {
            return Damages.Where(d => d.Value > 0).OrderByDescending(d => d.Value).ThenBy(d => d.Key).Select(d => d.Key).ToList();
        }
    }

    public partial class GameServers
    {
        // The world bosses take turns: a growth boss (limited Hp), an infinite one ranked by damage, an infinite one
        // rewarding the damage; each opens BossLead seconds after the last ended and lasts its config's Time.
        private static readonly (int HpType, int Tid)[] BossTurns = { (2, 101), (1, 1), (1, 10) };
        private const int BossLead = 30, BossDying = 10, BossReviveCd = 10, BossInspireCost = 20, BossReviveCost = 10;
        private WorldBossFight _worldBoss, _lastBoss;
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
            // The world boss's requests; another boss's id (a guild boss's, Guild.cs) goes on to the route set before.
            WorldBossRoute("/boss/info", (p, r, b) => Ok(BossInfo(p, b)));
            WorldBossRoute("/boss/enter", BossEnter);
            WorldBossRoute("/boss/damage", BossDamageReport);
            WorldBossRoute("/boss/record", (p, r, b) => Ok(BossRecord(b)));
            WorldBossRoute("/boss/inspire", (p, r, b) => BossPay(p, b, BossInspireCost, () => b.Inspired[p.Uid] = Math.Max(Now(), Get(b.Inspired, p.Uid)) + 60));
            WorldBossRoute("/boss/unfreeze", (p, r, b) => BossPay(p, b, BossReviveCost, () => b.Revive.Remove(p.Uid)));
            var exit = _routes.TryGetValue("/boss/exit", out var guildExit) ? guildExit : null;
            _routes["/boss/exit"] = r => WithPlayer(r, p =>
            {
                p.BossFight = 0;
                return exit == null ? Ok(new JsonObject()) : exit(r);
            });
            var badges = _routes["/user/badge"];
            _routes["/user/badge"] = r => WithPlayer(r, p =>
            {
                var answer = badges(r);
                if ((int)answer["err"] == 0 && answer["ret"].AsObject().ContainsKey(LimitBossDot)) answer["ret"][LimitBossDot] = WorldBoss().Id;
                return answer;
            });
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

        #region World boss

        private const string LimitBossDot = "17";   // RedDotType.LimitBoss: the world boss's id

        private void WorldBossRoute(string path, Func<Player, Request, WorldBossFight, JsonObject> answer)
        {
            var other = _routes.TryGetValue(path, out var before) ? before : null;
            _routes[path] = r => BossById(r) is WorldBossFight boss ? WithPlayer(r, p => answer(p, r, boss)) : other != null ? other(r) : Err(916);
        }

        private static long Get(Dictionary<long, long> values, long key)
        {
            return values.TryGetValue(key, out var value) ? value : 0;
        }

        private JsonNode BossRow(WorldBossFight boss)
        {
            return Row(boss.HpType == 2 ? "BossGrowths" : "BossInfinites", boss.Tid);
        }

        // The world boss of now: the next one of the turns once the last has ended (its rewards mailed).
        private WorldBossFight WorldBoss()
        {
            var now = Now();
            if (_worldBoss == null) _worldBoss = NewBoss(1, 0, now + BossLead);
            while (_worldBoss.Status(now) == 3)
            {
                BossRewards(_worldBoss);
                _lastBoss = _worldBoss;
                _worldBoss = NewBoss(_lastBoss.Id + 1, _lastBoss.Id % BossTurns.Length, _lastBoss.CloseAt + BossLead);
            }
            if (!_worldBoss.Fought && now >= _worldBoss.OpenAt)
            {
                _worldBoss.Fought = true;
                foreach (var fighter in _players.Values.Where(p => p.Created && p.BossDamage > 0)) BossHit(_worldBoss, fighter, fighter.BossDamage, _worldBoss.OpenAt);
            }
            return _worldBoss;
        }

        private WorldBossFight NewBoss(int id, int turn, long openAt)
        {
            var boss = new WorldBossFight { Id = id, HpType = BossTurns[turn].HpType, Tid = BossTurns[turn].Tid, OpenAt = openAt };
            var row = BossRow(boss);
            boss.CloseAt = openAt + (int)row["Time"];
            if (boss.HpType == 2) boss.Hp = (long)row["Hp"];
            return boss;
        }

        // ?b=<the boss's id>: the running world boss or the one just ended.
        private WorldBossFight BossById(Request request)
        {
            var current = WorldBoss();
            var id = request.Query["b"];
            return id == current.Id.ToString() ? current : _lastBoss != null && id == _lastBoss.Id.ToString() ? _lastBoss : null;
        }

        // Damage to a boss, an inspired player's counting 20% more; a limited boss's last blow starts its dying.
        private void BossHit(WorldBossFight boss, Player player, long damage, long now)
        {
            if (Get(boss.Inspired, player.Uid) > now) damage += damage / 5;
            boss.Damages[player.Uid] = Get(boss.Damages, player.Uid) + damage;
            if (boss.HpType == 2 && boss.DyingUntil == 0 && boss.Total >= boss.Hp)
            {
                boss.DyingUntil = now + BossDying;
                boss.CloseAt = Math.Min(boss.CloseAt, boss.DyingUntil);
                boss.Killer = player.Uid;
            }
        }

        // {b: {t: config id, h: BossHPType, s: BossStatus, d: its damage, o: its opening (unix seconds), c: seconds to its end,
        // e: seconds of dying left}, p: [the player's place, damage, inspiration's end, revive cool-down's end], r: the first
        // [uid, frame*10000+avatar, name, damage] (null: none), n: now}.
        private JsonObject BossInfo(Player player, WorldBossFight boss)
        {
            var now = Now();
            var ranking = boss.Ranking();
            var first = ranking.Count == 0 ? null : PlayerByUidOrNull(ranking[0]);
            return new JsonObject
            {
                ["b"] = new JsonObject
                {
                    ["t"] = boss.Tid, ["h"] = boss.HpType, ["s"] = boss.Status(now), ["d"] = boss.Total, ["o"] = boss.OpenAt,
                    ["c"] = Math.Max(0, boss.CloseAt - now), ["e"] = boss.DyingUntil == 0 ? 0 : Math.Max(0, boss.DyingUntil - now)
                },
                ["p"] = new JsonArray(ranking.IndexOf(player.Uid) + 1, Get(boss.Damages, player.Uid), Get(boss.Inspired, player.Uid), Get(boss.Revive, player.Uid)),
                ["r"] = first == null ? null : new JsonArray(first.Uid, first.AvatarFrame, first.Name, Get(boss.Damages, first.Uid)),
                ["n"] = now,
            };
        }

        private Player PlayerByUidOrNull(long uid)
        {
            return _players.Values.FirstOrDefault(p => p.Uid == uid);
        }

        // The damage ranking: [[name, damage, uid]...], the most first.
        private JsonArray BossRecord(WorldBossFight boss)
        {
            return new JsonArray(boss.Ranking().Select(uid => (JsonNode)new JsonArray(PlayerByUidOrNull(uid)?.Name ?? string.Empty, Get(boss.Damages, uid), uid)).ToArray());
        }

        // ?b=<boss>&t=<0 by hand, 1 auto>: into the open boss's fight, a revive cool-down starting. ret {t: fight token};
        // 916: not open (not yet, ended, dead) or still cooling down.
        private JsonObject BossEnter(Player player, Request request, WorldBossFight boss)
        {
            var now = Now();
            if (boss != _worldBoss || now < boss.OpenAt || boss.Status(now) != 0 || Get(boss.Revive, player.Uid) > now) return Err(916);
            boss.Revive[player.Uid] = now + BossReviveCd;
            player.BossFight = boss.Id;
            player.FightToken = Guid.NewGuid().ToString("N");
            return Ok(new JsonObject { ["t"] = player.FightToken });
        }

        // ?b=<boss>&v=<damage>, the fight token in the "token" header: the damage dealt since the last report. ret {};
        // 847: not in this boss's fight, 916: the boss no longer takes damage.
        private JsonObject BossDamageReport(Player player, Request request, WorldBossFight boss)
        {
            long damage;
            if (player.BossFight != boss.Id || player.FightToken == null || request.Headers["token"] != player.FightToken
                || !long.TryParse(request.Query["v"], out damage) || damage <= 0) return Err(847);
            var now = Now();
            if (boss.Status(now) != 0) return Err(916);
            BossHit(boss, player, damage, now);
            return Ok(new JsonObject());
        }

        // ?b=<boss>: pays the diamonds for inspiration or a cleared cool-down while the boss is on. ret {z: tokens};
        // 810: not enough diamonds, 916: the boss is not on.
        private JsonObject BossPay(Player player, WorldBossFight boss, int cost, Action paid)
        {
            if (boss != _worldBoss || boss.Status(Now()) >= 2) return Err(916);
            if (!Take(player, 9002, cost)) return Err(810);
            paid();
            return Ok(new JsonObject { ["z"] = TokensJson(player) });
        }

        // The ended boss's rewards by mail: by place (a growth boss's Reward if killed, else RewardFail, times its
        // RewardRate; its killer also the row Tid/100*100+99) or by damage (BossInfiniteDamageRewards), the rows of a boss
        // starting at its own Id (a growth boss's at Tid/100*100+1) up to where the places (the damages: going down) start again.
        private void BossRewards(WorldBossFight boss)
        {
            var name = (string)Row("Monsters", (int)BossRow(boss)["BossId"])["MonsterName"];
            var ranking = boss.Ranking();
            var byDamage = boss.HpType == 1 && (int)BossRow(boss)["RewardType"] == 2;
            var table = boss.HpType == 2 ? "BossGrowthRankRewards" : byDamage ? "BossInfiniteDamageRewards" : "BossInfiniteRankRewards";
            var rows = BossRewardRows(table, boss.HpType == 2 ? boss.Tid / 100 * 100 + 1 : boss.Tid, byDamage ? "DamageMin" : "RankMin", byDamage ? -1 : 1);
            var rate = boss.HpType == 2 ? (double)BossRow(boss)["RewardRate"] : 1;
            for (int i = 0; i < ranking.Count; i++)
            {
                var player = PlayerByUidOrNull(ranking[i]);
                var damage = Get(boss.Damages, ranking[i]);
                var row = rows.FirstOrDefault(r => byDamage ? damage >= (long)r["DamageMin"] && ((long)r["DamageMax"] < 0 || damage <= (long)r["DamageMax"])
                    : i + 1 >= (int)r["RankMin"] && i + 1 <= (int)r["RankMax"]);
                if (player == null || row == null) continue;
                var reward = boss.HpType == 2 && boss.Killer == 0 ? row["RewardFail"] : row["Reward"];
                SendMail(player, byDamage ? 302 : 301, new[] { name, byDamage ? damage.ToString() : (i + 1).ToString() }, BossRewardItems(reward, rate));
            }
            var killer = boss.Killer == 0 ? null : PlayerByUidOrNull(boss.Killer);
            if (killer != null) SendMail(killer, 303, new[] { name }, BossRewardItems(Row(table, boss.Tid / 100 * 100 + 99)["Reward"], rate));
        }

        // A boss's rows of a reward table: from its first row on, while the places go up (order 1; the damages down: -1).
        private List<JsonNode> BossRewardRows(string table, int first, string key, int order)
        {
            var rows = _tables[table].AsArray().OrderBy(r => (int)r["Id"]).SkipWhile(r => (int)r["Id"] != first).ToList();
            return rows.Take(1).Concat(rows.Zip(rows.Skip(1)).TakeWhile(p => order * (double)p.Second[key] > order * (double)p.First[key]).Select(p => p.Second)).ToList();
        }

        // [form, id, amount] triples as mail attachments [form, id, amount].
        private static IEnumerable<long[]> BossRewardItems(JsonNode reward, double rate)
        {
            var values = reward.AsArray().Select(v => (long)v).ToList();
            return Enumerable.Range(0, values.Count / 3).Select(i => new[] { values[3 * i], values[3 * i + 1], (long)(values[3 * i + 2] * rate) }).Where(item => item[2] > 0).ToList();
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
