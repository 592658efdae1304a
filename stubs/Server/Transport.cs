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

        // ?i=<uid>: {i: [car, double, permille a rob brings (GetMin-GetMax)], d: [uid, level, name, vip, power, 0, [role, class,
        // suit, god weapon, wing, by excalibur, excalibur], 0, guild]}.
        private JsonObject EscortInfo(Request request, Player player)
        {
            long.TryParse(request.Query["i"], out var uid);
            var owner = _players.Values.FirstOrDefault(p => p.Uid == uid && p.Created);
            var error = owner == null ? 972 : Robbable(player, Settled(owner));
            if (error != 0 && error != 975 && error != 976) return Err(error);
            var row = Row("Escorts", owner.Escort.Car);
            var ratio = (int)Math.Round(1000 * ((double)row["GetMin"] + _random.NextDouble() * ((double)row["GetMax"] - (double)row["GetMin"])));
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
    }
}
