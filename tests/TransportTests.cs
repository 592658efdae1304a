using System.Linq;
using Assets.Scripts.Core.Manager;
using GameServer;
using Start;
using Xunit;

// The escort (main "Transport": the road, starting, robbing, the logs, an arrival) and the defend home (main "Defend", the
// event-start prompt, the fight and its HUD, the ranking, the victory and defeat) as the kept players esc_*/def_* play them.
[Collection("Boot")]
public class TransportTests
{
    // Presses each and lets the answers come.
    private static void Press(Game game, params string[] names)
    {
        foreach (var name in names)
        {
            var pressed = false;
            for (int i = 0; i < 50 && !(pressed = game.Press(name)); i++) game.Wait(0.1f);   // a form waiting for an answer takes no touch
            Assert.True(pressed, "No " + name + " on the screen:\n" + game.Screen());
            game.Wait(1);
        }
    }

    // The shown form's block of the screen, once it holds the text.
    private static string Form(Game game, string form, string text)
    {
        string block = null;
        for (int i = 0; i < 600; i++, game.Wait(0.1f))
        {
            var screen = game.Screen();
            var at = screen.IndexOf("[" + form + "]");
            block = at < 0 ? null : screen.Substring(at, (screen.IndexOf("\n[", at + 1) is var end && end > 0 ? end : screen.Length) - at);
            if (block != null && block.Contains(text)) return block;
        }
        Assert.Fail("No " + text + " in " + form + ":\n" + game.Screen());
        return null;
    }

    // Lets the fight run to its end: true if won.
    private static bool Fight(Game game, string win, string lose)
    {
        for (int i = 0; i < 3000; i++, game.Wait(0.1f))
        {
            var screen = game.Screen();
            if (screen.Contains("[" + win + "]")) return true;
            if (screen.Contains("[" + lose + "]")) return false;
        }
        Assert.Fail("No fight result:\n" + game.Screen());
        return false;
    }

    private static Player Kept(GameServers servers, string name)
    {
        return servers.PlayerNamed(name);
    }

    [Fact]
    public void HubShowsTheRoadTheArrivalSummaryAndTheLogs()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "esc_hero");
            var hero = Kept(servers, "押镖新手");
            Press(game, "Transport");
            // The car that arrived meanwhile: the blue car's reward less what 押镖客甲 took (15%), and his robbery on the way.
            var finish = Form(game, "UITransportFinishForm", "押镖客甲劫走了你的");
            Assert.Contains("\"102000\"  \"38250\"  \"-18000\"  \"-6750\"", finish);
            Assert.InRange(hero.Gold, 100000 + 102000, 100000 + 102000 + 2000);   // and the idle fight's gold
            Assert.Null(hero.Escort);
            var hub = Form(game, "UITransportForm", "押镖客丙");
            Assert.Contains("\"3\"  \"0\"  \"3\"", hub);   // escorts, robs and free refreshes left
            Assert.Contains("押镖客甲", hub);
            Press(game, "Close#2", "Refresh");
            Form(game, "UITransportForm", "\"3\"  \"0\"  \"2\"");
            Assert.Equal(1, hero.EscortRefreshes);
            Press(game, "logList");
            var log = Form(game, "UITransportLogListForm", "安全到达");
            Assert.Contains("押镖客甲劫走了你的", log);
            Press(game, "RobLog");
            Assert.DoesNotContain("安全到达", Form(game, "UITransportLogListForm", "RobLog(on)"));
        });
    }

    [Fact]
    public void StartingAnEscortTakesItsOrdersAndInsuranceAndCancelEndsIt()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "esc_hero");
            var hero = Kept(servers, "押镖新手");
            Press(game, "Transport");
            Form(game, "UITransportFinishForm", "押镖客甲劫走了你的");
            Press(game, "Close#2", "Auto");
            Form(game, "UIConfirmForm", "VIP3可开启自动押镖");   // not VIP3: the code's gate
            Press(game, "Cancel", "Go");
            Form(game, "UITransportTypeForm", "Insure(on)");
            Press(game, "Orange", "Go#2");   // five orders, three held: where to get more
            Form(game, "UIItemObtainForm", "镖车令");
            Assert.Null(hero.Escort);
            Press(game, "Close#3", "Left", "Left");   // orange, purple, blue
            Press(game, "Go#2");
            var hub = Form(game, "UITransportForm", "蓝色镖车");
            Assert.Contains("Cancel", hub);
            Assert.Equal(3, hero.Escort.Car);
            Assert.True(hero.Escort.Insured);
            Assert.Equal(300 - 30, hero.Money);   // the blue car's insurance
            Assert.Equal(1, hero.Items[51]);       // two orders
            Assert.Equal(1, hero.Escorts);
            Assert.DoesNotContain("Go,", hub);      // no Go while the car is on the road
            Press(game, "MyCar");
            Assert.Contains("\"60级 押镖新手\"", Form(game, "UITransportInfoForm", "蓝色镖车"));
            Press(game, "Close#2", "Cancel");
            Form(game, "UIConfirmForm", "取消押镖不返还任何消耗");
            Press(game, "Confirm");
            Form(game, "UITransportForm", "Go");
            Assert.Null(hero.Escort);
            Assert.Equal(270, hero.Money);
        });
    }

    [Fact]
    public void RobbingACarFightsItsOwnerAndTakesPartOfItsLoad()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "esc_hero");
            var hero = Kept(servers, "押镖新手");
            var owner = Kept(servers, "押镖客乙");
            Press(game, "Transport");
            Form(game, "UITransportFinishForm", "押镖客甲劫走了你的");
            Press(game, "Close#2", "Car(Clone)");
            var info = Form(game, "UITransportInfoForm", "50级 押镖客乙");
            Assert.Contains("绿色镖车", info);
            Press(game, "Start");   // the day's five robs are used: one more for 20 diamonds
            Form(game, "UIConfirmForm", "是否花费20钻石购买一次");
            Press(game, "Confirm");
            var won = Fight(game, "UIRobWinForm", "UIPvPFailedForm");
            Assert.Equal(300 - 20, hero.Money);
            Assert.Equal(6, hero.Robs);
            Assert.Contains(hero.Uid, owner.Escort.Robbers);
            var lost = (int)owner.EscortLog.Last()[4];
            var got = (int)hero.RobLog.Last()[4];
            if (won)
            {
                Assert.InRange(lost, 50, 100);    // LoseMin-LoseMax of the green car, halved: it is insured
                Assert.InRange(got, 100, 200);    // GetMin-GetMax
                Assert.InRange(hero.Gold, 100000 + 102000 + 80000 * got / 1000, 100000 + 102000 + 80000 * got / 1000 + 5000);
            }
            else Assert.Equal((0, 0), (lost, got));   // a lost fight takes nothing
            Form(game, "UITransportForm", "押镖客乙");
            Press(game, "Car(Clone)");
            Form(game, "UITransportInfoForm", "押镖客乙");
            Press(game, "Start", "Confirm");   // one try a car
            Play.Until(game, "你已经劫过这辆镖车了");
            Assert.Equal(280, hero.Money);
            Press(game, "Close#2", "logList", "RobLog");
            Assert.Contains(won ? "你劫走了押镖客乙的" : "你劫押镖客乙的", Form(game, "UITransportLogListForm", "RobLog(on)"));
        });
    }

    [Fact]
    public void WithNoEscortsOrRobsLeftBuyingOneNeedsTheDiamonds()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "esc_poor");
            Press(game, "Transport");
            Form(game, "UITransportForm", "押镖客丙");
            Assert.Contains("\"0\"  \"0\"  \"3\"", game.Screen());
            Press(game, "Go", "Go#2");   // insured: the insurance's 10 diamonds first
            Form(game, "UIItemObtainForm", "钻石");
            Press(game, "Close#3", "Insure", "Go#2");
            Form(game, "UIConfirmForm", "今日免费押镖次数已用完，是否花费50钻石购买一次");
            Press(game, "Confirm");
            Form(game, "UIItemObtainForm", "钻石");
            Press(game, "Close#3", "Close#2", "Car", "Start");
            Form(game, "UIConfirmForm", "今日免费劫镖次数已用完，是否花费20钻石购买一次");
            Press(game, "Confirm");
            Form(game, "UIItemObtainForm", "钻石");
            var poor = Kept(servers, "穷镖师");
            Assert.Null(poor.Escort);
            Assert.Equal(5, poor.Money);
            Assert.Equal(5, poor.Robs);
        });
    }

    [Fact]
    public void AVip3PlayerTurnsAutoEscortOnAndOff()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "esc_hero");
            var hero = Kept(servers, "押镖新手");
            UnityEngine.AndroidBilling.Paid = true;   // this test's own call: the SDK and the billing side pay
            servers.BillingPaid = true;
            Press(game, "VIP");
            Form(game, "UIVipForm", "再充值");
            Press(game, "Pay");
            Form(game, "UIPayForm", "ButtonBuy");
            Press(game, "ButtonBuy#1");   // 30 yuan: VIP3
            Play.Until(game, "钻石</color> x");
            Assert.Equal(3, hero.Vip);
            Press(game, "Close");
            Press(game, "Transport");
            Form(game, "UITransportFinishForm", "押镖客甲劫走了你的");
            Press(game, "Close#2", "Go", "Go#2");   // a white car
            Form(game, "UITransportForm", "白色镖车");
            Press(game, "Auto");
            Form(game, "UIConfirmForm", "开启自动押镖后");
            Press(game, "Confirm");
            for (int i = 0; i < 600 && !hero.EscortAuto; i++) game.Wait(0.1f);   // the stand-in's answer may come a moment later
            Assert.True(hero.EscortAuto);
            Press(game, "Auto");
            Form(game, "UIConfirmForm", "确定关闭自动押镖吗");
            Press(game, "Confirm");
            for (int i = 0; i < 600 && hero.EscortAuto; i++) game.Wait(0.1f);
            Assert.False(hero.EscortAuto);
        });
    }

    [Fact]
    public void ThePromptJoinsTheEventAndClearingItWinsAndMailsTheRankRewards()
    {
        Play.Run((game, servers) =>
        {
            servers.OpenDefend(0);   // the operator's call: the event opens now
            Play.Enter(game, "def_hero");
            var hero = Kept(servers, "守城新兵");
            Form(game, "UIActivityPrompt", "守卫家园已开启，是否立即前往");
            Press(game, "Confirm");
            Form(game, "UIDefenceFightForm", "\"6/62\"");   // the other defenders killed 56 of the 62
            Form(game, "UIDefenceVictoryForm", "秒");         // five wolves and the elite: all killed
            Assert.DoesNotContain(" Defend,", Form(game, "UIMainForm", "buttons:"));   // a won event's button goes
            Assert.Equal(6, hero.DefendKills);
            Assert.Equal(5 * 10 + 30, hero.DefendScore);
            var mail = hero.Mails.Single();                  // third of four: 150 diamonds, 300000 gold
            Assert.Contains("排名第3", mail.Content);
            Assert.Equal(new[] { 150L, 300000L }, mail.Items.Select(i => i[2]));
            Assert.Equal(2, servers.PlayerNamed("守城勇士甲").Mails.Single().Items.Count);
        });
    }

    [Fact]
    public void TheLobbyInspiresSkipsRanksAndTheHudExits()
    {
        Play.Run((game, servers) =>
        {
            servers.OpenDefend(0);
            Play.Enter(game, "def_hero");
            var hero = Kept(servers, "守城新兵");
            Form(game, "UIActivityPrompt", "秒");
            Press(game, "Close", "Defend");
            var lobby = Form(game, "UIDefendHomeForm", "守城勇士甲");
            Assert.Contains("\"1\"  \"6/62\"", lobby);     // difficulty 1, troops left
            Assert.Contains("\"400\"", lobby);               // the first place's score
            Press(game, "AddBuff");
            Form(game, "UIDefendHomeForm", "鼓舞中");
            Assert.Equal(200 - 20, hero.Money);
            Press(game, "Rank#2");
            var rank = Form(game, "UIDefenceRewardForm", "守城勇士丙");
            Assert.Contains("\"1\"  \"守城勇士甲\"  \"400\"  \"2\"  \"守城勇士乙\"  \"250\"", rank);
            Assert.Contains("\"第1名\"  \"200\"  \"500000\"", rank);   // a won event's rewards
            Press(game, "Close#2", "SkipElite", "Rank#2", "Close#2");   // ticked in the lobby, bought once the lobby is back on top
            Form(game, "UIDefendHomeForm", "SkipElite(on)");
            for (int i = 0; i < 50 && hero.DefendSkip == 0; i++) game.Wait(0.1f);   // the toggle shows on before the servers' answer
            Assert.Equal(1, hero.DefendSkip);
            Assert.Equal(200 - 20 - 20, hero.Money);
            Press(game, "Start");
            Form(game, "UIDefenceFightForm", "PKON");
            var others = new[] { "守城勇士甲", "守城勇士乙", "守城勇士丙" }.Select(n => servers.PlayerNamed(n).Uid).ToList();
            for (int i = 0; i < 100 && DefendHomeManager.Instance.BattlePlayerUid.Count == 0; i++) game.Wait(0.1f);
            Assert.NotEmpty(DefendHomeManager.Instance.BattlePlayerUid);   // the ranking's other defenders fight beside
            Assert.Subset(others.ToHashSet(), DefendHomeManager.Instance.BattlePlayerUid.ToHashSet());
            Press(game, "PKON");
            Form(game, "UIDefenceFightForm", "PKOFF");
            Press(game, "Rank#2");
            Form(game, "UIDefenceRankForm", "守城勇士甲");
            Press(game, "Close", "Exit");
            Form(game, "UIConfirmForm", "确定退出吗");
            Press(game, "Confirm");
            for (int i = 0; i < 100 && game.Screen().Contains("[UIDefenceFightForm]"); i++) game.Wait(0.1f);
            Assert.DoesNotContain("[UIDefenceFightForm]", game.Screen());
        });
    }

    [Fact]
    public void ADeathShowsTheDefeatAndReenteringInTheCoolDownPaysForTheRevive()
    {
        Play.Run((game, servers) =>
        {
            foreach (var other in new[] { "守城勇士甲", "守城勇士乙", "守城勇士丙" }) Kept(servers, other).DefendKills = 0;
            servers.OpenDefend(0);   // all 62 to kill: the weak one dies before the event is cleared
            Play.Enter(game, "def_weak");
            var weak = Kept(servers, "守城学徒");
            Form(game, "UIActivityPrompt", "秒");
            Press(game, "Confirm");
            game.RealTime = true;   // the fight to his death at a device's pace (SecurityGuard counts fast frames)
            Assert.False(Fight(game, "UIDefenceVictoryForm", "UIDefenceDefeatForm"));
            game.RealTime = false;
            Assert.Contains("击败了", Form(game, "UIDefenceDefeatForm", "击败了"));
            Assert.True(weak.DefendCoolDown > 0);
            Press(game, "Close", "Defend", "Start");
            Form(game, "UIMessageBox", "复活冷却中，是否花费10钻石立即复活");
            Press(game, "Confirm");
            Form(game, "UIDefenceFightForm", "Exit");
            Assert.Equal(45 - 10, weak.Money);
            Assert.Equal(0, weak.DefendCoolDown);
        });
    }

    [Fact]
    public void AnEventNotOpenYetCountsDownAndCannotBeEntered()
    {
        Play.Run((game, servers) =>
        {
            servers.OpenDefend(10);   // opens in ten minutes
            Play.Enter(game, "def_hero");
            Assert.Contains("\"09:5", Form(game, "UIMainForm", "\"09:5"));   // the Defend button's count down
            Press(game, "Defend");
            Form(game, "UIDefendHomeForm", "Start");
            Press(game, "Start");
            Play.Until(game, "活动尚未开启");
            Assert.Equal(0, Kept(servers, "守城新兵").DefendKills);
        });
    }

    [Fact]
    public void UnderLevelTenTheOpenEventShowsNoButtonAndNoPrompt()
    {
        Play.Run((game, servers) =>
        {
            servers.OpenDefend(0);
            Kept(servers, "守城新兵").Level = 9;   // the button's level gate (DefenceButton: 10)
            Play.Enter(game, "def_hero");
            game.Wait(3);
            Assert.DoesNotContain(" Defend,", Form(game, "UIMainForm", "\"9级\""));
            Assert.DoesNotContain("[UIActivityPrompt]", game.Screen());
        });
    }
}
