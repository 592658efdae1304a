using System.Text.RegularExpressions;
using Start;
using Xunit;

// The main screen, its popups and the world map (issue 10), played from the start as a player plays them.
[Collection("Boot")]
public class MainTests
{
    // The buttons UIMainForm.OnClick handles that show by the feature's SysOpenLv level: hidden for a level-1 guest,
    // shown for a level-60 player but ReBorn (level 100).
    private static readonly string[] LevelGated = { "Rank", "Pk", "Arena", "Title", "Guild", "Trump", "Pet", "Rift", "RedPacket", "Transport", "ServerArena" };
    private static readonly string[] Always = { "AddCoin", "AddDiamond", "AddGold", "Buy", "ChangeAvatar", "Mail", "RoyalMail", "SignIn", "VIP", "MonthCard", "Task", "Artifact", "Suit", "Activity", "Friends", "Shop", "ShrinkButton", "Overlord", "OpenMap" };

    private static string Buttons(string screen, string form)
    {
        var block = screen.Substring(screen.IndexOf("[" + form + "]"));
        return " " + Regex.Match(block, "buttons: ([^\n]*)").Groups[1].Value + ",";
    }

    private static void NewGuest(Game game)
    {
        Play.Until(game, "[UILoginNotice]");
        Assert.True(game.Press("Close") && game.Press("Button_Replace"));
        Play.Until(game, "[ServerPanel]");
        Assert.True(game.Press("ServerItem") && game.Press("Button_Login"));
        Play.Until(game, "[SelectRoleUI]");
        Assert.True(game.Press("ToggleRole#2") && game.Press("Button_Random") && game.Press("Button_Login"));
        Play.Until(game, "[UIMainForm]");
        game.Wait(5);   // the boot's chain ends: the main screen takes touches
    }

    [Fact]
    public void KeptPlayerSeesTheFeaturesOfItsLevelAndClaimsTheMainLineGoals()
    {
        Play.Run(game =>
        {
            var buttons = Buttons(Play.LoginAs(game, "hero60"), "UIMainForm");
            foreach (var name in LevelGated) Assert.Contains(" " + name + ",", buttons);
            foreach (var name in Always) Assert.Contains(" " + name + ",", buttons);
            Assert.DoesNotContain("ReBorn", buttons);
            Assert.DoesNotContain("BindAccount", buttons);   // an official account
            Play.Until(game, "\"角色达到3级\"");
            Assert.True(game.Press("Achievement"));              // reached: claims 500 gold, then the next goal
            Play.Until(game, "\"通关幽暗森林-2\"");
            Assert.True(game.Press("Achievement"));              // stage 3 passed stage 2: claims 20 diamonds
            var main = Play.Until(game, "\"角色达到70级\"");
            Assert.Contains("\"5020\"", main);
            Assert.Contains("<color=#FF0000FF>60</color>/70", main);
        });
    }

    [Fact]
    public void NewGuestSeesNoLockedFeatureAndClaimsTheOnlineRewardOnceItsTimeIsUp()
    {
        Play.Run(game =>
        {
            NewGuest(game);
            var buttons = Buttons(game.Screen(), "UIMainForm");
            foreach (var name in LevelGated) Assert.DoesNotContain(" " + name + ",", buttons);
            Assert.Contains(" BindAccount,", buttons);
            Assert.DoesNotContain("PowerUp", buttons);           // not before the online rewards are all claimed
            Assert.True(game.Press("OnLineReward"));
            var form = Play.Until(game, "[OnLineRewardForm]");
            Assert.Contains("\"1000\"", form);
            Assert.DoesNotContain("GetOnlineReward", form);      // its time is not up: only Close
            var online = System.Diagnostics.Stopwatch.StartNew();
            game.Wait(20);                                       // the game's clock runs ahead of the servers'
            Assert.True(game.Press("GetOnlineReward"));
            Play.Until(game, "\"在线时间未到\"");               // the servers' answer: not online long enough yet
            System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(21) - online.Elapsed);
            Assert.True(game.Press("GetOnlineReward"));
            Play.Until(game, "金币</color> x 1000");
        });
    }

    [Fact]
    public void LevelUpShowsTheNewFeatureAndTheWorldMapJumpsBackToAPassedStage()
    {
        Play.Run(game =>
        {
            Play.LoginAs(game, "main_lv4");
            Play.Until(game, "[UIStartNotificationForm]");
            Assert.True(game.Press("Close") && game.Press("Close"));   // the two activity banners
            var unlock = Play.Until(game, "[UIFunctionUnlockForm]");     // the first wave brings level 5: skills open
            Assert.Contains("\"技能开启\"", unlock);
            Assert.Contains("\"5级\"", unlock);
            Assert.True(game.Press("Close"));
            Assert.True(game.Press("Achievement"));                      // level 3 reached: claimed
            Play.Until(game, "\"通关幽暗森林-2\"");
            Assert.True(game.Press("Achievement"));                      // not yet: jumps to the world map
            Play.Until(game, "[UIMapForm]");
            Assert.True(game.Press("Stage_1#3"));                        // stage 3 is not reached
            Play.Until(game, "\"暂未开放\"");
            Assert.True(game.Press("Stage_2"));                          // the boss of stage 1, passed
            var info = Play.Until(game, "[UIStageInfoForm]");
            Assert.Contains("\"狼王\"", info);
            Assert.True(game.Press("Challenge"));
            Play.Until(game, "\"击败首领狼王\"");
            Assert.True(game.Press("Close"));
            Play.Until(game, "\"距离首领还有10波\"");
            Assert.Contains("\"幽暗森林-2\"", game.Screen());            // back at the stage after the one fought
        });
    }
}
