// Stand-in for the game servers (see GameServers.cs): guilds (list, apply, create, members and titles, the event log,
// donation, skills, shop, tasks, treasure boxes, ranking), the guild boss and the guild war, on the guilds it keeps
// (data/guilds.json, the guilds of the players in data/players.json) and the ones its players create.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class Guild
    {
        public int Id;
        public string Name = string.Empty;
        public int Icon = 1;
        public int Notice = 1;   // GuildNotices: the manifesto
        public int Level = 1;
        public int Exp;
        public int Money;        // the guild's fund
        public int Score;
        public readonly List<(long Uid, int Title)> Members = new List<(long, int)>();   // GuildTittle: 1 member, 2 vice, 3 chairman
        public readonly List<long> Applicants = new List<long>();
        public readonly Dictionary<int, int> Skills = new Dictionary<int, int>();   // researched level by GuildSkills Id (1 at first)
        public readonly List<JsonArray> Events = new List<JsonArray>();             // [GuildMsgs Id, [args], time], newest first
        public readonly List<JsonArray> WarLogs = new List<JsonArray>();
        public Guild Enemy;                 // the guild this one is at war with (its members defend), null out of a war
        public long WarEnd;                 // the war's end; after it, the end of the time its chests may be claimed
        public int WarCount;                // wars fought
        public int Inspire;                 // inspire points (GuildBattleInspires) of the current war
        public bool Revenge;                // the war is a revenge
        public readonly List<int> Chests = new List<int>();   // GuildBattleChests won in the war
        public readonly Dictionary<long, (int Progress, long Since)> Guards = new Dictionary<long, (int, long)>();   // the enemy's defenders
        public readonly List<(Guild Guild, bool Revenged)> Attackers = new List<(Guild, bool)>();                      // guilds that attacked this one
        public readonly List<GuildBossFight> Bosses = new List<GuildBossFight>();   // the bosses called
    }

    // A guild boss called (GuildDungeons Config): its fighters' damage, until its Time is up. Its Hp emptied, it is dying
    // (still fought) until GameConfigs 1604 (GuildBossLiveTime) after its call, then dead.
    public class GuildBossFight
    {
        public int Id;
        public int Config;
        public long Hp;
        public long CloseAt;
        public long LiveUntil;
        public readonly Dictionary<long, long> Damages = new Dictionary<long, long>();

        public long Total => Damages.Values.Sum();

        public bool IsDead(long now) => CloseAt <= now || Total >= Hp && LiveUntil <= now;

        // BossStatus as the client reads it: 0 alive, 1 its Hp emptied (dying, then dead by the client's clock), 3 ended.
        public int Status(long now) => Total >= Hp ? 1 : CloseAt <= now ? 3 : 0;
    }

    public partial class Player
    {
        [JsonIgnore] public Guild Guild;    // null: in none
        public long QuitGuildTime;          // when the player last left a guild (GameConfigs 1606: hours before applying again)
        public long GuildContribution;      // all the player gave the guild (the member list's), beside the spendable 9004
        public int[] Donations = new int[4];            // GuildTributes done today (Id 1..4)
        public Dictionary<int, int> GuildSkills = new Dictionary<int, int>();   // learned level by GuildSkills Id
        public List<int> GuildShopBought = new List<int>();                     // GuildShops Ids bought today
        public Dictionary<int, int> GuildTasks = new Dictionary<int, int>();    // progress by GuildTasks Id, today
        public int GuildDay;                // the day the daily counts above belong to
        public List<int> GuildBossRewards = new List<int>();   // GuildDungeons whose reward the player took
        public int GuildBossTimes;          // guild boss challenges today
        public int GuildBossBought;         // guild boss challenges bought today
        public long GuildWarScore;          // the player's score in the guild war
        public int WarChallenges = -1;      // guild war challenges in hand (-1: the full GuildBattleParams 2), one more each interval
        public long WarChallengeTime;       // when the last challenge came back
        public int WarPaid;                 // challenges bought with diamonds
        public long FrozenUntil;            // a teammate rests after a fight until then
        public bool WarBonusTaken;          // the war's rank reward was claimed
        public List<long[]> GuildBoxes = new List<long[]>();  // [box id, GuildBattleChests Id, opens at, gone at]
        [JsonIgnore] public (int Guard, long[] Team, string Token) WarFight;   // the guard, team and token of the fight under way

        // "g", what BasePlayerData.InitGuildData reads: [guild id, guild name, [[skill, learned level]...]], null out of a guild.
        public JsonArray GuildJson()
        {
            if (Guild == null) return null;
            return new JsonArray(Guild.Id, Guild.Name, new JsonArray(GuildSkills.Select(s => (JsonNode)new JsonArray(s.Key, s.Value)).ToArray()));
        }
    }

    public partial class GameServers
    {
        private readonly List<Guild> _guilds = new List<Guild>();

        partial void AddGuildRoutes()
        {
            _routes["/guild/info"] = r => WithPlayer(r, p => InGuild(p, g => Ok(GuildInfo(p, g))));
            _routes["/guild/list"] = GuildList;
            _routes["/guild/search"] = GuildSearch;
            _routes["/guild/apply"] = GuildApply;
            _routes["/guild/create"] = GuildCreate;
            _routes["/guild/member"] = GuildMembers;
            _routes["/guild/agree"] = GuildAgree;
            _routes["/guild/kick"] = GuildKick;
            _routes["/guild/place"] = GuildPlace;
            _routes["/guild/exit"] = GuildExit;
            _routes["/guild/dismiss"] = GuildDismiss;
            _routes["/guild/event"] = r => WithPlayer(r, p => InGuild(p, g => Ok(new JsonArray((r.Query["t"] == "1" ? g.WarLogs : g.Events).Select(e => e.DeepClone()).ToArray()))));
            _routes["/guild/icon"] = GuildIcon;
            _routes["/guild/manifesto"] = GuildManifesto;
            _routes["/guild/donate"] = GuildDonate;
            _routes["/guild/skill"] = GuildSkill;
            _routes["/guild/research"] = GuildResearch;
            _routes["/guild/study"] = GuildStudy;
            _routes["/guild/shop"] = GuildShop;
            _routes["/guild/purchase"] = GuildPurchase;
            _routes["/guild/task"] = r => WithPlayer(r, p => InGuild(p, g => Ok(TaskJson(p))));
            _routes["/guild/rankTops"] = GuildRankTops;
            _routes["/guild/rankList"] = GuildRankList;
            _routes["/guild/timebox"] = r => WithPlayer(r, p => InGuild(p, g => Ok(BoxesJson(p))));
            _routes["/guild/openbox"] = GuildOpenBox;
            _routes["/guild/war"] = r => WithPlayer(r, p => InGuild(p, g => Ok(WarJson(p, g))));
            _routes["/guild/defend"] = GuildDefend;
            _routes["/guild/team"] = GuildTeam;
            _routes["/user/image"] = GuildMateImage;
            _routes["/guild/unfreeze"] = GuildUnfreeze;
            _routes["/guild/fight"] = GuildFight;
            _routes["/guild/result"] = GuildFightResult;
            _routes["/guild/inspire"] = GuildInspire;
            _routes["/guild/bonus"] = GuildBonus;
            _routes["/guild/enemies"] = GuildEnemies;
            _routes["/guild/revenge"] = GuildRevenge;
            _routes["/guild/boss"] = r => WithPlayer(r, p => InGuild(p, g => Ok(new JsonObject
            {
                ["c"] = Now(),
                ["d"] = new JsonArray(g.Bosses.Select(b => (JsonNode)new JsonArray(b.Id, b.Config, b.Status(Now()), b.Total, b.CloseAt)).ToArray()),
            })));
            _routes["/guild/call"] = GuildBossCall;
            _routes["/guild/reward"] = GuildBossReward;
            _routes["/boss/info"] = r => WithPlayer(r, p => GuildBoss(r) is GuildBossFight b ? Ok(GuildBossInfo(p, b)) : Err(916));
            _routes["/boss/enter"] = GuildBossEnter;
            _routes["/boss/damage"] = GuildBossDamage;
            _routes["/boss/record"] = r => WithPlayer(r, p => GuildBoss(r) is GuildBossFight b
                ? Ok(new JsonArray(b.Damages.OrderByDescending(d => d.Value).Select(d => (JsonNode)new JsonArray(PlayerByUid(d.Key).Name, d.Value, d.Key)).ToArray()))
                : Err(916));
            _routes["/boss/exit"] = r => WithPlayer(r, p => Ok(new JsonObject()));
            LoadGuilds(Path.Combine(_dataDir, "guilds.json"));
        }

        // The guilds this server keeps from before: data/guilds.json, a list of {"Name", "Icon", "Notice", "Level", "Exp",
        // "Money", "Score", "Members": [[username, title]...] (the chairman first), "Applicants": [username...]}, and of their
        // guild war: "Enemy" (the guild it is at war with), "WarHours" (the hours left of the war, or after it of claiming its
        // "Chests": GuildBattleChests Ids), "Attackers" (guilds that attacked it, to take revenge on).
        private void LoadGuilds(string file)
        {
            if (!File.Exists(file)) return;
            var entries = JsonNode.Parse(File.ReadAllText(file)).AsArray();
            foreach (var entry in entries)
            {
                var guild = new Guild
                {
                    Id = _guilds.Count + 1, Name = Text(entry, "Name"), Icon = (int)entry["Icon"], Notice = (int)entry["Notice"],
                    Level = (int)entry["Level"], Exp = (int)entry["Exp"], Money = (int)entry["Money"], Score = (int)entry["Score"],
                };
                foreach (var member in entry["Members"].AsArray())
                {
                    var player = PlayerByName((string)member[0]);
                    player.Guild = guild;
                    guild.Members.Add((player.Uid, (int)member[1]));
                }
                foreach (var name in entry["Applicants"].AsArray()) guild.Applicants.Add(PlayerByName((string)name).Uid);
                guild.WarEnd = entry["WarHours"] == null ? 0 : Now() + (int)entry["WarHours"] * 3600L;
                guild.WarCount = guild.WarEnd > 0 ? 1 : 0;
                foreach (var chest in entry["Chests"]?.AsArray() ?? new JsonArray()) guild.Chests.Add((int)chest);
                _guilds.Add(guild);
            }
            foreach (var entry in entries)
            {
                var guild = _guilds.First(g => g.Name == Text(entry, "Name"));
                guild.Enemy = _guilds.FirstOrDefault(g => g.Name == Text(entry, "Enemy"));
                foreach (var name in entry["Attackers"]?.AsArray() ?? new JsonArray())
                {
                    guild.Attackers.Add((_guilds.First(g => g.Name == (string)name), false));
                    Event(guild.WarLogs, 33, (string)name);
                }
            }
        }

        // A guild by name (what a test reads of the stand-in's state).
        public Guild GuildNamed(string name)
        {
            lock (_lock) return _guilds.FirstOrDefault(g => g.Name == name);
        }

        private Player PlayerByName(string userName)
        {
            var account = _accounts.First(a => a.UserName == userName);
            return _players[(account.Id, ServerId)];
        }

        // 945: the player is in no guild.
        private JsonObject InGuild(Player player, Func<Guild, JsonObject> answer)
        {
            player.LastOnline = Now();
            NewGuildDay(player);
            var guild = player.Guild;
            return guild == null ? Err(945) : answer(guild);
        }

        // The guild's daily counts start again on a new day.
        private static void NewGuildDay(Player player)
        {
            var day = (int)(Now() / 86400);
            if (player.GuildDay == day) return;
            player.GuildDay = day;
            player.Donations = new int[4];
            player.GuildShopBought.Clear();
            player.GuildTasks.Clear();
            player.GuildBossTimes = player.GuildBossBought = 0;
        }

        private static int TitleOf(Guild guild, Player player)
        {
            return guild.Members.FirstOrDefault(m => m.Uid == player.Uid).Title;
        }

        private int MaxMembers(Guild guild)
        {
            return (int)Row("GuildUpgrades", guild.Level)["member"];
        }

        // Adds guild exp, fund and score; the level rises at GuildUpgrades' Upgrade while a next level is there.
        private void GuildGain(Guild guild, int exp, int money, int score)
        {
            guild.Exp += exp;
            guild.Money += money;
            guild.Score += score;
            while (Row("GuildUpgrades", guild.Level + 1) != null && guild.Exp >= (int)Row("GuildUpgrades", guild.Level)["Upgrade"])
            {
                guild.Exp -= (int)Row("GuildUpgrades", guild.Level)["Upgrade"];
                guild.Level++;
            }
        }

        private static void Event(List<JsonArray> log, int msgId, params JsonNode[] args)
        {
            log.Insert(0, new JsonArray(msgId, new JsonArray(args), Now()));
            if (log.Count > 50) log.RemoveAt(log.Count - 1);
        }

        // What GuildData.AsynicsServerData reads: [0] id, [1] name, [2] icon, [3] manifesto, [4] chairman's name, [5] members,
        // [6] level, [7] exp, [8] -, [9] the player's contribution in all, [10] title, [11] fund, [12] score, [13] donations done
        // today, [14] guild bosses whose reward the player took, [15] boss challenges today, [16] boss challenges bought.
        private JsonArray GuildInfo(Player player, Guild guild)
        {
            var leader = PlayerByUid(guild.Members.First(m => m.Title == 3).Uid);
            return new JsonArray(guild.Id, guild.Name, guild.Icon, guild.Notice.ToString(), leader.Name, guild.Members.Count,
                guild.Level, guild.Exp, 0, player.GuildContribution, TitleOf(guild, player), guild.Money, guild.Score,
                Player.Ints(player.Donations), Player.Ints(player.GuildBossRewards), player.GuildBossTimes, player.GuildBossBought);
        }

        // A guild in the list: [id, icon, name, level, members, manifesto, chairman's name].
        private JsonArray GuildRow(Guild guild)
        {
            var leader = PlayerByUid(guild.Members.First(m => m.Title == 3).Uid);
            return new JsonArray(guild.Id, guild.Icon, guild.Name, guild.Level, guild.Members.Count, Text(Row("GuildNotices", guild.Notice), "Desc"), leader.Name);
        }

        // {d: the guilds, t: when the player last left a guild (0: never)}; the player is then in none.
        private JsonObject GuildList(Request request)
        {
            return WithPlayer(request, player =>
            {
                if (player.Guild != null) return Err(943);
                return Ok(new JsonObject { ["d"] = new JsonArray(_guilds.Select(g => (JsonNode)GuildRow(g)).ToArray()), ["t"] = player.QuitGuildTime });
            });
        }

        // ?n=<name, URL-encoded>: the guilds whose name holds it.
        private JsonObject GuildSearch(Request request)
        {
            return WithPlayer(request, player =>
            {
                var name = request.Query["n"] ?? string.Empty;
                return Ok(new JsonArray(_guilds.Where(g => name.Length > 0 && g.Name.Contains(name)).Select(g => (JsonNode)GuildRow(g)).ToArray()));
            });
        }

        // ?i=<guild id>. 943: already in a guild, 963: left one less than GameConfigs 1606 hours ago, 948: the guild is full.
        private JsonObject GuildApply(Request request)
        {
            return WithPlayer(request, player =>
            {
                var guild = _guilds.FirstOrDefault(g => g.Id.ToString() == request.Query["i"]);
                if (guild == null) return Err(945);
                if (player.Guild != null) return Err(943);
                if (player.QuitGuildTime + Config(1606) * 3600L > Now()) return Err(963);
                if (guild.Members.Count >= MaxMembers(guild)) return Err(948);
                if (!guild.Applicants.Contains(player.Uid)) guild.Applicants.Add(player.Uid);
                return Ok(new JsonArray());
            });
        }

        // Body {name, icon, manifesto}: pays GameConfigs 1601 diamonds. 943: in a guild, 810: too few diamonds, 804: the name
        // is taken, 888: a bad name (under 2 letters, digits only, other than letters and digits). ret {z: tokens}.
        private JsonObject GuildCreate(Request request)
        {
            return WithPlayer(request, player =>
            {
                var json = JsonNode.Parse(request.Body);
                var name = Text(json, "name");
                if (player.Guild != null) return Err(943);
                if (name.Length < 2 || name.All(char.IsDigit) || !name.All(char.IsLetterOrDigit)) return Err(888);
                if (_guilds.Any(g => g.Name == name)) return Err(804);
                if (player.QuitGuildTime + Config(1606) * 3600L > Now()) return Err(963);
                if (!Take(player, 9002, Config(1601))) return Err(810);
                var guild = new Guild { Id = _guilds.Count == 0 ? 1 : _guilds.Max(g => g.Id) + 1, Name = name, Icon = (int)json["icon"], Notice = int.Parse(Text(json, "manifesto")) };
                guild.Members.Add((player.Uid, 3));
                _guilds.Add(guild);
                foreach (var other in _guilds) other.Applicants.Remove(player.Uid);
                player.Guild = guild;
                Event(guild.Events, 5, player.Name);
                return Ok(new JsonObject { ["z"] = TokensJson(player) });
            });
        }

        // A player row: [uid, level, name, vip, frame*10000+avatar, power, month cards, last online, war score,
        // contribution, title]; the applicants' rows stop at last online (a time), the members' give it as the text shown.
        private JsonArray MemberRow(Player player, int title)
        {
            var row = new JsonArray(player.Uid, player.Level, player.Name, 0, 10000 + player.Avatar, Power(player), null, player.LastOnline);
            if (title > 0)
            {
                var away = Now() - player.LastOnline;
                row[7] = away < 600 ? Text(Row("Infos", 2812), "Text") : away >= 86400 ? string.Format(Text(Row("Infos", 2813), "Text"), away / 86400)
                    : away >= 3600 ? string.Format(Text(Row("Infos", 2814), "Text"), away / 3600) : string.Format(Text(Row("Infos", 2815), "Text"), away / 60);
                row.Add(player.GuildWarScore);
                row.Add(player.GuildContribution);
                row.Add(title);
            }
            return row;
        }

        // ?i=<guild id>&t=<GuildListType: 0 members, 1 applicants (admins), 2 the war score rank>.
        private JsonObject GuildMembers(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                switch (request.Query["t"])
                {
                    case "1":
                        if (TitleOf(guild, player) < 2) return Err(944);
                        return Ok(new JsonArray(guild.Applicants.Select(uid => (JsonNode)MemberRow(PlayerByUid(uid), 0)).ToArray()));
                    case "2":
                        return Ok(new JsonArray(guild.Members.Select(m => (Player: PlayerByUid(m.Uid), m.Title)).Where(m => m.Player.GuildWarScore > 0)
                            .OrderByDescending(m => m.Player.GuildWarScore).Select(m => (JsonNode)MemberRow(m.Player, m.Title)).ToArray()));
                    default:
                        return Ok(new JsonArray(guild.Members.OrderByDescending(m => m.Title).Select(m => (JsonNode)MemberRow(PlayerByUid(m.Uid), m.Title)).ToArray()));
                }
            }));
        }

        // ?i=<uid>&y=<1 agree, 0 refuse>, by an admin. 947: no such application, 943: the player joined another guild meanwhile,
        // 948: full.
        private JsonObject GuildAgree(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                if (TitleOf(guild, player) < 2) return Err(944);
                var uid = long.Parse(request.Query["i"] ?? "0");
                if (!guild.Applicants.Remove(uid)) return Err(947);
                if (request.Query["y"] != "1") return Ok(new JsonArray());
                var applicant = PlayerByUid(uid);
                if (applicant.Guild != null) return Err(943);
                if (guild.Members.Count >= MaxMembers(guild)) return Err(948);
                guild.Members.Add((uid, 1));
                applicant.Guild = guild;
                foreach (var other in _guilds) other.Applicants.Remove(uid);
                Event(guild.Events, 1, applicant.Name);
                return Ok(new JsonArray());
            }));
        }

        // ?i=<uid>: an admin sends a member of a lower title out. 944: not allowed.
        private JsonObject GuildKick(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var uid = long.Parse(request.Query["i"] ?? "0");
                var member = guild.Members.FirstOrDefault(m => m.Uid == uid);
                if (member.Uid == 0) return Err(946);
                if (TitleOf(guild, player) < 2 || member.Title >= TitleOf(guild, player)) return Err(944);
                guild.Members.Remove(member);
                var kicked = PlayerByUid(uid);
                kicked.Guild = null;
                kicked.QuitGuildTime = Now();
                Event(guild.Events, 3, kicked.Name, player.Name);
                return Ok(new JsonArray());
            }));
        }

        // ?i=<uid>&p=<title>: the chairman appoints a member vice chairman (at most GameConfigs 1607), back to member, or hands
        // over the chair (he becomes a member). 944: not the chairman, 968: no vice chairman place left.
        private JsonObject GuildPlace(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var uid = long.Parse(request.Query["i"] ?? "0");
                var place = int.Parse(request.Query["p"] ?? "0");
                var index = guild.Members.FindIndex(m => m.Uid == uid);
                if (index < 0) return Err(946);
                if (TitleOf(guild, player) != 3 || uid == player.Uid || place < 1 || place > 3) return Err(944);
                if (place == 2 && guild.Members.Count(m => m.Title == 2) >= Config(1607)) return Err(968);
                guild.Members[index] = (uid, place);
                if (place == 3)
                {
                    var mine = guild.Members.FindIndex(m => m.Uid == player.Uid);
                    guild.Members[mine] = (player.Uid, 1);
                }
                Event(guild.Events, 4, PlayerByUid(uid).Name, Text(Row("Infos", place == 3 ? 4033 : place == 2 ? 4034 : 4035), "Text"));
                return Ok(new JsonArray());
            }));
        }

        // A member leaves; the chairman can't (he dismisses the guild): 949.
        private JsonObject GuildExit(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                if (TitleOf(guild, player) == 3) return Err(949);
                guild.Members.RemoveAll(m => m.Uid == player.Uid);
                player.Guild = null;
                player.QuitGuildTime = Now();
                Event(guild.Events, 2, player.Name);
                return Ok(new JsonArray());
            }));
        }

        // The chairman dismisses the guild, when he is its last member (949 else, 944 not the chairman).
        private JsonObject GuildDismiss(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                if (TitleOf(guild, player) != 3) return Err(944);
                if (guild.Members.Count > 1) return Err(949);
                _guilds.Remove(guild);
                player.Guild = null;
                player.QuitGuildTime = Now();
                return Ok(new JsonArray());
            }));
        }

        // ?t=<GuildIcons Id>, by the chairman.
        private JsonObject GuildIcon(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var icon = int.Parse(request.Query["t"] ?? "0");
                if (TitleOf(guild, player) != 3) return Err(944);
                if (Row("GuildIcons", icon) == null) return Err(800);
                guild.Icon = icon;
                Event(guild.Events, 6, player.Name);
                return Ok(new JsonArray());
            }));
        }

        // ?t=<GuildNotices Id>, by the chairman.
        private JsonObject GuildManifesto(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var notice = int.Parse(request.Query["t"] ?? "0");
                if (TitleOf(guild, player) != 3) return Err(944);
                if (Row("GuildNotices", notice) == null) return Err(800);
                guild.Notice = notice;
                Event(guild.Events, 7, player.Name);
                return Ok(new JsonArray());
            }));
        }

        // ?t=<GuildTributes Id>: pays its Price ([kind, token, amount]) at most Time times a day; the player gets the
        // Reputation (9004) and Contribution, the guild Exp, Fund and Score. 957: no times left, 810/811: too few diamonds/gold.
        // ret {z: tokens, y: [level, exp, fund, score, members, the player's contribution]}.
        private JsonObject GuildDonate(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var id = int.Parse(request.Query["t"] ?? "0");
                var row = Row("GuildTributes", id);
                if (row == null) return Err(800);
                if (player.Donations[id - 1] >= (int)row["Time"]) return Err(957);
                var price = JsonNode.Parse((string)row["Price"]);
                if (!Take(player, (int)price[1], (int)price[2])) return Err((int)price[1] == 9002 ? 810 : 811);
                player.Donations[id - 1]++;
                player.Contribution += (int)row["Reputation"];
                player.GuildContribution += (int)row["Contribution"];
                GuildGain(guild, (int)row["Exp"], (int)row["Fund"], (int)row["Score"]);
                Event(guild.Events, 9, player.Name, id);
                Progress(player, guild, 1);
                return Ok(new JsonObject
                {
                    ["z"] = TokensJson(player),
                    ["y"] = new JsonArray(guild.Level, guild.Exp, guild.Money, guild.Score, guild.Members.Count, player.GuildContribution),
                });
            }));
        }

        // [{skill: the level the player learned}, {skill: the level the guild researched}] for the guild's skills.
        private JsonObject GuildSkill(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild => Ok(new JsonArray(Levels(player.GuildSkills), Levels(guild.Skills)))));
        }

        private static JsonObject Levels(Dictionary<int, int> levels)
        {
            var json = new JsonObject();
            foreach (var pair in levels) json[pair.Key.ToString()] = pair.Value;
            return json;
        }

        // ?i=<skill>: an admin raises the guild's level of a skill (from 1, up to 10 per guild level) with the guild's fund:
        // ConsumeFundA + ConsumeFundB * (level - 1). 944: not an admin, 959: the guild's level is too low, 960: too little fund.
        // ret {y: [level, fund]}.
        private JsonObject GuildResearch(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var id = int.Parse(request.Query["i"] ?? "0");
                var row = Row("GuildSkills", id);
                if (row == null) return Err(800);
                if (TitleOf(guild, player) < 2) return Err(944);
                var level = guild.Skills.TryGetValue(id, out var l) ? l : 1;
                if (guild.Level < (int)row["OpenLevel"] || level >= guild.Level * 10) return Err(959);
                var cost = (int)row["ConsumeFundA"] + (int)row["ConsumeFundB"] * (level - 1);
                if (guild.Money < cost) return Err(960);
                guild.Money -= cost;
                guild.Skills[id] = level + 1;
                Event(guild.Events, 10, player.Name, id);
                return Ok(new JsonObject { ["y"] = new JsonArray(guild.Level, guild.Money) });
            }));
        }

        // ?i=<skill>: the player learns the next level of a skill, up to the guild's researched level, for contribution:
        // ConsumeRptA + level * ConsumeRptB. 961: not researched that far, 958: too little contribution. ret {z: tokens}.
        private JsonObject GuildStudy(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var id = int.Parse(request.Query["i"] ?? "0");
                var row = Row("GuildSkills", id);
                if (row == null || guild.Level < (int)row["OpenLevel"]) return Err(800);
                var level = player.GuildSkills.TryGetValue(id, out var l) ? l : 0;
                if (level >= (guild.Skills.TryGetValue(id, out var max) ? max : 1)) return Err(961);
                if (!Take(player, 9004, (int)row["ConsumeRptA"] + level * (int)row["ConsumeRptB"])) return Err(958);
                player.GuildSkills[id] = level + 1;
                return Ok(new JsonObject { ["z"] = TokensJson(player) });
            }));
        }

        // The GuildShops the guild's level opens: [[shop id, 1 if bought today else 0]...].
        private List<JsonNode> ShopRows(Guild guild)
        {
            return _tables["GuildShops"].AsArray().Where(r => (int)r["OpenLevel"] <= guild.Level).ToList();
        }

        private JsonObject GuildShop(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
                Ok(new JsonArray(ShopRows(guild).Select(r => (JsonNode)new JsonArray((int)r["Id"], player.GuildShopBought.Contains((int)r["Id"]) ? 1 : 0)).ToArray()))));
        }

        // ?i=<index in the shop's list>: buys the goods once a day for its Price in contribution. 4099: bought today,
        // 958: too little contribution. ret {z: tokens, d: the reward list}.
        private JsonObject GuildPurchase(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var rows = ShopRows(guild);
                var index = int.Parse(request.Query["i"] ?? "-1");
                if (index < 0 || index >= rows.Count) return Err(800);
                var id = (int)rows[index]["Id"];
                if (player.GuildShopBought.Contains(id)) return Err(4099);
                var price = JsonNode.Parse((string)rows[index]["Price"]);
                var item = JsonNode.Parse((string)rows[index]["Item"]);
                if (!Take(player, (int)price[1], (int)price[2])) return Err(958);
                player.GuildShopBought.Add(id);
                var reward = Give(player, new[] { ((int)item[1], (long)(int)item[2]) });
                return Ok(new JsonObject { ["z"] = TokensJson(player), ["d"] = reward });
            }));
        }

        // {task id: progress today}.
        private JsonObject TaskJson(Player player)
        {
            return Levels(player.GuildTasks);
        }

        // A step of a guild task (GuildTasks Id: 1 donate, 2 guild war fight, 3 guild boss challenge): at its Time the player
        // gets its Reputation (9004) and Contribution, the guild its Exp, Fund and Score.
        private void Progress(Player player, Guild guild, int task)
        {
            var row = Row("GuildTasks", task);
            if (row == null) return;
            var done = player.GuildTasks.TryGetValue(task, out var d) ? d : 0;
            if (done >= (int)row["Time"]) return;
            player.GuildTasks[task] = ++done;
            if (done < (int)row["Time"]) return;
            player.Contribution += (int)row["Reputation"];
            player.GuildContribution += (int)row["Contribution"];
            GuildGain(guild, (int)row["Exp"], (int)row["Fund"], (int)row["Score"]);
        }

        // The guild ranks (GameConst.GetGuildRankTittle): 0 level, 1 score, 2 war score, 3 members.
        private long RankValue(Guild guild, int type)
        {
            switch (type)
            {
                case 0: return guild.Level;
                case 1: return guild.Score;
                case 2: return WarScore(guild);
                default: return guild.Members.Count;
            }
        }

        private List<Guild> Ranked(int type)
        {
            return _guilds.OrderByDescending(g => RankValue(g, type)).ThenBy(g => g.Id).ToList();
        }

        // The first guild of each rank: [[guild id, value, name, icon, chairman's name] or null, ...] (4).
        private JsonObject GuildRankTops(Request request)
        {
            return WithPlayer(request, player =>
            {
                var tops = new JsonArray();
                for (int type = 0; type < 4; type++)
                {
                    var top = Ranked(type).FirstOrDefault();
                    tops.Add(top == null ? null : new JsonArray(top.Id, RankValue(top, type), top.Name, top.Icon, PlayerByUid(top.Members.First(m => m.Title == 3).Uid).Name));
                }
                return Ok(tops);
            });
        }

        // ?t=<rank type>&i=<the player's guild id>: {d: [[rank, guild id, value, name, icon, chairman's name]...] (the first 20),
        // m: [rank, value] of the player's guild (rank 0: none)}.
        private JsonObject GuildRankList(Request request)
        {
            return WithPlayer(request, player =>
            {
                var type = int.Parse(request.Query["t"] ?? "0");
                var ranked = Ranked(type);
                var list = new JsonArray();
                for (int i = 0; i < ranked.Count && i < 20; i++)
                    list.Add(new JsonArray(i + 1, ranked[i].Id, RankValue(ranked[i], type), ranked[i].Name, ranked[i].Icon, PlayerByUid(ranked[i].Members.First(m => m.Title == 3).Uid).Name));
                var mine = player.Guild;
                return Ok(new JsonObject { ["d"] = list, ["m"] = mine == null ? new JsonArray(0, 0) : new JsonArray(ranked.IndexOf(mine) + 1, RankValue(mine, type)) });
            });
        }

        #region Guild war

        private int Param(int id)
        {
            return int.Parse(Text(Row("GuildBattleParams", id), "Value"));
        }

        // A war ends at its time; the guild may then claim its chests for a day.
        private void WarPhase(Guild guild)
        {
            if (guild.Enemy == null || guild.WarEnd > Now()) return;
            guild.Enemy = null;
            guild.WarEnd = Now() + 86400;
        }

        private long WarScore(Guild guild)
        {
            return guild.Members.Sum(m => PlayerByUid(m.Uid).GuildWarScore);
        }

        // The player's place among the members who scored in the war (0: none).
        private int WarRank(Player player, Guild guild)
        {
            if (player.GuildWarScore <= 0) return 0;
            return guild.Members.Count(m => PlayerByUid(m.Uid).GuildWarScore > player.GuildWarScore) + 1;
        }

        // What GuildData.AsynicsBattleServerData reads: [0] wars, [1] the guild's war score, [2] [enemy's name, icon, level],
        // [3] 1 at war (GuildBattleState), [4] the chests won, [5] the war's end (or of claiming), [6] -, [7] now, [8] 1 if the
        // rank reward was claimed, [9] the player's rank, [10] inspire points, [11] 0, [12] 1 for a revenge.
        private JsonArray WarJson(Player player, Guild guild)
        {
            WarPhase(guild);
            var enemy = guild.Enemy == null ? new JsonArray(string.Empty, 0, 0) : new JsonArray(guild.Enemy.Name, guild.Enemy.Icon, guild.Enemy.Level);
            return new JsonArray(guild.WarCount, WarScore(guild), enemy, guild.Enemy == null ? 0 : 1, Player.Ints(guild.Chests),
                guild.WarEnd, 0, Now(), player.WarBonusTaken ? 1 : 0, WarRank(player, guild), guild.Inspire, 0, 0);
        }

        // The enemy's defenders: its 4 strongest members.
        private List<Player> Defenders(Guild enemy)
        {
            return enemy.Members.Select(m => PlayerByUid(m.Uid)).OrderByDescending(Power).ThenBy(p => p.Uid).Take(4).ToList();
        }

        // A defender's durability (GuildBattleParams 204 at most), back by one every 205 seconds once hit but not down; and the
        // seconds to the next.
        private (int Progress, int Next) Guard(Guild guild, long uid)
        {
            int max = Param(204), interval = Param(205);
            if (!guild.Guards.TryGetValue(uid, out var guard)) guard = (max, Now());
            if (guard.Progress > 0 && guard.Progress < max)
            {
                var back = (int)Math.Min(max - guard.Progress, (Now() - guard.Since) / interval);
                guard = (guard.Progress + back, guard.Since + back * (long)interval);
            }
            guild.Guards[uid] = guard;
            return (guard.Progress, guard.Progress > 0 && guard.Progress < max ? (int)(guard.Since + interval - Now()) : interval);
        }

        // The row OnBattlePlayerData reads: [uid, level, name, vip, frame*10000+avatar, power, [0, class, suit, weapon, wing]].
        private static JsonArray FighterRow(Player player)
        {
            return new JsonArray(player.Uid, player.Level, player.Name, 0, 10000 + player.Avatar, Power(player), new JsonArray(0, player.Career, 0, 0, 0));
        }

        // 998: the guild is at no war.
        private JsonObject AtWar(Request request, Func<Player, Guild, JsonObject> answer)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                WarPhase(guild);
                return guild.Enemy == null ? Err(998) : answer(player, guild);
            }));
        }

        // {d: the enemy's defenders, p: [[durability, seconds to the next point back]...]}.
        private JsonObject GuildDefend(Request request)
        {
            return AtWar(request, (player, guild) =>
            {
                var defenders = Defenders(guild.Enemy);
                return Ok(new JsonObject
                {
                    ["d"] = new JsonArray(defenders.Select(d => (JsonNode)FighterRow(d)).ToArray()),
                    ["p"] = new JsonArray(defenders.Select(d => { var g = Guard(guild, d.Uid); return (JsonNode)new JsonArray(g.Progress, g.Next); }).ToArray()),
                });
            });
        }

        // The player's challenges: GuildBattleParams 2 at most, one back every 18 seconds.
        private int Challenges(Player player)
        {
            int max = Param(2), interval = Param(18);
            if (player.WarChallenges < 0) player.WarChallenges = max;
            if (player.WarChallenges >= max) player.WarChallengeTime = Now();
            var back = (int)Math.Min(max - player.WarChallenges, (Now() - player.WarChallengeTime) / interval);
            player.WarChallenges += back;
            player.WarChallengeTime += back * (long)interval;
            return player.WarChallenges;
        }

        // The enemy team of a defender: he and his guild's next strongest, 5 at most.
        private List<Player> EnemyTeam(Guild guild, int index)
        {
            var defenders = Defenders(guild.Enemy);
            var defender = defenders[index];
            return new[] { defender }.Concat(guild.Enemy.Members.Select(m => PlayerByUid(m.Uid)).Where(p => p != defender)
                .OrderByDescending(Power).ThenBy(p => p.Uid)).Take(5).ToList();
        }

        // ?i=<defender index>: {e: the enemy team, p: [], c: [challenges, bought, seconds to the next], t: now,
        // i: {uid: frozen until} of the player's guild mates}. 997: the defender is down.
        private JsonObject GuildTeam(Request request)
        {
            return AtWar(request, (player, guild) =>
            {
                var index = int.Parse(request.Query["i"] ?? "-1");
                var defenders = Defenders(guild.Enemy);
                if (index < 0 || index >= defenders.Count) return Err(800);
                if (Guard(guild, defenders[index].Uid).Progress <= 0) return Err(997);
                var frozen = new JsonObject();
                foreach (var mate in guild.Members.Select(m => PlayerByUid(m.Uid)).Where(p => p.FrozenUntil > Now())) frozen[mate.Uid.ToString()] = mate.FrozenUntil;
                var challenges = Challenges(player);
                return Ok(new JsonObject
                {
                    ["e"] = new JsonArray(EnemyTeam(guild, index).Select(p => (JsonNode)FighterRow(p)).ToArray()),
                    ["p"] = new JsonArray(),
                    ["c"] = new JsonArray(challenges, player.WarPaid, (int)(player.WarChallengeTime + Param(18) - Now())),
                    ["t"] = Now(),
                    ["i"] = frozen,
                });
            });
        }

        // ?i=<uid>: a guild mate's fighter row, to invite him. 990: not a mate, 991: he rests.
        private JsonObject GuildMateImage(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var mate = PlayerByUid(long.Parse(request.Query["i"] ?? "0"));
                if (mate == null || mate.Guild != guild || mate == player) return Err(990);
                if (mate.FrozenUntil > Now()) return Err(991);
                return Ok(FighterRow(mate));
            }));
        }

        // ?i=<uid>: ends a guild mate's rest for GuildBattleParams 6 diamonds. ret {z: tokens}.
        private JsonObject GuildUnfreeze(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var mate = PlayerByUid(long.Parse(request.Query["i"] ?? "0"));
                if (mate == null || mate.Guild != guild) return Err(990);
                if (!Take(player, 9002, Param(6))) return Err(810);
                mate.FrozenUntil = 0;
                return Ok(new JsonObject { ["z"] = TokensJson(player) });
            }));
        }

        // A player's data as PkManager.InitBattleMemberDatas reads it: what /user/info gives, with "i" his uid.
        private static JsonObject FighterJson(Player player)
        {
            var json = player.ToJson(Now());
            json["i"] = player.Uid;
            return json;
        }

        // ?i=<defender index>&p=<mates' uids, or 0>: a challenge (or, with none in hand, GuildBattleParams 3 + 4 per one bought
        // before in diamonds); the mates then rest for 18 seconds. 997: the defender is down, 990/991: a mate is no mate or
        // rests, 810: too few diamonds. ret {t: fight token, p: the player's team, e: the enemy team, i: inspire points}.
        private JsonObject GuildFight(Request request)
        {
            return AtWar(request, (player, guild) =>
            {
                var index = int.Parse(request.Query["i"] ?? "-1");
                var defenders = Defenders(guild.Enemy);
                if (index < 0 || index >= defenders.Count) return Err(800);
                if (Guard(guild, defenders[index].Uid).Progress <= 0) return Err(997);
                var mates = (request.Query["p"] ?? "0").Split(',').Select(long.Parse).Where(uid => uid != 0).Distinct().Select(PlayerByUid).ToList();
                if (mates.Count > 4 || mates.Any(m => m == null || m.Guild != guild || m == player)) return Err(990);
                if (mates.Any(m => m.FrozenUntil > Now())) return Err(991);
                if (Challenges(player) > 0)
                {
                    if (player.WarChallenges == Param(2)) player.WarChallengeTime = Now();
                    player.WarChallenges--;
                }
                else
                {
                    if (!Take(player, 9002, Param(3) + Param(4) * player.WarPaid)) return Err(810);
                    player.WarPaid++;
                }
                foreach (var mate in mates) mate.FrozenUntil = Now() + Param(18);
                player.WarFight = (index, mates.Select(m => m.Uid).ToArray(), Guid.NewGuid().ToString("N"));
                return Ok(new JsonObject
                {
                    ["t"] = player.WarFight.Token,
                    ["p"] = new JsonArray(new[] { player }.Concat(mates).Select(p => (JsonNode)FighterJson(p)).ToArray()),
                    ["e"] = new JsonArray(EnemyTeam(guild, index).Select(p => (JsonNode)FighterJson(p)).ToArray()),
                    ["i"] = guild.Inspire,
                });
            });
        }

        // ?w=<1 won, 0 lost>, the fight token of /guild/fight in the "token" header (847 without it). A win takes
        // GuildBattleParams 206 from the defender's durability, gives the player GuildBattleScores 1's score (Min to Max) and
        // 5000 gold, a chest (its Drop: to open in OpenTime, gone PastTime after) that the guild counts too, and the logs of
        // both guilds; a loss gives 1000 gold. Both count for guild task 2. ret {z: tokens, d: the reward list, y: [score]}.
        private JsonObject GuildFightResult(Request request)
        {
            return AtWar(request, (player, guild) =>
            {
                if (player.WarFight.Token == null || request.Headers["token"] != player.WarFight.Token) return Err(847);
                player.WarFight.Token = null;
                var defender = Defenders(guild.Enemy)[player.WarFight.Guard];
                Progress(player, guild, 2);
                if (request.Query["w"] != "1")
                    return Ok(new JsonObject { ["d"] = Give(player, new[] { (9001, 1000L) }), ["z"] = TokensJson(player), ["y"] = new JsonArray(0) });
                var guard = Guard(guild, defender.Uid);
                guild.Guards[defender.Uid] = (Math.Max(0, guard.Progress - Param(206)), Now());
                var scores = Row("GuildBattleScores", 1);
                var score = _random.Next((int)scores["Min"], (int)scores["Max"] + 1);
                player.GuildWarScore += score;
                var chest = Row("GuildBattleChests", (int)scores["Drop"]);
                var id = player.GuildBoxes.Count == 0 ? 1 : (int)player.GuildBoxes.Max(b => b[0]) + 1;
                var opens = Now() + (int)chest["OpenTime"];
                player.GuildBoxes.Add(new long[] { id, (int)chest["Id"], opens, opens + (int)chest["PastTime"] });
                guild.Chests.Add((int)chest["Id"]);
                Event(guild.WarLogs, 21, player.Name, guild.Enemy.Name, defender.Name);
                Event(guild.WarLogs, 41, player.Name, (string)chest["Name"]);
                Event(guild.Enemy.WarLogs, 31, guild.Name, player.Name, defender.Name);
                Event(guild.Enemy.WarLogs, 33, guild.Name);
                if (!guild.Enemy.Attackers.Any(a => a.Guild == guild)) guild.Enemy.Attackers.Add((guild, false));
                return Ok(new JsonObject { ["d"] = Give(player, new[] { (9001, 5000L) }), ["z"] = TokensJson(player), ["y"] = new JsonArray(score) });
            });
        }

        // ?t=<9001 gold or 9002 diamonds>: GuildBattleParams 7 gold for 8 points, or 9 diamonds for 10, to the guild's inspire.
        // 811/810: too little gold/diamonds. ret {z: tokens, y: [inspire points]}.
        private JsonObject GuildInspire(Request request)
        {
            return AtWar(request, (player, guild) =>
            {
                var gold = request.Query["t"] == "9001";
                if (!Take(player, gold ? 9001 : 9002, Param(gold ? 7 : 9))) return Err(gold ? 811 : 810);
                guild.Inspire += Param(gold ? 8 : 10);
                return Ok(new JsonObject { ["z"] = TokensJson(player), ["y"] = new JsonArray(guild.Inspire) });
            });
        }

        // After the war: the player's rank reward (GuildBattleRewards' RewardWin for his rank, rank 0 the joining reward),
        // once. 998: the war is on or long over, 994: claimed.
        private JsonObject GuildBonus(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                WarPhase(guild);
                if (guild.Enemy != null || guild.WarEnd <= Now()) return Err(998);
                if (player.WarBonusTaken) return Err(994);
                var rank = WarRank(player, guild);
                var row = _tables["GuildBattleRewards"].AsArray().FirstOrDefault(r => rank >= (int)r["RankMin"] && rank <= (int)r["RankMax"]);
                if (row == null) return Err(800);
                player.WarBonusTaken = true;
                var items = JsonNode.Parse((string)row["RewardWin"]).AsArray().Select(i => ((int)i[1], (long)(int)i[2]));
                return Ok(new JsonObject { ["d"] = Give(player, items), ["z"] = TokensJson(player) });
            }));
        }

        // The guilds that attacked the player's: [[guild id, 1 if revenged, icon, name, chairman's name, score, level]...].
        private JsonObject GuildEnemies(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild => Ok(new JsonArray(guild.Attackers.Where(a => _guilds.Contains(a.Guild)).Select(a =>
                (JsonNode)new JsonArray(a.Guild.Id, a.Revenged ? 1 : 0, a.Guild.Icon, a.Guild.Name, PlayerByUid(a.Guild.Members.First(m => m.Title == 3).Uid).Name,
                    a.Guild.Score, a.Guild.Level)).ToArray()))));
        }

        // ?i=<guild id>: an admin starts a war (GuildBattleTime, 2 days) on a guild that attacked his, for GuildBattleParams
        // 16 + 17 per war before of the guild's fund. 944: not an admin, 993: at war already, 960: too little fund.
        // ret {y: [wars, fund]}.
        private JsonObject GuildRevenge(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                WarPhase(guild);
                var index = guild.Attackers.FindIndex(a => a.Guild.Id.ToString() == request.Query["i"] && !a.Revenged && _guilds.Contains(a.Guild));
                if (index < 0) return Err(988);
                if (TitleOf(guild, player) < 2) return Err(944);
                if (guild.Enemy != null) return Err(993);
                var cost = Param(16) + guild.WarCount * Param(17);
                if (guild.Money < cost) return Err(960);
                guild.Money -= cost;
                guild.Enemy = guild.Attackers[index].Guild;
                guild.Attackers[index] = (guild.Enemy, true);
                guild.WarEnd = Now() + 172800;
                guild.WarCount++;
                guild.Revenge = true;
                guild.Inspire = 0;
                guild.Guards.Clear();
                guild.Chests.Clear();
                foreach (var member in guild.Members) PlayerByUid(member.Uid).WarBonusTaken = false;
                return Ok(new JsonObject { ["y"] = new JsonArray(guild.WarCount, guild.Money) });
            }));
        }

        // The player's war chests: [[box id, GuildBattleChests Id, seconds until it opens, seconds from then until it is gone]...].
        private static JsonArray BoxesJson(Player player)
        {
            player.GuildBoxes.RemoveAll(b => b[3] <= Now());
            return new JsonArray(player.GuildBoxes.Select(b => (JsonNode)new JsonArray(b[0], b[1], Math.Max(0, b[2] - Now()), b[3] - Math.Max(b[2], Now()))).ToArray());
        }

        // ?i=<box id>: opens a chest whose time has come: its Content. 994: not there (opened or gone), 996: not yet.
        // ret {d: the reward list}.
        private JsonObject GuildOpenBox(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                BoxesJson(player);
                var box = player.GuildBoxes.FirstOrDefault(b => b[0].ToString() == request.Query["i"]);
                if (box == null) return Err(994);
                if (box[2] > Now()) return Err(996);
                player.GuildBoxes.Remove(box);
                var items = JsonNode.Parse((string)Row("GuildBattleChests", (int)box[1])["Content"]).AsArray().Select(i => ((int)i[1], (long)(int)i[2]));
                return Ok(new JsonObject { ["d"] = Give(player, items) });
            }));
        }

        #endregion

        #region Guild boss

        private int _nextBossId = 100001;   // guild bosses' ids, apart from the world boss's

        // ?b=<boss id>: a boss of a guild.
        private GuildBossFight GuildBoss(Request request)
        {
            return _guilds.SelectMany(g => g.Bosses).FirstOrDefault(b => b.Id.ToString() == request.Query["b"]);
        }

        // ?i=<GuildDungeons Id>: an admin calls the boss for its ConsumeFund of the guild's fund, once its OpenLevel is reached
        // and while it is not up already. 944: not an admin, 959: the guild's level is too low, 960: too little fund,
        // 993: it is up. ret {y: [fund, the boss's id]}.
        private JsonObject GuildBossCall(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var row = Row("GuildDungeons", int.Parse(request.Query["i"] ?? "0"));
                if (row == null) return Err(945);
                if (TitleOf(guild, player) < 2) return Err(944);
                if (guild.Level < (int)row["OpenLevel"]) return Err(959);
                if (guild.Bosses.Any(b => b.Config == (int)row["Id"] && b.CloseAt > Now() && b.Total < b.Hp)) return Err(993);
                if (guild.Money < (int)row["ConsumeFund"]) return Err(960);
                guild.Money -= (int)row["ConsumeFund"];
                guild.Bosses.RemoveAll(b => b.Config == (int)row["Id"]);
                foreach (var member in guild.Members) PlayerByUid(member.Uid).GuildBossRewards.Remove((int)row["Id"]);
                var boss = new GuildBossFight { Id = _nextBossId++, Config = (int)row["Id"], Hp = (long)row["Hp"], CloseAt = Now() + (int)row["Time"], LiveUntil = Now() + Config(1604) };
                guild.Bosses.Add(boss);
                Event(guild.Events, 11, player.Name, boss.Config);
                return Ok(new JsonObject { ["y"] = new JsonArray(guild.Money, boss.Id) });
            }));
        }

        // What BossProgress reads: {b: {t: GuildDungeons Id, h: 2 (limited hp), s: BossStatus (0 alive, 1 dying: its Hp
        // emptied, 3 ended), d: its damage, c: seconds to its end, e: seconds of dying left}, p: [the player's place, damage,
        // 0, 0], r: the first [uid, frame*10000+avatar, name, damage], n: now}.
        private JsonObject GuildBossInfo(Player player, GuildBossFight boss)
        {
            var ranking = boss.Damages.OrderByDescending(d => d.Value).Select(d => d.Key).ToList();
            var first = ranking.Count == 0 ? null : PlayerByUid(ranking[0]);
            return new JsonObject
            {
                ["b"] = new JsonObject
                {
                    ["t"] = boss.Config, ["h"] = 2, ["s"] = boss.Status(Now()), ["d"] = boss.Total,
                    ["c"] = Math.Max(0, boss.CloseAt - Now()), ["e"] = Math.Max(0, boss.LiveUntil - Now()),
                },
                ["p"] = new JsonArray(ranking.IndexOf(player.Uid) + 1, boss.Damages.TryGetValue(player.Uid, out var d) ? d : 0, 0, 0),
                ["r"] = first == null ? null : new JsonArray(first.Uid, 10000 + first.Avatar, first.Name, boss.Damages[first.Uid]),
                ["n"] = Now(),
            };
        }

        // ?b=<boss id>: a challenge of the player's guild's boss: GameConfigs 1605 a day, then each bought for 1608 * 1609^bought
        // diamonds (counts for guild task 3). 916: not up, 810: too few diamonds. ret {t: fight token, d: [tokens]} (AddItemByJson's list).
        private JsonObject GuildBossEnter(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var boss = guild.Bosses.FirstOrDefault(b => b.Id.ToString() == request.Query["b"]);
                if (boss == null || boss.IsDead(Now())) return Err(916);
                if (player.GuildBossTimes < Config(1605)) player.GuildBossTimes++;
                else if (Take(player, 9002, (long)(Math.Pow(Config(1609), player.GuildBossBought) * Config(1608)))) player.GuildBossBought++;
                else return Err(810);
                Progress(player, guild, 3);
                player.WarFight = (0, new long[0], Guid.NewGuid().ToString("N"));
                boss.Damages[player.Uid] = boss.Damages.TryGetValue(player.Uid, out var d) ? d : 0;
                return Ok(new JsonObject { ["t"] = player.WarFight.Token, ["d"] = new JsonArray(TokensJson(player)) });
            }));
        }

        // ?b=<boss id>&v=<damage>, the fight token in the "token" header: the damage dealt since the last report (counted
        // while it is dying too). 847: not in its fight, 916: it is dead or gone. ret {}.
        private JsonObject GuildBossDamage(Request request)
        {
            return WithPlayer(request, player =>
            {
                var boss = GuildBoss(request);
                if (boss == null || player.WarFight.Token == null || request.Headers["token"] != player.WarFight.Token
                    || !long.TryParse(request.Query["v"], out var damage) || damage <= 0) return Err(847);
                if (boss.IsDead(Now())) return Err(916);
                boss.Damages[player.Uid] = (boss.Damages.TryGetValue(player.Uid, out var d) ? d : 0) + damage;
                return Ok(new JsonObject());
            });
        }

        // ?i=<GuildDungeons Id>: once the boss is dead or gone, the reward of each member of the guild: WinReward if killed,
        // else JoinReward. 945: none to claim, 994: claimed. ret {y: the bosses whose reward the player took, d: the reward list}.
        private JsonObject GuildBossReward(Request request)
        {
            return WithPlayer(request, player => InGuild(player, guild =>
            {
                var config = int.Parse(request.Query["i"] ?? "0");
                var boss = guild.Bosses.FirstOrDefault(b => b.Config == config);
                if (boss == null || !boss.IsDead(Now())) return Err(945);
                if (player.GuildBossRewards.Contains(config)) return Err(994);
                player.GuildBossRewards.Add(config);
                var reward = JsonNode.Parse((string)Row("GuildDungeons", config)[boss.Total >= boss.Hp ? "WinReward" : "JoinReward"]).AsArray();
                return Ok(new JsonObject
                {
                    ["y"] = Player.Ints(player.GuildBossRewards),
                    ["d"] = Give(player, reward.Select(i => ((int)i[1], (long)(int)i[2]))),
                });
            }));
        }

        #endregion
    }
}
