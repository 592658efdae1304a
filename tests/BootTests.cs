using System;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Assets.Scripts.NetWork;
using GameServer;
using Start;
using Xunit;

// The boot as a player plays it, against the game servers' stand-in at the address Resources/BuildSetting.json names.
// The engine and the config tables are one per process: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Boot")]
public class BootCollection { }

[Collection("Boot")]
public class BootTests
{
    [Fact]
    public void NewGuestCreatesRoleAndTheMainScreenPlaysStageOne()
    {
        Run(game =>
        {
            var login = Until(game, "[UILoginNotice]");
            Assert.Contains("\"本地1服\"", login);
            Assert.True(game.Press("Close") && game.Press("Button_Replace"));
            Assert.Contains("\"本地1服\"", Until(game, "[ServerPanel]"));
            Assert.True(game.Press("ServerItem") && game.Press("Button_Login"));
            Until(game, "[SelectRoleUI]");
            Assert.True(game.Press("ToggleRole#2") && game.Press("Button_Random"));
            var name = Regex.Match(game.Screen(), "NickName=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(game.Press("Button_Login"));
            var main = Until(game, "[UIMainForm]");
            Assert.Contains("\"" + name + "\"", main);
            Assert.Contains("\"1级\"", main);
            Assert.Contains("\"距离首领还有10波\"", main);
            Until(game, "\"距离首领还有9波\"");   // the idle fight of stage 1 clears the first wave
        });
    }

    [Fact]
    public void WrongPasswordShowsErrorCodeMessage()
    {
        Run(game =>
        {
            Register(game);
            Assert.True(game.Press("SwitchAccount") && game.Type("Text_UsePassWord", "wrong999") && game.Press("GoLogin"));
            Until(game, "[TipText_Login]\n  \"" + ErrorCode.TIP_PASSERROR + "\"");
            Assert.Equal("密码错误", ErrorCode.TIP_PASSERROR);
        });
    }

    [Fact]
    public void SavedAccountLogsInAtTheNextStart()
    {
        Run(game =>
        {
            Register(game);
            var again = new Game();
            again.Boot();
            Until(again, "tester</color>");
        });
    }

    // Registers the account tester/secret123 from the login screen.
    private static void Register(Game game)
    {
        Until(game, "[PlayGameUI]");
        Assert.True(game.Press("SwitchAccount") && game.Press("GoRegister"));
        Assert.True(game.Type("RegisterName", "tester") && game.Type("EnterPass", "secret123") && game.Type("ConfirmPass", "secret123")
            && game.Type("TelPhoneNumber", "13800138000") && game.Press("Button_Register"));
        Until(game, "tester</color>");
    }

    // The repository, holding data/ and the servers' stand-in.
    internal static string Root()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "data", "setting.json"))) root = Path.GetDirectoryName(root);
        return root;
    }

    private static void Run(Action<Game> play)
    {
        var root = Root();
        var url = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement.GetProperty("UrlOffical").GetString();
        var servers = new GameServers(root);
        servers.Start(new Uri(url));
        var folder = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        try
        {
            var game = new Game();
            game.Boot();
            play(game);
        }
        finally
        {
            servers.Stop();
            HttpClient.IsInGameScene = false;   // the next boot in this process starts as a new app would: in the login scene
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    // Lets game time pass until the screen shows the text (at most a minute of it); returns that screen.
    private static string Until(Game game, string text)
    {
        for (int i = 0; i < 600 && !game.Screen().Contains(text); i++) game.Wait(0.1f);
        var screen = game.Screen();
        Assert.True(screen.Contains(text), "No " + text + " on the screen:\n" + screen);
        return screen;
    }
}
