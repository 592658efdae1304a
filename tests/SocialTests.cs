using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.PopUp.Trump;
using UnityEngine;
using GameServer;
using Start;
using Xunit;

// Friends, mail, rank, red packets, titles, trump and pet as a player plays them: one boot for the class, logged in as
// the kept player soc_host (data/players.json), each test starting and ending on the main screen.
public sealed class SocialGame : IDisposable
{
    private readonly Play.Session _session = new Play.Session();
    public GameServers Servers => _session.Servers;
    public Game Game => _session.Game;

    public SocialGame()
    {
        Play.LoginAs(Game, "soc_host");
        // The story form shows once per role, so only this shared boot sees it.
        Play.Until(Game, "[UIChapterStoryForm]");   // stage 1's story, once
        Game.Press("Close");
        // Waits until the story form is gone before the notices are handled.
        for (int i = 0; i < 100 && Game.Screen().Contains("[UIChapterStoryForm]"); i++) Game.Wait(0.1f);
        Play.Notices(Game);
        Game.RealTime = true;   // the class's play takes over a minute of game time: at a device's pace (SecurityGuard)
    }

    public void Dispose()
    {
        _session.Dispose();
    }
}

/// <summary>
/// Sharing the "Boot" collection keeps these tests from running alongside the other boot tests.
/// </summary>
[Collection("Boot")]
public class SocialTests : IClassFixture<SocialGame>
{
    /// <summary>
    /// One game serves every test in the class. Players' state carries over, so each test has to
    /// end on the main screen.
    /// </summary>
    private readonly Game _game;
    private readonly GameServers _servers;

    public SocialTests(SocialGame social)
    {
        _game = social.Game;
        _servers = social.Servers;
    }

    private void Press(params string[] names)
    {
        foreach (var name in names)
        {
            var pressed = _game.Press(name);
            for (int i = 0; i < 50 && !pressed; i++)   // a button shown a moment later waits for it
            {
                _game.Wait(0.1f);
                pressed = _game.Press(name);
            }
            Assert.True(pressed, "No " + name + " on the screen:\n" + _game.Screen());
            // Half a second after each press lets the form it opens settle before the next name.
            _game.Wait(0.5f);
        }
    }

    // Lets game time pass until the text is off the screen.
    private void Gone(string text)
    {
        for (int i = 0; i < 100 && _game.Screen().Contains(text); i++) _game.Wait(0.1f);
        Assert.DoesNotContain(text, _game.Screen());
    }

    // The screen's part from a form's header on (the forms shown after it included).
    private string Form(string form)
    {
        var screen = Play.Until(_game, "[" + form + "]");
        // Unlike ShopTests' Form, this keeps everything after the header, so text on later forms
        // is found too.
        return screen.Substring(screen.IndexOf("[" + form + "]"));
    }

    [Fact]
    public void MailboxListsReadsAndClaimsOnce()
    {
        Press("Mail");
        var box = Form("UIMailBoxForm");
        Assert.Contains("\"开服礼包\"", box);
        Assert.Contains("\"维护公告\"", box);
        Press("ButtonSelect#2");
        Assert.Contains("\"徽章精华补给，请查收。\"", Form("UIMailBoxForm"));
        // GetValueOrDefault counts 0 when the player holds no 3001.
        var badges = _servers.PlayerNamed("社交测试者").Items.GetValueOrDefault(3001);
        Press("Receive");
        Play.Until(_game, "徽章精华</color> x 5");
        Assert.Equal(badges + 5, _servers.PlayerNamed("社交测试者").Items[3001]);
        // A second Receive on the same mail finds everything already claimed.
        Press("Receive");
        Play.Until(_game, "\"附件已全部领取\"");
        var money = _servers.PlayerNamed("社交测试者").Money;
        Press("ReceiveAll");
        Play.Until(_game, "钻石</color> x 200");
        Assert.Equal(money + 200, _servers.PlayerNamed("社交测试者").Money);
        Press("ReceiveAll");
        Play.Until(_game, "\"附件已全部领取\"");
        Press("ButtonSelect#3", "Delete");
        Gone("维护公告");
        Assert.Equal(2, _servers.PlayerNamed("社交测试者").Mails.Count(mail => mail.State == 2));
        Press("Close");
    }

    [Fact]
    public void FriendsTabsRequestAcceptRefuseAndRemove()
    {
        var host = _servers.PlayerNamed("社交测试者");
        Press("Friends");
        Assert.Contains("\"社交好友甲\"", Play.Until(_game, "\"2/50\""));
        Press("Check");   // the friend's profile
        Assert.Contains("\"45级 社交好友甲\"", Form("UIUserCheckForm"));
        // The second Close on the screen is the profile's; the first belongs to the form beneath.
        Press("Close#2");
        Press("RecommendTab");
        Play.Until(_game, "AddFriend, AddFriend");
        Press("AddFriend");
        // Exactly one kept player carries the host's request.
        Assert.Single(_servers.Kept(), player => player.FriendRequests.Contains(host.Uid));
        Press("RequestTab");
        Play.Until(_game, "\"求友者丁\"");
        // The asserts check that Agree took 求友者丙 and Refuse took 求友者丁.
        Press("Agree", "Refuse");
        Assert.Contains(_servers.PlayerNamed("求友者丙").Uid, host.Friends);
        Assert.Contains(host.Uid, _servers.PlayerNamed("求友者丙").Friends);
        Assert.DoesNotContain(_servers.PlayerNamed("求友者丁").Uid, host.Friends);
        Assert.Empty(host.FriendRequests);
        Press("FriendTab", "FriendTab");
        // From 2 to 3 friends: the one request accepted.
        Play.Until(_game, "\"3/50\"");
        Press("Remove");
        Assert.DoesNotContain(_servers.PlayerNamed("社交好友甲").Uid, host.Friends);
        Assert.DoesNotContain(host.Uid, _servers.PlayerNamed("社交好友甲").Friends);
        Press("Close");
    }

    [Fact]
    public void LeaderboardHeadsAndList()
    {
        Press("Rank");
        var heads = Form("UIRankHeadForm");
        Assert.Contains("\"战力：", heads);
        Assert.Contains("\"关卡：", heads);   // the stage leader: a kept player may be past chapter 1
        Press("Rank#3");
        var list = Play.Until(_game, "\"等级榜\"");
        Assert.Contains("\"路人戊\"  \"等级：52级\"", list);
        // The level board orders 52 above 45.
        Assert.True(list.IndexOf("\"路人戊\"  \"等级：52级\"") < list.IndexOf("\"社交好友甲\"  \"等级：45级\""), list);
        Assert.Contains("\"社交测试者\"  \"等级：40级\"", list);
        Press("RankPlayer");   // the second place's profile
        Assert.Contains("级 ", Form("UIUserCheckForm"));
        // The forms are closed top first, down to the main screen.
        Press("Close#3", "Close#2", "Close");
    }

    // Each head opens its own board, every row of it (and the first place, the player's own) scored by that board; the
    // wings' too, nobody having a wing.
    [Fact]
    public void EveryLeaderboardOpensWithItsOwnRows()
    {
        Press("Rank");
        Play.Until(_game, "\"翅膀：0\"");
        // Titles and scores pair by index.
        string[] titles = { "战力榜", "等级榜", "击杀榜", "竞技榜", "关卡榜", "翅膀榜" }, scores = { "战力", "等级", "击杀", "排名", "关卡", "翅膀" };
        for (int i = 0; i < titles.Length; i++)
        {
            // Rank#1 is the main screen's own Rank button, so the heads start at #2.
            Press("Rank#" + (i + 2));
            var list = Form("UIRankForm");
            Assert.Contains("\"" + titles[i] + "\"", list);
            // Every "label：" on the board must be that board's score.
            Assert.All(Regex.Matches(list, "\"(\\w+)：").Select(m => m.Groups[1].Value), score => Assert.Equal(scores[i], score));
            Press("Close#2");
        }
        Press("Close");
    }

    // The ranked arena's board: its ladder by rank (the DuelRobots robots first); the player, not on it yet, unranked.
    [Fact]
    public void ArenaLeaderboardListsTheLadderByRank()
    {
        Press("Rank");
        Form("UIRankHeadForm");
        Play.Until(_game, "\"排名：1\"");   // the arena's head: the ladder's first
        Press("Rank#5");
        var list = Play.Until(_game, "\"竞技榜\"");
        // The "> 0" check rules out a missing "排名：2" (-1).
        Assert.True(list.IndexOf("\"排名：2\"") < list.IndexOf("\"排名：3\"") && list.IndexOf("\"排名：2\"") > 0, list);
        // Rank 0 stands for unranked.
        Assert.Contains("\"社交测试者\"  \"排名：0\"", list);
        Press("RankPlayer");   // a robot's profile
        Assert.Contains("级 ", Form("UIUserCheckForm"));
        Press("Close#3", "Close#2", "Close");
    }

    // The trumps' exchange shop tab: its goods (TrumpExchanges) and the 魂石 they are priced in, as many as the player holds.
    [Fact]
    public void TrumpExchangeShopShowsItsGoodsAndTheStonesHeld()
    {
        var host = _servers.PlayerNamed("社交测试者");
        Press("Trump", "ShopTab");
        var shop = Play.Until(_game, "\"破军剑碎片\"  \"不灭金身碎片\"  \"紫电锤碎片\"  \"追风弓碎片\"");
        Assert.Contains("\"满级法宝的多余碎片可分解为魂石\"  \"" + host.Items[102] + "\"", shop);
        Press("Close");
    }

    [Fact]
    public void RedPacketsPopTakeSendAndRecords()
    {
        var host = _servers.PlayerNamed("社交测试者");
        var money = host.Money;
        Play.Until(_game, "[UIRedPacketButtonForm]");   // RedPacketManager's polling found packets to take
        Press("RedPacketButton");
        Form("UIRedPacketTypeForm");
        Press("WorldPacket");
        var info = Play.Until(_game, "\"1/5\"");
        // The amount shown beside the player is exactly the diamonds gained.
        Assert.Contains("\"社交测试者\"  \"" + (host.Money - money) + "\"", info);
        Assert.True(host.Money > money);
        Press("Close", "RedPacket");
        Form("UIRedPacketForm");
        Press("RedPacket#2", "GuildType", "Confirm");
        Play.Until(_game, "\"你还没有加入行会，无法发送行会红包\"");
        Press("WorldType", "MoneyMax", "Confirm");   // 10000 diamonds, more than the player holds: where to get them
        Assert.Contains("\"钻石\"", Form("UIItemObtainForm"));
        money = host.Money;
        Press("Close#3", "MoneyMin", "MoneyPlus", "SharesPlus", "Notice", "Message(Clone)#2", "Confirm");
        Gone("[UIRedPacketCreateForm]");
        // The sent packet costs 200 diamonds and gives one item 33.
        Assert.Equal(money - 200, host.Money);
        Assert.Equal(1, host.Items[33]);
        Press("MyTab");
        Play.Until(_game, "\"手快有手慢无\"");
        Press("RecordTab");
        Assert.Contains("\"1\"  \"200\"", Play.Until(_game, "\"0\"  \"0\""));
        Press("Close");
    }

    // VIP2 opens the one-key upgrades (GameConfigs 153): this test's own call makes the billing pay a 30-yuan package.
    private void ReachVip2(Player host)
    {
        // The fixture keeps the VIP level, so only the first caller pays.
        if (host.Vip >= 2) return;
        AndroidBilling.Paid = true;
        _servers.BillingPaid = true;
        try
        {
            Press("VIP", "Pay", "ButtonBuy");   // 30 yuan
            for (int i = 0; i < 100 && host.Vip < 2; i++) _game.Wait(0.1f);
            Assert.True(host.Vip >= 2, _game.Screen());
        }
        finally
        {
            AndroidBilling.Paid = false;
            _servers.BillingPaid = false;
        }
        while (!_game.Screen().EndsWith("[UIGlobalForm]\n") && _game.Press("Close")) _game.Wait(0.5f);
    }


    [Fact]
    public void TitlesActivateUpgradeEquipAndDecompose()
    {
        var host = _servers.PlayerNamed("社交测试者");
        Press("Title", "ListTab", "Active", "Active");
        Assert.Equal(new[] { 7001, 7002 }, host.TitleLevels.Keys.OrderBy(id => id));
        Assert.Equal(4, host.Titles[7001]);
        Press("Upgrade#2", "Intensity", "Intensity");
        Assert.Equal(2, host.TitleLevels[7002]);
        Press("Intensity");   // the next level takes a copy of the title, and none is left
        Play.Until(_game, "\"材料不足\"");
        Press("Close#2", "Close");
        ReachVip2(host);
        Press("Title", "ListTab", "Upgrade", "IntensityAll");
        Play.Until(_game, "\"+5\"");
        Assert.Equal(5, host.TitleLevels[7001]);
        // 200 − 30 − 150 = 20 of item 101 left.
        Assert.Equal(200 - 30 - 150, host.Items[101]);
        Press("Close#2", "MainTab", "Replace", "Choose");
        Assert.Equal(7002, host.MainTitle);
        Assert.True(ModelShown<Assets.Scripts.UI.TitleBar.PlayerTitleBar>(7002));   // over the player's head
        Press("CollectionTab");
        Assert.Contains("\"至尊王者\"  \"未激活\"", Form("UIPlayerTitleForm"));
        Press("Disenchant", "Decompose");
        Play.Until(_game, "勋章</color> x 20");
        Assert.Equal(0, host.Titles[7001]);
        Press("Decompose");
        Play.Until(_game, "\"没有可分解的称号\"");
        Press("Close#2", "Close");
    }

    // A hub holding a model whose name starts with the id (TitleHub, TrumpHub: the model of "Title/<id>", "Trump/<id>").
    private static bool ModelShown<T>(int id) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Any(hub =>
            hub.GetComponentsInChildren<Transform>(true).Any(t => t != hub.transform && t.name.StartsWith(id.ToString())));
    }

    [Fact]
    public void TrumpsActivateUpgradeBreakThroughAndShowTheirModel()
    {
        var host = _servers.PlayerNamed("社交测试者");
        ReachVip2(host);
        Press("Trump");
        Assert.Contains("\"总览\"  \"0\"", Form("UITrumpForm"));
        Press("ListTab", "ActiveButton#2");   // 天机镜, 8 fragments
        // A trump is held as [level, breakthrough]. Activating it uses one fragment: 8 → 7.
        Assert.Equal(new[] { 1, 0 }, host.Trumps[1202]);
        Assert.Equal(7, host.Items[4202]);
        Press("GotoInfo");
        Assert.Contains("\"1/30\"", Form("UIInfoTrumpForm"));
        Assert.True(ModelShown<TrumpHub>(1202));
        Press("Intensity");
        // Nine presses bring it from level 2 to level 10.
        for (int level = 2; level <= 10; level++)
        {
            Press("Intensity#2");
            Assert.Equal(level, host.Trumps[1202][0]);
        }
        Press("Button_Breach");
        Assert.Equal(new[] { 10, 1 }, host.Trumps[1202]);
        // The breakthrough takes one more fragment: 7 → 6.
        Assert.Equal(6, host.Items[4202]);
        Press("IntensityAll");   // levels and breakthroughs while the stones last
        Play.Until(_game, "\"2转\"");
        Assert.True(host.Trumps[1202][0] > 20 && host.Trumps[1202][1] == 2);
        Press("Intensity#2");   // the stones are short: where to get them
        Form("UIItemObtainForm");
        Press("Close#4", "Close#3", "Close#2", "LinkTab");
        Assert.Contains("\"天机套\"", Form("UITrumpForm"));
        Press("Close");
    }

    [Fact]
    public void PetFollowsItsHostAndHealsItWithItsSkill()
    {
        var pet = UnityEngine.Object.FindObjectOfType<BasePet>();   // 炎灵狐, the kept player's pet (data/players.json)
        var host = PlayerController.Instance.MainPlayer;
        Assert.True(pet.gameObject.activeInHierarchy);
        var from = pet.transform.position;
        _game.Wait(10);
        Assert.NotEqual(from, pet.transform.position);
        Assert.True(Vector3.Distance(pet.transform.position, host.GeTransform().position) < 4);   // it stays by its host

        var cast = pet.PetLastCastSkillTime;
        var maxHp = host.GetCombateAttribute().MaxHp;
        // Up to 15 seconds for a cast. The host is brought down to half whenever full.
        for (int i = 0; i < 150 && pet.PetLastCastSkillTime == cast; i++)
        {
            if (host.GetCurrentHp() == maxHp) host.TackDamageDirectly(maxHp / 2);   // a heavy blow (again, after a wave's refill)
            _game.Wait(0.1f);   // its heal skill (10303, 5%) answers it
        }
        Assert.True(pet.PetLastCastSkillTime > cast);
        var healed = false;
        // Each 0.02 s step catches single ticks. A tick heals 5% of MaxHp, in integer division:
        // for example, 1000 max heals 50.
        for (long last = host.GetCurrentHp(), i = 0; i < 250 && !healed; i++)   // its cure ticks each second for 5 seconds
        {
            if (last == maxHp) host.TackDamageDirectly(maxHp / 2);   // the next wave filled the player up: hurt again
            last = host.GetCurrentHp();
            _game.Wait(0.02f);
            // Only a rise of exactly one tick counts, so a wave's full refill is not taken for the
            // heal.
            healed = host.GetCurrentHp() - last == maxHp * 5 / 100;
            last = host.GetCurrentHp();
        }
        Assert.True(healed);
    }
}

// A guild red packet between members of the kept guild 龙之谷 (data/guilds.json): 影舞者 (guild_vice) sends one and takes
// the one 疾风射手 sent (data/players.json).
[Collection("Boot")]
public class GuildRedPacketTests
{
    [Fact]
    public void AMemberSendsAGuildPacketAndTakesAnotherMembers()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "guild_vice");
            var vice = servers.PlayerNamed("影舞者");
            // The kept packet's Taken rows hold [uid, amount].
            var sent = servers.PlayerNamed("疾风射手").SentPackets[0];
            var money = vice.Money;
            Play.Press(game, "RedPacket");
            Play.Until(game, "\"疾风射手\"  \"手快有手慢无\"");
            Play.Press(game, "GuildPacket(Clone)");
            Play.Until(game, "\"行会红包\"  \"疾风射手\"  \"36级\"  \"龙之谷\"");
            Assert.Equal(vice.Uid, sent.Taken.Single()[0]);
            // The money gained equals the taken row's amount.
            Assert.Equal(money + sent.Taken[0][1], vice.Money);
            money = vice.Money;
            Play.Press(game, "Close#2", "RedPacket#2", "GuildType", "Confirm");
            Play.Until(game, "\"影舞者\"  \"恭喜发财\"");
            // A guild packet sent costs 100 diamonds and gives one item 33.
            Assert.Equal(money - 100, vice.Money);
            Assert.Equal(1, vice.Items[33]);
        });
    }
}
