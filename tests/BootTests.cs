using System.Text.RegularExpressions;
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
        Play.Run(game =>
        {
            var login = Play.Until(game, "[UILoginNotice]");
            Assert.Contains("\"本地1服\"", login);
            // Each press returns whether the button was there, so && skips the second press once
            // the first finds nothing.
            Assert.True(game.Press("Close") && game.Press("Button_Replace"));
            Assert.Contains("\"本地1服\"", Play.Until(game, "[ServerPanel]"));
            Assert.True(game.Press("ServerItem") && game.Press("Button_Login"));
            Play.Until(game, "[SelectRoleUI]");
            Assert.True(game.Press("ToggleRole#2") && game.Press("Button_Random"));
            // The random nickname is read before logging in, so the main screen can be checked for
            // the same name.
            var name = Regex.Match(game.Screen(), "NickName=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(game.Press("Button_Login"));
            var main = Play.Until(game, "[UIMainForm]");
            Assert.Contains("\"" + name + "\"", main);
            Assert.Contains("\"1级\"", main);
            Assert.Contains("\"距离首领还有10波\"", main);
            Play.Until(game, "\"距离首领还有9波\"");   // the idle fight of stage 1 clears the first wave
        });
    }

    [Fact]
    public void WrongPasswordShowsErrorCodeMessage()
    {
        Play.Run(game =>
        {
            Play.Register(game);
            Assert.True(game.Press("SwitchAccount") && game.Type("Text_UsePassWord", "wrong999") && game.Press("GoLogin"));
            // The tip's text is ErrorCode's constant, and the next line pins that constant too, so
            // a changed message fails here and does not pass both checks.
            Play.Until(game, "[TipText_Login]\n  \"" + ErrorCode.TIP_PASSERROR + "\"");
            Assert.Equal("密码错误", ErrorCode.TIP_PASSERROR);
        });
    }

    [Fact]
    public void SavedAccountLogsInAtTheNextStart()
    {
        Play.Run(game =>
        {
            Play.Register(game);
            // A second Game in the same process boots with the account the first one registered
            // and saved.
            var again = new Game();
            again.Boot();
            Play.Until(again, "tester</color>");
        });
    }
}
