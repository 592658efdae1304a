using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Assets.Scripts.NetWork;
using GameServer;
using Start;
using Xunit;

// The guild and the guild war as a player plays them: one boot for each class, logged in as a kept player
// (data/players.json) of the kept guilds (data/guilds.json), each test starting and ending on the main screen.
public abstract class GuildGame : IDisposable
{
    public readonly GameServers Servers;
    public readonly Game Game;
    /// <summary>
    /// One fresh folder per boot, deleted in Dispose.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "guild-" + Guid.NewGuid().ToString("N"));

    protected GuildGame(string userName)
    {
        var root = Play.Root();
        // The servers listen at the address in the build's settings, so the game's requests go to
        // them.
        var url = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement.GetProperty("UrlOffical").GetString();
        Servers = new GameServers(root);
        Servers.Start(new Uri(url));
        // This must be set before the Game is created, so the boot keeps its saved data in this
        // class's own folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _folder);
        Game = new Game();
        Game.Boot();
        Play.LoginAs(Game, userName);
        Game.Wait(5);   // the main screen takes touches once the stage is under way
        Play.Notices(Game);
    }

    public void Dispose()
    {
        Servers.Stop();
        HttpClient.IsInGameScene = false;
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
    }
}

public sealed class NoGuildGame : GuildGame { public NoGuildGame() : base("guild_free") { } }
/// <summary>
/// Same player as GuildWarGame, but a separate boot.
/// </summary>
public sealed class GuildLeaderGame : GuildGame { public GuildLeaderGame() : base("guild_lead") { } }
public sealed class GuildWarGame : GuildGame { public GuildWarGame() : base("guild_lead") { } }
public sealed class GuildStoreGame : GuildGame { public GuildStoreGame() : base("guild_c_lead") { } }
// The boss fights at a device's pace (SecurityGuard checks it).
public sealed class GuildViceGame : GuildGame { public GuildViceGame() : base("guild_vice") { Game.RealTime = true; } }

public abstract class GuildPlay
{
    protected readonly Game Game;
    protected readonly GameServers Servers;

    protected GuildPlay(GuildGame guild)
    {
        Game = guild.Game;
        Servers = guild.Servers;
    }

    protected void Press(params string[] names)
    {
        foreach (var name in names)
        {
            var pressed = Game.Press(name);
            // Retries for up to 50 × 0.1 s = 5 s of game time before the assertion fails.
            for (int i = 0; i < 50 && !pressed; i++)   // a form still waiting for its answer takes no touch
            {
                Game.Wait(0.1f);
                pressed = Game.Press(name);
            }
            Assert.True(pressed, "No " + name + " on the screen:\n" + Game.Screen());
            Game.Wait(0.5f);
        }
    }

    // The screen's part from a form's header on (the forms shown after it included), once it shows the text.
    protected string Form(string form, string text = "")
    {
        var screen = Play.Until(Game, "[" + form + "]");
        // Up to 100 × 0.1 s = 10 s. With the default empty text the loop ends at once, because
        // every string contains it.
        for (int i = 0; i < 100 && !screen.Substring(screen.IndexOf("[" + form + "]")).Contains(text); i++)
        {
            Game.Wait(0.1f);
            screen = Play.Until(Game, "[" + form + "]");
        }
        screen = screen.Substring(screen.IndexOf("[" + form + "]"));
        Assert.True(screen.Contains(text), "No " + text + " in " + form + ":\n" + screen);
        return screen;
    }

    /// <summary>
    /// Looked up on each use, so the server's current state is read after every change.
    /// </summary>
    protected Guild Dragons { get { return Servers.GuildNamed("龙之谷"); } }

    // The main screen's "Guild", then a building of the chairman's guild map.
    protected void Open(string building)
    {
        Press("Guild");
        Form("UIGuildMapForm", "\"龙之谷\"");
        Press(building);
    }

    // Lets game time pass until the text is off the screen.
    protected void Gone(string text)
    {
        for (int i = 0; i < 100 && Game.Screen().Contains(text); i++) Game.Wait(0.1f);
        Assert.DoesNotContain(text, Game.Screen());
    }

    // How many buttons of that name the screen shows.
    protected static int Count(string screen, string name)
    {
        // Substring(10) drops the 10-character "  buttons:" prefix. For "  buttons: Close, Agree,
        // Close" and "Close" the count is 2.
        return screen.Split('\n').Where(line => line.StartsWith("  buttons:")).Sum(line => line.Substring(10).Split(", ").Count(n => n.Trim() == name));
    }

    // Closes the top form: the last "Close" on the screen.
    protected void Back()
    {
        // With 3 "Close" buttons this presses "Close#3", the last one listed.
        Press("Close#" + Count(Game.Screen(), "Close"));
    }

    // Closes forms until the main screen is alone.
    protected void Home()
    {
        // At most 8 forms are closed; with more still open, the assertion fails.
        for (int i = 0; i < 8 && Game.Screen().Contains("Close"); i++) Back();
        Assert.DoesNotContain("Close", Game.Screen());
    }
}

[Collection("Boot")]
public class NoGuildTests : GuildPlay, IClassFixture<NoGuildGame>
{
    public NoGuildTests(NoGuildGame guild) : base(guild) { }

    [Fact]
    public void ListSearchApplyThenCreateRefusingBadNamesAndDismiss()
    {
        var player = Servers.PlayerNamed("流浪剑客");
        Press("Guild");
        Assert.Contains("\"烈焰堂\"", Form("UINoGuildForm", "\"龙之谷\"  \"5/20\""));
        Press("Search");
        Play.Until(Game, "\"输入内容不能为空\"");
        Assert.True(Game.Type("SearchName", "星辰"));
        Press("Search");
        Gone("\"龙之谷\"");
        Form("UINoGuildForm", "\"星辰殿\"  \"4/15\"");
        Press("Apply");
        Form("UINoGuildForm", "\"已申请\"");
        Assert.Contains(player.Uid, Servers.GuildNamed("星辰殿").Applicants);

        Press("Create");
        // 800 against 500 is what leaves the 300 asserted after creating.
        Assert.Contains("\"800/500\"", Form("UICreateGuild"));
        Press("Confirm");
        Play.Until(Game, "\"公会名称不合法或已被使用\"");
        Assert.True(Game.Type("NameInput", "龙之谷"));
        Press("Confirm");
        Play.Until(Game, "\"昵称已存在\"");
        Assert.True(Game.Type("NameInput", "风云阁"));
        Press("Notice", "Pick#2");
        Form("UICreateGuild", "\"每日捐献，一起升级公会。\"");
        Press("Confirm");
        Form("UIGuildMapForm", "\"风云阁\"  \"1级\"");
        var guild = Servers.GuildNamed("风云阁");
        Assert.Equal(2, guild.Notice);
        Assert.Equal((player.Uid, 3), guild.Members.Single());
        Assert.Equal(300, player.Money);
        // Creating a guild withdraws the application made to another guild.
        Assert.DoesNotContain(player.Uid, Servers.GuildNamed("星辰殿").Applicants);

        Press("GuildMember", "Exit");   // alone in it, its chairman may dismiss it
        Form("UITipsPopForm", "\"确定解散公会吗？\"  \"确定\"  \"取消\"");
        Press("Confirm");
        Play.Until(Game, "\"公会已解散\"");
        Assert.Null(Servers.GuildNamed("风云阁"));
        Assert.Null(player.Guild);
        Home();
    }
}

[Collection("Boot")]
public class GuildLeaderTests : GuildPlay, IClassFixture<GuildLeaderGame>
{
    public GuildLeaderTests(GuildLeaderGame guild) : base(guild) { }

    [Fact]
    public void InfoDonatesChangesManifestoAndIconAndLogsIt()
    {
        var leader = Servers.PlayerNamed("龙骑士");
        Open("GuildInfo");
        Form("UIGuildForm", "\"团结一心，共创辉煌！\"  \"龙骑士\"  \"5/20\"");
        var (money, reputation) = (Dragons.Money, leader.Contribution);
        Press("Donate", "Donate");
        Play.Until(Game, "个人贡献 x 20");
        Press("Donate");
        // The last press is refused once the day's donations are used.
        Play.Until(Game, "\"捐献次数不足\"");
        Assert.Equal(money + 400 + 300, Dragons.Money);   // and the day's donation task done
        Assert.Equal(reputation + 40 + 30, leader.Contribution);
        Press("ChangeNotice", "Pick#4");
        Form("UIGuildForm", "\"公会战全员出击，胜利属于我们！\"");
        Press("ChangeIcon", "Pick#5", "Confirm");
        Gone("[UIGuildIconForm]");
        Assert.Equal(4, Dragons.Notice);
        Assert.Equal(5, Dragons.Icon);
        Press("Guild_LogBtn");
        Form("UIGuildForm", "龙骑士更换了公会图标\"  ");
        Assert.Contains("龙骑士进行了金币捐献", Game.Screen());
        Home();
    }

    [Fact]
    public void MembersApproveRefuseAppointAndKickByTheirTitles()
    {
        Open("GuildMember");
        Form("UIMemberListForm", "\"铁壁守卫\"");
        Press("Guild_Requst");
        Form("UIMemberListForm", "\"见习法师\"");
        Press("Agree#6");   // the applicants' come after the 5 members'
        var members = Form("UIMemberListForm", "\"新手弓手\"  \"25000\"  \"0\"  \"成员\"");
        Assert.Matches("\"(在线|离线\\d+分钟)\"  \"0\"  \"25级\"  \"新手弓手\"", members);   // seen as the server started
        Press("Refuse");
        Gone("见习法师");
        Assert.Contains(Dragons.Members, m => m.Uid == Servers.PlayerNamed("新手弓手").Uid);
        Assert.Empty(Dragons.Applicants);
        Press("Agree#3");   // the members in title order: chairman, vice chairman, then members
        Form("UIGuildManageForm", "\"烈焰法师\"  \"成员\"");
        Press("Appoint");
        Form("UIMemberListForm", "\"烈焰法师\"  \"38000\"  \"0\"  \"副会长\"");
        Press("Agree#4");
        Form("UIGuildManageForm", "\"疾风射手\"");
        Press("Appoint");
        Play.Until(Game, "\"副会长人数已满\"");
        Back();
        Press("Agree#5");
        Form("UIGuildManageForm", "\"铁壁守卫\"");
        Press("Kick");
        Play.Until(Game, "\"5/20\"");
        Assert.DoesNotContain(Dragons.Members, m => m.Uid == Servers.PlayerNamed("铁壁守卫").Uid);
        Assert.Null(Servers.PlayerNamed("铁壁守卫").Guild);
        Press("Exit");
        Play.Until(Game, "\"请先将其他成员请出公会后再解散\"");
        Home();
    }

    [Fact]
    public void TasksShowTheDaysProgressAndJump()
    {
        Open("GuildTask");
        var tasks = Form("UIGuildTaskForm", "\"公会战\"  \"在公会战中挑战2次\"");
        // Sorting by position on the screen gives the order shown, so the press hits the war's
        // Goto whatever order the tasks are listed in.
        var order = new[] { "\"公会捐献\"", "\"公会战\"", "\"公会首领\"" }.OrderBy(name => tasks.IndexOf(name)).ToList();
        Press("Goto#" + (order.IndexOf("\"公会战\"") + 1));   // the war's (a finished task goes last)
        Form("UIGuildBattleForm", "\"星辰之主\"");
        Home();
    }

    [Fact]
    public void SkillsAreLearnedByTheMemberUpToTheGuildsResearch()
    {
        var leader = Servers.PlayerNamed("龙骑士");
        Open("GuildSkill");
        Form("UiGuildSkillForm", "\"坚韧\"  \"全体成员暴击抵抗提高0%\"");
        var (reputation, money) = (leader.Contribution, Dragons.Money);
        Press("Learn");
        // One level is the guild's research cap, so research must rise before the member can learn
        // more.
        Form("UiGuildSkillForm", "\"坚韧\"  \"全体成员暴击抵抗提高1%\"  \"1\"  \"已达公会研究上限\"");
        Assert.Equal(reputation - 100, leader.Contribution);
        Assert.Equal(1, leader.GuildSkills[1]);
        Press("StudyTab", "Research");
        Play.Until(Game, "\"研究成功\"");
        Assert.Equal(2, Dragons.Skills[1]);
        Assert.Equal(money - 2000, Dragons.Money);
        Home();
    }

    [Fact]
    public void ShopSellsEachGoodsOnceADayForContribution()
    {
        var leader = Servers.PlayerNamed("龙骑士");
        Open("GuildShop");
        Assert.Equal(4, Count(Form("UIGuildShopForm", "Purchase"), "Purchase"));
        // A player without item 3001 starts the count at 0.
        var (reputation, essence) = (leader.Contribution, leader.Items.TryGetValue(3001, out var held) ? held : 0);
        Press("Purchase");
        Play.Until(Game, "徽章精华</color> x 5");
        // A bought item loses its Purchase button for the day: 4 buttons become 3.
        Assert.Equal(3, Count(Form("UIGuildShopForm"), "Purchase"));
        Assert.Equal(reputation - 200, leader.Contribution);
        Assert.Equal(essence + 5, leader.Items[3001]);
        Assert.Contains(1, leader.GuildShopBought);
        Home();
    }

    [Fact]
    public void RankTopsAndAList()
    {
        Open("GuildRank");
        Form("UIGuildMapForm", "\"龙之谷\"  \"龙骑士\"  \"公会等级3\"");
        Press("Top2");
        var list = Form("UIGuildRankForm", "\"烈焰堂\"  \"烈焰堂主\"  \"公会积分:\"  \"900\"  \"3\"");
        Assert.Contains("\"星辰殿\"  \"星辰之主\"  \"公会积分:\"  \"2100\"  \"2\"", list);
        Home();
    }

    [Fact]
    public void BossIsCalledWithTheGuildsFundAndRanked()
    {
        Open("GuildBoss");
        Form("UIGuildBossForm", "\"狼王巢穴\"  \"未开启\"");
        var money = Dragons.Money;
        Press("Call");
        Form("UIGuildBossForm", "\"狼王巢穴\"  \"已开启\"  \"30000\"  \"100\"  \"今日挑战次数：3/3\"");
        Assert.Equal(money - 5000, Dragons.Money);
        Assert.Equal(1, Dragons.Bosses.Single().Config);
        Press("DamageRank");
        Form("UIGulidBossRankForm", "\"我的排名：无\"");
        Home();
    }
}

// The war in a boot of its own: the game's speed check stops a boot whose game time runs ahead of the clock too long.
[Collection("Boot")]
public class GuildWarTests : GuildPlay, IClassFixture<GuildWarGame>
{
    public GuildWarTests(GuildWarGame guild) : base(guild) { }

    [Fact]
    public void WarShowsTheDefendersInspiresAndRanks()
    {
        var leader = Servers.PlayerNamed("龙骑士");
        Open("GuildBattle");
        Form("UIGuildBattleForm", "\"星辰之主\"  \"32000\"  \"3/3\"");
        Press("Record");
        var (inspire, gold, money) = (Dragons.Inspire, leader.Gold, leader.Money);
        Press("Gold");
        Play.Until(Game, "\"鼓舞成功，鼓舞值+1\"");
        Press("Diamond");
        Play.Until(Game, "\"鼓舞成功，鼓舞值+5\"");
        Assert.Equal(inspire + 6, Dragons.Inspire);
        Assert.InRange(leader.Gold, gold - 20000, gold - 19000);   // the stage's gold drops go on meanwhile
        Assert.Equal(money - 20, leader.Money);
        Back();
        Press("Rank#2");   // the main screen's is the first
        Form("UIGulidBattleRankForm", "\"我的排名：");
        Home();
    }

    [Fact]
    public void WarChallengeWithMatesWinsAChestThatOpensInTime()
    {
        var leader = Servers.PlayerNamed("龙骑士");
        Open("GuildBattle");
        Form("UIGuildBattleForm", "\"3/3\"");
        Press("Challenge");
        Form("UIGuildBattleTeamForm", "Assist, Assist");
        Press("Invite");
        Form("UIGuildBattleTeamForm", "Kick, Kick, Kick, Kick, Kick, Fight");
        var score = leader.GuildWarScore;
        Press("Fight");
        Play.Until(Game, "[UIGuildBattleWinForm]");
        Form("UIGuildBattleForm", "\"星辰之主\"  \"32000\"  \"2/3\"");
        // At least, not exactly: the score may rise by more than 80.
        Assert.True(leader.GuildWarScore >= score + 80);
        // The fight leaves at least one member with a FrozenUntil set.
        Assert.True(Dragons.Members.Select(m => Servers.Kept().First(p => p.Uid == m.Uid)).Count(p => p.FrozenUntil > 0) >= 1);
        Home();
        Open("GuildBox");
        Form("UIGuildBoxForm", "\"守护宝箱\"");
        Game.RealTime = true;   // the chest opens 10 s after it was won (GuildBattleChests 1), on the servers' clock
        Game.Wait(10);
        // Back to test pace for the rest of the fight's checks.
        Game.RealTime = false;
        Press("Box", "Sell");
        Play.Until(Game, "徽章精华</color> x 2");
        // Selling the opened chest removes it from the player's boxes.
        Assert.Empty(leader.GuildBoxes);
        Home();
        Open("Log");
        Form("UIGuildBattleLogListForm", "龙骑士击败了星辰殿的守卫星辰之主");
        Home();
    }
}

[Collection("Boot")]
public class GuildStoreTests : GuildPlay, IClassFixture<GuildStoreGame>
{
    public GuildStoreTests(GuildStoreGame guild) : base(guild) { }

    [Fact]
    public void AfterTheWarTheStoreShowsChestsAndTheRankRewardOnce()
    {
        var chief = Servers.PlayerNamed("烈焰堂主");
        Press("Guild");
        Form("UIGuildMapForm", "\"烈焰堂\"");
        Press("GuildBattle");
        Form("UIGuildBattleForm", "Chest, Chest(Clone), Claim");
        Press("Chest");
        Form("UIGuildBoxInfoForm", "\"守护宝箱\"");
        Back();
        var reputation = chief.Contribution;
        Press("Claim");
        Form("UIRewardItemsForm", "\"50\"");
        Assert.True(chief.WarBonusTaken);
        Assert.Equal(reputation + 50, chief.Contribution);
        Home();
    }

    [Fact]
    public void RevengeFromTheBoxLogStartsAWarOnTheAttacker()
    {
        var flames = Servers.GuildNamed("烈焰堂");
        Press("Guild");
        Press("GuildBox");
        Form("UIGuildBoxForm", "星辰殿公会向我们发起了进攻");
        Press("Revenge");
        Form("UIGuildBattleRevengeForm", "\"星辰殿\"  \"星辰之主\"");
        Press("Revenge#2");   // the box log's is the first
        Form("UIConfirmForm", "\"复仇需要花费公会资金1500，确定发起复仇吗？\"");
        Press("Confirm");
        Form("UIGuildBattleForm", "\"星辰之主\"  \"32000\"  \"3/3\"");
        Assert.Equal("星辰殿", flames.Enemy.Name);
        // The 1500 the confirm form asks for comes off the guild's fund, leaving 6500.
        Assert.Equal(6500, flames.Money);
        Home();
    }
}

// The vice chairman: the guild bosses he calls, then his leaving, in the order of their names.
[Collection("Boot")]
[TestCaseOrderer("ByName", "Tests")]
public class GuildViceTests : BossPlay, IClassFixture<GuildViceGame>
{
    public GuildViceTests(GuildViceGame guild) : base(guild) { }

    private Player Vice { get { return Servers.PlayerNamed("影舞者"); } }

    // Calls the first boss not called yet and fights it (by a bought try once the day's are used), the stand-in's boss at hand.
    private GuildBossFight Fight()
    {
        Open("GuildBoss");
        Press("Call");
        Enter("Challenge", "UIGuildBossForm");
        Form("UIBossFightForm");
        // The boss just called is the last one added.
        return Dragons.Bosses.Last();
    }

    // Back at the stage after the fight (its last damage reports sent), the boss list it left shows again with the boss
    // gone: its GetReward pays the gold once.
    private void Rewarded(string boss, long gold)
    {
        Gone("[UIBossFightForm]");
        Form("UIGuildBossForm", boss);
        var before = Vice.Gold;
        Press("GetReward");
        Form("UIRewardItemsForm", "\"" + gold + "\"");
        Assert.Equal(before + gold, Vice.Gold);
        Back();
        // With no GetReward button left, the reward cannot be taken twice.
        Assert.Equal(0, Count(Form("UIGuildBossForm"), "GetReward"));
        Home();
    }

    [Fact]
    public void Boss1KilledDiesAfterItsLiveTimeAndPaysTheWinRewardOnce()
    {
        var boss = Fight();
        // The chairman's damage leaves the boss 100 hp.
        boss.Damages[Servers.PlayerNamed("龙骑士").Uid] = boss.Hp - 100;   // the chairman's, before
        boss.CloseAt -= 100;   // as called 100 s before: dying 20 s more, to GameConfigs 1604 (120 s) after its call
        // Moved back with CloseAt, so both times keep their distance from the call.
        boss.LiveUntil -= 100;
        Play.Until(Game, "\"首领即将倒下");
        Play.Until(Game, "\"首领已被讨伐\"");
        Rewarded("\"狼王巢穴\"  \"首领已被击杀\"  \"30000\"  \"100\"  \"0%\"", 30000);
    }

    [Fact]
    public void Boss2BoughtTryIsPaidOnScreenAndEscapedPaysTheJoinReward()
    {
        Vice.GuildBossTimes = 3;   // the day's tries (GameConfigs 1605) used: the next is bought for 50 diamonds
        var money = Vice.Money;
        var boss = Fight();
        Assert.Equal(money - 50, Vice.Money);
        // The main screen must show the diamonds already reduced.
        Form("UIMainForm", "\"影舞者\"  \"" + (money - 50) + "\"");
        boss.CloseAt = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5;   // its Time, cut short
        Rewarded("\"熔岩魔窟\"  \"首领已被击杀\"", 20000);   // the join reward
    }

    [Fact]
    public void Boss3KilledByTheChairmanAlonePaysTheMemberWhoDidNotFightOnce()
    {
        var now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // LiveUntil already past while CloseAt is far ahead: the boss counts as killed but is
        // still listed.
        var boss = new GuildBossFight { Id = 99, Config = 1, Hp = 200000, CloseAt = now + 3000, LiveUntil = now - 1 };
        boss.Damages[Servers.PlayerNamed("龙骑士").Uid] = boss.Hp;   // called again by the chairman and killed alone
        // The Config 1 boss from the first fight is dropped, so only this one is listed.
        Dragons.Bosses.RemoveAll(b => b.Config == 1);
        // Clearing the earlier claim for boss 1 lets it pay again.
        Vice.GuildBossRewards.Remove(1);
        Dragons.Bosses.Add(boss);
        Open("GuildBoss");
        Rewarded("\"狼王巢穴\"  \"首领已被击杀\"", 30000);
    }

    [Fact]
    public void LeaveIsAskedThenTheGuildGoes()
    {
        Open("GuildMember");
        Press("Exit");
        Form("UITipsPopForm", "\"退出公会后1小时内不能加入其他公会，确定退出吗？\"");
        // Cancelling must leave the membership unchanged.
        Press("Cancel");
        Gone("[UITipsPopForm]");
        Assert.Contains(Dragons.Members, m => m.Uid == Vice.Uid);
        Press("Exit", "Confirm");
        Play.Until(Game, "\"已退出公会\"");
        Assert.DoesNotContain(Dragons.Members, m => m.Uid == Vice.Uid);
        Press("Guild");
        // The guild shows one member fewer once the vice chairman has left.
        Form("UINoGuildForm", "\"龙之谷\"  \"4/20\"");
        Home();
    }
}
