using System.Linq;
using GameServer;
using Xunit;

// The rifts, the endless tower and the world boss as a player plays them (the guild tests' way of booting and pressing):
// one boot for each class, logged in as a kept player (data/players.json), each test starting and ending on the main screen.

// The fights take minutes of game time: at a device's pace from the main screen on (SecurityGuard checks it).
public sealed class RiftGame : GuildGame { public RiftGame() : base("boss_hero") { Game.RealTime = true; } }
/// <summary>
/// This is a separate type from RiftGame so IClassFixture gives the tower tests their own boot. A
/// shared type would mean a shared game.
/// </summary>
public sealed class TowerGame : GuildGame { public TowerGame() : base("boss_hero") { Game.RealTime = true; } }

/// <summary>
/// The base of the boss classes: GuildPlay's pressing and forms, plus entering a fight.
/// </summary>
public abstract class BossPlay : GuildPlay
{
    protected BossPlay(GuildGame game) : base(game) { }

    // Presses the form's button that starts a fight until the form is gone: while the idle stage's request is on its
    // way the game changes no mode (the code's tip says so). A prompt to buy the try is confirmed.
    protected void Enter(string button, string form)
    {
        // The loop makes at most 5 presses a second apart. If the form is still there after that,
        // the caller's next Form check fails. A form already gone gets no press.
        for (int i = 0; i < 5 && Game.Screen().Contains("[" + form + "]"); i++)
        {
            Press(button);
            if (Game.Screen().Contains("[UIConfirmForm]")) Press("Confirm");
            Game.Wait(1);
        }
    }
}

[Collection("Boot")]
public class RiftTests : BossPlay, IClassFixture<RiftGame>
{
    public RiftTests(RiftGame rift) : base(rift) { }

    /// <summary>
    /// The player is looked up on each use, so the asserts read the servers' current state.
    /// </summary>
    private Player Hero { get { return Servers.PlayerNamed("深渊挑战者"); } }

    // Main "Rift", then the dungeon type's bar.
    private string Open(string rift, string form)
    {
        Press("Rift");
        Form("UIFurySystemForm", "VipRift");
        Press(rift);
        return Form(form);
    }

    [Fact]
    public void GoldRiftFightsSweepsAndSellsAttempts()
    {
        var screen = Open("GoldRift", "UIRiftTypeForm");
        Assert.Contains("\"黄金矿洞\"  \"黄金宝库\"  \"黄金神殿\"  \"70级开启\"  \"今日次数：2/2\"", screen);
        Press("Stage(Clone)#3");
        // Stage 3 is refused for level before stage 2 is refused for the uncleared stage before
        // it.
        Play.Until(Game, "\"等级不足\"");   // 70 levels wanted
        Press("Stage(Clone)#2");
        Play.Until(Game, "\"请先通关上一关\"");
        Press("Stage(Clone)");
        Form("UIStageRiftForm", "\"2/2\"  \"黄金矿洞\"");
        Press("Sweep");
        // A sweep needs a clear, so the fight below must come before the sweep at the second part.
        Play.Until(Game, "\"通关后才能扫荡\"");
        var gold = Hero.Gold;
        Enter("Confirm", "UIStageRiftForm");
        Form("UILevelWinForm", "\"击败秘境黄金巨像\"  \"30000\"");
        Form("UIRiftTypeForm", "\"今日次数：1/2\"");   // back once the win shows
        Assert.Contains(3101, Hero.RiftCleared);
        // The check is >= and not == because the idle fight keeps earning coins in real time.
        Assert.True(Hero.Gold >= gold + 30000);

        Press("Stage(Clone)", "Sweep");
        Form("UIRiftTypeForm", "\"今日次数：0/2\"");
        Play.Until(Game, "金币</color> x 30000");
        // Close#n presses the n-th Close on the screen, so the count picks the last one.
        Press("Close#" + Count(Game.Screen(), "Close"));   // the stage
        Press("Stage(Clone)");
        Form("UIConfirmForm", "\"是否花费15钻石购买1次挑战次数？\"");
        Press("Confirm");
        Form("UIRiftTypeForm", "\"今日次数：1/2\"");
        // 3000 diamonds at the start, less 15 for the bought try. RiftBought keys by the rift's
        // type (3 here).
        Assert.Equal(3000 - 15, Hero.Money);
        Assert.Equal(1, Hero.RiftBought[3]);
        Home();
    }

    [Fact]
    public void EquipmentRiftTakesAStoneAFightAndSweepsUpToTheAttemptsLeft()
    {
        var screen = Open("EquipRift", "UIRiftEquipForm");
        Assert.Contains("\"神兵秘境60级\"  \"神装秘境60级\"  \"首领秘境60级\"", screen);
        Press("Stage");
        // "5/1" is 5 stones held and 1 needed a run: the fight leaves 4, and two sweeps leave 2.
        Form("UIRiftEquipGroup", "\"3/3\"  \"神兵秘境60级\"  \"5/1\"");
        Enter("Confirm", "UIRiftEquipGroup");
        Form("UILevelWinForm", "\"击败秘境宝库守卫\"");
        Assert.Equal(4, Hero.Items[1]);
        Assert.Contains(Hero.Equipments, gear => gear.ItemId == 10601);
        Home();
        Press("Rift");
        Press("EquipRift", "Stage");
        Form("UIRiftEquipGroup", "\"2/3\"  \"神兵秘境60级\"  \"4/1\"  \"扫荡2次\"");
        // SweepMore sweeps every try left (2 here), so the tries go from 2/3 to 0/3 in one press.
        Press("SweepMore");
        Form("UIRiftEquipGroup", "\"0/3\"  \"神兵秘境60级\"  \"2/1\"");
        Assert.Equal(2, Hero.Items[1]);
        // One piece from the fight and one from each of the two sweeps makes 3.
        Assert.Equal(3, Hero.Equipments.Count(gear => gear.ItemId == 10601));
        Press("Confirm");
        Play.Until(Game, "\"挑战次数不足\"");
        Home();
    }

    [Fact]
    public void VipRiftWantsAVipAndOffersToPay()
    {
        var screen = Open("VipRift", "UIRiftVipStageForm");
        Assert.Contains("ItemIcon", screen);   // the VIP's gifts
        Press("Pay");
        Form("UIPayForm");
        Home();
    }

    [Fact]
    public void AnItemRiftWithoutAttemptsSellsNoneAndTheStandInRefusesAnother()
    {
        Open("ItemRift", "UIRiftTypeForm");
        Press("Stage(Clone)");
        Enter("Confirm", "UIStageRiftForm");
        Form("UILevelWinForm", "\"击败秘境秘宝魔像\"");
        Form("UIRiftTypeForm", "\"今日次数：1/2\"");
        Press("Stage(Clone)", "Sweep");
        Form("UIRiftTypeForm", "\"今日次数：0/2\"");
        Press("Close#" + Count(Game.Screen(), "Close"));
        Press("Stage(Clone)");
        Play.Until(Game, "\"今日次数已用完，提升VIP等级可获得更多次数\"");   // CanBuy 0
        // 5 is this rift's type key, and nothing was bought for it.
        Assert.False(Hero.RiftBought.ContainsKey(5));
        Assert.Equal(2 * 5, Hero.Items[11]);   // 5 strengthening stones a clear
        Home();
    }
}

[Collection("Boot")]
[TestCaseOrderer("ByName", "Tests")]
public class TowerTests : BossPlay, IClassFixture<TowerGame>
{
    public TowerTests(TowerGame tower) : base(tower) { }

    private Player Hero { get { return Servers.PlayerNamed("深渊挑战者"); } }

    private string Tower()
    {
        Press("Rift");
        Press("TowerRift");
        return Form("UITowerForm");
    }

    // The floor's challenge: again while the idle stage's request keeps the game from changing modes (the code's tip).
    private void Climb(int floor)
    {
        Press("Challenge");
        // Floor n's first clear pays 10 + n diamonds: 11, 12, 13 for floors 1 to 3.
        Form("UITowerStageInfoForm", "\"推荐战力：0\"  \"" + (10 + floor) + "\"");   // the floor's first diamonds
        Enter("Challenge#2", "UITowerStageInfoForm");
    }

    [Fact]
    public void FloorsAreClimbedFreeThenForDiamondsWithTheirFirstRewards()
    {
        var screen = Tower();
        Assert.Contains("\"第1层\"  \"今日免费次数：3/3\"", screen);
        Press("Floor2");
        Form("UITowerStageInfoForm", "\"深渊魔卫\"");   // a later floor: its info, no challenge
        // Only the main tower form's Challenge shows, so a later floor offers no challenge button
        // of its own.
        Assert.Equal(1, Count(Game.Screen(), "Challenge"));
        Back();
        var money = Hero.Money;
        for (int floor = 1; floor <= 3; floor++)
        {
            Climb(floor);
            Form("UILevelWinForm", "\"击败深渊深渊魔卫\"");
            Form("UITowerForm", "\"第" + (floor + 1) + "层\"");
        }
        Assert.Equal(4, Hero.TowerLevel);
        Assert.Equal(money + 11 + 12 + 13, Hero.Money);
        Form("UITowerForm", "\"今日免费次数：0/3\"");
        Press("Floor1");
        // Floor 1 is cleared, so pressing it again is refused.
        Play.Until(Game, "\"该层已通关\"");
        Press("Challenge");
        Press("Challenge#2");
        Form("UIConfirmForm", "\"免费次数已用完，是否花费20钻石挑战？\"");
        Press("Confirm");
        Form("UILevelWinForm", "\"击败深渊深渊魔卫\"");
        Form("UITowerForm", "\"第5层\"");
        // Floor 4 costs 20 diamonds once the 3 free tries are used and pays 14 for its first
        // clear, a net loss of 6.
        Assert.Equal(money + 11 + 12 + 13 - 20 + 14, Hero.Money);
        Home();
    }

    [Fact]
    public void SweepRankAndVipJump()
    {
        Tower();   // after the climb of the test before
        // TowerLevel is the next floor to climb (4 after three clears), so the cleared floors are
        // one less.
        var floors = Hero.TowerLevel - 1;
        Form("UITowerForm", "\"第" + (floors + 1) + "层\"");
        Press("Reward");
        Form("TowerRewardFormId", "\"已通关" + floors + "层\"");
        var gold = Hero.Gold;
        Press("Start");
        // The sweep pays 2000 coins for each cleared floor: 4 floors gives 8000.
        Form("UIVipReturnDropForm", "\"" + 2000 * floors + "\"");
        Assert.Equal(gold + 2000 * floors, Hero.Gold);
        Back();
        Form("TowerRewardFormId", "\"20\"");   // the next sweep costs diamonds
        Back();

        Press("Rank#2");   // the main screen's is the first
        var rank = Form("TowerRankFormId", "\"屠龙勇士\"");   // 8 floors, 火焰法师 3
        // The player drops one place for each other player with more floors (8 and 3). With 4
        // floors that is 1 + 1 + 0 = 2.
        var place = 1 + (floors < 8 ? 1 : 0) + (floors < 3 ? 1 : 0);
        Assert.True(rank.IndexOf("屠龙勇士") < rank.IndexOf("火焰法师"));
        Press("Reward#2");
        Form("UIRankRewardForm", "\"我的排名：" + place + "\"  \"第1名\"  \"300\"");
        Back();
        Back();
        Press("VipJump");
        Form("UIVipConfirmForm", "\"VIP等级不足，是否前往充值？\"");
        Home();
    }
}

// The others join without PK (GameConfigs 1207, 30% each by chance): one with PK on may kill the lord before the boss dies.
public sealed class WorldBossGame : GuildGame { public WorldBossGame() : base("boss_lord") { Game.RealTime = true; GameConfigConfig.Get(1207).Value = 0; } }

// The world boss's tests follow its schedule on the stand-in (real time): in the order of their names.
public sealed class ByName : Xunit.Sdk.ITestCaseOrderer
{
    public System.Collections.Generic.IEnumerable<T> OrderTestCases<T>(System.Collections.Generic.IEnumerable<T> testCases) where T : Xunit.Abstractions.ITestCase
    {
        // Names are compared as strings, so the Boss1 to Boss6 prefixes keep the order only while
        // they stay single digits.
        return testCases.OrderBy(test => test.TestMethod.Method.Name);
    }
}

[Collection("Boot")]
[TestCaseOrderer("ByName", "Tests")]
public class WorldBossTests : BossPlay, IClassFixture<WorldBossGame>
{
    public WorldBossTests(WorldBossGame boss) : base(boss) { }

    private Player Lord { get { return Servers.PlayerNamed("首领猎手"); } }

    // Lets (real) time pass until the screen shows the text; a form opened and closed on the main screen has it ask the
    // servers for news (the next world boss).
    private string Await(string text, int seconds)
    {
        // The loop waits 5 seconds a round. A form whose name starts with "[UIBoss" (lobby, fight,
        // end) is never left. Play.Until then gives the final check.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds && !Game.Screen().Contains(text);)
        {
            Game.Wait(5);
            if (!Game.Screen().Contains(text) && !Game.Screen().Contains("[UIBoss") && Game.Press("Rift")) Home();
        }
        return Play.Until(Game, text);
    }

    [Fact]
    public void Boss1LobbyBeforeTheOpeningShowsTheBossItsRewardsAndTheCodesTips()
    {
        Await("LimitBoss", 60);   // in the 10 minutes before the opening
        Press("LimitBoss");
        Form("UIBossForm", "\"远古巨龙  60级\"  \"100000/100000\"");
        Press("AutoRevive");   // on: the lobby found again out of the cool-down clears none (no diamonds taken)
        Press("Reward");
        Form("UIBossGrowthRewardForm", "\"第1名\"  \"300\"  \"20\"");
        // The second tab shows the smaller rewards paid when the boss survives.
        Press("Fail");
        Form("UIBossGrowthRewardForm", "\"第1名\"  \"100\"  \"5\"");   // not killed
        Back();
        Press("Rank#2");   // the main screen's is the first
        Form("UIBossRankForm", "\"我的伤害：0\"");   // nobody has fought yet
        Back();
        Press("AddBuff");
        Play.Until(Game, "\"活动尚未开启\"");
        // The refused inspiration took no diamonds: 3000 is still the starting sum.
        Assert.Equal(3000, Lord.Money);
        // The second press switches auto-revive back off, as the test found it.
        Press("AutoRevive");
    }

    [Fact]
    public void Boss2FightsWithTheOthersTheStandInSendsAndReportsTheDamage()
    {
        // This starts in the lobby Boss1 left open, so the order of names matters.
        Form("UIBossForm");
        // Up to 60 presses a second apart cover the lobby's count down.
        for (int i = 0; i < 60 && !Game.Screen().Contains("[UIBossFightForm]"); i++)   // the lobby's count down, then in
        {
            Game.Press("Start");
            Game.Wait(1);
        }
        Form("UIBossFightForm", "PKON");
        Assert.Contains("[BossTip]\n  \"远古巨龙\"", Game.Screen());   // the arrival banner
        Assert.Equal(1, Lord.BossFight);
        Play.Until(Game, "\"1\"\n  buttons: AddBuff");   // first in damage
        for (int i = 0; i < 20 && Assets.Scripts.Core.Manager.ActivityBossManager.Instance.Players.Count == 0; i++) Game.Wait(1);
        Assert.NotEmpty(Assets.Scripts.Core.Manager.ActivityBossManager.Instance.BattlePlayerUid);   // 屠龙勇士, 火焰法师
    }

    [Fact]
    public void Boss3HudRanksInspiresAndSwitchesPk()
    {
        Press("Rank#2");
        var rank = Form("UIBossRankForm", "\"屠龙勇士\"");
        // The lord, who fought first, ranks above both others.
        Assert.True(rank.IndexOf("首领猎手") < rank.IndexOf("屠龙勇士") && rank.IndexOf("屠龙勇士") < rank.IndexOf("火焰法师"));
        Back();
        Press("AddBuff");
        Play.Until(Game, ":5");   // a minute of inspiration counts down
        // The inspiration costs 20 diamonds.
        Assert.Equal(3000 - 20, Lord.Money);
        Press("PKON");
        Form("UIBossFightForm", "PKOFF");
        Press("PKOFF");
        Form("UIBossFightForm", "PKON");
    }

    [Fact]
    public void Boss4KilledTheBossEndsAndItsRewardsComeByMail()
    {
        // Up to 5 minutes of real time are allowed for the boss to fall.
        Await("[UIBossEndForm]", 300);
        Form("UIBossEndForm", "\"300\"  \"20\"  \"排名奖励将通过邮件发放\"");
        var mail = Lord.Mails.Single(m => m.Pretype == 301);
        Assert.Equal(new[] { "远古巨龙", "1" }, mail.Args);
        // The first place's item row carries the 300 the lobby showed for first place.
        Assert.Equal(new[] { 4L, 9002, 300 }, mail.Items[0]);
        Assert.Contains(Lord.Mails, m => m.Pretype == 303);   // the last blow was the player's
        // The second fighter's mail names place 2.
        Assert.Equal(new[] { "远古巨龙", "2" }, Servers.PlayerNamed("屠龙勇士").Mails.Single(m => m.Pretype == 301).Args);
        Home();
    }

    [Fact]
    public void Boss5TheNextBossRewardsByPlaceIsLeftByExitAndEnteredAgainForTheCoolDownsDiamonds()
    {
        Await("LimitBoss", 120);
        Press("LimitBoss");
        Form("UIBossForm", "\"深渊魔神  60级\"");
        Press("Reward");
        Form("UIBossDamageRankRewardForm", "\"第1名\"  \"300\"  \"300000\"  \"第2-3名\"");
        Back();
        for (int i = 0; i < 60 && !Game.Screen().Contains("[UIBossFightForm]"); i++)
        {
            Game.Press("Start");
            Game.Wait(1);
        }
        Form("UIBossFightForm");
        Assert.Equal(2, Lord.BossFight);
        // The fight is left by Exit, confirmed, so the revive cool-down starts.
        Press("Exit", "Confirm");
        Gone("[UIBossFightForm]");
        Press("LimitBoss", "Start");   // the button stays while the boss is on; in again within the cool-down
        Form("UISimpleConfirmForm", "\"复活冷却中，是否花费10钻石立即复活？\"");
        var money = Lord.Money;
        Press("Confirm");
        // Reviving inside the cool-down costs 10 diamonds.
        Gone("复活倒计时");
        Assert.Equal(money - 10, Lord.Money);
        Home();
    }

    // The rank boss's and then the damage boss's 15 minutes cut short on the stand-in: the damage boss's lobby shows its three
    // tiers (its rows from its Id on, going down), and each fighter's mail pays the tier of his damage.
    [Fact]
    public void Boss6TheDamageBossShowsItsThreeTiersAndMailsTheTierOfEachDamage()
    {
        // Closing the rank boss at once brings on the damage boss.
        EndBoss();
        // Up to 10 rounds are made: each trip through the main screen has the game ask the servers
        // for news.
        for (int i = 0; i < 10 && !Game.Screen().Contains("\"混沌泰坦  60级\""); i++)   // the game learns of it from the servers' news
        {
            Home();
            Press("Rift");
            Home();
            Press("LimitBoss");
        }
        Form("UIBossForm", "\"混沌泰坦  60级\"");
        Press("Reward");
        Form("UIBossDamageRewardForm", "\"50000以上\"  \"150\"  \"200000\"  \"10000-49999\"  \"50\"  \"100000\"  \"1-9999\"  \"50000\"");
        Back();
        for (int i = 0; i < 60 && !Game.Screen().Contains("[UIBossFightForm]"); i++)
        {
            Game.Press("Start");
            Game.Wait(1);
        }
        // Ten seconds of fighting give the lord some damage before the close.
        Game.Wait(10);
        EndBoss();
        var end = Await("[UIBossEndForm]", 60);
        var mail = Lord.Mails.Single(m => m.Pretype == 302);
        // The end form shows the amount of the last item of the mail for the lord's damage tier.
        Assert.Contains("\"" + mail.Items.Last()[2] + "\"", end.Substring(end.IndexOf("[UIBossEndForm]")));
        Assert.Equal(new[] { 4L, 9001, 50000 }, Servers.PlayerNamed("屠龙勇士").Mails.Single(m => m.Pretype == 302).Items.Single());   // 8000
        Home();
    }

    private void EndBoss()
    {
        // The field is read by its private name, so renaming it leaves GetField null and the cast
        // below throws. CloseAt set to the current Unix second closes the fight.
        var boss = typeof(GameServers).GetField("_worldBoss", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        ((WorldBossFight)boss.GetValue(Servers)).CloseAt = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}

/// <summary>
/// The guild boss runs without RealTime, unlike the other boss games.
/// </summary>
public sealed class GuildBossGame : GuildGame { public GuildBossGame() : base("guild_lead") { } }

// The guild boss's fight (the guild's boss, its fight forms): from the guild's boss screen and back.
[Collection("Boot")]
public class GuildBossFightTests : BossPlay, IClassFixture<GuildBossGame>
{
    public GuildBossFightTests(GuildBossGame guild) : base(guild) { }

    [Fact]
    public void TheGuildBossIsFoughtFromTheGuildScreen()
    {
        Press("Guild", "GuildBoss");
        Form("UIGuildBossForm", "\"狼王巢穴\"  \"未开启\"");
        Press("Call");
        Form("UIGuildBossForm", "\"今日挑战次数：3/3\"");
        Enter("Challenge", "UIGuildBossForm");
        Form("UIBossFightForm", "\"200000/200000\"");
        Assert.Contains("[BossTip]\n  \"狼王\"", Game.Screen());   // the arrival banner
        Assert.DoesNotContain("PKON", Game.Screen());
        var boss = Servers.GuildNamed("龙之谷").Bosses.Single();
        for (int i = 0; i < 30 && boss.Total == 0; i++) Game.Wait(1);   // the damage reported
        Press("Rank#2");   // the main screen's is the first
        Assert.Contains("\"1\"  \"龙骑士\"", Form("UIBossRankForm", "\"我的排名：1\""));
        Back();
        Press("Exit", "Confirm");
        // Leaving spends one of the day's three tries.
        Form("UIGuildBossForm", "\"今日挑战次数：2/3\"");
        Assert.Equal(1, Servers.PlayerNamed("龙骑士").GuildBossTimes);
        Home();
    }
}
