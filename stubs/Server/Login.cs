// Stand-in for the game servers (see GameServers.cs): the settings' requests (name, avatar and frame, CD-keys), the
// marquees' notices (system notices, players' feats).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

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
        private const int RenameCard = 4; // the consumable that /user/name takes
        private const int WelcomeFeat = 101, LevelFeat = 102; // PresetNotices: a new role, every tenth level
        private readonly List<(int ServerId, long Time, JsonArray Entry)> _feats = new List<(int, long, JsonArray)>();

        partial void AddLoginRoutes()
        {
            _routes["/user/name"] = Rename;
            _routes["/user/head"] = r => WithPlayer(r, p => Ok(Heads(p, r.Query["t"] == "2" ? "SetHeadBoxs" : "SetHeads")));
            _routes["/user/avatar"] = SetAvatar;
            _routes["/server/code"] = CdKey;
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
