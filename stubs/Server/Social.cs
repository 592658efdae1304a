// Stand-in for the game servers (see GameServers.cs): friends, mail, rank lists, red packets, titles, trump and pet.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    // A mail the player holds: a preset one (Pretype, a PresetMails row, with its Args) or a free one (Title, Content);
    // Items: the attachments, [form, id, amount] as the config's rewards (ItemTransformer). State: 0 unread, 1 read, 2 attachments claimed.
    public class Mail
    {
        public int Id;
        public int State;
        public int Pretype;
        public List<string> Args = new List<string>();
        public string Title = string.Empty;
        public string Content = string.Empty;
        public List<long[]> Items = new List<long[]>();
        public long Time;

        // The row MailItem reads: [id, state, pretype, args or title, (content,) attachments, time].
        public JsonArray ToJson()
        {
            var attachments = new JsonArray(Items.Select(item => (JsonNode)Player.Longs(item)).ToArray());
            if (Pretype != 0)
                return new JsonArray(Id, State, Pretype, new JsonArray(Args.Select(arg => (JsonNode)arg).ToArray()), attachments, Time);
            return new JsonArray(Id, State, 0, Title, Content, attachments, Time);
        }
    }

    // A red packet: Owner the sender's uid (0: the system's), Type 1 guild (for GuildId's members), 2 world (RedPacketType;
    // 0 system), Words a RedBagMsgs Id or a text, the diamonds split into Shares beforehand; Taken: [uid, diamonds, time]
    // of who got a share.
    public class RedPacket
    {
        public long Id;
        public long Owner;
        public int Type = 2;
        public int GuildId;
        public string Words = "1";
        public int Total;
        public int Count;
        public bool Even;
        public long Time;
        public long OverTime;
        public List<int> Shares = new List<int>();
        public List<long[]> Taken = new List<long[]>();
    }

    public partial class Player
    {
        public List<Mail> Mails = new List<Mail>();
        public List<RedPacket> SentPackets = new List<RedPacket>();   // the players' file's red packets this player sent
        public int MainTitle;                                         // u[19]
        public Dictionary<int, int> TitleLevels = new Dictionary<int, int>();   // the activated titles' levels, u[20]

        public Dictionary<int, int[]> Trumps = new Dictionary<int, int[]>();   // the activated trumps' [level, star], u[23]
        public Dictionary<int, int> Pets = new Dictionary<int, int>();         // the activated pets' levels, "p"
        public int EquipedPet;                                                 // the pet that fights beside the player, u[25]

        // "p": [[pet id, level], ...]
        public JsonArray PetsJson()
        {
            return new JsonArray(Pets.Select(pair => (JsonNode)new JsonArray(pair.Key, pair.Value)).ToArray());
        }

        // u[23]: [[trump id, level, star], ...]
        public JsonArray TrumpsJson()
        {
            return new JsonArray(Trumps.Select(pair => (JsonNode)new JsonArray(pair.Key, pair.Value[0], pair.Value[1])).ToArray());
        }

        // u[20]: [[title id, level], ...]
        public JsonArray TitlesJson()
        {
            return new JsonArray(TitleLevels.Select(pair => (JsonNode)new JsonArray(pair.Key, pair.Value)).ToArray());
        }
        public long LastOnline;
        public List<long> Friends = new List<long>();          // the friends' uids
        public List<long> FriendRequests = new List<long>();   // the uids of those who asked to be friends, oldest first
        // The players' file names friends and requests by role name: FriendNames ["name", ...], RequestNames [...].
        public List<string> FriendNames = new List<string>();
        public List<string> RequestNames = new List<string>();

        public static JsonArray Longs(IEnumerable<long> values)
        {
            return new JsonArray(values.Select(value => (JsonNode)value).ToArray());
        }
    }

    public partial class GameServers
    {
        private const int MailNull = 852; // ErrorCode.ERROR_CODE_MAIL_NULL: no such mail, or nothing left to claim
        private const int FriendMax = 50;  // UIFriendForm's "n/50"
        private const int Recommended = 5;
        private bool _linked;              // the players' file's friend names are made uids, its red packets sent
        private readonly List<RedPacket> _redPackets = new List<RedPacket>();
        private const int PacketShell = 33;  // the red-packet shell UIRedPacketCreateForm spends (RedBags' Consume)
        private const int RankSize = 50;
        // CommonRankType in the order of the leaderboard heads: combat power, level, kills, arena, stage, wing.
        private static readonly int[] RankTypes = { 1, 2, 3, 4, 5, 6 };

        // The players the servers keep with their roles made (what a test reads of the stand-in's state).
        public List<Player> Kept()
        {
            lock (_lock) return _players.Values.Where(p => p.Created).ToList();
        }

        partial void AddSocialRoutes()
        {
            _routes["/mail/list"] = r => WithPlayer(r, p => Ok(new JsonArray(Mails(p).Select(mail => (JsonNode)mail.ToJson()).ToArray())));
            _routes["/mail/read"] = MailRead;
            _routes["/mail/receive"] = MailReceive;
            _routes["/mail/remove"] = MailRemove;
            _routes["/friend/list"] = FriendList;
            _routes["/friend/refresh"] = r => Social(r, p => Ok(FriendRows(p, Recommendations(p), 2)));
            _routes["/friend/apply"] = FriendApply;
            _routes["/friend/agree"] = FriendAgree;
            _routes["/friend/remove"] = FriendRemove;
            _routes["/rank/tops"] = r => Social(r, p => Ok(new JsonArray(RankTypes.Select(type => (JsonNode)RankTop(p, type)).ToArray())));
            _routes["/rank/list"] = RankList;
            _routes["/redbag/list"] = r => Social(r, p => Ok(new JsonArray(Packets(p, Query(r, "t") == 2).Select(packet => (JsonNode)PacketRow(p, packet)).ToArray())));
            _routes["/redbag/send"] = SendPacket;
            _routes["/redbag/recieve"] = ReceivePacket;
            _routes["/redbag/info"] = PacketInfo;
            _routes["/redbag/record"] = r => Social(r, p => Ok(new JsonArray(_redPackets.SelectMany(packet => packet.Taken.Where(t => t[0] == p.Uid)
                .Select(t => (JsonNode)new JsonArray(Sender(packet)?.Name ?? string.Empty, packet.Words, t[1], t[2]))).ToArray())));
            _routes["/redbag/history"] = PacketHistory;
            _routes["/medal/activate"] = TitleActivate;
            _routes["/medal/equip"] = r => Social(r, p =>
            {
                if (!p.TitleLevels.ContainsKey(Query(r, "t"))) return Err(800);
                p.MainTitle = Query(r, "t");
                return Ok(new JsonObject());
            });
            _routes["/medal/levelUp"] = r => TitleLevelUp(r, false);
            _routes["/medal/levelsUp"] = r => TitleLevelUp(r, true);
            _routes["/medal/partmedals"] = TitleDecompose;
            _routes["/trump/activate"] = TrumpActivate;
            _routes["/trump/levelUp"] = r => TrumpLevelUp(r, Query(r, "t"), false, false);
            _routes["/trump/gradeUp"] = r => TrumpLevelUp(r, Query(r, "t"), true, false);
            _routes["/trump/levelsUp"] = r => TrumpLevelUp(r, Query(r, "i"), Query(r, "t") == 0, true);
            _routes["/trump/parttrumps"] = TrumpDecompose;
        }

        // The player's mails, newest first; those from the players' file get their ids and times here.
        private List<Mail> Mails(Player player)
        {
            foreach (var mail in player.Mails.Where(mail => mail.Id == 0))
            {
                mail.Id = player.Mails.Max(m => m.Id) + 1;
                if (mail.Time == 0) mail.Time = Now() - 3600 * mail.Id;
            }
            return player.Mails.OrderByDescending(mail => mail.Time).ToList();
        }

        private static int Query(Request request, string key)
        {
            int value;
            return int.TryParse(request.Query[key], out value) ? value : 0;
        }

        // Sends a mail to the player (a preset one when pretype isn't 0).
        private void SendMail(Player player, int pretype, IEnumerable<string> args, IEnumerable<long[]> items, string title = "", string content = "")
        {
            Mails(player);
            player.Mails.Add(new Mail
            {
                Id = player.Mails.Count == 0 ? 1 : player.Mails.Max(m => m.Id) + 1, Pretype = pretype, Args = args.ToList(),
                Title = title, Content = content, Items = items.ToList(), Time = Now()
            });
        }

        // ?i=<mail id>: the mail is read; ret: its row.
        private JsonObject MailRead(Request request)
        {
            return WithPlayer(request, player =>
            {
                var mail = Mails(player).FirstOrDefault(m => m.Id == Query(request, "i"));
                if (mail == null) return Err(MailNull);
                if (mail.State == 0) mail.State = 1;
                return Ok(mail.ToJson());
            });
        }

        // ?i=<mail id> (0: every mail with attachments left): claims the attachments into the bag;
        // ret {d: the reward list, m: the ids of the mails claimed}. 852 when there is nothing to claim.
        private JsonObject MailReceive(Request request)
        {
            return WithPlayer(request, player =>
            {
                var id = Query(request, "i");
                var mails = Mails(player).Where(m => (id == 0 || m.Id == id) && m.State != 2 && m.Items.Count > 0).ToList();
                if (mails.Count == 0) return Err(MailNull);
                foreach (var mail in mails) mail.State = 2;
                var items = mails.SelectMany(mail => mail.Items).ToList();
                var rewards = Give(player, items.Where(item => item[0] != 2).Select(item => ((int)item[1], item[2])));
                foreach (var item in items.Where(item => item[0] == 2))   // an equipment's [2, id, quality]: one piece of it
                    rewards[2].AsArray().Add(NewGear(player, (int)item[1], (int)item[2]).RewardJson());
                return Ok(new JsonObject { ["d"] = rewards, ["m"] = Player.Ints(mails.Select(mail => mail.Id)) });
            });
        }

        // ?i=<mail id>: deletes a mail whose attachments are claimed (or that has none); 852 otherwise.
        private JsonObject MailRemove(Request request)
        {
            return WithPlayer(request, player =>
            {
                var mail = Mails(player).FirstOrDefault(m => m.Id == Query(request, "i"));
                if (mail == null || mail.State != 2 && mail.Items.Count > 0) return Err(MailNull);
                player.Mails.Remove(mail);
                return Ok(new JsonObject());
            });
        }

        // WithPlayer for the social requests: the player is online now; the kept players' friend names become uids once.
        private JsonObject Social(Request request, System.Func<Player, JsonObject> answer)
        {
            if (!_linked)
            {
                _linked = true;
                foreach (var player in _players.Values.ToList())
                {
                    foreach (var name in player.FriendNames) Befriend(player, Named(player, name));
                    foreach (var name in player.RequestNames) player.FriendRequests.Add(Named(player, name).Uid);
                    foreach (var packet in player.SentPackets) AddPacket(player, packet);
                }
            }
            return WithPlayer(request, player =>
            {
                player.LastOnline = Now();
                return answer(player);
            });
        }

        private Player Named(Player near, string name)
        {
            return _players.Values.First(p => p.ServerId == near.ServerId && p.Created && p.Name == name);
        }

        private Player PlayerByUid(long uid)
        {
            return _players.Values.FirstOrDefault(p => p.Uid == uid && p.Created);
        }

        private static void Befriend(Player one, Player other)
        {
            if (!one.Friends.Contains(other.Uid)) one.Friends.Add(other.Uid);
            if (!other.Friends.Contains(one.Uid)) other.Friends.Add(one.Uid);
            one.FriendRequests.Remove(other.Uid);
            other.FriendRequests.Remove(one.Uid);
        }

        // The combat power the server counts for a player it keeps: by level.
        private static long Power(Player player)
        {
            return player.Level * 1000L;
        }

        // The rows UIFriendForm.ConvertFriendByJson reads: [uid, level, name, vip, frame*10000+avatar, power, month cards,
        // then by type: 1 friends [last online], 2 recommended [last online, 1 if asked already], 3 requests [0]].
        private JsonArray FriendRows(Player player, IEnumerable<Player> others, int type)
        {
            var rows = new JsonArray();
            foreach (var other in others)
            {
                var row = new JsonArray(other.Uid, other.Level, other.Name, 0, other.AvatarFrame, Power(other), new JsonArray());
                if (type != 3) row.Add(other.LastOnline);
                if (type != 1) row.Add(type == 2 && other.FriendRequests.Contains(player.Uid) ? 1 : 0);
                rows.Add(row);
            }
            return rows;
        }

        // Other players of the server who are not friends yet, a few at random.
        private IEnumerable<Player> Recommendations(Player player)
        {
            return _players.Values.Where(p => p.ServerId == player.ServerId && p.Created && p != player && !player.Friends.Contains(p.Uid))
                .OrderBy(p => _random.Next()).Take(Recommended).ToList();
        }

        // ?t=1 friends, 2 recommended, 3 requests.
        private JsonObject FriendList(Request request)
        {
            return Social(request, player =>
            {
                switch (Query(request, "t"))
                {
                    case 1: return Ok(FriendRows(player, player.Friends.Select(PlayerByUid), 1));
                    case 2: return Ok(FriendRows(player, Recommendations(player), 2));
                    case 3: return Ok(FriendRows(player, player.FriendRequests.Select(PlayerByUid), 3));
                }
                return Err(800);
            });
        }

        // ?i=<uid>: asks that player to be friends. 800: no such player, oneself, a friend already, or either list full.
        private JsonObject FriendApply(Request request)
        {
            return Social(request, player =>
            {
                var other = PlayerByUid(Query(request, "i"));
                if (other == null || other == player || player.Friends.Contains(other.Uid) || player.Friends.Count >= FriendMax) return Err(800);
                if (!other.FriendRequests.Contains(player.Uid)) other.FriendRequests.Add(player.Uid);
                return Ok(new JsonObject());
            });
        }

        // ?i=<uid>&y=1 accepts that player's request (both become friends), y=0 refuses it. 800: no such request, or a list full.
        private JsonObject FriendAgree(Request request)
        {
            return Social(request, player =>
            {
                var other = PlayerByUid(Query(request, "i"));
                if (other == null || !player.FriendRequests.Contains(other.Uid)) return Err(800);
                if (Query(request, "y") != 1)
                {
                    player.FriendRequests.Remove(other.Uid);
                    return Ok(new JsonObject());
                }
                if (player.Friends.Count >= FriendMax || other.Friends.Count >= FriendMax) return Err(800);
                Befriend(player, other);
                return Ok(new JsonObject());
            });
        }

        // ?i=<uid>: that friend is removed, from both lists.
        private JsonObject FriendRemove(Request request)
        {
            return Social(request, player =>
            {
                var uid = Query(request, "i");
                if (!player.Friends.Remove(uid)) return Err(800);
                PlayerByUid(uid)?.Friends.Remove(player.Uid);
                return Ok(new JsonObject());
            });
        }

        // A player's score in a leaderboard (CommonRankType). The arena's (4): his rank on its ladder (0: not on it).
        private long RankScore(Player player, int type)
        {
            switch (type)
            {
                case 1: return Power(player);
                case 2: return player.Level;
                case 3: return player.PkScore;
                case 4: return ArenaLadder().IndexOf(player.Uid) + 1;
                case 5: return player.StageId;
                case 6: return player.RoleList().Max(role => role.WingOrder);
            }
            return 0;
        }

        private List<Player> Ranking(Player near, int type)
        {
            if (type == 4) return ArenaLadder().Select(Rival).Where(p => p != null).Take(RankSize).ToList();
            // every role of the server, a score of 0 too: UIRankForm reads the first row of any list a head opens
            return _players.Values.Where(p => p.ServerId == near.ServerId && p.Created)
                .OrderByDescending(p => RankScore(p, type)).ThenBy(p => p.Uid).Take(RankSize).ToList();
        }

        // The row RankTopItem reads: [score, uid, level, name, vip, frame*10000+avatar, arena power, month cards, guild];
        // the first place's (UIRankForm.ShowFirstRank) has its main title before the guild.
        private JsonArray RankRow(Player player, int type, bool first)
        {
            var score = RankScore(player, type);
            var row = new JsonArray(score, player.Uid, player.Level, player.Name, 0, player.AvatarFrame, type == 4 ? score : 0, new JsonArray());
            if (first) row.Add(player.MainTitle);
            row.Add("0");
            return row;
        }

        // A leaderboard's first place, or [] when nobody is in it.
        private JsonArray RankTop(Player player, int type)
        {
            var first = Ranking(player, type).FirstOrDefault();
            return first == null ? new JsonArray() : RankRow(first, type, false);
        }

        // ?t=<CommonRankType>: {l: the rows, best first; t: the first place's characters for the model show, [id, class, suit,
        // god weapon, wing, by excalibur, excalibur, pet]; m: [the player's place (0: none), score, arena power, guild]}.
        private JsonObject RankList(Request request)
        {
            return Social(request, player =>
            {
                var type = Query(request, "t");
                if (!RankTypes.Contains(type)) return Err(800);
                var ranking = Ranking(player, type);
                var rows = new JsonArray(ranking.Select((p, i) => (JsonNode)RankRow(p, type, i == 0)).ToArray());
                var models = new JsonArray((ranking.FirstOrDefault()?.RoleList() ?? new List<Role>())
                    .Select(role => (JsonNode)new JsonArray(role.Id, role.Career, role.SuitId, 0, 0, 0, 0, 0)).ToArray());
                var score = RankScore(player, type);
                var me = new JsonArray(ranking.IndexOf(player) + 1, score, type == 4 ? score : 0, "0");
                return Ok(new JsonObject { ["l"] = rows, ["t"] = models, ["m"] = me });
            });
        }

        private Player Sender(RedPacket packet)
        {
            return packet.Owner == 0 ? null : PlayerByUid(packet.Owner);
        }

        // Splits the packet's diamonds (at random, each share at least 1, unless even), stamps it and puts it on the server.
        private void AddPacket(Player owner, RedPacket packet)
        {
            packet.Id = _redPackets.Count + 1;
            packet.Owner = owner?.Uid ?? 0;
            if (packet.Time == 0) packet.Time = Now();
            if (packet.Type == 1) packet.GuildId = owner?.Guild?.Id ?? 0;
            packet.OverTime = packet.Time + 3600L * (int)Row("RedBags", packet.Type == 0 ? 2 : packet.Type)["Time"];
            var left = packet.Total;
            for (int i = packet.Count; i > 0; i--)
            {
                var share = packet.Even || i == 1 ? left / i : _random.Next(1, 2 * left / i);
                packet.Shares.Add(share);
                left -= share;
            }
            _redPackets.Add(packet);
        }

        // The packets a player sees: the system's and world ones, its guild's; or (mine) those it sent. Newest first.
        private IEnumerable<RedPacket> Packets(Player player, bool mine)
        {
            return _redPackets.Where(packet => mine ? packet.Owner == player.Uid : packet.Type != 1 || packet.GuildId == player.Guild?.Id)
                .OrderByDescending(packet => packet.Time);
        }

        // The row RedPacketManager reads: [id, owner uid, type, words, 1 if the player got a share, 1 if none is left or
        // it is over, over time, owner's name, frame*10000+avatar, vip, level, guild].
        private JsonArray PacketRow(Player player, RedPacket packet)
        {
            var owner = Sender(packet);
            return new JsonArray(packet.Id, packet.Owner, packet.Type, packet.Words, packet.Taken.Any(t => t[0] == player.Uid) ? 1 : 0,
                packet.Taken.Count >= packet.Count || packet.OverTime <= Now() ? 1 : 0, packet.OverTime,
                owner?.Name ?? string.Empty, owner?.AvatarFrame ?? 10001, 0, owner?.Level ?? 0, owner?.Guild?.Name ?? "0");
        }

        // ?t=<1 guild, 2 world>&a=<diamonds>&n=<shares>&d=<1 lucky, 2 even>&w=<RedBagMsgs Id>: the diamonds and a shell are
        // taken. 945: a guild packet without a guild; 811: too few diamonds or no shell; 800: out of the RedBags row's bounds.
        private JsonObject SendPacket(Request request)
        {
            return Social(request, player =>
            {
                var type = Query(request, "t");
                var config = Row("RedBags", type);
                int amount = Query(request, "a"), count = Query(request, "n");
                if (config == null || amount < (int)config["MoneyMin"] || amount > (int)config["MoneyMax"] || count < (int)config["PersonMin"]
                    || count > (int)config["PersonMax"] || count > amount || Query(request, "d") == 2 && amount % count != 0) return Err(800);
                if (type == 1 && player.Guild == null) return Err(945);
                if (Amount(player, 9002) < amount || Amount(player, PacketShell) < (int)config["Consume"]) return Err(811);
                Take(player, 9002, amount);
                Take(player, PacketShell, (int)config["Consume"]);
                AddPacket(player, new RedPacket { Type = type, Words = Query(request, "w").ToString(), Total = amount, Count = count, Even = Query(request, "d") == 2 });
                return Ok(new JsonObject { ["z"] = TokensJson(player) });
            });
        }

        // ?r=<id>: the player takes the next share. 977: no such packet (or another guild's); 979: taken already;
        // 978: none left, or over.
        private JsonObject ReceivePacket(Request request)
        {
            return Social(request, player =>
            {
                var packet = Packets(player, false).FirstOrDefault(p => p.Id == Query(request, "r"));
                if (packet == null) return Err(977);
                if (packet.Taken.Any(t => t[0] == player.Uid)) return Err(979);
                if (packet.Taken.Count >= packet.Count || packet.OverTime <= Now()) return Err(978);
                var share = packet.Shares[packet.Taken.Count];
                packet.Taken.Add(new long[] { player.Uid, share, Now() });
                AddToken(player, 9002, share);
                return Ok(new JsonObject { ["z"] = TokensJson(player) });
            });
        }

        // ?r=<id>: {d: [owner uid, type, the shares taken, id, words, over time, shares, diamonds], u: the owner [name,
        // frame*10000+avatar, vip, level, guild], r: who took them [name, frame*10000+avatar, vip, level, uid]}.
        private JsonObject PacketInfo(Request request)
        {
            return Social(request, player =>
            {
                var packet = Packets(player, false).FirstOrDefault(p => p.Id == Query(request, "r"));
                if (packet == null) return Err(977);
                var owner = Sender(packet);
                var takers = packet.Taken.Select(t => PlayerByUid(t[0])).ToList();
                return Ok(new JsonObject
                {
                    ["d"] = new JsonArray(packet.Owner, packet.Type, Player.Longs(packet.Taken.Select(t => t[1])), packet.Id, packet.Words,
                        packet.OverTime, packet.Count, packet.Total),
                    ["u"] = new JsonArray(owner?.Name ?? string.Empty, owner?.AvatarFrame ?? 10001, 0, owner?.Level ?? 0, owner?.Guild?.Name ?? "0"),
                    ["r"] = new JsonArray(takers.Select(p => (JsonNode)new JsonArray(p.Name, p.AvatarFrame, 0, p.Level, p.Uid)).ToArray()),
                });
            });
        }

        // [world packets sent, their diamonds, guild packets sent, their diamonds, diamonds taken, times the biggest share].
        private JsonObject PacketHistory(Request request)
        {
            return Social(request, player =>
            {
                var sent = _redPackets.Where(packet => packet.Owner == player.Uid).ToList();
                var taken = _redPackets.SelectMany(packet => packet.Taken.Where(t => t[0] == player.Uid)
                    .Select(t => (Share: t[1], Lucky: !packet.Even && packet.Taken.Count == packet.Count && t[1] == packet.Shares.Max()))).ToList();
                return Ok(new JsonArray(sent.Count(p => p.Type == 2), sent.Where(p => p.Type == 2).Sum(p => p.Total),
                    sent.Count(p => p.Type == 1), sent.Where(p => p.Type == 1).Sum(p => p.Total), taken.Sum(t => t.Share), taken.Count(t => t.Lucky)));
            });
        }

        // ?t=<title id>: one title of the bag activates it at level 0; ret {y: [the title's amount left]}. 909: active already.
        private JsonObject TitleActivate(Request request)
        {
            return Social(request, player =>
            {
                var id = Query(request, "t");
                if (player.TitleLevels.ContainsKey(id)) return Err(909);
                if (!Take(player, id, 1)) return Err(811);
                player.TitleLevels[id] = 0;
                return Ok(new JsonObject { ["y"] = new JsonArray(Amount(player, id)) });
            });
        }

        // The title's and the medals' (item 101) cost of the next level (TitleIntensifys by the title's IntensifyType), or
        // null at the title's MaxLevel or the rebirth's TopTitle.
        private (int Titles, int Medals)? TitleCost(Player player, int id)
        {
            var title = Row("ItemTitles", id);
            var level = player.TitleLevels[id];
            if (level >= (int)title["MaxLevel"] || level >= (int)Row("Reborns", player.Level / 10000)["TopTitle"]) return null;
            var types = title["IntensifyType"].AsArray();
            return ((int)Row("TitleIntensifys", (int)types[0])["ExpendNum"][level], (int)Row("TitleIntensifys", (int)types[1])["ExpendNum"][level]);
        }

        // ?t=<title id>: one level up (or, easy, as many as the player can pay); ret {y: [level, the title's amount, medals]}.
        // 812: at the top level; 811: too few titles or medals.
        private JsonObject TitleLevelUp(Request request, bool easy)
        {
            return Social(request, player =>
            {
                var id = Query(request, "t");
                if (!player.TitleLevels.ContainsKey(id)) return Err(800);
                var cost = TitleCost(player, id);
                if (cost == null) return Err(812);
                if (Amount(player, id) < cost.Value.Titles || Amount(player, 101) < cost.Value.Medals) return Err(811);
                do
                {
                    Take(player, id, cost.Value.Titles);
                    Take(player, 101, cost.Value.Medals);
                    player.TitleLevels[id]++;
                    cost = TitleCost(player, id);
                }
                while (easy && cost != null && Amount(player, id) >= cost.Value.Titles && Amount(player, 101) >= cost.Value.Medals);
                return Ok(new JsonObject { ["y"] = new JsonArray(player.TitleLevels[id], Amount(player, id), Amount(player, 101)) });
            });
        }

        // ?i=<title id>: the spare copies of a title at its top level become its Decompose reward ([[form, id, amount]] each);
        // ret {d: the reward list}. 800: not at the top level, or no copy.
        private JsonObject TitleDecompose(Request request)
        {
            return Social(request, player =>
            {
                var id = Query(request, "i");
                var amount = Amount(player, id);
                if (!player.TitleLevels.TryGetValue(id, out var level) || level < (int)Row("ItemTitles", id)["MaxLevel"] || amount == 0) return Err(800);
                Take(player, id, amount);
                var reward = JsonNode.Parse(Text(Row("ItemTitles", id), "Decompose")).AsArray();
                return Ok(new JsonObject { ["d"] = Give(player, reward.Select(item => ((int)item[1], (long)(int)item[2] * amount))) });
            });
        }

        private const int TrumpLevelStone = 102;   // ConsumableItemId.TrumpUpLevel
        private const int TrumpGradeStone = 103;   // ConsumableItemId.TrumpUpGrade

        // ?t=<trump id>: one of its fragments activates it at level 1 for the character of its class (its level reached);
        // ret {y: [the fragments left]}. 909: active already; 818: level too low; 811: no fragment.
        private JsonObject TrumpActivate(Request request)
        {
            return Social(request, player =>
            {
                var id = Query(request, "t");
                var trump = Row("Trumps", id);
                if (trump == null || player.RoleList().All(role => role.Career != (int)trump["Class"])) return Err(800);
                if (player.Trumps.ContainsKey(id)) return Err(909);
                if (player.Level % 10000 < (int)trump["Level"]) return Err(818);
                if (!Take(player, (int)trump["Item"], 1)) return Err(811);
                player.Trumps[id] = new[] { 1, 0 };
                return Ok(new JsonObject { ["y"] = new JsonArray(Amount(player, (int)trump["Item"])) });
            });
        }

        // The next step of an active trump: a level (its level not a tens' break its star hasn't reached, below MaxLevel and
        // the rebirth's TopTrump) or a breakthrough (star up at a tens' level), with its fragments' and stones' cost
        // (TrumpCosts by the trump's UpgradeCost or BreakCost); null when neither is open.
        private (bool Grade, int Fragments, int Stones)? TrumpStep(Player player, JsonNode trump)
        {
            var state = player.Trumps[(int)trump["Id"]];
            int level = state[0], star = state[1], max = (int)trump["MaxLevel"];
            bool grade = level % 10 == 0 && star < level / 10;
            if (grade ? star >= max / 10 : level >= max || level >= (int)Row("Reborns", player.Level / 10000)["TopTrump"]) return null;
            var costs = trump[grade ? "BreakCost" : "UpgradeCost"].AsArray();
            var step = grade ? star : level;
            return (grade, (int)Row("TrumpCosts", (int)costs[0])["CostList"][step], (int)Row("TrumpCosts", (int)costs[1])["CostList"][step]);
        }

        // ?t=<trump id>: one level up, or (grade) one breakthrough; easy: as many steps as the bag pays (breakthroughs too
        // when grade). ret {y}: level [level, fragments, level stones], grade [star, fragments, grade stones], easy [level,
        // star, fragments, level stones, grade stones]. 812: no such step open; 811: too few fragments or stones.
        private JsonObject TrumpLevelUp(Request request, int id, bool grade, bool easy)
        {
            return Social(request, player =>
            {
                var trump = Row("Trumps", id);
                if (trump == null || !player.Trumps.ContainsKey(id)) return Err(800);
                var state = player.Trumps[id];
                var fragment = (int)trump["Item"];
                var step = TrumpStep(player, trump);
                if (step == null || !easy && step.Value.Grade != grade) return Err(812);
                int steps = 0;
                while (step != null && (grade || !step.Value.Grade) && (steps == 0 || easy))
                {
                    var stone = step.Value.Grade ? TrumpGradeStone : TrumpLevelStone;
                    if (Amount(player, fragment) < step.Value.Fragments || Amount(player, stone) < step.Value.Stones) break;
                    Take(player, fragment, step.Value.Fragments);
                    Take(player, stone, step.Value.Stones);
                    state[step.Value.Grade ? 1 : 0]++;
                    steps++;
                    step = TrumpStep(player, trump);
                }
                if (steps == 0) return Err(811);
                JsonArray y;
                if (easy) y = new JsonArray(state[0], state[1], Amount(player, fragment), Amount(player, TrumpLevelStone), Amount(player, TrumpGradeStone));
                else if (grade) y = new JsonArray(state[1], Amount(player, fragment), Amount(player, TrumpGradeStone));
                else y = new JsonArray(state[0], Amount(player, fragment), Amount(player, TrumpLevelStone));
                return Ok(new JsonObject { ["y"] = y });
            });
        }

        // ?i=<trump id>: the fragments of a trump at its top level and star become its Decompose reward ([[form, id, amount]]
        // each); ret {d: the reward list}. 800: not at the top, or no fragment.
        private JsonObject TrumpDecompose(Request request)
        {
            return Social(request, player =>
            {
                var id = Query(request, "i");
                var trump = Row("Trumps", id);
                var amount = trump == null ? 0 : Amount(player, (int)trump["Item"]);
                if (amount == 0 || !player.Trumps.TryGetValue(id, out var state) || state[0] < (int)trump["MaxLevel"] || state[1] < (int)trump["MaxLevel"] / 10) return Err(800);
                Take(player, (int)trump["Item"], amount);
                var reward = JsonNode.Parse(Text(trump, "Decompose")).AsArray();
                return Ok(new JsonObject { ["d"] = Give(player, reward.Select(item => ((int)item[1], (long)(int)item[2] * amount))) });
            });
        }
    }
}
