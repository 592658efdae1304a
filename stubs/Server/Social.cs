// Stand-in for the game servers (see GameServers.cs): friends, mail, rank lists, red packets, titles, trump and pet (issue 15).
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

    public partial class Player
    {
        public List<Mail> Mails = new List<Mail>();

        public static JsonArray Longs(IEnumerable<long> values)
        {
            return new JsonArray(values.Select(value => (JsonNode)value).ToArray());
        }
    }

    public partial class GameServers
    {
        private const int MailNull = 852; // ErrorCode.ERROR_CODE_MAIL_NULL: no such mail, or nothing left to claim

        partial void AddSocialRoutes()
        {
            _routes["/mail/list"] = r => WithPlayer(r, p => Ok(new JsonArray(Mails(p).Select(mail => (JsonNode)mail.ToJson()).ToArray())));
            _routes["/mail/read"] = MailRead;
            _routes["/mail/receive"] = MailReceive;
            _routes["/mail/remove"] = MailRemove;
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
                var rewards = Give(player, mails.SelectMany(mail => mail.Items).Select(item => ((int)item[1], item[2])));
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
    }
}
