using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Assets.Scripts.Build;
using Start;
using UnityEngine;
using Xunit;

// The login screen, the boot chain, the settings and the notices, as a player plays them.
[Collection("Boot")]
public class LoginTests
{
    // Presses the buttons in turn, each one shown.
    private static void Press(Game game, params string[] names)
    {
        // Each press is asserted, so a button that is not shown fails with the screen printed.
        foreach (var name in names) Assert.True(game.Press(name), "No " + name + " to press:\n" + game.Screen());
    }

    // Types into the fields in turn: field, text, field, text...
    private static void Type(Game game, params string[] pairs)
    {
        // The pairs must come in even number; an odd count runs past the array's end.
        for (int i = 0; i < pairs.Length; i += 2) Assert.True(game.Type(pairs[i], pairs[i + 1]), "No " + pairs[i] + " field:\n" + game.Screen());
    }

    // A new guest's role on the default server: closes the notice, makes the role, closes the first chapter's story over
    // the main screen; its name.
    private static string NewRole(Game game, string name = null)
    {
        name = Role(game, name);
        CloseStory(game);
        return name;
    }

    private static string Role(Game game, string name = null)
    {
        Play.Until(game, "[UILoginNotice]");
        Press(game, "Close", "Button_Login");
        Play.Until(game, "[SelectRoleUI]");
        if (name != null) Type(game, "NickName", name);
        // The name shown in the field is read back, so a generated name is known as well as a
        // typed one.
        name = Regex.Match(game.Screen(), "NickName=\"([^\"]+)\"").Groups[1].Value;
        Press(game, "Button_Login");
        Play.Until(game, "[UIMainForm]");
        return name;
    }

    // Lets game time pass while the screen shows the text (at most ten seconds of it).
    private static void Gone(Game game, string text)
    {
        // 100 waits of 0.1 s: ten seconds of game time.
        for (int i = 0; i < 100 && game.Screen().Contains(text); i++) game.Wait(0.1f);
        Assert.DoesNotContain(text, game.Screen());
    }

    // The first chapter's story over the main screen and the session's first banners, closed until they stay closed.
    private static void CloseStory(Game game)
    {
        Play.Until(game, "[UIMainForm]");
        // The checks go on after a close, since one form may show after another. 20 waits of 0.5 s
        // give ten seconds.
        for (int i = 0; i < 20; i++)
        {
            if (game.Screen().Contains("[UIChapterStoryForm]") || game.Screen().Contains("[UIStartNotificationForm]")) Press(game, "Close");
            game.Wait(0.5f);
        }
        Assert.DoesNotContain("[UIChapterStoryForm]", game.Screen());
        Assert.DoesNotContain("[UIStartNotificationForm]", game.Screen());
    }

    [Fact]
    public void AgreementRegisterGuestAndServerList()
    {
        Play.Run((game, servers) =>
        {
            Play.Until(game, "[UILoginNotice]");
            Press(game, "Close", "Read");
            Play.Until(game, "[UIAgreementForm]");
            Press(game, "Close", "Agreement", "Button_Login");
            // Without the agreement ticked the login is refused, and the agreement form stays
            // closed.
            Play.Until(game, "请勾选用户协议");
            Assert.DoesNotContain("[UIAgreementForm]", game.Screen());
            Press(game, "Agreement", "SwitchAccount", "GoRegister");
            Type(game, "RegisterName", "login_new", "EnterPass", "123", "ConfirmPass", "123", "TelPhoneNumber", "13800138000");
            Press(game, "Button_Register");
            // "123" is refused for its length before the name is checked.
            Play.Until(game, "密码长度不符合要求");
            Type(game, "RegisterName", "hero60", "EnterPass", "secret123", "ConfirmPass", "secret123");
            Press(game, "Button_Register");
            // "hero60" is a kept account, so the name is taken.
            Play.Until(game, "账号已存在");
            Type(game, "RegisterName", "login_new");
            Press(game, "Button_Register");
            Play.Until(game, "login_new</color>");
            Press(game, "SwitchAccount", "GuestLogin");
            Play.Until(game, "游客</color>");

            // The server list: the newest zone first, the old zone's 21 servers in two pages, the newest page first.
            Press(game, "Button_Replace", "ZoneItem(Clone)#2");
            // The page labels are listed newest page first.
            Assert.Contains("\"21-21服\"  \"1-20服\"", Play.Until(game, "\"老区21服\""));
            Press(game, "ServerItem", "Button_Login");
            Play.Until(game, "服务器维护中");
            Press(game, "Button_Replace", "ZoneItem(Clone)#2", "PageItem(Clone)#2");
            Assert.Contains("\"老区20服\"  \"老区19服\"  \"老区18服\"  \"老区17服\"", Play.Until(game, "\"老区1服\""));
            Press(game, "ServerItem(Clone)#3", "Button_Login");
            Play.Until(game, "[SelectRoleUI]");
            var name = Regex.Match(game.Screen(), "NickName=\"([^\"]+)\"").Groups[1].Value;
            Press(game, "Button_Login");
            Play.Until(game, "[UIMainForm]");
            Assert.Equal(117, servers.PlayerNamed(name).ServerId);
        });
    }

    // The Tencent build: the SDK has no login yet, so the game offers QQ and WeChat; each is an account of its own.
    [Fact]
    public void TencentBuildLogsInWithQQThenWeChat()
    {
        // The channel is a shared setting, so it is put back in the finally for the tests that
        // follow.
        var channel = BuildSetting.Instance.Channel;
        BuildSetting.Instance.Channel = (int)ChannelType.TencentYybao;
        try
        {
            Play.Run((game, servers) =>
            {
                Play.Until(game, "Button_Winxin");
                Press(game, "Button_QQ");
                Assert.DoesNotContain("SwitchAccount", Play.Until(game, "[UILoginNotice]"));
                var qq = NewRole(game);
                Press(game, "ChangeAvatar", "ChangeAccount");
                Play.Until(game, "Button_Winxin");
                Press(game, "Button_Winxin");
                var weChat = NewRole(game, "微信玩家");
                // Different Uids: each login made an account of its own.
                Assert.NotEqual(servers.PlayerNamed(qq).Uid, servers.PlayerNamed(weChat).Uid);
            });
        }
        finally
        {
            BuildSetting.Instance.Channel = channel;
        }
    }

    // Only a test's own call white-lists an account: then the tunnel enters another account by its name.
    [Fact]
    public void WhiteListedAccountTunnelsIntoAnother()
    {
        Play.Run((game, servers) =>
        {
            Play.Register(game);
            // The tunnel button is hidden until the status is set, and it shows only once the
            // login form is entered again.
            Assert.DoesNotContain("TunnelBtn", game.Screen());
            servers.SetAccountStatus("tester", 2);
            Press(game, "SwitchAccount", "GoLogin");
            Play.Until(game, "TunnelBtn");
            Press(game, "TunnelBtn", "TunnelConfirm");
            Play.Until(game, "输入内容不能为空");
            Type(game, "TunnelInput", "hero60");
            Press(game, "TunnelConfirm");
            Play.Until(game, "登录成功");
            game.Wait(3);
            Press(game, "Button_Login");
            Play.Until(game, "\"老练的剑客\"");
        });
    }

    [Fact]
    public void NewerAppVersionIsDownloadedAndInstalled()
    {
        Play.Run((game, servers) =>
        {
            servers.Version = "1.9.1";
            Play.Until(game, "[_updateVersionPanel]");
            Press(game, "Upgrade");
            Play.Until(game, "100%");
            // The download is saved under a name that carries the version.
            Assert.Equal("placeholder apk 1.9.1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "sycq1.9.1.apk")));
        });
    }

    // A newer resource version is fetched from its own folder (the host serves no other); a newer script at the login asks
    // for the restart, which ends the app.
    [Fact]
    public void NewerResourcesAreLoadedAndANewerScriptRestarts()
    {
        Play.Run((game, servers) =>
        {
            servers.ResourceVersion = 2;
            NewRole(game);
            servers.CodeVersion = 69;
            Press(game, "ChangeAvatar", "ChangeAccount");
            Play.Until(game, "[_codeUpdatePanel]");
            // The script is saved before the restart prompt shows.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ScriptsData.dat")));
            Press(game, "Restart");
            Assert.True(Engine.QuitRequested);
        });
    }

    // A script published while playing: the periodic check fetches it; back from the boss fight, the game asks for the
    // restart the next time the player comes back to the main screen.
    [Fact]
    public void ScriptPublishedInGameAsksForTheRestartAfterTheFight()
    {
        Play.Run((game, servers) =>
        {
            Play.LoginAs(game, "login1");
            CloseStory(game);
            servers.CodeVersion = 69;
            // Up to thirty seconds of game time for the periodic check to save the script.
            for (int i = 0; i < 30 && !File.Exists(Path.Combine(Application.persistentDataPath, "ScriptsData.dat")); i++) game.Wait(1);
            Assert.DoesNotContain("游戏数据已更新", game.Screen());
            Press(game, "OpenMap", "Stage_2");
            Play.Until(game, "\"幽暗森林-2\"  \"0\"  \"皇家信件\"");
            // Neither the main screen nor the fight asks for the restart; only the next return to
            // the main screen does.
            Assert.DoesNotContain("游戏数据已更新", game.Screen());
            Press(game, "ChangeAvatar", "Close");
            Play.Until(game, "[UIConfirmForm]\n  \"游戏数据已更新，请重启游戏\"");
            Press(game, "Confirm");
            Assert.True(Engine.QuitRequested);
        });
    }

    [Fact]
    public void SettingsRenameAvatarFrameSoundQualityCdKeyAndNotice()
    {
        Play.Run((game, servers) =>
        {
            Play.LoginAs(game, "login1");
            CloseStory(game);
            // An empty name is refused as badly formed.
            Press(game, "ChangeAvatar", "ChangeName", "Confirm");
            Play.Until(game, "账号格式错误");
            Type(game, "NewName", "老练的剑客");
            Press(game, "Confirm");
            Play.Until(game, "昵称已存在");
            Type(game, "NewName", "改过的名字");
            Press(game, "Confirm");
            Play.Until(game, "[UISetForm]\n  \"改过的名字\"");
            Assert.Equal(1, servers.PlayerNamed("改过的名字").Items[4]);

            // Avatars: the three open ones, then the one locked to level 30; frames: the open one, then two locked.
            Press(game, "ChangeIcon");
            Play.Until(game, "IconItem(Clone), IconItem(Clone), IconItem(Clone)");
            // The third avatar is locked, so its Confirm is refused.
            Press(game, "IconItem(Clone)#3", "Confirm");
            Play.Until(game, "尚未解锁");
            Press(game, "IconItem(Clone)#2", "Confirm");
            Gone(game, "ChangeIconBoxBtn");
            Press(game, "ChangeIcon", "ChangeIconBoxBtn");
            Play.Until(game, "IconBoxItem(Clone), IconBoxItem(Clone)");
            Press(game, "IconBoxItem(Clone)#1", "Confirm");
            Play.Until(game, "角色达到10级解锁");
            Assert.Equal(3, servers.PlayerNamed("改过的名字").Avatar);
            Assert.Equal(1, servers.PlayerNamed("改过的名字").Frame);
            Press(game, "Close", "Music", "Low", "Mid");
            Assert.Contains("toggles: Low(off), Mid(on), High(off), Music(off)", game.Screen());
            // Mid is stored as quality level 1.
            Assert.Equal(1, PlayerPrefs.GetInt("QualityLevel", -1));

            Press(game, "CDkey");
            Type(game, "CdKeyInput", "WRONGKEY00000000");
            Press(game, "CdKey_Confirm");
            Play.Until(game, "兑换码不存在");
            var gold = servers.PlayerNamed("改过的名字").Gold;
            Type(game, "CdKeyInput", "WELCOMEGIFT00001");
            Press(game, "CdKey_Confirm");
            Play.Until(game, "兑换成功");
            Type(game, "CdKeyInput", "WELCOMEGIFT00001");
            Press(game, "CdKey_Confirm");
            Play.Until(game, "兑换码已使用");
            // The key was redeemed once: 5000 gold, not 10000.
            Assert.Equal(gold + 5000, servers.PlayerNamed("改过的名字").Gold);
            Press(game, "CdKey_Close", "ShowNotice");
            Play.Until(game, "本地服公告");
        });
    }

    [Fact]
    public void BackKeyAsksBeforeQuitting()
    {
        Play.Run(game =>
        {
            Play.Until(game, "[UILoginNotice]");
            game.Back();
            Play.Until(game, "[UIExitForm]");
            Press(game, "Close#2");
            Assert.DoesNotContain("[UIExitForm]", game.Screen());
            Play.LoginAs(game, "login1");
            CloseStory(game);
            game.Back();
            Play.Until(game, "[UIExitForm]");
            Press(game, "Close");
            Assert.DoesNotContain("[UIExitForm]", game.Screen());
            Assert.False(Engine.QuitRequested);
            game.Back();
            Play.Until(game, "[UIExitForm]");
            Press(game, "Confirm");
            Assert.True(Engine.QuitRequested);
        });
    }

    // The bind reward is shown, comes by mail once the guest is bound, and is claimed once.
    [Fact]
    public void GuestBindsInGameAndClaimsTheBindRewardOnce()
    {
        Play.Run((game, servers) =>
        {
            var name = NewRole(game);
            Press(game, "BindAccount");
            Play.Until(game, "\"20000\"  \"1\"");
            Press(game, "Register");
            Type(game, "NameInput", "binder01", "EnterPassInput", "secret123", "ConfirmPassInput", "secret999", "TelPhoneNumberInput", "13800138000");
            Press(game, "Confirm");
            Play.Until(game, "两次输入的密码不一致");
            Type(game, "ConfirmPassInput", "secret123");
            Press(game, "Confirm");
            Play.Until(game, "帐号升级成功");
            Press(game, "End");
            Assert.DoesNotContain("BindAccount", game.Screen());
            var gold = servers.PlayerNamed(name).Gold;
            Press(game, "Mail");
            Play.Until(game, "账号绑定奖励");
            Press(game, "ReceiveAll");
            Play.Until(game, "ReceiveAll");
            game.Wait(1);
            Press(game, "ReceiveAll");
            game.Wait(1);
            // The range allows for gold from stage drops. A second claim would push the gold past
            // the upper bound.
            Assert.InRange(servers.PlayerNamed(name).Gold, gold + 20000, gold + 21000);   // once; stage 1's gold drops go on meanwhile
            Assert.Equal(1, servers.PlayerNamed(name).Items[4]);
        });
    }

    // Pay-free credit only from a test's own call: the beta tester's first login tells it.
    [Fact]
    public void BetaTesterFirstLoginTellsTheCreditReturned()
    {
        Play.Run((game, servers) =>
        {
            servers.SetPayFree("设置测试员", 648, 30 * 86400);
            Play.LoginAs(game, "login1");
            Play.Until(game, "已为您返还648元免费充值额度");
        });
    }

    [Fact]
    public void MarqueeShowsANewRoleAndTheSystemNotices()
    {
        Play.Run(game =>
        {
            var name = Role(game);
            Play.Until(game, "欢迎" + name + "加入本服");
            Play.Until(game, "欢迎来到本地服，祝您游戏愉快！");
        });
    }

    // The guild's marquee: its war log, fetched by the guild box, runs over the guild map once the box is closed, then goes.
    [Fact]
    public void GuildMarqueeRunsTheGuildsLogOverItsMap()
    {
        Play.Run(game =>
        {
            Play.Enter(game, "guild_c_lead");
            Play.Press(game, "Guild", "GuildBox");
            Play.Until(game, "[UIGuildBoxForm]");
            Play.Press(game, "Close#2");
            var screen = Play.Until(game, "[UIGuildNoticeForm]");
            Assert.Contains("星辰殿公会向我们发起了进攻", screen.Substring(screen.IndexOf("[UIGuildNoticeForm]")));
            for (int i = 0; i < 60 && game.Screen().Contains("[UIGuildNoticeForm]"); i++) game.Wait(1);
            Assert.DoesNotContain("[UIGuildNoticeForm]", game.Screen());
        });
    }

    // The servers stop answering: the wait spinner after 3 s, the time-out's prompt after 30 s; it goes back to the login,
    // which logs in again once the servers answer; switching the account runs from there.
    [Fact]
    public void SlowServersShowTheSpinnerThenTheTimeOutLeadsBackToTheLogin()
    {
        Play.Run((game, servers) =>
        {
            NewRole(game);
            var url = new Uri(BuildSetting.Instance.UrlOffical);
            servers.Stop();
            // A listener on the server's port that never answers: requests hang instead of being
            // refused, which the spinner and the time-out need.
            var silent = new TcpListener(IPAddress.Loopback, url.Port);
            silent.Start();
            try
            {
                Play.Until(game, "[UILoadingForm]");
                Play.Until(game, "[UIConfirmForm]\n  \"网络连接失败，请检查网络\"");
                Press(game, "Confirm");
            }
            finally
            {
                // Stopped in the finally so the servers can bind the port again.
                silent.Stop();
            }
            servers.Start(url);
            Play.Until(game, "游客</color>");
            Press(game, "SwitchAccount");
            Play.Until(game, "[AccountLoginUI]");
        });
    }

    // The game's clock running ahead of the real one (a speed hack) is reported: the session's end and a login again.
    [Fact]
    public void SpeedHackIsReportedAfterTheBoot()
    {
        Play.Run(game =>
        {
            NewRole(game);
            // Up to 200 s of game time, in steps of 10 s, for the clock check to report.
            for (int i = 0; i < 20 && !game.Screen().Contains("登录已失效"); i++) game.Wait(10);
            Play.Until(game, "[UIConfirmForm]\n  \"登录已失效，请重新登录\"");
        });
    }
}
