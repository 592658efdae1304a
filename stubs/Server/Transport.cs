// Stand-in for the game servers (see GameServers.cs): the escort (cars on the road of the cross-server address, robbing
// them) and the defend-home event. The other cars are those of the other players the server keeps (data/players.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    // A car on the road: its quality (Escorts Id), when it arrives, and what robbers took of it.
    public class EscortCar
    {
        public int Car;
        public bool Double;
        public bool Insured;
        public long End;                                   // 0 in the players' file: it has just left
        public int Lost;                                   // permille of the reward the robbers took
        public List<long> Robbers = new List<long>();      // who robbed it (one try each)
        [JsonIgnore] public long LockedUntil;              // a rob fight on it is under way
    }

    public partial class Player
    {
        public EscortCar Escort;                                            // the own car (null: none)
        public bool EscortAuto;                                             // a car that arrives leaves again, of the same quality
        public int Escorts;                                                 // escorts started today
        public int Robs;                                                    // robs tried today
        [JsonIgnore] public int EscortRefreshes;                            // road refreshes today
        [JsonIgnore] public long EscortDay;                                 // the day those counts are of (the file's: today)
        [JsonIgnore] public List<long> Road = new List<long>();             // the cars the road shows (uids)
        [JsonIgnore] public (long Uid, int Ratio) RobOffer;                 // the car looked at, and the permille a rob of it brings
        [JsonIgnore] public long RobTarget;                                 // the owner of the car being robbed
        public List<JsonArray> EscortLog = new List<JsonArray>();           // [event (0 arrived, 1 robbed), car, double, robber, permille, time, 0]
        [JsonIgnore] public readonly List<JsonArray> RobLog = new List<JsonArray>();    // [1, car, double, owner, permille, time, 1]
        [JsonIgnore] public readonly List<JsonArray> Arrived = new List<JsonArray>();   // the last arrival's entries, not yet shown

        public int DefendScore;                                             // this defend event's score (the file's: the running one's)
        public int DefendKills;                                             // and its kills
        [JsonIgnore] public int DefendEvent;                                // the event those are of (0: the file's)
        [JsonIgnore] public int DefendProcess = 1;                          // the monster now fought: 1 normal, 2 elite, 3 boss
        [JsonIgnore] public int DefendStep;                                 // those of that kind killed in this round
        [JsonIgnore] public int DefendSkip;                                 // 1 elites skipped, 2 bosses skipped
        public string[] DefendHp = { "100", "100", "100" };                 // the roles' hp % at the last report (a fight starts with it)
        [JsonIgnore] public long DefendInspired;                            // inspired (more damage) until
        [JsonIgnore] public long DefendCoolDown;                            // after a death, may enter again from
    }

    // A defend-home event: its difficulty (Defends Id), when it opens and closes, its state (DefenceStatus) and the kills
    // of all who defend.
    public class DefendEvent
    {
        public int Id;
        public int Level;
        public long Open;
        public long Close;
        public int Status;
        public int Kills;
    }

    public partial class GameServers
    {
        private const int EscortItemConfig = 3001;   // GameConfigs: the escort order's item id
        private const int EscortVipConfig = 3002;    // the VIP level that auto-escorts
        private const int RoadConfig = 3003;         // cars the road shows, the own one included
        private const int EscortCountConfig = 3021;  // 3021-3023 free escorts a day, the price of one more, its increase
        private const int RobCountConfig = 3031;     // 3031-3033 the same for robs
        private const int RefreshCountConfig = 3041; // 3041-3043 the same for road refreshes
        private const int RobLockSeconds = 180;

        partial void AddTransportRoutes()
        {
            _routes["/escort/list"] = r => WithPlayer(r, EscortList);
            _routes["/escort/refresh"] = r => WithPlayer(r, EscortRefresh);
            _routes["/escort/info"] = r => WithPlayer(r, p => EscortInfo(r, p));
            _routes["/escort/escort"] = r => WithPlayer(r, p => EscortStart(r, p));
            _routes["/escort/cancel"] = r => WithPlayer(r, EscortCancel);
            _routes["/escort/auto"] = r => WithPlayer(r, EscortAutoSwitch);
            _routes["/escort/record"] = r => WithPlayer(r, p => EscortRecord(r, p));
            _routes["/escort/enter"] = r => WithPlayer(r, p => RobEnter(r, p));
            _routes["/escort/result"] = r => WithPlayer(r, p => RobResult(r, p));
            _routes["/defend/info"] = r => WithPlayer(r, DefendInfo);
            _routes["/defend/enter"] = r => WithPlayer(r, DefendEnter);
            _routes["/defend/fight"] = r => WithPlayer(r, p => DefendFight(r, p));
            _routes["/defend/unfreeze"] = r => WithPlayer(r, DefendUnfreeze);
            _routes["/defend/inspire"] = r => WithPlayer(r, DefendInspire);
            _routes["/defend/skip"] = r => WithPlayer(r, p => DefendSkip(r, p));
            _routes["/defend/record"] = r => WithPlayer(r, p => Ok(new JsonArray(DefendRanking().Select(d => (JsonNode)DefendRow(d)).ToArray())));
        }

        #region Escort

        // The price of one more (escort, rob, refresh) once the free ones of the day are used: base + (used - free) * increase.
        private int Price(int config, int used)
        {
            return used < Config(config) ? 0 : Config(config + 1) + (used - Config(config)) * Config(config + 2);
        }

        private void EscortDaily(Player player)
        {
            var day = Now() / 86400;
            if (player.EscortDay == day) return;
            if (player.EscortDay != 0)
            {
                player.Escorts = 0;
                player.Robs = 0;
                player.EscortRefreshes = 0;
            }
            player.EscortDay = day;
        }

        // A car leaves now: double in the double times (GameConfigs 3013-3016, HHMM of the server's clock).
        private EscortCar NewCar(int car, bool insured)
        {
            var now = DateTime.Now.Hour * 100 + DateTime.Now.Minute;
            var dbl = now >= Config(3013) && now < Config(3014) || now >= Config(3015) && now < Config(3016);
            return new EscortCar { Car = car, Double = dbl, Insured = insured, End = Now() + (int)Row("Escorts", car)["CostTime"] * 60 };
        }

        // The car's reward, times the permille (and 2 if double).
        private IEnumerable<(int Id, long Amount)> CarReward(EscortCar car, int permille)
        {
            return JsonNode.Parse(Text(Row("Escorts", car.Car), "CarReward")).AsArray()
                .Select(r => ((int)r[1], (long)r[2] * permille * (car.Double ? 2 : 1) / 1000));
        }

        // The player's car, arrived or not: an arrived car gives what the robbers left, its entries go to the log and the
        // arrival summary, and with auto on the next one of that quality leaves (if the day's free escorts and the orders allow).
        private Player Settled(Player player)
        {
            EscortDaily(player);
            var car = player.Escort;
            if (car == null) return player;
            if (car.End == 0) car.End = Now() + (int)Row("Escorts", car.Car)["CostTime"] * 60;
            if (car.End > Now()) return player;
            player.Escort = null;
            Give(player, CarReward(car, 1000 - car.Lost));
            var arrival = new JsonArray(0, car.Car, car.Double ? 1 : 0, "", car.Lost, car.End, 0);
            player.EscortLog.Add(arrival);
            player.Arrived.Clear();
            player.Arrived.Add(arrival.DeepClone().AsArray());
            player.Arrived.AddRange(player.EscortLog.Where(e => (int)e[0] == 1 && (long)e[5] >= car.End - (int)Row("Escorts", car.Car)["CostTime"] * 60
                && (long)e[5] <= car.End).Select(e => e.DeepClone().AsArray()));
            var cost = (int)Row("Escorts", car.Car)["CostItem"];
            if (player.EscortAuto && Price(EscortCountConfig, player.Escorts) == 0 && Take(player, Config(EscortItemConfig), cost))
            {
                player.Escorts++;
                player.Escort = NewCar(car.Car, car.Insured);
            }
            else player.EscortAuto = false;
            return player;
        }

        // The other players' cars on the road (the kept players', theirs settled too).
        private List<Player> CarsOnRoad(Player player)
        {
            return _players.Values.Where(p => p.Created && p != player && Settled(p).Escort != null).ToList();
        }

        // {u: [car (0 none), double, escorts, robs, refreshes today, arrival, now, auto], s: [[uid, name, car, double, robbed, arrival]]}.
        private JsonObject EscortList(Player player)
        {
            var car = Settled(player).Escort;
            var road = CarsOnRoad(player);
            player.Road = player.Road.Where(uid => road.Any(p => p.Uid == uid)).ToList();
            foreach (var other in road.Where(p => !player.Road.Contains(p.Uid)))
                if (player.Road.Count < Config(RoadConfig) - 1) player.Road.Add(other.Uid);
            var now = Now();
            var cars = new JsonArray(player.Road.Select(uid => road.First(p => p.Uid == uid)).Select(p => (JsonNode)new JsonArray(
                p.Uid, p.Name, p.Escort.Car, p.Escort.Double ? 1 : 0, p.Escort.Robbers.Count, p.Escort.End)).ToArray());
            return Ok(new JsonObject
            {
                ["u"] = new JsonArray(car?.Car ?? 0, car != null && car.Double ? 1 : 0, player.Escorts, player.Robs, player.EscortRefreshes,
                    car?.End ?? now, now, player.EscortAuto ? 1 : 0),
                ["s"] = cars,
            });
        }

        // Another set of cars on the road (at random); free a few times a day, then for diamonds.
        private JsonObject EscortRefresh(Player player)
        {
            EscortDaily(player);
            if (!Take(player, 9002, Price(RefreshCountConfig, player.EscortRefreshes))) return Err(811);
            player.EscortRefreshes++;
            var road = CarsOnRoad(player).OrderBy(p => _random.Next()).ToList();
            player.Road = road.Take(Config(RoadConfig) - 1).Select(p => p.Uid).ToList();
            return Ok(new JsonObject { ["z"] = TokensJson(player) });
        }

        // A car on the road that may be robbed, or its error: 972 not on the road, 974 arrived, 976 robbed to the limit, 975
        // robbed by this player already.
        private int Robbable(Player player, Player owner)
        {
            if (owner == null || owner == player || owner.Escort == null) return 972;
            if (owner.Escort.End <= Now()) return 974;
            if (owner.Escort.Robbers.Contains(player.Uid)) return 975;
            if (owner.Escort.Robbers.Count >= (int)Row("Escorts", owner.Escort.Car)["LoseTimes"]) return 976;
            return 0;
        }

        // ?i=<uid>: {i: [car, double, permille a rob brings (GetMin-GetMax; the own car's: what the robbers left)], d: [uid, level,
        // name, vip, power, 0, [role, class, suit, god weapon, wing, by excalibur, excalibur], 0, guild]}.
        private JsonObject EscortInfo(Request request, Player player)
        {
            long.TryParse(request.Query["i"], out var uid);
            var owner = _players.Values.FirstOrDefault(p => p.Uid == uid && p.Created);
            var error = owner == null || Settled(owner).Escort == null ? 972 : owner == player ? 0 : Robbable(player, owner);
            if (error != 0 && error != 975 && error != 976) return Err(error);
            var row = Row("Escorts", owner.Escort.Car);
            var ratio = owner == player ? 1000 - owner.Escort.Lost
                : (int)Math.Round(1000 * ((double)row["GetMin"] + _random.NextDouble() * ((double)row["GetMax"] - (double)row["GetMin"])));
            player.RobOffer = (uid, ratio);
            var role = owner.RoleList().FirstOrDefault();
            return Ok(new JsonObject
            {
                ["i"] = new JsonArray(owner.Escort.Car, owner.Escort.Double ? 1 : 0, ratio),
                ["d"] = new JsonArray(owner.Uid, owner.Level, owner.Name, owner.Vip, Power(owner), 0,
                    new JsonArray(role?.Id ?? 1, owner.Career, role?.SuitId ?? 0, 0, 0, 0, 0), 0, "0"),
            });
        }

        // ?l=<car>&s=<1 insured>: takes the escort's price (after the free ones), the car's orders and the insurance.
        // 971: a car is on the road already. {y: [escorts today, orders left], z: tokens}.
        private JsonObject EscortStart(Request request, Player player)
        {
            if (Settled(player).Escort != null) return Err(971);
            int.TryParse(request.Query["l"], out var car);
            var row = Row("Escorts", car);
            if (row == null) return Err(800);
            var insured = request.Query["s"] == "1";
            var item = Config(EscortItemConfig);
            var diamonds = Price(EscortCountConfig, player.Escorts) + (insured ? (int)row["Insurance"] : 0);
            if (Amount(player, item) < (int)row["CostItem"]) return Err(812);
            if (!Take(player, 9002, diamonds)) return Err(811);
            Take(player, item, (int)row["CostItem"]);
            player.Escorts++;
            player.Escort = NewCar(car, insured);
            return Ok(new JsonObject { ["y"] = new JsonArray(player.Escorts, Amount(player, item)), ["z"] = TokensJson(player) });
        }

        // The own car leaves the road; nothing of what it cost comes back. 972: no car.
        private JsonObject EscortCancel(Player player)
        {
            if (Settled(player).Escort == null) return Err(972);
            player.Escort = null;
            player.EscortAuto = false;
            return Ok(new JsonObject());
        }

        // Auto-escort on or off, from the VIP level GameConfigs 3002 names, while a car is on the road.
        private JsonObject EscortAutoSwitch(Player player)
        {
            if (player.Vip < Config(EscortVipConfig)) return Err(800);
            if (Settled(player).Escort == null) return Err(972);
            player.EscortAuto = !player.EscortAuto;
            return Ok(new JsonArray(player.EscortAuto ? 1 : 0));
        }

        // ?t=0 the escort log, 1 the robbery log (newest first), 2 the last arrival's entries once (then none).
        private JsonObject EscortRecord(Request request, Player player)
        {
            Settled(player);
            if (request.Query["t"] != "2") return Ok(Newest(request.Query["t"] == "1" ? player.RobLog : player.EscortLog));
            var arrived = new JsonArray(player.Arrived.Select(e => (JsonNode)e.DeepClone()).ToArray());
            player.Arrived.Clear();
            return Ok(arrived);
        }

        // ?i=<uid>: a rob fight on that car (locked for the fight: 973), the day's free robs first, then for diamonds.
        // {t: the fight token, d: the owner as the fight reads him, z: tokens}.
        private JsonObject RobEnter(Request request, Player player)
        {
            EscortDaily(player);
            long.TryParse(request.Query["i"], out var uid);
            var owner = _players.Values.FirstOrDefault(p => p.Uid == uid && p.Created);
            var error = owner == null ? 972 : Robbable(player, Settled(owner));
            if (error != 0) return Err(error);
            if (owner.Escort.LockedUntil > Now()) return Err(973);
            if (!Take(player, 9002, Price(RobCountConfig, player.Robs))) return Err(811);
            player.Robs++;
            owner.Escort.LockedUntil = Now() + RobLockSeconds;
            if (player.RobOffer.Uid != uid) EscortInfo(request, player);
            player.RobTarget = uid;
            player.FightToken = Guid.NewGuid().ToString("N");
            return Ok(new JsonObject { ["t"] = player.FightToken, ["d"] = Fighter(owner), ["z"] = TokensJson(player) });
        }

        // ?w=<1 won, 0 lost> with the fight token (847 without it). A win brings the offered permille of the car's reward and
        // takes LoseMin-LoseMax of it from the owner (half of that if insured); both logs note the try. {d: rewards, z: tokens}.
        private JsonObject RobResult(Request request, Player player)
        {
            if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
            player.FightToken = null;
            var owner = _players.Values.FirstOrDefault(p => p.Uid == player.RobTarget && p.Created);
            var car = owner?.Escort;
            if (car == null) return Err(974);
            car.LockedUntil = 0;
            car.Robbers.Add(player.Uid);
            var win = request.Query["w"] == "1";
            var now = Now();
            int lost = 0, got = 0;
            JsonArray drops = null;
            if (win)
            {
                var row = Row("Escorts", car.Car);
                lost = (int)Math.Round(1000 * ((double)row["LoseMin"] + _random.NextDouble() * ((double)row["LoseMax"] - (double)row["LoseMin"])));
                if (car.Insured) lost /= 2;
                car.Lost += lost;
                got = player.RobOffer.Uid == owner.Uid ? player.RobOffer.Ratio : 0;
                drops = Give(player, CarReward(car, got));
                drops[1] = null;
                drops[3] = null;
            }
            owner.EscortLog.Add(new JsonArray(1, car.Car, car.Double ? 1 : 0, player.Name, lost, now, 0));
            player.RobLog.Add(new JsonArray(1, car.Car, car.Double ? 1 : 0, owner.Name, got, now, 1));
            player.RobOffer = (0, 0);
            return Ok(new JsonObject { ["d"] = drops, ["z"] = TokensJson(player) });
        }

        #endregion

        #region Defend home

        private const int DefendMinutes = 30;        // an event lasts that long
        private const int DefendCoolDown = 30;       // seconds after a death before entering again
        private const int UnfreezePrice = 10, InspirePrice = 20, InspireSeconds = 60, SkipElitePrice = 20, SkipBossPrice = 30;
        private DefendEvent _defend;

        // The next defend event opens in that many minutes (the operator's call: a run's argument defend=<minutes>, or a test's),
        // at the difficulty after the last one's (one up if it was cleared).
        public void OpenDefend(int minutes)
        {
            lock (_lock)
            {
                var last = _defend;
                var open = Now() + minutes * 60L;
                var levels = _tables["Defends"].AsArray().Count;
                _defend = new DefendEvent
                {
                    Id = (last?.Id ?? 0) + 1, Open = open, Close = open + DefendMinutes * 60,
                    Level = last == null ? 1 : Math.Min(levels, last.Level + (last.Status == 1 ? 1 : 0)),
                };
                _defend.Kills = _players.Values.Sum(p => Defender(p).DefendKills);
            }
        }

        // The player's part in the running event: a part of an earlier one starts over.
        private Player Defender(Player player)
        {
            if (player.DefendEvent == 0) player.DefendEvent = _defend.Id;
            if (player.DefendEvent == _defend.Id) return player;
            player.DefendEvent = _defend.Id;
            player.DefendScore = player.DefendKills = player.DefendStep = player.DefendSkip = 0;
            player.DefendProcess = 1;
            player.DefendHp = new[] { "100", "100", "100" };
            player.DefendInspired = player.DefendCoolDown = 0;
            return player;
        }

        // The event's state now: cleared once the kills reach its troops (Data), over at its close; either way the ranking's
        // rewards go out by mail (DefendRewards by place, the -1 row to the others; won or lost, times the level's Reward).
        private DefendEvent Defend()
        {
            var defend = _defend;
            if (defend == null || defend.Status != 0) return defend;
            var row = Row("Defends", defend.Level);
            if (defend.Kills >= (int)row["Data"]) defend.Status = 1;
            else if (Now() >= defend.Close) defend.Status = 2;
            else return defend;
            var ranking = DefendRanking();
            for (int i = 0; i < ranking.Count; i++)
            {
                var reward = _tables["DefendRewards"].AsArray().FirstOrDefault(r => (int)r["RankMin"] <= i + 1 && i + 1 <= (int)r["RankMax"])
                    ?? _tables["DefendRewards"].AsArray().FirstOrDefault(r => (int)r["RankMin"] == -1);
                if (reward == null) continue;
                var items = JsonNode.Parse(Text(reward, defend.Status == 1 ? "RewardWin" : "RewardFail")).AsArray()
                    .Select(t => new[] { (long)t[0], (long)t[1], (long)((long)t[2] * (double)row["Reward"]) });
                SendMail(ranking[i], 0, new string[0], items, "守卫家园奖励",
                    "守卫家园" + (defend.Status == 1 ? "成功" : "失败") + "，你的积分排名第" + (i + 1) + "，请查收奖励。");
            }
            return defend;
        }

        // Who took part, best score first.
        private List<Player> DefendRanking()
        {
            return _defend == null ? new List<Player>() : _players.Values.Where(p => p.Created && (Defender(p).DefendScore > 0 || p.DefendKills > 0))
                .OrderByDescending(p => p.DefendScore).ThenBy(p => p.Uid).ToList();
        }

        // A ranking row: [name, score, level, monster fought, power, uid, frame*10000+avatar, vip, month cards (null: none)].
        private static JsonArray DefendRow(Player player)
        {
            return new JsonArray(player.Name, player.DefendScore, player.Level, player.DefendProcess, Power(player), player.Uid, player.AvatarFrame, player.Vip, null);
        }

        // {l: difficulty, s: state, k: kills, o: opens, c: closes, p: [place (0 none), skips, [roles' hp %], score, kills, monster
        // fought, inspired until, cool-down until, now], r: the first place [uid, frame*10000+avatar, name, score] or null}.
        // 913: no event on (none, or it is over: cleared or closed).
        private JsonObject DefendInfo(Player player)
        {
            var defend = Defend();
            if (defend == null || defend.Status != 0) return Err(913);
            Defender(player);
            var ranking = DefendRanking();
            var top = ranking.FirstOrDefault();
            return Ok(new JsonObject
            {
                ["l"] = defend.Level, ["s"] = defend.Status, ["k"] = defend.Kills, ["o"] = defend.Open, ["c"] = defend.Close,
                ["p"] = new JsonArray(ranking.IndexOf(player) + 1, player.DefendSkip, new JsonArray(player.DefendHp.Select(h => (JsonNode)h).ToArray()),
                    player.DefendScore, player.DefendKills, player.DefendProcess, player.DefendInspired, player.DefendCoolDown, Now()),
                ["r"] = top == null ? null : new JsonArray(top.Uid, top.AvatarFrame, top.Name, top.DefendScore),
            });
        }

        // Into the fight: 913 unless the event is open, 810 in the cool-down after a death. {t: the fight token}.
        private JsonObject DefendEnter(Player player)
        {
            var defend = Defend();
            if (defend == null || defend.Status != 0 || Now() < defend.Open) return Err(913);
            if (Defender(player).DefendCoolDown > Now()) return Err(810);
            player.FightToken = Guid.NewGuid().ToString("N");
            return Ok(new JsonObject { ["t"] = player.FightToken });
        }

        // ?w=<1 a monster killed, 0 the player died>&r=<the roles' hp %>, with the fight token (847 without it); 916 once the
        // troops are all killed, 913 once the event is over. A kill scores by its kind (Score), drops the kind's Drop and
        // ExpPer * 1000 exp, and brings the next monster: Army[kind] of each kind a round, normal, elite, boss (less the skipped
        // kinds). A death starts the cool-down. {d: the drop, t: the next token, y: [kills, state, monster now]}.
        private JsonObject DefendFight(Request request, Player player)
        {
            if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
            var defend = Defend();
            if (defend == null || defend.Status == 2) return Err(913);
            if (defend.Status == 1) return Err(916);
            Defender(player);
            if (!string.IsNullOrEmpty(request.Query["r"])) player.DefendHp = request.Query["r"].Split(',');
            player.FightToken = Guid.NewGuid().ToString("N");
            var answer = new JsonObject { ["t"] = player.FightToken };
            if (request.Query["w"] != "1")
            {
                player.DefendCoolDown = Now() + DefendCoolDown;
                player.DefendHp = new[] { "100", "100", "100" };
                return Ok(answer);
            }
            var row = Row("Defends", defend.Level);
            var kind = player.DefendProcess - 1;
            player.DefendScore += (int)row["Score"][kind];
            player.DefendKills++;
            defend.Kills++;
            var drop = JsonNode.Parse(Text(row, "Drop")).AsArray()[kind];
            answer["d"] = Give(player, new[] { ((int)drop[1], (long)drop[2]), (9003, (long)(1000 * (double)row["ExpPer"][kind])) });
            if (++player.DefendStep >= (int)row["Army"][kind])
            {
                player.DefendStep = 0;
                do player.DefendProcess = player.DefendProcess % 3 + 1;
                while (player.DefendProcess > 1 && (player.DefendSkip & (1 << (player.DefendProcess - 2))) != 0);
            }
            Defend();
            answer["y"] = new JsonArray(defend.Kills, defend.Status, player.DefendProcess);
            return Ok(answer);
        }

        // The cool-down after a death ends now, for diamonds (810: not enough).
        private JsonObject DefendUnfreeze(Player player)
        {
            if (Defend() == null) return Err(913);
            if (Defender(player).DefendCoolDown > Now() && !Take(player, 9002, UnfreezePrice)) return Err(810);
            player.DefendCoolDown = 0;
            return Ok(new JsonObject { ["z"] = TokensJson(player) });
        }

        // A minute more of the inspiration (more damage), for diamonds (810: not enough).
        private JsonObject DefendInspire(Player player)
        {
            if (Defend() == null || !Take(player, 9002, InspirePrice)) return Err(810);
            Defender(player).DefendInspired = Math.Max(Now(), player.DefendInspired) + InspireSeconds;
            return Ok(new JsonObject { ["z"] = TokensJson(player) });
        }

        // ?t=<2 elites, 3 bosses>&s=<1 skip, 0 fight them again>: skipping costs diamonds once (810: not enough).
        private JsonObject DefendSkip(Request request, Player player)
        {
            int.TryParse(request.Query["t"], out var type);
            if (Defend() == null || type < 2 || type > 3) return Err(800);
            var bit = 1 << (type - 2);
            Defender(player);
            if (request.Query["s"] != "1") player.DefendSkip &= ~bit;
            else if ((player.DefendSkip & bit) == 0)
            {
                if (!Take(player, 9002, type == 2 ? SkipElitePrice : SkipBossPrice)) return Err(810);
                player.DefendSkip |= bit;
            }
            return Ok(new JsonObject { ["z"] = TokensJson(player) });
        }

        #endregion
    }
}
