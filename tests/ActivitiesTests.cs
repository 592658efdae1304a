using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Assets.Scripts.NetWork;
using GameServer;
using Start;
using UnityEngine;
using Xunit;

// Activities, daily tasks, achievements and sign-in as a player plays them: one boot for the class, logged in as the kept
// player act_hero (data/players.json: level 30, stage 4, 500 diamonds), each test starting and ending on the main screen.
public sealed class ActivitiesGame : IDisposable
{
    public const string Hero = "活动达人";
    public readonly GameServers Servers;
    public readonly Game Game;
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "activities-" + Guid.NewGuid().ToString("N"));

    public ActivitiesGame()
    {
        var root = Play.Root();
        var url = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement.GetProperty("UrlOffical").GetString();
        Servers = new GameServers(root);
        Servers.Start(new Uri(url));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _folder);
        Game = new Game();
        Game.Boot();
        Play.LoginAs(Game, "act_hero");
        ActivitiesTests.CloseAll(Game);
    }

    public void Dispose()
    {
        Servers.Stop();
        HttpClient.IsInGameScene = false;
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
    }
}

[Collection("Boot")]
public class ActivitiesTests : IClassFixture<ActivitiesGame>
{
    private readonly Game _game;
    private readonly GameServers _servers;
    private readonly Player _hero;

    public ActivitiesTests(ActivitiesGame activities)
    {
        _game = activities.Game;
        _servers = activities.Servers;
        _hero = _servers.PlayerNamed(ActivitiesGame.Hero);
    }

    // Closes what covers the main screen (the session's banners, the chapter's story, forms left open), top first.
    internal static void CloseAll(Game game)
    {
        game.Wait(2);
        for (int i = 0; i < 20; i++)
        {
            var closes = game.Screen().Split("\n").Count(line => line.StartsWith("  buttons:") && line.Contains(" Close") && !line.Contains("OpenMap"));
            if (closes == 0 && !game.Screen().Contains("[UIChapterStoryForm]")) return;
            game.Press(closes > 1 ? "Close#" + closes : "Close");
            game.Wait(1);
        }
    }

    // Presses each (waiting for one that a reply shows a moment later), then lets a moment pass.
    private void Press(params string[] names)
    {
        foreach (var name in names)
        {
            var pressed = false;
            for (int i = 0; i < 50 && !(pressed = _game.Press(name)); i++) _game.Wait(0.1f);
            Assert.True(pressed, "No " + name + " to press:\n" + _game.Screen());
            _game.Wait(1);
        }
    }

    // The screen's part from a form's header on (the forms shown after it included), once the text shows there.
    private string Form(string form, string text = "")
    {
        for (int i = 0; i < 300; i++)
        {
            var screen = _game.Screen();
            var at = screen.LastIndexOf("[" + form + "]");
            if (at >= 0 && screen.IndexOf(text, at) >= 0) return screen.Substring(at);
            _game.Wait(0.1f);
        }
        Assert.Fail("No " + text + " on " + form + ":\n" + _game.Screen());
        return null;
    }

    private void NoFaults(string screen)
    {
        Assert.DoesNotContain("[Exception]", screen);
    }

    [Fact]
    public void DailyTasksCountWhatThePlayerDoesAndTheirPointsOpenTheChests()
    {
        Press("Activity");
        Form("UIActivityForm", "——");
        Press("ActivityBar(Clone)#2");   // the flop-card game: one free flop a day
        Form("UIActivityFlopCardForm", "幸运值达到50必得幸运大奖");
        var diamonds = _hero.Money;
        Press("Card1");
        _game.Wait(5);
        Assert.Equal(diamonds, _hero.Money);
        CloseAll(_game);
        Press("SignIn");
        Form("UITaskForm", "7天");
        Press("Sign");
        Play.Until(_game, "金币</color> x 1000");
        Press("TaskToggle");
        var tasks = Form("UITaskForm", "40活跃");
        Assert.Contains("\"每日签到\"  \"完成1次签到\"  \"活跃度+20\"  \"1/1\"", tasks);
        Assert.Contains("\"幸运翻牌\"  \"在幸运翻牌中翻牌1次\"  \"活跃度+20\"  \"1/1\"", tasks);
        Press("2");   // 80 points needed, none yet: the chest's rewards shown instead
        Form("UIGetCoinInfoForm");
        CloseAll(_game);
        Press("Task", "TaskToggle", "GetTaskReward", "GetTaskReward");
        Play.Until(_game, "\"40\"");
        Assert.Equal(new[] { 5, 6 }, _hero.TasksClaimed.OrderBy(id => id));
        var gold = _hero.Gold;
        Press("1");
        Play.Until(_game, "金币</color> x 5000");
        Assert.Contains(1, _hero.LiveBoxes);
        Assert.True(_hero.Gold >= gold + 5000);
        NoFaults(_game.Screen());
        CloseAll(_game);
    }
}
