// Stand-in for the game servers (see GameServers.cs): the channel SDKs' logins and the white list's tunnel, the settings' requests (name, avatar and frame, CD-keys), the
// marquees' notices (system notices, players' feats).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    public partial class Player
    {
        public int Frame = 1;                                        // SetHeadBoxs id, u[11] / 10000
        public readonly List<string> CdKeys = new List<string>();   // the CD-keys this player has used
        public int? FeatsSeen;       // the feats /notice/tips has handed this player
        public int? AnnouncedLevel;  // the level its last level feat told (null: not yet looked at)
    }

    public partial class GameServers
    {
        // The hot-update script of a newer CodeVersion: a blank placeholder (an empty file), LZMA-alone packed as
        // ScriptVersionChecker unpacks it (5 property bytes, the size -1: up to the end marker, the coded end marker).
        private static readonly byte[] ScriptUpdate =
        {
            0x5D, 0x00, 0x00, 0x80, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
            0x00, 0x83, 0xFF, 0xFB, 0xFF, 0xFF, 0xC0, 0x00, 0x00, 0x00,
        };
        // script/Script[<channel>]<code>.zip, once a CodeVersion above the client's 68 is published: the newest script, also
        // under an older code's name (a client that logged in before it was published still asks by that name in game).
        private bool IsScriptUpdate(string file)
        {
            var match = Regex.Match(file, @"^script/Script\D*(\d+)\.zip$");
            return match.Success && CodeVersion > 68 && int.Parse(match.Groups[1].Value) <= CodeVersion;
        }

        private const int RenameCard = 4; // the consumable that /user/name takes
        private const int WelcomeFeat = 101, LevelFeat = 102; // PresetNotices: a new role, every tenth level
        private readonly List<(int ServerId, long Time, JsonArray Entry)> _feats = new List<(int, long, JsonArray)>();

        partial void AddLoginRoutes()
        {
            _routes["/auth/channel"] = Channel;
            _routes["/auth/tunnel"] = Tunnel;
            _routes["/user/name"] = Rename;
            _routes["/user/head"] = r => WithPlayer(r, p => Ok(Heads(p, r.Query["t"] == "2" ? "SetHeadBoxs" : "SetHeads")));
            _routes["/user/avatar"] = SetAvatar;
            _routes["/server/code"] = CdKey;
            // ?i=<RewardID>: the attachments that reward mail brings (UIRegister shows the bind reward's).
            _routes["/mail/reward"] = r => WithPlayer(r, p =>
            {
                var row = RewardMail(r.Query["i"]);
                return row == null ? Err(800) : Ok(JsonNode.Parse((string)row["Content"]));
            });
            // [[time, preset id, args or null], ...]: the system notices (PresetNotices of grade 1), and the feats of the
            // players of this server since the player last asked (at first: of the last five minutes).
            _routes["/notice/list"] = r => WithPlayer(r, p => Ok(new JsonArray(_tables["PresetNotices"].AsArray()
                .Where(row => (int)row["Grade"] == 1).Select(row => (JsonNode)new JsonArray(Now(), (int)row["PresetId"], null)).ToArray())));
            _routes["/notice/tips"] = r => WithPlayer(r, Feats);
        }

        private void Feat(int serverId, int preset, params JsonNode[] args)
        {
            _feats.Add((serverId, Now(), new JsonArray(Now(), preset, new JsonArray(args))));
        }

        private JsonObject Feats(Player player)
        {
            foreach (var p in _players.Values.Where(p => p.ServerId == player.ServerId && p.Created))
            {
                if (p.AnnouncedLevel != null && p.Level / 10 > p.AnnouncedLevel / 10) Feat(p.ServerId, LevelFeat, p.Name, p.Level / 10 * 10);
                p.AnnouncedLevel = p.Level;
            }
            var from = player.FeatsSeen ?? _feats.FindIndex(f => f.Time >= Now() - 300);
            player.FeatsSeen = _feats.Count;
            return Ok(new JsonArray(_feats.Skip(from < 0 ? _feats.Count : from).Where(f => f.ServerId == player.ServerId)
                .Select(f => f.Entry.DeepClone()).ToArray()));
        }

        // A test's own call only: the stand-in white- or black-lists no account by itself (AccountStatus: 0 default, 1 banned,
        // 2 white list, 3 green list).
        public void SetAccountStatus(string userName, int status)
        {
            lock (_lock) _accounts.First(a => a.UserName == userName).Status = status;
        }

        // Body {channel, content: the SDK user's ids and tokens}: that user's account on this channel ("<channel>:<id>"),
        // made at the first login. ret {session, status, channel, sdkId, sdkName (the platform)}. 618: no user id.
        private JsonObject Channel(Request request)
        {
            var json = JsonNode.Parse(request.Body);
            var content = json["content"];
            var sdkId = new[] { "openid", "uid", "playerId", "fileId", "umid", "sid", "code", "token" }.Select(k => Text(content, k)).FirstOrDefault(v => v.Length > 0);
            if (sdkId == null) return Err(618);
            var name = (int)json["channel"] + ":" + sdkId;
            var account = _accounts.FirstOrDefault(a => a.UserName == name);
            if (account == null) _accounts.Add(account = new Account { Id = _accounts.Count + 1, UserName = name });
            var answer = SessionAnswer(account);
            answer["ret"]["channel"] = (int)json["channel"];
            answer["ret"]["sdkId"] = sdkId;
            answer["ret"]["sdkName"] = Text(content, "platform");
            return answer;
        }

        // ?i=<account id or name>: a white-listed session enters that account. ret {session, status, channel, sdkId, sdkName,
        // guest}. 801: no session, 605: not white-listed, 607: no such account.
        private JsonObject Tunnel(Request request)
        {
            if (request.Session == null) return Err(801);
            if (request.Session.Account.Status != 2) return Err(605);
            var key = request.Query["i"] ?? string.Empty;
            var account = _accounts.FirstOrDefault(a => a.Id.ToString() == key || a.UserName == key);
            if (account == null) return Err(607);
            var answer = SessionAnswer(account);
            answer["ret"]["channel"] = 0;
            answer["ret"]["sdkId"] = string.Empty;
            answer["ret"]["sdkName"] = string.Empty;
            answer["ret"]["guest"] = account.Guest ? 1 : 0;
            return answer;
        }

        // A RewardMails row by its RewardID: PresetId, the preset mail that brings it; Content, its attachments as the client
        // reads them ([[form, id, amount], ...], ItemTransformer's forms).
        private JsonNode RewardMail(string id)
        {
            return _tables["RewardMails"].AsArray().FirstOrDefault(row => row["RewardID"].ToString() == id);
        }

        // Binding the guest account (once an account) mails the bind reward (RewardMails 1036) to the player it plays.
        private void SendBindReward(Session session)
        {
            Player player;
            var row = RewardMail("1036");
            if (row == null || !_players.TryGetValue((session.Account.Id, session.ServerId), out player)) return;
            var items = JsonNode.Parse((string)row["Content"]).AsArray().Select(i => new[] { (long)i[0], (long)i[1], (long)i[2] });
            SendMail(player, (int)row["PresetId"], new string[0], items);
        }

        // ?n=<name>: takes a rename card. 800: empty, 888/887: invalid/too long, 804: taken on this server, 811: no card.
        private JsonObject Rename(Request request)
        {
            return WithPlayer(request, player =>
            {
                var name = request.Query["n"] ?? string.Empty;
                if (name.Length == 0) return Err(800);
                if (name.Length < 2 || name.All(char.IsDigit) || !name.All(char.IsLetterOrDigit)) return Err(888);
                if (name.Length > 12) return Err(887);
                if (_players.Values.Any(p => p != player && p.ServerId == player.ServerId && p.Created && p.Name == name)) return Err(804);
                if (!Take(player, RenameCard, 1)) return Err(811);
                player.Name = name;
                return Ok(name);
            });
        }

        // [[id, 1 if unlocked else 0], ...] for each avatar (SetHeads) or frame (SetHeadBoxs) row.
        private JsonArray Heads(Player player, string table)
        {
            return new JsonArray(_tables[table].AsArray().Select(row => (JsonNode)new JsonArray((int)row["Id"], Unlocked(player, row) ? 1 : 0)).ToArray());
        }

        // A row's condition: ConditionId 0 none, 1 the player's level at least ConditionNum.
        private static bool Unlocked(Player player, JsonNode row)
        {
            var condition = (int)row["ConditionId"];
            return condition == 0 || condition == 1 && player.Level >= (int)row["ConditionNum"];
        }

        // ?t=1 avatar / 2 frame, &i=<id>: 800 if there is no such row or it is locked.
        private JsonObject SetAvatar(Request request)
        {
            return WithPlayer(request, player =>
            {
                int id;
                var frame = request.Query["t"] == "2";
                var row = int.TryParse(request.Query["i"], out id) ? Row(frame ? "SetHeadBoxs" : "SetHeads", id) : null;
                if (row == null || !Unlocked(player, row)) return Err(800);
                if (frame) player.Frame = id;
                else player.Avatar = id;
                return Ok(new JsonArray(player.Frame * 10000 + player.Avatar));
            });
        }

        // Body {"data": RSA({uid, code})}: the key's reward (stubs/Server/cdkeys.json) into the player's bag, once a player.
        // 620: no such key, 621: this player used it already.
        private JsonObject CdKey(Request request)
        {
            var json = Secured(request);
            if (request.Session == null || json == null) return Err(801);
            var player = _players.Where(e => e.Key.Item1 == request.Session.Account.Id && e.Value.Uid.ToString() == Text(json, "uid")).Select(e => e.Value).FirstOrDefault();
            if (player == null) return Err(803);
            var code = Text(json, "code");
            var key = JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, "..", "stubs", "Server", "cdkeys.json"))).AsArray()
                .FirstOrDefault(k => Text(k, "code") == code);
            if (key == null) return Err(620);
            if (player.CdKeys.Contains(code)) return Err(621);
            player.CdKeys.Add(code);
            return Ok(Give(player, key["reward"].AsArray().Select(pair => ((int)pair[0], (long)pair[1]))));
        }
    }
}
