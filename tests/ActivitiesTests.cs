using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.UI;
using GameServer;
using LitJson;
using Start;
using UnityEngine;
using Xunit;

// Activities, daily tasks, achievements and sign-in as a player plays them, logged in as the kept player act_hero
// (data/players.json: level 30, stage 4, 500 diamonds). One boot a test: the client's speed check (SecurityGuard) sends a
// session whose game time runs much faster than the real one back to the login after two minutes, so a class can't share one.
[Collection("Boot")]
public class ActivitiesTests
{
    private const string Hero = "活动达人";
    private Game _game;
    private GameServers _servers;
    private Player _hero;

    // Boots, logs in as act_hero (or another kept player) and closes what covers the main screen, then plays the test.
    private void Run(Action test, string user = "act_hero", string hero = Hero)
    {
        Play.Run((game, servers) =>
        {
            _game = game;
            _servers = servers;
            Play.LoginAs(game, user);
            // Looked up by character name after the login, so the fields point at the player that
            // this session uses.
            _hero = servers.PlayerNamed(hero);
            // Tests start on the bare main screen. Their button numbers (ActivityBar(Clone)#n,
            // Close#n) count only what the test itself opens.
            CloseAll(game);
            test();
        });
    }

    // Closes what covers the main screen (the session's banners, the chapter's story, forms left open), top first.
    private static void CloseAll(Game game)
    {
        // Lets the pop-ups that open after login show before they are counted. Twenty rounds at
        // most, so a Close that never goes away ends the loop instead of hanging.
        game.Wait(2);
        for (int i = 0; i < 20; i++)
        {
            // A buttons line that also lists OpenMap is not counted, so when only that line is
            // left the loop can end.
            var closes = game.Screen().Split("\n").Count(line => line.StartsWith("  buttons:") && line.Contains(" Close") && !line.Contains("OpenMap"));
            if (closes == 0 && !game.Screen().Contains("[UIChapterStoryForm]")) return;
            // With several Close buttons, Close#n presses the n-th, which is the last one listed
            // and belongs to the form on top.
            game.Press(closes > 1 ? "Close#" + closes : "Close");
            game.Wait(1);
        }
    }

    private bool Tab(string name)
    {
        // A toggle already marked "(on)" is not pressed again; either way a shown tab gives true.
        return _game.Screen().Contains(name + "(on)") || _game.Press(name);
    }

    // Presses each (waiting for one that a reply shows a moment later), then lets a moment pass.
    private void Press(params string[] names)
    {
        foreach (var name in names)
        {
            var pressed = false;
            // Up to 50 tries 0.1 s apart, about five seconds of game time, for a button that only
            // appears after a server reply.
            for (int i = 0; i < 50 && !(pressed = _game.Press(name)); i++) _game.Wait(0.1f);
            Assert.True(pressed, "No " + name + " to press:\n" + _game.Screen());
            _game.Wait(1);
        }
    }

    // The screen's part from a form's header on (the forms shown after it included), once the text shows there.
    private string Form(string form, string text = "")
    {
        // 300 tries 0.1 s apart give up to 30 seconds. LastIndexOf takes the latest copy of the
        // header. With the default empty text, IndexOf("", at) is at itself, so the header alone
        // is enough.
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

    // Closes the form on top (its "Close" is the last one on the screen).
    private void CloseTop()
    {
        var closes = _game.Screen().Split("\n").Count(line => line.StartsWith("  buttons:") && line.Contains(" Close"));
        Press(closes > 1 ? "Close#" + closes : "Close");
    }

    // Lets game time pass until the servers' stand-in holds it (by default at most five seconds).
    private void Until(Func<bool> done, int seconds = 5)
    {
        // done is checked once more for the assert, so a condition that turns true on the last
        // wait still passes. With seconds 30 this makes 300 tries.
        for (int i = 0; i < seconds * 10 && !done(); i++) _game.Wait(0.1f);
        Assert.True(done(), _game.Screen());
    }

    // The team's power, as the main screen shows it.
    private static long Power() => Assets.Scripts.Core.Player.PlayerController.Instance.CombatPower;

    private ActivityRecord Record(int activity)
    {
        // An activity the player has no record for yet gives a new empty record, so a wait can
        // read it before the server writes one.
        return _hero.Activities.TryGetValue(activity, out var record) ? record : new ActivityRecord();
    }

    [Fact]
    public void DailyTasksCountTheSignAndTheFlopAndTheirPointsOpenTheChests()
    {
        Run(() =>
        {
            Press("Activity");
            Form("UIActivityForm", "——");
            Press("ActivityBar(Clone)#2");   // the flop-card game: one free flop a day, then 20 diamonds
            Form("UIActivityFlopCardForm", "幸运值达到50必得幸运大奖");
            // Expected diamond (9002) spending after one flop. It stays the same while today's
            // free flop is unused, and adds 20 once Record(4) shows a flop today. For example, 100
            // spent plus a flop already done today gives 120. The date is local and formatted
            // yyyy-MM-dd.
            var spent = _hero.Spends.Where(s => s[1] == 9002).Sum(s => s[2]) + (Record(4).Date == DateTime.Now.ToString("yyyy-MM-dd") && Record(4).Count > 0 ? 20 : 0);
            Press("Card1");   // (a card may itself hold 100 diamonds: what was spent is counted, not the purse)
            _game.Wait(5);
            Assert.Equal(spent, _hero.Spends.Where(s => s[1] == 9002).Sum(s => s[2]));
            CloseAll(_game);
            Press("SignIn");
            Form("UITaskForm", "7天");
            Press("Sign");   // today's sign: day 1's gold
            // Expects no sign yet this period for the kept player: day 1 right after one press.
            Until(() => _hero.Signs[1].Days == 1);
            Assert.True(Tab("TaskToggle"));
            var tasks = Form("UITaskForm", "\"每日签到\"  \"完成1次签到\"  \"活跃度+20\"  \"1/1\"");
            Assert.Contains("\"幸运翻牌\"  \"在幸运翻牌中翻牌1次\"  \"活跃度+20\"  \"1/1\"", tasks);
            Press("2");   // 80 points needed, none yet: the chest's rewards are shown instead
            Form("UIGetCoinInfoForm");
            CloseTop();
            Press("GetTaskReward", "GetTaskReward");
            Until(() => _hero.TasksClaimed.Count == 2);
            // Task ids 5 and 6 are the sign task and the flop task, each 20 points.
            Assert.Equal(new[] { 5, 6 }, _hero.TasksClaimed.OrderBy(id => id));
            Play.Until(_game, "\"40\"");   // today's points
            var gold = _hero.Gold;
            // Chest 1 opens at the 40 points just earned.
            Press("1");
            Until(() => _hero.LiveBoxes.Contains(1));
            // A lower bound, so gold from anything else paid at the same time does not fail the
            // check.
            Assert.True(_hero.Gold >= gold + 5000);
            Assert.DoesNotContain("[Exception]", _game.Screen());
            CloseAll(_game);
        });
    }

    [Fact]
    public void SignInSignsALateDayForDiamondsTheCardsNeedTheirCardAndTheBoxesShowTheirRewards()
    {
        Run(() =>
        {
            Press("SignIn");
            Form("UITaskForm", "7天");
            var book = _hero.Signs[1];
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            // Today's own sign comes first if it is still open; only after it does Sign become the
            // paid late sign.
            if (book.LastDate != today)
            {
                Press("Sign");
                for (int i = 0; i < 50 && book.LastDate != today; i++) _game.Wait(0.1f);
            }
            var days = book.Days;
            var diamonds = _hero.Money;
            // A late sign exists only while fewer days are signed than today's day of the month.
            if (days < DateTime.Now.Day)
            {
                // The price rises 10 a day signed: with 3 days signed it is 10 + 10 × 2 = 30.
                Form("UITaskForm", "\"" + (10 + 10 * (days - 1)) + "\"");   // the late sign's price
                Press("Sign");
                Until(() => book.Days == days + 1);
                // A spend's first element is skipped; the rest is the currency (9002) and the
                // amount.
                Assert.Equal(new long[] { 9002, 10 + 10 * (days - 1) }, _hero.Spends.Last().Skip(1));
            }
            Press("GoldenCard", "Sign");   // the gold card's sign: no card bought
            Play.Until(_game, "需要购买对应月卡才能签到");
            Press("OrdinaryCard", "4");   // 28 days needed: the box's rewards
            Assert.Contains("\"100\"", Form("UISignBoxForm"));
            // Only looking at a box's rewards claims nothing.
            Assert.Empty(_hero.SignBoxes);
            CloseAll(_game);
        });
    }

    [Fact]
    public void AchievementsClaimOneStepThenAllAndTipWhenNothingIsLeftAndGoToTheirGuide()
    {
        Run(() =>
        {
            Press("Task");
            Assert.True(Tab("AchivmentToggle"));
            Form("UITaskForm", "等级达人");
            Press("GetTaskReward");   // the first claimable step
            Play.Until(_game, "获得 </color>");
            Assert.True(_hero.AchievementLevels.Values.Sum() >= 1);
            Press("OneKey");   // all reached steps: the level's second (30)
            // GetValueOrDefault, because key 1 may be missing until the answer arrives.
            for (int i = 0; i < 50 && _hero.AchievementLevels.GetValueOrDefault(1) < 2; i++) _game.Wait(0.1f);
            Assert.Equal(2, _hero.AchievementLevels[1]);
            Press("OneKey");
            Play.Until(_game, "没有可领取的奖励");
            var screen = Form("UITaskForm", "签到达人");
            var names = new[] { "等级达人", "挥金如土", "签到达人", "一掷千金", "勤勉之星" };
            // The rows' GoTask buttons come in screen order. The sign row's own name has the same
            // index and is not counted, so its button is number before+1.
            var before = names.Count(name => screen.IndexOf("\"" + name + "\"") < screen.IndexOf("\"签到达人\""));
            Press("GoTask#" + (before + 1));   // the sign achievement goes to the sign guide
            var guide = Form("UIGuideForm", "每日签到");
            Assert.Contains("\"每天签到一次\"", guide);
            Press("Goto");   // the guide's unit jumps to the sign tab
            Form("UITaskForm", "7天");
            CloseAll(_game);
        });
    }

    [Fact]
    public void ActivityHubListsTheRunningActivitiesAndEachPaysOutOnce()
    {
        Run(() =>
        {
            Press("Activity");
            Form("UIActivityForm", "——");
            // Ten activity bars, which fixes the #n numbers pressed below.
            Assert.Equal(10, System.Text.RegularExpressions.Regex.Matches(_game.Screen(), "ActivityBar").Count);
            Press("ActivityBar(Clone)#4");   // cumulative login: today's reward, once
            Press("Receive");
            Until(() => Record(6).Count == 1);
            CloseTop();
            var money = _hero.Money;
            Press("ActivityBar(Clone)#6", "Good1", "Confirm");   // the exchange: 5 tickets for 50 diamonds
            // Record[i] == 1 marks the i-th good or standard as taken.
            Until(() => Record(8).Record.Count > 0 && Record(8).Record[0] == 1);
            Assert.Equal(money + 50, _hero.Money);
            CloseTop();
            Press("ActivityBar(Clone)#7", "Receive");   // the collection: 5 cards held
            Until(() => Record(9).Record.Count > 0 && Record(9).Record[0] == 1);
            CloseTop();
            Press("ActivityBar(Clone)#8", "Good", "Confirm");   // the shop: 5 strengthening stones for 3000 gold
            Until(() => Record(10).Record.Count > 0 && Record(10).Record[0] == 1);
            Assert.Equal(new long[] { 9001, 3000 }, _hero.Spends.Last().Skip(1));
            Press("Good(Clone)", "Confirm");   // 2 star stones for 30 diamonds: the shop shows the diamonds left once taken
            Until(() => Record(10).Record.Count > 1 && Record(10).Record[1] == 1);
            // After the buy, the shop shows the diamonds left against the 30 price.
            Form("UIActivityShopForm", ">" + _hero.Money + "</color>/30\"");
            CloseTop();
            Press("ActivityBar(Clone)#9");   // the board: its text, and its jump to the sign tab
            Form("UIActivityBoardForm", "开服七天内每天登录");
            Press("GotoBtn");
            Form("UITaskForm", "7天");
            CloseAll(_game);
        });
    }

    [Fact]
    public void ConsumptionRankingCountsTheDiamondsSpentInTheFlopsAndPaysItsStandardAndItsPlaceAtTheEnd()
    {
        Run(() =>
        {
            Press("Activity");
            Form("UIActivityForm", "——");
            Press("ActivityBar(Clone)#2");
            Form("UIActivityFlopCardForm", "幸运值达到50必得幸运大奖");
            for (int i = 0; i < 4; i++)
            {
                Press("Card" + (i + 1));
                _game.Wait(5);
            }
            CloseTop();
            Press("ActivityBar(Clone)#1");
            var rank = Form("UIActivityConsumeRankForm", "\"" + Hero + "\"");
            Assert.Contains("我的排名：1", rank);
            Press("PersonalTab", "Receive");   // 50 diamonds spent: the first standard
            Until(() => Record(2).Record.Count > 0 && Record(2).Record[0] == 1);
            Press("Receive#2");   // 200 not reached
            Play.Until(_game, "未达到领取条件");
            Assert.Equal(1, Record(2).Record.Sum());
            CloseAll(_game);
            // Ending the activity is what sends the place reward by mail.
            _servers.CloseActivity(2);   // the operator ends it: the first place's reward, 500 diamonds, by mail
            var diamonds = _hero.Money;
            Press("Mail");
            Form("UIMailBoxForm", "消费排行奖励");
            Press("ReceiveAll");
            Until(() => _hero.Money == diamonds + 500);
            // The second ReceiveAll has nothing left to take.
            Press("ReceiveAll");
            Play.Until(_game, "\"附件已全部领取\"");
            CloseAll(_game);
        });
    }

    [Fact]
    public void SevenDayTargetsClaimTheSaleSellsOnceAndTheVipSaleAsksForVip()
    {
        Run(() =>
        {
            Press("SevenDay");
            // The prefix and the closing quote pin the whole number, so rank 11 does not match as
            // 1.
            Assert.Matches("我的关卡排名：([1-9]|10)\"", Form("UISevenDayForm", "我的关卡排名"));   // among the ten furthest
            var gold = _hero.Gold;
            Press("TargetTab", "Get");   // the stage ranking's top-10 target
            // SevenDays[day][section][index]: day 1, section 0 for targets, 1 for sales, 2 for
            // rebates.
            Until(() => _hero.SevenDays[1][0][0] == 1);
            Assert.True(_hero.Gold >= gold + 5000);
            var diamonds = _hero.Money;
            var stones = _hero.Items.GetValueOrDefault(11);
            Press("SaleTab", "SaleBuy");
            Until(() => _hero.SevenDays[1][1][0] == 1);
            Assert.Equal(diamonds - 50, _hero.Money);
            Assert.Equal(stones + 10, _hero.Items[11]);
            Press("SaleBuy");   // the second sale needs VIP3: the VIP page
            Form("UIPayForm");
            // The first sale is bought and the second is untouched.
            Assert.Equal(new[] { 1, 0 }, _hero.SevenDays[1][1]);
            CloseTop();
            Press("Day2Tab", "TargetTab");   // tomorrow's theme, the level: not open yet
            var tomorrow = Form("UISevenDayForm", "活动期间角色等级排名前三的玩家可获得排行奖励");
            // Only the first buttons line, the form's own, must lack Get.
            Assert.DoesNotContain("Get", tomorrow.Split('\n').First(line => line.StartsWith("  buttons:")));
            CloseAll(_game);
        });
    }

    [Fact]
    public void ArtifactAndSuitUnlockByTheirTasksAndGoWhereAnUnfinishedTaskIsDone()
    {
        Run(() =>
        {
            Press("Suit");
            Form("UIArtifactForm", "通关第2关 已完成");
            var power = Power();
            Press("Active");   // the cloth: level 10 and stage 2 reached; its defence 300 (score 1 a point) adds to power
            Form("UIArtifactForm", "战士皮甲");
            Assert.Contains(101, _hero.RoleList()[0].Suits);
            Assert.Contains("防御 +300", _game.Screen());
            Assert.Equal(power + 300, Power());
            Press("WeaponTab");
            Form("UIArtifactForm", "使用魂石 已完成");
            Press("Active");   // the sword: level 20 and a soul stone, used up
            for (int i = 0; i < 50 && !_hero.RoleList()[0].Artifacts.Contains(101); i++) _game.Wait(0.1f);
            Assert.Contains(101, _hero.RoleList()[0].Artifacts);
            // The soul stone (item 102) is used up by the activation.
            Assert.Equal(0, _hero.Items[102]);
            CloseAll(_game);
        });
    }
    // A test's own call: the SDK and the billing side answer paid; then the player recharges 30 yuan.
    private void PayThirty()
    {
        // Both sides must answer paid: the client's SDK flag and the servers' billing flag.
        AndroidBilling.Paid = true;
        _servers.BillingPaid = true;
        Press("VIP", "Pay", "ButtonBuy");
        // Up to 30 seconds, since the client polls the order's result.
        Until(() => _hero.Payments.Count == 1, 30);   // the client polls the order's result
        CloseAll(_game);
    }

    [Fact]
    public void AnUnpaidOrderCountsForNothingAndAPaidOneGivesLotteryDraws()
    {
        Run(() =>
        {
            // Before PayThirty sets the paid flags, this order stays unpaid.
            Press("VIP", "Pay", "ButtonBuy");   // 30 yuan, unpaid: nothing counts
            _game.Wait(3);
            Assert.Empty(_hero.Payments);
            CloseAll(_game);
            PayThirty();
            Press("Activity", "ActivityBar");   // the lottery: one draw for each 30 yuan
            Form("UIActivityLotteryForm", "再充值30元可获得1次抽奖");
            var tickets = _hero.Items[6601];
            Press("SkipAnimationToggle", "One");
            Until(() => Record(1).Count == 1);
            Assert.True(_hero.Items[6601] >= tickets + 1);   // each draw's ticket, besides the prize
            Form("UIFlopCardRewardForm");
            CloseTop();
            Press("Ten");   // no ten draws left: the recharge page
            Form("UIChargeForm");
            Assert.Equal(1, Record(1).Count);
            CloseAll(_game);
            Press("VIP", "Pay", "ButtonBuy#5");   // 328 yuan more: 11 draws in all, ten left
            Until(() => _hero.Payments.Count == 2, 30);
            CloseAll(_game);
            tickets = _hero.Items[6601];
            Press("Activity", "ActivityBar");
            // 30 + 328 = 358 yuan gives 358 / 30 = 11 draws with 28 left over, so 2 more reach
            // 360.
            Form("UIActivityLotteryForm", "再充值2元可获得1次抽奖");   // 358 yuan: 11 draws, 28 yuan toward the next
            Press("Ten");
            Until(() => Record(1).Count == 11);
            // Each of the ten draws gives at least one ticket.
            Assert.True(_hero.Items[6601] >= tickets + 10);
            Form("UIFlopCardRewardForm");
            CloseAll(_game);
        });
    }

    [Fact]
    public void APaidOrderPaysTheRechargeTotalTheDailyRechargeAndTheRebate()
    {
        Run(() =>
        {
            PayThirty();
            Press("Activity", "ActivityBar(Clone)#3", "Receive");   // the recharge total's first standard: 30 yuan
            Until(() => Record(5).Record.Count > 0 && Record(5).Record[0] == 1);
            Press("Receive#2");   // 300 not reached
            Play.Until(_game, "未达到领取条件");
            CloseTop();
            Press("ActivityBar(Clone)#5", "Receive");   // the daily recharge's 6 yuan: today's reward
            Until(() => Record(7).Daily.Count > 0 && Record(7).Daily[0][0] == 1);
            CloseAll(_game);
            Press("SevenDay", "RebateTab", "Get");   // 30 yuan paid today: the first rebate
            Until(() => _hero.SevenDays[1][2][0] == 1);
            // Only the first rebate is paid; the second stays 0.
            Assert.Equal(0, _hero.SevenDays[1][2][1]);
            CloseAll(_game);
        });
    }
    // The code of the answer to a request the client sends (its own ConnectServer call, for what its screens never send).
    private int Answer(Action<Action<int, JsonData>> send)
    {
        // -1 means no answer yet. After about five seconds without one, -1 is returned.
        var code = -1;
        send((c, data) => code = c);
        for (int i = 0; i < 50 && code == -1; i++) _game.Wait(0.1f);
        return code;
    }

    [Fact]
    public void ATaskOrAchievementStepIsRewardedOnceAndNotBeforeItIsDone()
    {
        Run(() =>
        {
            // 800 answers a step not yet done, 0 a reward given, 854 a reward already taken.
            Assert.Equal(800, Answer(back => ConnectServer.Instance.GetTaskTask(5, back)));   // not signed yet
            Assert.Equal(800, Answer(back => ConnectServer.Instance.GetAchievementReward(15, back)));
            Press("SignIn", "Sign");
            Until(() => _hero.Counts[15] == 1);
            Assert.Equal(1, _hero.TodayCounts[15]);
            Assert.Equal(0, Answer(back => ConnectServer.Instance.GetTaskTask(5, back)));
            Assert.Equal(854, Answer(back => ConnectServer.Instance.GetTaskTask(5, back)));
            // The first live chest needs 40 points; the sign gave 20.
            Assert.Equal(800, Answer(back => ConnectServer.Instance.GetTaskLive(1, back)));   // 20 points of 40
            Assert.Equal(0, Answer(back => ConnectServer.Instance.GetAchievementReward(15, back)));   // 1 sign: the first step
            Assert.Equal(800, Answer(back => ConnectServer.Instance.GetAchievementReward(15, back)));   // 3 for the next
            // The sign achievement's level is kept under key 3.
            Assert.Equal(1, _hero.AchievementLevels[3]);
            CloseAll(_game);
        });
    }

    [Fact]
    public void ANewDayStartsTheTasksAgainAndYesterdaysMissedRewardsAreRetrievedOnce()
    {
        Run(() =>
        {
            // act_hero's last day is long past: every task and chest of yesterday was missed.
            Press("ResourcesBack");
            var list = Form("UIResourceRecoveryForm", "活跃宝箱");
            // The kept player's last day is long past, so all six daily tasks were missed.
            Assert.Contains("\"日常任务\"  \"0/6\"  \"6\"", list);
            Press("Diamond", "CannotRecovery");   // diamonds need VIP
            Play.Until(_game, "VIP等级不足");
            var gold = _hero.Gold;
            Press("Gold", "Recovery");
            // The gold price for the daily tasks' missed rewards.
            Form("UIResourceRecoveryConfirmForm", "12000");
            Press("Confirm");
            Until(() => _hero.Missed[1].Count == 0);
            Assert.Equal(new long[] { 9001, 12000 }, _hero.Spends.Last().Skip(1));
            // A second retrieval of the same kind is refused.
            Assert.Equal(800, Answer(back => ConnectServer.Instance.GetResourcesRecoveryReward(1, 0, back)));   // once
            CloseAll(_game);
            Press("SignIn", "Sign");
            Until(() => _hero.TodayCounts.GetValueOrDefault(15) == 1);
            // Moving TaskDate back a day makes the server treat the next request as a new day.
            _hero.TaskDate = DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd");   // the day turns
            Press("TaskToggle");   // the form, still open from the sign (over the main screen's Task): its task tab
            Until(() => Tab("TaskToggle") && _game.Screen().Contains("\"每日签到\"  \"完成1次签到\"  \"活跃度+20\"  \"0/1\""), 30);
            // The missed list refills with yesterday's six, since the sign was done but its reward
            // not taken.
            Assert.Equal(6, _hero.Missed[1].Count);   // yesterday's sign was done but not rewarded
            Assert.Equal(1, _hero.Counts[15]);
            CloseAll(_game);
        });
    }

    [Fact]
    public void TheRecoveryButtonShowsWhileItsRedDotSaysSomethingIsMissedAndGoesOnceAllIsRetrieved()
    {
        // act_back (level 55: the red dot is asked for) missed all of yesterday.
        Run(() =>
        {
            // The red dot is asked for this level-55 player; the button shows while it is lit.
            Until(() => Regex.IsMatch(_game.Screen(), "red dots:[^\n]* ResourcesBack"));
            Press("ResourcesBack");
            Form("UIResourceRecoveryForm", "日常任务");
            Press("Gold", "Recovery", "Confirm");
            Until(() => _hero.Missed[1].Count == 0);
            Form("UIResourceRecoveryForm", "活跃宝箱");
            Press("Gold", "Recovery", "Confirm");
            // The button goes away only once both kinds, tasks and chests, are retrieved.
            Until(() => _hero.Missed[2].Count == 0 && !Regex.IsMatch(_game.Screen(), "buttons:[^\n]* ResourcesBack"));
            Assert.Equal(2, _hero.Spends.Count(spend => spend[1] == 9001));   // paid in gold, kind by kind
        }, "act_back", "归来的剑客");
    }

    [Fact]
    public void TheStandAloneSignScreenSignsAndShowsItsBoxes()
    {
        Run(() =>
        {
            UIManager.Instance.ShowForm(UIFormId.UISignForm);   // nothing in the code opens it
            Form("UISignForm", "7天");
            Press("Sign");
            Until(() => _hero.Signs[1].Days == 1);
            Press("PlatinumCard", "Sign");
            Play.Until(_game, "需要购买对应月卡才能签到");
            Press("OrdinaryCard", "1");   // 7 days needed: the box's rewards
            Form("UITipsForm", "5000");
            CloseAll(_game);
        });
    }
}
