using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Assets.Scripts.NetWork;
using GameServer;
using Start;
using Xunit;

// The game as a player plays it, for the tests of every area: the servers' stand-in at the address
// Resources/BuildSetting.json names, a new device, the start's Game driven by presses, typing and waiting.
internal static class Play
{
    // Registers the account tester/secret123 from the login screen.
    internal static void Register(Game game)
    {
        // Waits for the login screen, since the buttons below are only there once it shows.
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

    internal static void Run(Action<Game> play)
    {
        Run((game, servers) => play(game));
    }

    // The same, with the servers' stand-in at hand (its players' state, and the billing side a test may set to paid).
    internal static void Run(Action<Game, GameServers> play)
    {
        using (var session = new Session()) play(session.Game, session.Servers);
    }

    // A boot: the servers' stand-in at the address Resources/BuildSetting.json names and the start's Game on a new device;
    // Dispose stops them (a test class's fixture may hold one for all its tests).
    internal sealed class Session : IDisposable
    {
        internal readonly GameServers Servers;
        internal readonly Game Game;
        /// <summary>
        /// A fresh folder for each session means no saved device state carries over between tests.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));

        internal Session()
        {
            var root = Root();
            var url = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement.GetProperty("UrlOffical").GetString();
            Servers = new GameServers(root);
            Servers.Start(new Uri(url));
            // This must be set before the Game is built so that its persistent data goes here. It
            // is process-wide, so a second Game built later in the test shares it.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _folder);
            try
            {
                Game = new Game();
                Game.Boot();
            }
            catch
            {
                // If the constructor throws, the using never receives the session, so the servers
                // are stopped here.
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Servers.Stop();
            HttpClient.IsInGameScene = false;   // the next boot in this process starts as a new app would: in the login scene,
            // Clears the static singleton through reflection. This throws if the field is renamed.
            typeof(UseJsonData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);   // with its own UseJsonData
            UnityEngine.AndroidBilling.Paid = false;
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }
    }

    // Lets game time pass until the screen shows the text (at most a minute of it); returns that screen.
    internal static string Until(Game game, string text)
    {
        // 600 waits of 0.1 s each give 60 s of game time.
        for (int i = 0; i < 600 && !game.Screen().Contains(text); i++) game.Wait(0.1f);
        var screen = game.Screen();
        Assert.True(screen.Contains(text), "No " + text + " on the screen:\n" + screen);
        return screen;
    }

    // Presses the buttons in turn, each once it shows (one shown a moment later is waited for), half a second apart.
    internal static void Press(Game game, params string[] names)
    {
        foreach (var name in names)
        {
            var pressed = game.Press(name);
            // A button that is not shown yet is retried for up to 5 s of game time.
            for (int i = 0; i < 50 && !pressed; i++)
            {
                game.Wait(0.1f);
                pressed = game.Press(name);
            }
            Assert.True(pressed, "No " + name + " on the screen:\n" + game.Screen());
            // The half second lets the screen react before the next press.
            game.Wait(0.5f);
        }
    }

    // Logs in at the account login as a player the servers keep (data/players.json) and enters the game: the main screen.
    internal static string LoginAs(Game game, string userName, string password = "secret123")
    {
        Until(game, "[PlayGameUI]");
        Assert.True(game.Press("SwitchAccount") && game.Type("Text_UseName", userName) && game.Type("Text_UsePassWord", password)
            && game.Press("GoLogin"));
        Until(game, userName + "</color>");
        Assert.True(game.Press("Button_Login"));
        return Until(game, "[UIMainForm]");
    }

    // The same, then closes the start notification: the main screen.
    internal static string Enter(Game game, string userName, string password = "secret123")
    {
        LoginAs(game, userName, password);
        return Notices(game);
    }

    // Closes the start notification that covers the main screen (a player past the tutorials has it at a new device's
    // first login of the day), page by page.
    internal static string Notices(Game game)
    {
        Until(game, "[UIStartNotificationForm]");
        // The result of Close is ignored, since a button may be missing between pages. 50 tries
        // bound the loop.
        for (int i = 0; i < 50 && game.Screen().Contains("[UIStartNotificationForm]"); i++)
        {
            game.Press("Close");
            game.Wait(0.5f);
        }
        return game.Screen();
    }
}

// One boot for a test class (its fixture), logged in as a player the servers keep, with the servers' stand-in at hand.
public abstract class KeptPlayerGame : IDisposable
{
    public readonly GameServers Servers;
    public readonly Game Game;
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "kept-" + Guid.NewGuid().ToString("N"));

    // realTime: frames paced to real time, as on a device, for classes whose play takes minutes of game time (SecurityGuard).
    protected KeptPlayerGame(string userName, string password, bool realTime)
    {
        var root = Play.Root();
        var url = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement.GetProperty("UrlOffical").GetString();
        Servers = new GameServers(root);
        Servers.Start(new Uri(url));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _folder);
        // RealTime must be set before Boot.
        Game = new Game { RealTime = realTime };
        Game.Boot();
        Play.LoginAs(Game, userName, password);
    }

    public void Dispose()
    {
        Servers.Stop();
        HttpClient.IsInGameScene = false;
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
    }
}
