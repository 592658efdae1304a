// Stand-in for the game's servers: the account server, the game server, the cross-server arena host and the resource host,
// all on one HttpListener at the address the client's settings name (this machine), answering {"err":int,"ret":...} in the shapes the client reads.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;

namespace GameServer
{
    public partial class GameServers
    {
        // The release the servers announce (a newer one is published by the server's arguments or a test's own call):
        public string Version = "1.9.0"; // the client's Application.version: no new apk (else /apk/sycq<Version>.apk)
        public int CodeVersion = 68; // ScriptVersionChecker.CurrentVersion: no script download (else ScriptUpdate's)
        public int ResourceVersion = 1; // the config tables' folder on the resource host
        public const int ServerId = 1;
        private const string ResourcePrefix = "/res/";
        private const string NoticeTitle = "本地服公告";
        private const string NoticeContent = "欢迎来到本地服。这里的账号和角色只保存在本机服务器的内存里，服务器关闭后即清空。";
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly string _dataDir;
        private readonly Crypto _crypto;
        private readonly Dictionary<string, Func<Request, JsonObject>> _routes;
        private readonly JsonNode _tables; // data/setting.json, the config tables the client has too
        private readonly Dictionary<int, JsonNode> _stages = new Dictionary<int, JsonNode>();
        private readonly Dictionary<int, JsonNode> _stageDrops = new Dictionary<int, JsonNode>();
        private readonly Dictionary<int, long> _levelExp = new Dictionary<int, long>(); // RoleUpgrades: exp to the next level
        private readonly Random _random = new Random();
        private readonly object _lock = new object();
        private readonly List<Account> _accounts = new List<Account>();
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly Dictionary<(long, int), Player> _players = new Dictionary<(long, int), Player>();
        private readonly DateTime _openDay = DateTime.UtcNow.Date;
        private long _nextUid = 10001;
        private HttpListener _listener;
        private Uri _url;

        // root: the repository root, holding stubs/Server/server-key.xml (the private key) and data/ (the resource host's files).
        public GameServers(string root)
        {
            _crypto = new Crypto(File.ReadAllText(Path.Combine(root, "stubs", "Server", "server-key.xml")));
            _dataDir = Path.Combine(root, "data");
            var tables = _tables = JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, "setting.json")));
            foreach (var stage in tables["Stages"].AsArray()) _stages[(int)stage["Id"]] = stage;
            foreach (var drop in tables["StageDrops"].AsArray()) _stageDrops[(int)drop["Id"]] = drop;
            foreach (var row in tables["RoleUpgrades"].AsArray()) _levelExp[(int)row["Id"]] = (long)row["Exp"];
            _routes = new Dictionary<string, Func<Request, JsonObject>>
            {
                ["/auth/guest"] = Guest,
                ["/auth/offical"] = Offical,
                ["/bind/reg"] = Register,
                ["/bind/guest"] = BindGuest,
                ["/auth/login"] = Login,
                ["/server/data"] = ServerData,
                ["/server/list"] = ServerList,
                ["/server/notice"] = r => Ok(new JsonArray(new JsonObject { ["title"] = NoticeTitle, ["content"] = NoticeContent, ["linkShow"] = 0 })),
                ["/server/board"] = r => Ok(new JsonArray()),
                ["/server/day"] = r => Ok((int)(DateTime.UtcNow.Date - _openDay).TotalDays + 1),
                ["/server/timestamp"] = r => Ok(new JsonArray(Now())),
                ["/server/version"] = r => Ok(new JsonArray(CodeVersion)),
                ["/server/arena"] = r => Ok(new JsonArray(_url.Host, _url.Port, 1)),
                ["/user/enter"] = Enter,
                ["/user/init"] = Init,
                ["/user/info"] = r => WithPlayer(r, p => p.Created ? Ok(p.ToJson(Now())) : Err(803)),
                ["/user/guide"] = Guide,
                ["/user/badge"] = Badge,
                ["/bag/timebox"] = r => WithPlayer(r, p => Ok(new JsonArray())),
                ["/activity/list"] = r => WithPlayer(r, p => Ok(new JsonArray())), // no activity is on
                ["/god/process"] = r => WithPlayer(r, p => Ok(new JsonArray(new JsonArray(0, 0), new JsonArray(0, 0), new JsonArray(0, 0)))),
                ["/pk/info"] = r => WithPlayer(r, p => Ok(new JsonObject { ["y"] = new JsonArray(5, 0, 0), ["d"] = new JsonArray() })),
                ["/stage/fight"] = StageFight,
                ["/stage/enter"] = StageEnter,
                ["/stage/boss"] = StageBoss,
                ["/defend/info"] = r => Err(913), // 913: the defend activity is not on (DefendHomeManager then ends it)
            };
            LoadPlayers(Path.Combine(_dataDir, "players.json"));
            // Each area's requests, in its own file (a route set there replaces one above); the players are loaded.
            AddMainRoutes();
            AddLoginRoutes();
            AddItemRoutes();
            AddShopRoutes();
            AddActivityRoutes();
            AddSocialRoutes();
            AddGuildRoutes();
            AddArenaRoutes();
            AddBossRoutes();
            AddTransportRoutes();
            AddCombatRoutes();
        }

        partial void AddMainRoutes();       // Main.cs: main screen, HUD, tutorials
        partial void AddLoginRoutes();      // Login.cs: login, boot chain, settings, notices
        partial void AddItemRoutes();       // Items.cs: inventory, role, equipment, skills, reborn, forge
        partial void AddShopRoutes();       // Shop.cs: shop, recharge, VIP, pay
        partial void AddActivityRoutes();   // Activities.cs: activities, tasks, achievements, sign-in
        partial void AddSocialRoutes();     // Social.cs: friends, mail, rank, red packets, titles, trump, pet
        partial void AddGuildRoutes();      // Guild.cs: guild and guild battle
        partial void AddArenaRoutes();      // Arena.cs: arena, PvP, cross-server arena, king battle
        partial void AddBossRoutes();       // Boss.cs: world boss, rift, tower
        partial void AddTransportRoutes();  // Transport.cs: escort and defend home
        partial void AddCombatRoutes();     // Combat.cs: combat core and infrastructure

        // url: the account server's address that the client's settings name (BuildSetting.UrlOffical): this machine.
        public void Start(Uri url)
        {
            _url = url;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://" + url.Host + ":" + url.Port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "GameServers" }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        #region Requests

        private class Request
        {
            public string Path;
            public NameValueCollection Query;
            public NameValueCollection Headers;
            public string Body;
            public Session Session;
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                if (path == "/apk/sycq" + Version + ".apk")
                {
                    Send(response, 200, "application/vnd.android.package-archive", Encoding.UTF8.GetBytes("placeholder apk " + Version));
                    return;
                }
                if (path.StartsWith(ResourcePrefix))
                {
                    ServeResource(path.Substring(ResourcePrefix.Length), response);
                    return;
                }
                Func<Request, JsonObject> route;
                if (!_routes.TryGetValue(path, out route))
                {
                    NotFound(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery, response);
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                JsonObject answer;
                lock (_lock)
                {
                    var request = new Request { Path = path, Query = context.Request.QueryString, Headers = context.Request.Headers, Body = body };
                    var sessionId = request.Headers["session"];
                    if (sessionId != null) _sessions.TryGetValue(sessionId, out request.Session);
                    answer = route(request);
                }
                Send(response, 200, "application/json", Encoding.UTF8.GetBytes(answer.ToJsonString(Plain)));
            }
            catch (Exception e)
            {
                if (!_listener.IsListening || e is ObjectDisposedException || e is HttpListenerException || e.TargetSite?.DeclaringType == typeof(HttpListenerResponse)) return;   // stopped or the client gone while answering: no one to answer
                Console.Error.WriteLine("500 " + context.Request.Url.PathAndQuery + ": " + e);
                Send(response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
            }
        }

        // <res>/<version>/data/<platform>/<file>: files of data/ (the announced version only); any asset bundle (<dir>/<id>.data) an
        // empty 200.
        private void ServeResource(string path, HttpListenerResponse response)
        {
            var parts = path.Split('/');
            if (parts.Length < 4 || parts[0] != ResourceVersion.ToString() || parts[1] != "data")
            {
                NotFound("resource " + path, response);
                return;
            }
            var file = string.Join("/", parts.Skip(3));
            if (IsScriptUpdate(file))
            {
                Send(response, 200, "application/octet-stream", ScriptUpdate);
                return;
            }
            if (file.EndsWith(".data"))
            {
                Send(response, 200, "application/octet-stream", new byte[0]);
                return;
            }
            var full = Path.GetFullPath(Path.Combine(_dataDir, file));
            if (!full.StartsWith(Path.GetFullPath(_dataDir) + Path.DirectorySeparatorChar) || !File.Exists(full) || file == "players.json")
            {
                NotFound("resource " + path, response);
                return;
            }
            Send(response, 200, "application/json", File.ReadAllBytes(full));
        }

        private static void NotFound(string what, HttpListenerResponse response)
        {
            Console.Error.WriteLine("404 " + what);
            Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        private static void Send(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private static JsonObject Ok(JsonNode ret)
        {
            return new JsonObject { ["err"] = 0, ["ret"] = ret };
        }

        private static JsonObject Err(int code)
        {
            return new JsonObject { ["err"] = code };
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // Auth bodies: {"data": RSA-encrypted JSON}.
        private JsonNode Secured(Request request)
        {
            try
            {
                return JsonNode.Parse(_crypto.Decrypt((string)JsonNode.Parse(request.Body)["data"]));
            }
            catch (Exception)
            {
                return null;
            }
        }

        // The row of a config table (data/setting.json) with that Id, or null.
        private JsonNode Row(string table, int id)
        {
            var rows = _tables[table];
            return rows == null ? null : rows.AsArray().FirstOrDefault(row => row != null && row["Id"] != null && (int)row["Id"] == id);
        }

        private static string Text(JsonNode json, string key)
        {
            return json == null || json[key] == null ? string.Empty : json[key].ToString();
        }

        #endregion

        #region Account server

        private Session NewSession(Account account)
        {
            var session = new Session { Id = Guid.NewGuid().ToString("N"), Account = account };
            _sessions[session.Id] = session;
            return session;
        }

        private JsonObject SessionAnswer(Account account)
        {
            return Ok(new JsonObject { ["session"] = NewSession(account).Id, ["status"] = account.Status });
        }

        // A device code is one guest account; the first request makes it, with a generated name and the password it brings.
        private JsonObject Guest(Request request)
        {
            var json = Secured(request);
            var device = Text(json, "deviceCode");
            if (device.Length == 0) return Err(618);
            var account = _accounts.FirstOrDefault(a => a.Guest && a.DeviceCode == device);
            if (account == null)
            {
                account = new Account { Id = _accounts.Count + 1, Guest = true, DeviceCode = device, PassWord = Text(json, "password") };
                account.UserName = "guest" + account.Id;
                _accounts.Add(account);
            }
            else if (account.PassWord != Text(json, "password"))
            {
                return Err(617);
            }
            return SessionAnswer(account);
        }

        // 607: no such account, 617: wrong password, 618: bad input (the codes UILoginForm.CheckAccountLogin shows).
        private JsonObject Offical(Request request)
        {
            var json = Secured(request);
            var name = Text(json, "username");
            var password = Text(json, "password");
            if (name.Length == 0 || password.Length == 0) return Err(618);
            var account = _accounts.FirstOrDefault(a => !a.Guest && a.UserName == name);
            if (account == null) return Err(607);
            if (account.PassWord != password) return Err(617);
            return SessionAnswer(account);
        }

        // 606: the name is taken, 618: bad input.
        private JsonObject Register(Request request)
        {
            var json = Secured(request);
            var name = Text(json, "username");
            var password = Text(json, "password");
            if (name.Length == 0 || password.Length == 0) return Err(618);
            if (_accounts.Any(a => !a.Guest && a.UserName == name)) return Err(606);
            var account = new Account { Id = _accounts.Count + 1, UserName = name, PassWord = password, DeviceCode = Text(json, "deviceCode") };
            _accounts.Add(account);
            return SessionAnswer(account);
        }

        // The session's guest account becomes an official one under the name and password given.
        private JsonObject BindGuest(Request request)
        {
            if (request.Session == null) return Err(801);
            var json = Secured(request);
            var name = Text(json, "username");
            var password = Text(json, "password");
            if (name.Length == 0 || password.Length == 0) return Err(618);
            if (_accounts.Any(a => !a.Guest && a.UserName == name)) return Err(606);
            var account = request.Session.Account;
            account.Guest = false;
            account.UserName = name;
            account.PassWord = password;
            SendBindReward(request.Session);
            return Ok(new JsonObject());
        }

        // Body {gameId, serverId, deviceCode, clientVersion}: picks the game server for the session. 601: no session.
        // A server under maintenance or hidden lets in only a white or green list.
        private JsonObject Login(Request request)
        {
            if (request.Session == null) return Err(601);
            var json = JsonNode.Parse(request.Body);
            var server = Servers()["l"].AsArray().FirstOrDefault(l => (int)l["serverId"] == (int)json["serverId"]);
            if (server == null || (int)server["status"] != 0 && request.Session.Account.Status < 2) return Err(894); // 894: closed
            request.Session.ServerId = (int)server["serverId"];
            return Ok(new JsonObject());
        }

        // Hosts and versions: apk and resource hosts are "host:port/path" (the client puts "http://" before them).
        private JsonObject ServerData(Request request)
        {
            if (request.Session == null) return Err(801);
            var host = _url.Host + ":" + _url.Port;
            return Ok(new JsonObject
            {
                ["apk"] = new JsonObject { ["master"] = host + "/apk", ["backup"] = host + "/apk" },
                ["resource"] = new JsonObject { ["master"] = host + "/res", ["backup"] = host + "/res" },
                ["resourceVersion"] = ResourceVersion,
                ["codeVersion"] = CodeVersion,
                ["version"] = Version,
            });
        }

        // stubs/Server/servers.json's zones and servers, each the game server on this port (a hidden one only to a white or
        // green list); "h" the servers the account played on, latest first.
        private JsonObject ServerList(Request request)
        {
            var ret = Servers();
            var status = request.Session == null ? 0 : request.Session.Account.Status;
            foreach (var server in ret["l"].AsArray().ToArray())
            {
                server["ip"] = _url.Host;
                server["port"] = _url.Port;
                server["realId"] = 0;
                if ((int)server["status"] == 2 && status < 2) ret["l"].AsArray().Remove(server);
            }
            if (request.Session != null && _players.Keys.Any(k => k.Item1 == request.Session.Account.Id))
            {
                ret["h"] = Player.Ints(_players.Keys.Where(k => k.Item1 == request.Session.Account.Id).Select(k => k.Item2));
            }
            return Ok(ret);
        }

        private JsonObject Servers()
        {
            var file = Path.Combine(_dataDir, "..", "stubs", "Server", "servers.json");
            return JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
        }

        #endregion

        #region Game server

        private JsonObject WithPlayer(Request request, Func<Player, JsonObject> answer)
        {
            if (request.Session == null || request.Session.ServerId == 0) return Err(801);
            Player player;
            if (!_players.TryGetValue((request.Session.Account.Id, request.Session.ServerId), out player)) return Err(803);
            player.LastSeen = player.LastOnline = Now();
            return answer(player);
        }

        // ret.u = [level, 1 if the role is still to be made, uid]; ret.c = 0: no offline reward (else EnterRewards' answer);
        // data = the session's secret, encrypted for RSAControl.Decrypt.
        private JsonObject Enter(Request request)
        {
            var session = request.Session;
            if (session == null || session.ServerId == 0) return Err(801);
            var key = (session.Account.Id, session.ServerId);
            Player player;
            if (!_players.TryGetValue(key, out player))
            {
                player = new Player { Uid = _nextUid++, ServerId = session.ServerId };
                _players[key] = player;
            }
            session.Secret = Guid.NewGuid().ToString("N");
            var answer = Ok(new JsonObject { ["u"] = new JsonArray(player.Level, player.Created ? 0 : 1, player.Uid), ["c"] = 0 });
            EnterRewards(player, (JsonObject)answer["ret"]);
            answer["data"] = _crypto.Encrypt(new JsonObject { ["secret"] = session.Secret }.ToJsonString(Plain));
            return answer;
        }

        // The players this server keeps from before (a real server's database): data/players.json, when it is there, a list of
        // {"username", "password", "player": {Player's public fields: "Name", "Career", "Level", "Gold", "StageId"...}}, each an
        // official account with its role made on this server. VIP and paid amounts are never read from it ([JsonIgnore]).
        private void LoadPlayers(string file)
        {
            if (!File.Exists(file)) return;
            var options = new JsonSerializerOptions { IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };
            foreach (var entry in JsonNode.Parse(File.ReadAllText(file)).AsArray())
            {
                var account = new Account { Id = _accounts.Count + 1, UserName = Text(entry, "username"), PassWord = Text(entry, "password") };
                _accounts.Add(account);
                var player = entry["player"].Deserialize<Player>(options);
                player.Uid = _nextUid++;
                player.ServerId = ServerId;
                player.Created = true;
                player.LastOnline = Now();   // seen when the server started
                KeepGears(player);
                _players[(account.Id, ServerId)] = player;
            }
        }

        // Body {nickname, career, gender, avatar}. 804: name taken on this server, 887/888: name too long/invalid, 800: bad class.
        private JsonObject Init(Request request)
        {
            return WithPlayer(request, player =>
            {
                var json = JsonNode.Parse(request.Body);
                var name = Text(json, "nickname");
                var career = (int)json["career"];
                if (player.Created || career < 1 || career > 3) return Err(800);
                if (name.Length < 2 || name.All(char.IsDigit) || !name.All(char.IsLetterOrDigit)) return Err(888);
                if (name.Length > 12) return Err(887);
                if (_players.Values.Any(p => p.ServerId == player.ServerId && p.Created && p.Name == name)) return Err(804);
                player.Name = name;
                player.Career = career;
                player.Gender = (int)json["gender"];
                player.Avatar = (int)json["avatar"];
                player.Created = true;
                Feat(player.ServerId, WelcomeFeat, name);
                return Ok(new JsonObject());
            });
        }

        // ?i=<section>: the tutorial section is done; ret: all done sections.
        private JsonObject Guide(Request request)
        {
            return WithPlayer(request, player =>
            {
                int section;
                if (int.TryParse(request.Query["i"], out section) && !player.Guides.Contains(section)) player.Guides.Add(section);
                return Ok(Player.Ints(player.Guides));
            });
        }

        // ?t=a,b,...: {"a":0,...}: nothing new for any red dot.
        private JsonObject Badge(Request request)
        {
            return WithPlayer(request, player =>
            {
                var ret = new JsonObject();
                foreach (var type in (request.Query["t"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (type != "-1") ret[type] = 0;
                }
                return Ok(ret);
            });
        }

        // ?sid=<stage>: the client cleared a wave of its current stage; the wave count rises up to the stage's NeedKill.
        // ret {c: enemies in the next wave (the stage's "wave"), d: the wave's drops, by the stage's StageDrops row: Exp per
        // enemy, and for each enemy at the chance DropCoinProp gold between DropCoinMin and DropCoinMax}. 800: not the player's stage.
        private JsonObject StageFight(Request request)
        {
            return WithPlayer(request, player =>
            {
                JsonNode stage;
                if (request.Query["sid"] != player.StageId.ToString() || !_stages.TryGetValue(player.StageId, out stage)) return Err(800);
                player.Wave = Math.Min(player.Wave + 1, (int)stage["NeedKill"]);
                var ret = new JsonObject { ["c"] = (int)stage["wave"] };
                JsonNode drop;
                if (_stageDrops.TryGetValue(player.StageId, out drop))
                {
                    var coins = new JsonArray();
                    for (int i = 0; i < (int)stage["wave"]; i++)
                        if (_random.NextDouble() < (double)drop["DropCoinProp"]) coins.Add(new JsonArray(9001, _random.Next((int)drop["DropCoinMin"], (int)drop["DropCoinMax"] + 1)));
                    ret["d"] = Drops(player, (long)drop["Exp"] * (int)stage["wave"], coins);
                }
                return Ok(ret);
            });
        }

        // Gives the player the exp and the [token id, amount] pairs; the drop list the client reads: [0] gold, diamonds and
        // [exp, level] after it, [1] consumables, [2] equipment, [3] chests (none), [4] the tokens dropped.
        private JsonArray Drops(Player player, long exp, JsonArray tokens)
        {
            foreach (var token in tokens) AddToken(player, (int)token[0], long.Parse(token[1].ToJsonString()));
            player.Exp += exp;
            int level;   // the level within the reborn (the level id: reborns * 10000 + level)
            while (_levelExp.ContainsKey(level = player.Level % 10000) && _levelExp.ContainsKey(level + 1) && player.Exp >= _levelExp[level])
            {
                player.Exp -= _levelExp[level];
                player.Level++;
            }
            return new JsonArray(new JsonArray(player.Gold, player.Money, new JsonArray(player.Exp, player.Level)), new JsonArray(), new JsonArray(), new JsonArray(), tokens);
        }

        // ?sid=<stage>: the boss fight of the current stage, once its waves are done (all but the last counted by /stage/fight),
        // or of a stage passed before (the world map's jump); ret {t: fight token}.
        private JsonObject StageEnter(Request request)
        {
            return WithPlayer(request, player =>
            {
                JsonNode stage;
                int sid;
                if (!int.TryParse(request.Query["sid"], out sid) || sid > player.StageId || !_stages.TryGetValue(sid, out stage)) return Err(800);
                if (sid == player.StageId && player.Wave < (int)stage["NeedKill"] - 1) return Err(800);   // the last wave sends no /stage/fight (LevelManager)
                player.FightStage = sid;
                player.FightToken = Guid.NewGuid().ToString("N");
                return Ok(new JsonObject { ["t"] = player.FightToken });
            });
        }

        // ?sid=<stage>&w=<1 won, 0 lost>, the fight token of /stage/enter in the "token" header (847 without it); a win brings
        // the battle log {t, d, l: [{t: target, h: hit, ld: damage}...]}: one target must have taken the boss's BossHp in hits,
        // else 1037 (an invalid battle). A win moves the player to the stage after the one fought, wave 0, with the StageDrops
        // boss drops: ret {d: drops}; a loss (sent with the current stage) keeps the stage: ret {}.
        private JsonObject StageBoss(Request request)
        {
            return WithPlayer(request, player =>
            {
                JsonNode stage;
                var won = request.Query["w"] == "1";
                if (request.Query["sid"] != (won ? player.FightStage : player.StageId).ToString() || !_stages.TryGetValue(player.FightStage, out stage)) return Err(800);
                if (player.FightToken == null || request.Headers["token"] != player.FightToken) return Err(847);
                player.FightToken = null;
                if (!won) return Ok(new JsonObject());
                if (HitDamage(request) < (double)stage["BossHp"]) return Err(1037);
                JsonNode drop;
                _stageDrops.TryGetValue(player.FightStage, out drop);
                player.StageId = _stages.ContainsKey(player.FightStage + 1) ? player.FightStage + 1 : player.FightStage;
                player.Wave = 0;
                var tokens = drop == null ? new JsonArray() : new JsonArray(new JsonArray(9001, (int)drop["BossDropCoin"]), new JsonArray(9002, (int)drop["BossDropDiamond"]));
                return Ok(new JsonObject { ["d"] = Drops(player, drop == null ? 0 : (long)drop["BossExp"], tokens) });
            });
        }

        // The battle log's {l: [{t: target, h: hit, ld: damage}...]} hits summed by target: the most one target took (0 for
        // none, -1 for a log that is not one).
        private static double HitDamage(Request request)
        {
            var damage = new Dictionary<string, double>();
            try
            {
                foreach (var log in JsonNode.Parse(request.Body)["l"].AsArray())
                {
                    if (log["h"] == null || !(bool)log["h"] || log["ld"] == null) continue;
                    var target = log["t"].ToJsonString();
                    damage[target] = (damage.TryGetValue(target, out var sum) ? sum : 0) + (double)log["ld"];
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return damage.Count == 0 ? 0 : damage.Values.Max();
        }

        #endregion
    }
}
