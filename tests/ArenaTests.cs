using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using GameServer;
using Start;
using Xunit;

// Online PK, the ranked arena, the peak arena with its king weapons and shop, the king battle as a player plays them: one
// boot for the class, logged in as the kept level-60 player arenahero (data/players.json), chairman of the guild 擂台盟
// (data/guilds.json), with his stage's waves done and the tutorials a player of his level has done, each test starting and
// ending on the main screen.
public sealed class ArenaGame : KeptPlayerGame
{
    public ArenaGame() : base("arenahero", "arena123", true)   // its fights take minutes of game time
    {
        Play.Notices(Game);
    }
}

[Collection("Boot")]
public class ArenaTests : IClassFixture<ArenaGame>
{
    /// <summary>
    /// Header prefixes of the forms Home closes; the main screen's own forms are not listed, so
    /// they stay.
    /// </summary>
    private static readonly string[] Popups = { "[UIPvP", "[UIArena", "[UIServerArena", "[UIRankReward", "[UIConfirm", "[UIBuy", "[UIBox", "[UIStartNotification", "[UIKing", "[UIGuildBattle", "[UIItemObtain" };
    private readonly Game _game;
    private readonly GameServers _servers;
    private readonly Player _hero;

    public ArenaTests(ArenaGame arena)
    {
        _game = arena.Game;
        _servers = arena.Servers;
        // Found by character name; one session serves the whole class, so the tests share this
        // player's state.
        _hero = arena.Servers.PlayerNamed("擂台新秀");
    }

    private void Press(params string[] names)
    {
        Play.Press(_game, names);
    }

    // The screen's part from a form's header on (the forms shown after it included).
    private string Form(string form)
    {
        var screen = Play.Until(_game, "[" + form + "]");
        // IndexOf takes the first copy of the header.
        return screen.Substring(screen.IndexOf("[" + form + "]"));
    }

    // Lets the fight run on the game's clock until one of the two result forms shows; true for the first.
    private bool Fight(string win, string lose)
    {
        // 3000 tries 0.1 s apart give 300 seconds of game time; a win is checked first.
        for (int i = 0; i < 3000; i++)
        {
            var screen = _game.Screen();
            if (screen.Contains("[" + win + "]")) return true;
            if (screen.Contains("[" + lose + "]")) return false;
            _game.Wait(0.1f);
        }
        throw new Exception("No fight result:\n" + _game.Screen());
    }

    // Closes the shown pop-ups, the last shown first, until the main screen is alone.
    private void Home()
    {
        for (int i = 0; i < 10 && Popups.Any(_game.Screen().Contains); i++)
        {
            // Counts every "Close" on the screen; the last one belongs to the form on top.
            var closes = _game.Screen().Split("Close").Length - 1;
            // When nothing could be pressed, it waits a second longer. Ten rounds at most.
            if (closes == 0 || !_game.Press(closes > 1 ? "Close#" + closes : "Close")) _game.Wait(1);
            _game.Wait(0.5f);
        }
    }

    // The main screen's buttons showing a red dot.
    private string RedDots()
    {
        // Empty when no red dot line shows, so Contains checks on it fail instead of throwing.
        return _game.Screen().Split('\n').FirstOrDefault(line => line.StartsWith("  red dots:")) ?? string.Empty;
    }

    // The peak arena's season count down on the screen, in seconds.
    private int SeasonLeft()
    {
        var left = System.Text.RegularExpressions.Regex.Match(_game.Screen(), "赛季结束：(\\d+)天(\\d+)时(\\d+)分(\\d+)秒").Groups;
        // 1天2时3分4秒 gives ((1×24+2)×60+3)×60+4 = 93784 seconds. With no count down on the screen,
        // int.Parse of an empty group throws FormatException.
        return ((int.Parse(left[1].Value) * 24 + int.Parse(left[2].Value)) * 60 + int.Parse(left[3].Value)) * 60 + int.Parse(left[4].Value);
    }

    // The PK tries as the server has them, the client told.
    private void PkTries(int count)
    {
        _hero.PkCount = count;
        // Below the maximum the next try comes in 30 minutes; at the maximum nothing is pending
        // (0).
        _hero.PkNextTry = count < GameServers.PkTries ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1800 : 0;
        // The client asks again, so its screens show the values just set.
        MonoBehaviourSingleton<PkManager>.Instance.RefreshPkData(null);
        _game.Wait(1);
    }

    [Fact]
    public void PkChallengeRunsToAResultAndRecord()
    {
        Home();
        PkTries(10);
        var points = _hero.PkScore;
        var records = _hero.PkRecords.Count;
        Press("Pk");
        Assert.Contains("\"10/10\"", Form("UIPvPForm"));
        Press("Rival1");
        Form("UIPvPPlayerInfoForm");
        Press("Start");
        var won = Fight("UIPvPWinForm", "UIPvPFailedForm");
        Assert.Equal(records + 1, _hero.PkRecords.Count);
        var record = _hero.PkRecords.Last();
        Assert.Equal(won ? 1 : 0, (int)record[0]);
        // One of the ten tries is spent.
        Assert.Equal(9, _hero.PkCount);
        if (won) Assert.Contains("\"积分+" + (_hero.PkScore - points) + "\"", Form("UIPvPWinForm"));
        Form("UIPvPForm");   // the result form counts down and goes back to the hub
        Play.Until(_game, "\"9/10\"");
        Press("Record");
        Assert.Contains((won ? "\"你挑战了" + record[2] + "，获得了胜利\"" : "\"你挑战了" + record[2] + "，很遗憾失败了\""), Form("UIPvPRecordForm"));
        Home();
    }

    [Fact]
    public void PkWithNoTriesLeftBuysOneForDiamonds()
    {
        Home();
        PkTries(0);
        // Resetting the buy count makes the first price, 10 diamonds, the one asked.
        _hero.PkBought = 0;
        Press("Pk");
        Assert.Contains("\"0/10\"", Form("UIPvPForm"));
        var money = _hero.Money;
        Press("Rival2", "Start");
        Assert.Contains("\"挑战次数不足，是否花费10钻石购买一次挑战次数？（今日已购买0次）\"", Form("UIConfirmForm"));
        Press("Confirm");
        Fight("UIPvPWinForm", "UIPvPFailedForm");
        Assert.Equal(money - 10, _hero.Money);
        Assert.Equal(1, _hero.PkBought);
        // The bought try is spent on this fight at once.
        Assert.Equal(0, _hero.PkCount);
        Assert.Contains("\"今日已购买1次，再次购买需要15钻石\"", Form("UIPvPForm"));
        Home();
    }

    [Fact]
    public void PkRankingRewardsAndRevengeList()
    {
        Home();
        PkTries(10);
        _hero.PkEnemies.Clear();
        Press("Pk", "Enemy");
        var none = Form("UIPvPEnemyForm");
        Assert.True(none.Contains("\"暂无仇人\"") && !none.Contains("EnemyBar"), none);   // no row, the no-enemy text
        Press("Close#2");
        var rival = _servers.PlayerNamed("擂台射手");
        // The rival is made an enemy directly on the server side.
        _hero.PkEnemies.Add(rival.Uid);   // he beat the player when he attacked him
        Press("Rank#2");
        var rank = Form("UIPvPRankForm");
        Assert.True(rank.IndexOf("\"擂台剑圣\"") < rank.IndexOf("\"擂台法神\""), rank);   // 60 points before 40
        Press("Reward");
        Assert.Contains("\"第1名\"  \"500\"  \"100000\"  \"第2-3名\"", Form("UIRankRewardForm"));
        Press("Close#3", "Close#2", "Enemy");
        Assert.Contains("\"擂台射手\"  \"62级\"", Form("UIPvPEnemyForm"));
        Press("EnemyBar");   // his row challenges him
        Fight("UIPvPWinForm", "UIPvPFailedForm");
        Assert.Equal(rival.Name, (string)_hero.PkRecords.Last()[2]);
        Form("UIPvPForm");   // back to the hub
        Home();
    }

    [Fact]
    public void ArenaWinClimbsAndHonourBuysInTheShop()
    {
        Home();
        Play.Until(_game, "\"距离首领还有0波\"");   // the stage's waves done: the main screen's tutorials are not to reopen
        Press("Arena");
        var arena = Form("UIArenaForm");
        // Rank 16 puts the player below the fifteen robots; a win is expected to reach 12.
        Assert.Contains("\"16\"", arena);   // the player joins below the fifteen robots
        Press("RivalBar");
        var won = Fight("UIArenaWinForm", "UIArenaFailedForm");
        Assert.Contains(won ? "\"挑战成功，排名上升至第12名\"" : "\"挑战失败，当前排名第16名\"", _game.Screen());
        // Honour from a win is 30, from a loss 10.
        Assert.Equal(won ? 30 : 10, _hero.Honor);
        Form("UIArenaForm");
        Press("Shop#2");
        Assert.Contains("\"强化石\"  \"30\"", Form("UIArenaShopForm"));
        Press("Exchange#3");
        Play.Until(_game, "\"所需货币不足\"");   // 80 honour: more than the player has
        if (won)
        {
            var stones = _hero.Items.GetValueOrDefault(11);
            Press("Exchange");
            Form("UIBuyItemForm");
            Press("Buy#2");
            Play.Until(_game, "强化石</color> x 5");
            Assert.Equal(stones + 5, _hero.Items[11]);
            // The five stones cost all 30 honour.
            Assert.Equal(0, _hero.Honor);
            Play.Until(_game, "\"强化石\"  \"30\"  \"0\"");   // the honour shown after the buy
        }
        Home();
    }

    // The arena's Reward: a row a DuelRewards tier, its rivals' levels and a win's gold, exp and chest.
    [Fact]
    public void ArenaRewardListsTheTiers()
    {
        Home();
        Press("Arena");
        Form("UIArenaForm");
        Press("Reward");
        Assert.Contains("\"1-29级\"  \"2000\"  \"500\"  \"1\"  \"30-59级\"  \"5000\"  \"1500\"  \"1\"  \"60-120级\"", Form("UIPvPRewardForm"));
        Home();
    }

    [Fact]
    public void PeakArenaChallengeCoolDownAndChest()
    {
        Home();
        Press("ServerArena");
        Assert.Contains("\"今日挑战次数：5/5\"", Form("UIServerArenaForm"));
        var kills = _hero.PeakKills;
        Press("Challenge");
        var won = Fight("UIServerArenaWinForm", "UIServerArenaFailedForm");
        Assert.Equal(1, _hero.PeakUsed);
        Assert.Equal(kills + (won ? 1 : 0), _hero.PeakKills);
        Play.Until(_game, "\"今日挑战次数：4/5\"");
        var money = _hero.Money;
        Press("Challenge");   // in the cool-down: the code asks to clear it
        Assert.Contains("\"是否花费钻石清除挑战冷却时间？\"", Form("UIConfirmForm"));
        Press("Confirm");
        Play.Until(_game, "\"可以挑战\"");
        Assert.Equal(money - 20, _hero.Money);
        Assert.Equal(0, _hero.PeakCd);
        Press("Record");
        Assert.Contains(won ? "获胜" : "失败了", Form("UIServerArenaRecord"));
        Press("Close#2");
        if (_hero.PeakKills > 0)
        {
            var gold = _hero.Gold;
            Press("BoxItem");
            Play.Until(_game, "金币</color> x 20000");
            Assert.Equal(gold + 20000, _hero.Gold);
            Assert.Equal(1, _hero.PeakBoxes[0]);
        }
        // Reflection on the private field _peakLadder; it must keep that name and type.
        var ladder = (List<long>)typeof(GameServers).GetField("_peakLadder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_servers);
        ladder.Remove(_hero.Uid);
        ladder.Insert(0, _hero.Uid);   // on top meanwhile: the ranks on the screen are old, the challenge's answer asks to reload
        Press("Challenge");
        Form("UIConfirmForm");
        Press("Confirm");
        _game.Wait(2);
        var left = SeasonLeft();   // the season's count down still goes one a second
        _game.Wait(5);
        // Five seconds of waiting, give or take one for rounding.
        Assert.InRange(left - SeasonLeft(), 4, 6);
        // Moved back to the bottom, since the other tests share this boot.
        ladder.Remove(_hero.Uid);
        ladder.Add(_hero.Uid);
        Home();
    }

    [Fact]
    public void KingWeaponActivatesLevelsUpAndIsWielded()
    {
        Home();
        // At least one kill, without lowering a higher count.
        _hero.PeakKills = Math.Max(1, _hero.PeakKills);   // a peak arena win this season: the second condition
        Press("ServerArena");
        Form("UIServerArenaForm");
        Press("ShopTab", "BuyBtn");
        Form("UIBuyItemForm");
        // Plus raises the amount to two souls.
        Press("Plus", "Buy#2");
        Play.Until(_game, "王者之魂</color> x 2");
        Assert.Equal(2, _hero.Items[36]);
        Press("WeaponTab", "WeaponRight");
        Assert.Contains("\"拥有王者之魂 已完成\"", Form("UIServerArenaForm"));
        Press("Active");
        var role = _hero.RoleList().First(r => r.Career == 2);
        Play.Until(_game, "UpLv");
        Assert.Equal(1, role.KingWeaponLevel);
        Press("UpLv");   // level 1 goes up for sure (UpgradeProb 1)
        for (int i = 0; i < 50 && role.KingWeaponLevel < 2; i++) _game.Wait(0.1f);
        Assert.Equal(2, role.KingWeaponLevel);
        // Both souls went into the level-up.
        Assert.Equal(0, _hero.Items[36]);
        Press("UpLv");
        Play.Until(_game, "王者之魂</color>不足");   // level 2 needs two more
        Press("Put");
        Play.Until(_game, "\"装备成功\"");
        Assert.True(role.HandKingWeapon);
        Home();
    }

    // The main screen's king battle button (RedDotType 27): its count down while the throne is fought for; once the battle is
    // over, its red dot while the king's guild (the player's) has benefits to take; it opens the king battle.
    [Fact]
    public void KingBattleButtonCountsDownThenCallsForTheBenefits()
    {
        Home();
        var throne = _servers.Throne;
        // A vacant, uncrowned throne shows the count down and no red dot.
        throne.King = 0;
        throne.Crowned = false;
        Play.Until(_game, "\"争夺中 / 1");
        Assert.DoesNotContain("Overlord", RedDots());
        throne.King = _hero.Uid;
        // Held for ten minutes already, the battle counts as over.
        throne.Since = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 600;
        _hero.KingBenefitsOf = 0;
        Press("Overlord");
        Form("UIKingBattleForm");
        _game.Wait(3);   // back on the main screen over two seconds after the last look, it asks the server's red dots again
        Home();
        for (int i = 0; i < 50 && !RedDots().Contains("Overlord"); i++) _game.Wait(0.1f);
        Assert.Contains("Overlord", RedDots());
        Assert.DoesNotContain("争夺中", _game.Screen());
    }

    [Fact]
    public void KingBattleChallengeWorshipBenefitsAndShop()
    {
        Home();
        var throne = _servers.Throne;
        var holder = _servers.PlayerNamed("擂台法神");   // chairman of 王座会, on the throne a moment ago
        throne.King = holder.Uid;
        throne.Since = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        throne.Crowned = false;
        Press("Overlord");
        Form("UIKingBattleForm");
        Play.Until(_game, "\"擂台法神\"  \"公会：王座会\"");
        Press("Challenge");
        var won = Fight("UIGuildBattleWinForm", "UIGuildBattleFailForm");
        // Log code 2 for a won challenge, 3 for a lost one.
        Assert.Equal(won ? 2 : 3, (int)throne.Logs.Last()[0]);
        Assert.Equal(won ? _hero.Uid : holder.Uid, throne.King);
        Form("UIKingBattleForm");   // the result's count down goes back to the king battle
        Play.Until(_game, won ? "击败了【王座会】的擂台法神，夺得王座" : "挑战【王座会】的擂台法神失败");
        Home();

        throne.King = _hero.Uid;   // the player's guild has held the throne long enough: the battle is over
        // Ten minutes earlier again, so the throne counts as held long enough.
        throne.Since -= 600;
        var league = _hero.LeagueCurrency;
        Press("Overlord");
        Form("UIKingBattleForm");
        Press("Worship");
        Play.Until(_game, "辉煌之证</color> x 100");
        Assert.Equal(league + 100, _hero.LeagueCurrency);
        Press("Worship");
        Play.Until(_game, "\"今日已膜拜过霸主\"");
        Press("GuildTab", "Recieve");
        Play.Until(_game, "辉煌之证</color> x 500");
        Assert.Equal(league + 600, _hero.LeagueCurrency);
        var souls = _hero.Items.GetValueOrDefault(36);
        Press("ShopTab", "BuyBtn");
        Form("UIBuyItemForm");
        Press("Buy#2");
        Play.Until(_game, "王者之魂</color> x 1");
        // 600 taken, less the shop's 300 price for one soul.
        Assert.Equal(league + 300, _hero.LeagueCurrency);
        Assert.Equal(souls + 1, _hero.Items[36]);
        Home();
    }
}

// The king weapon's luck charms picked one by one, as the kept player arena_king (data/players.json: his sword at level 1,
// three king's souls, one charm of the first and one of the second kind).
[Collection("Boot")]
public class KingWeaponCharmTests
{
    [Fact]
    public void APickedCharmIsSpentOnTheLevelUpAndAMissingOneIsRefused()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "arena_king", "arena123");
            var king = servers.PlayerNamed("王者剑客");
            var sword = king.RoleList().First();
            Play.Press(game, "ServerArena", "WeaponTab", "AddCharm", "Charm3");
            // The third kind is refused for want of a charm, before anything is spent.
            Play.Until(game, "\"材料不足\"");   // no charm of the third kind
            Play.Press(game, "Charm1", "CharmConfirm", "UpLv");
            for (int i = 0; i < 50 && sword.KingWeaponLevel < 2; i++) game.Wait(0.1f);
            Assert.Equal(2, sword.KingWeaponLevel);
            // The first kind's charm (39) and one of the three souls (36) are spent; the second
            // kind's charm (40) stays.
            Assert.Equal(0, king.Items[39]);
            Assert.Equal(1, king.Items[40]);
            Assert.Equal(2, king.Items[36]);
        });
    }

    // The king battle's crowned king (the throne held long enough) logs in as the overlord: his roles get its addition.
    [Fact]
    public void TheCrownedKingLogsInAsTheOverlord()
    {
        Play.Run((game, servers) =>
        {
            // Set before login, so the login's answer already has him as the king.
            servers.Throne.King = servers.PlayerNamed("王者剑客").Uid;
            servers.Throne.Since = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 600;
            Play.LoginAs(game, "arena_king", "arena123");
            Assert.True(DataManager.Instance.PlayerData.IsOverlord);
        });
    }
}
