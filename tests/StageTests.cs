using System;
using System.IO;
using System.Text.Json;
using Assets.Scripts.NetWork;
using GameServer;
using Start;
using Xunit;

// The idle stage fight after the boot: the roles kill the wave's monsters and the main screen's "waves to boss" count goes down.
[Collection("Boot")]
public class StageTests
{
    [Fact]
    public void IdleFightClearsWavesOnMainScreen()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "data", "setting.json"))) root = Path.GetDirectoryName(root);
        var url = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement.GetProperty("UrlOffical").GetString();
        var servers = new GameServers(root);
        servers.Start(new Uri(url).Port);
        var folder = Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        try
        {
            var game = new Game();
            game.Boot();
            Until(game, "[UILoginNotice]");
            Assert.True(game.Press("Close") && game.Press("Button_Replace"));
            Until(game, "[ServerPanel]");
            Assert.True(game.Press("ServerItem") && game.Press("Button_Login"));
            Until(game, "[SelectRoleUI]");
            Assert.True(game.Press("ToggleRole#2") && game.Press("Button_Random") && game.Press("Button_Login"));
            Assert.Contains("\"距离首领还有10波\"", Until(game, "[UIMainForm]"));
            Until(game, "\"距离首领还有9波\"");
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
