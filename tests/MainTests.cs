using System.Linq;
using System.Text.RegularExpressions;
using Start;
using Xunit;

// The main screen, its popups and the world map, played from the start as a player plays them.
[Collection("Boot")]
public class MainTests
{
    // The buttons UIMainForm.OnClick handles that show by the feature's SysOpenLv level: hidden for a level-1 guest,
    // shown for a level-60 player but ReBorn (level 100).
    private static readonly string[] LevelGated = { "Rank", "Pk", "Arena", "Title", "Guild", "Trump", "Pet", "Rift", "RedPacket", "Transport", "ServerArena" };
    private static readonly string[] Always = { "AddCoin", "AddDiamond", "AddGold", "Buy", "ChangeAvatar", "Mail", "RoyalMail", "SignIn", "VIP", "MonthCard", "Task", "Artifact", "Suit", "Activity", "Friends", "Shop", "ShrinkButton", "Overlord", "OpenMap" };

    /// <summary>
    /// Returns the named form's button list as " A, B, C," so that " Name," matches one whole name
    /// only: " Arena," is not found in " ServerArena,".
    /// </summary>
    private static string Buttons(string screen, string form)
    {
        // If the form is not on the screen, IndexOf gives -1 and Substring throws, which fails the
        // test there.
        var block = screen.Substring(screen.IndexOf("[" + form + "]"));
        // The first "buttons:" line at or after the form's marker is the one taken.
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
        // Presses made before this point may not be taken by the main screen.
        game.Wait(5);   // the boot's chain ends: the main screen takes touches
    }

    [Fact]
    public void KeptPlayerSeesTheFeaturesOfItsLevelAndClaimsTheMainLineGoals()
    {
        Play.Run(game =>
        {
            var buttons = Buttons(Play.Enter(game, "hero60"), "UIMainForm");
            foreach (var name in LevelGated) Assert.Contains(" " + name + ",", buttons);
            foreach (var name in Always) Assert.Contains(" " + name + ",", buttons);
            Assert.DoesNotContain("ReBorn", buttons);
            Assert.DoesNotContain("BindAccount", buttons);   // an official account
            // Each goal is waited for by its text, because the next Achievement press acts on
            // whichever goal is shown.
            Play.Until(game, "\"角色达到3级\"");
            Assert.True(game.Press("Achievement"));              // reached: claims 500 gold, then the next goal
            Play.Until(game, "\"通关幽暗森林-2\"");
            Assert.True(game.Press("Achievement"));              // stage 3 passed stage 2: claims 20 diamonds
            var main = Play.Until(game, "\"角色达到70级\"");
            Assert.Contains("\"5020\"", main);
            // The red 60 shows the level-70 goal as not yet reached.
            Assert.Contains("<color=#FF0000FF>60</color>/70", main);
            Assert.True(game.Press("Pet"));
            Play.Until(game, "[UIPetForm]");
            game.Back();                                         // UIMainForm's only handling: the exit question, over the popup
            var exit = Play.Until(game, "[UIExitForm]");
            // The exit form is listed after the pet form, so it is drawn over it.
            Assert.True(exit.IndexOf("[UIExitForm]") > exit.IndexOf("[UIPetForm]"));
            // Counts the Close buttons on the screen, so the last one, which belongs to the exit
            // form, is pressed first.
            var closes = Regex.Matches(game.Screen(), @"\bClose\b").Count;
            Assert.True(game.Press("Close#" + closes) && game.Press("Close#" + (closes - 1)));   // the question's, then the pet form's
            Assert.DoesNotContain("[UIPetForm]", game.Screen());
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
            // Real time is measured from the form's opening, because the servers count online time
            // in real seconds.
            var online = System.Diagnostics.Stopwatch.StartNew();
            game.Wait(20);                                       // the game's clock runs ahead of the servers'
            Assert.True(game.Press("GetOnlineReward"));
            Play.Until(game, "\"在线时间未到\"");               // the servers' answer: not online long enough yet
            // Sleeps until 21 real seconds have passed. The steps before must take less than that,
            // since Thread.Sleep throws on a negative span.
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
            Assert.True(game.Press("Close"));                            // the day's first banner
            Play.Until(game, "\"15级开启竞技场，挑战全服高手\"");
            Assert.True(game.Press("GoTo"));                             // the arena opens at 15: the router's tip
            Play.Until(game, "\"暂未开放\"");
            game.Wait(5);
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

    [Fact]
    public void AwayPlayerSeesTheDaysBannersThenWhatTheIdleFightBroughtThenPlaysOnAndMaySkipThemForTheDay()
    {
        Play.Run((game, servers) =>
        {
            Play.LoginAs(game, "main_idle");                             // last seen long ago: 8 hours of stage 3 counted
            var first = Play.Until(game, "\"每天登录签到领奖励\"");
            Assert.Contains("GoTo", Buttons(first, "UIStartNotificationForm"));
            Assert.True(game.Press("SkipToday") && game.Press("Close"));
            Play.Until(game, "\"15级开启竞技场，挑战全服高手\"");
            Assert.True(game.Press("Close"));
            var offline = Play.Until(game, "[UIOfflineRewardForm]");
            Assert.Contains("\"8小时0秒\"  \"经验:12万\"  \"金币:19万\"", offline);
            // 194400 is 4320 enemies times an average of 45 gold.
            Assert.True(servers.PlayerNamed("挂机的法师").Gold >= 1000 + 194400);   // 8640 enemies, half of them 30-60 gold
            Assert.True(game.Press("Close"));
            Assert.Contains("red dots: Mail", Play.Until(game, "red dots:"));   // an unclaimed mail: the servers' red dot
            Play.Press(game, "Mail", "ButtonReceive");                    // the main screen takes presses after the summary
            Play.Until(game, "\"挂机的法师\"  \"150\"");                          // the mail's 50 diamonds
            Play.Press(game, "Close");                                    // the main screen asks the red dots again
            game.Wait(2);                                                 // no mail left to claim: no dot
            // The comma appended to the "red dots:" line lets " Mail," match the last entry too.
            // First throws if that line is missing.
            Assert.DoesNotContain(" Mail,", game.Screen().Split('\n').First(l => l.StartsWith("  red dots:")) + ",");
            servers.PlayerNamed("挂机的法师").Mails.Add(new GameServer.Mail { Title = "公告", Content = "今晚维护。" });
            // The 60 s wait covers one full red-dot poll.
            game.Wait(60);
            Play.Until(game, "red dots: Mail");                           // a new one: the dot again at the next asking (every 60 s)

            // The environment variable set for the first boot still holds, so this Game uses the
            // same saved folder and talks to the same servers.
            var again = new Game();                                       // the same device, the same day: no banners
            again.Boot();
            Play.Until(again, "main_idle</color>");
            Assert.True(again.Press("Button_Login"));
            Play.Until(again, "[UIMainForm]");
            again.Wait(5);
            Assert.DoesNotContain("[UIStartNotificationForm]", again.Screen());
            Assert.DoesNotContain("[UIOfflineRewardForm]", again.Screen());   // away for seconds only
            Assert.Contains("red dots: Mail", again.Screen());           // the unread one
            Play.Press(again, "Mail", "ButtonSelect#2");                  // read, the last unread: no dot at once
            Play.Until(again, "\"今晚维护。\"");
            Assert.DoesNotContain(" Mail,", again.Screen().Split('\n').First(l => l.StartsWith("  red dots:")) + ",");
            Play.Press(again, "Close");
            // 61 s is past the 60 s poll interval, so at least one poll has happened.
            again.Wait(61);                                               // nor at the next asking
            Assert.DoesNotContain(" Mail,", again.Screen().Split('\n').First(l => l.StartsWith("  red dots:")) + ",");
        });
    }

    [Fact]
    public void BetterPiecesInTheBagArePutOnAtTheEndOfTheCountdownOrAtOnce()
    {
        Play.Run((game, servers) =>
        {
            Play.LoginAs(game, "main_gear");
            var role = servers.PlayerNamed("换装的剑士").Roles[0];
            Play.Until(game, "[UIStartNotificationForm]");
            Assert.True(game.Press("Close") && game.Press("Close"));
            Assert.Contains("\"白银武器\"  \"5秒\"", Play.Until(game, "[UIReplaceEquipForm]"));
            Play.Until(game, "\"青铜头盔\"");                           // the countdown put the weapon on; then the hat
            Assert.NotEqual(1, role.Slots[0]);
            Assert.True(game.Press("Replace"));
            // The servers' state changes a moment after the press, so the slot is polled for up to
            // 5 s of game time.
            for (int i = 0; i < 50 && role.Slots[4] == 0; i++) game.Wait(0.1f);
            Assert.NotEqual(0, role.Slots[4]);                            // the hat slot
        });
    }

    [Fact]
    public void ChallengeBossTutorialOpensTheStageListOnceAndIsSavedAsDone()
    {
        Play.Run((game, servers) =>
        {
            Play.LoginAs(game, "main_new");                              // one wave before stage 1's boss, tutorials to do
            Play.Until(game, "[UIStartNotificationForm]");
            Assert.True(game.Press("Close") && game.Press("Close"));
            Play.Until(game, "[Finger]");                                // the boss wave: the ChallengeBoss1 tutorial's finger
            Assert.True(game.Press("Finger"));
            Play.Until(game, "[UIBattleListForm]");
            var guides = servers.PlayerNamed("初来的猎人").Guides;
            // The saved guide arrives asynchronously, so it is polled for up to 5 s, as for the
            // slot above.
            for (int i = 0; i < 50 && !guides.Contains(2); i++) game.Wait(0.1f);
            Assert.Contains(2, guides);                                   // ChallengeBoss1 saved as done
            Assert.True(game.Press("Close"));
            game.Wait(30);                                                // more waves at the boss wave: not again
            Assert.DoesNotContain("[UIBattleListForm]", game.Screen());
        });
    }

    [Fact]
    public void ThePetsSkillInABossFightShowsInTheBuffListForItsTime()
    {
        Play.Run(game =>
        {
            Play.LoginAs(game, "main_pet");                              // 雷鹰 beside him: every 10 s a cry of 8 s
            Play.Until(game, "[UIStartNotificationForm]");
            Assert.True(game.Press("Close") && game.Press("Close"));
            Play.Press(game, "OpenMap", "Stage_2");                      // the boss of stage 1
            Play.Until(game, "[UIBuffListForm]\n  \"雷鹰战吼\"");
            // 8.5 s is past the 8 s cry and short of the 10 s until the next one, so the row must
            // be hidden.
            game.Wait(8.5f);
            var list = game.Screen();                                    // its 8 s are out: the row is hidden
            Assert.Contains("[UIBuffListForm]", list);
            Assert.DoesNotContain("雷鹰战吼", list);
            Play.Until(game, "距离首领还有");                            // back at the stage: the list is hidden
            Assert.DoesNotContain("[UIBuffListForm]", game.Screen());
        });
    }
}
