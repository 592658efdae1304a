using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Start;
using UnityEngine;
using Xunit;

// The shops and the recharge side as a player reaches them from the main screen. The billing stand-in answers unpaid;
// only the tests marked so set it to paid (the SDK's answer and the billing side's), to check what a paid order grants.
[Collection("Boot")]
public class ShopTests
{
    /// <summary>
    /// The fixture's gold and diamonds are what the purchase and refresh assertions below subtract
    /// from.
    /// </summary>
    private const string Buyer = "商店常客";   // shop_buyer: level 30, 200000 gold, 2000 diamonds
    private const string Saver = "精打细算";   // shop_saver: level 30, 100000 gold, 40 diamonds

    // A new guest's role on the main screen; returns its name.
    private static string NewRole(Game game)
    {
        Play.Until(game, "[UILoginNotice]");
        Press(game, "Close"); Press(game, "Button_Replace");
        Play.Until(game, "[ServerPanel]");
        Press(game, "ServerItem"); Press(game, "Button_Login");
        Play.Until(game, "[SelectRoleUI]");
        Press(game, "Button_Random");
        var name = Regex.Match(game.Screen(), "NickName=\"([^\"]+)\"").Groups[1].Value;
        Press(game, "Button_Login");
        Play.Until(game, "[UIMainForm]");
        return name;
    }

    // Presses the button of that name on the form (the forms shown before it may have one of that name too).
    private static void Press(Game game, string name, string form)
    {
        // A trailing "#n" picks the n-th control of that name on the form. For example,
        // "BuyItem#3" becomes name "BuyItem" with nth 3. A '#' at index 0, or a suffix that is not
        // a number, leaves the name whole with nth 1.
        int nth, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
        else nth = 1;
        // Waiting until the form's block shows the name makes sure the control is there before the
        // counting below.
        Form(game, form, name);
        var screen = game.Screen();
        // Counts the same-named controls listed before the form's last header. Both prefixes are
        // 11 characters long. A control matches exactly or with a state suffix, as "EquipTab(on)".
        // For example, two earlier "Close" buttons turn the form's first Close into "Close#3".
        var earlier = screen.Substring(0, screen.LastIndexOf("[" + form + "]")).Split('\n')
            .Where(line => line.StartsWith("  buttons: ") || line.StartsWith("  toggles: "))
            .SelectMany(line => line.Substring(11).Split(", ")).Count(control => control == name || control.StartsWith(name + "("));
        // The screen-wide index is what the two-argument Press takes.
        Press(game, name + "#" + (earlier + nth));
    }

    private static void Press(Game game, string name)
    {
        // 50 tries of 0.1 s allow five seconds of game time.
        for (int i = 0; i < 50; i++)   // a button shown a moment later (a reply, a form's opening) waits for it
        {
            if (game.Press(name)) return;
            game.Wait(0.1f);
        }
        Assert.Fail("No " + name + " to press:\n" + game.Screen());
    }

    // This test's own call: the SDK and the billing side answer paid (or unpaid again).
    private static void Paid(GameServers servers, bool paid)
    {
        // Both sides have to answer paid for an order to be granted. With only the SDK paid, the
        // order stays unpaid, as the recharge test shows.
        AndroidBilling.Paid = paid;
        servers.BillingPaid = paid;
    }

    // The recharge packages, from the main screen's VIP.
    private static string OpenRecharge(Game game)
    {
        Press(game, "VIP");
        // Waiting for each form's text means its reply has come before the next press.
        Form(game, "UIVipForm", "再充值6元即可升级");
        Press(game, "Pay", "UIVipForm");
        return Form(game, "UIPayForm", "再充值6元即可升级");
    }

    // The player's orders once there are that many (the pay request is made and answered meanwhile).
    private static System.Collections.Generic.List<(int Type, int Level, bool Granted)> Orders(Game game, GameServers servers, Player player, int count)
    {
        // Polls up to 100 × 0.1 s, ten seconds, for the orders to reach the count.
        for (int i = 0; i < 100 && servers.OrdersOf(player).Count < count; i++) game.Wait(0.1f);
        Assert.True(servers.OrdersOf(player).Count >= count, "No order made:\n" + game.Screen());
        // A further second lets the pay request's answer settle before Granted is read.
        game.Wait(1);
        return servers.OrdersOf(player);
    }

    // The form's block once it shows the text (its reply come).
    private static string Form(Game game, string form, string text = "")
    {
        // Up to 600 × 0.1 s, one minute of game time.
        for (int i = 0; i < 600; i++)
        {
            var screen = game.Screen();
            // The last header is the newest copy of a form that was opened more than once.
            var at = screen.LastIndexOf("[" + form + "]");
            if (at >= 0)
            {
                // The block runs to the next line that starts a header, or to the end of the
                // screen. The default empty text matches any block, so the form's appearing is
                // enough.
                var end = screen.IndexOf("\n[", at + 1);
                var block = end < 0 ? screen.Substring(at) : screen.Substring(at, end - at);
                if (block.Contains(text)) return block;
            }
            game.Wait(0.1f);
        }
        Assert.Fail("No " + text + " on " + form + ":\n" + game.Screen());
        // This line is never reached, since Assert.Fail throws; the compiler still needs a return.
        return null;
    }

    [Fact]
    public void ALostBossFightOffersTheFirstPayAgainAndItsOrderStaysUnpaid()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_loser");   // level 6, no pay yet, at the boss of a stage whose wolf king is too strong
            var player = servers.PlayerNamed("屡败的猎人");
            long diamonds = player.Money;
            Play.Press(game, "OpenMap", "Stage_2#2");
            Play.Until(game, "\"挑战首领狼王失败\"");
            Assert.Contains("\"200\"  \"50000\"", Form(game, "UILoseFirstPayForm", "\"200\""));   // after the count down
            Play.Press(game, "Confirm");   // 6 yuan: the order is made, the billing answers unpaid
            // The order appears first. The three seconds after it give any grant time to land
            // before the money is checked.
            for (int i = 0; i < 50 && servers.OrdersOf(player).Count == 0; i++) game.Wait(0.1f);
            game.Wait(3);
            // Level 2 is the 6-yuan package, the same one the recharge tests buy with ButtonBuy#2.
            Assert.Equal((2, false), servers.OrdersOf(player).Select(o => (o.Level, o.Granted)).Single());
            Assert.Equal(diamonds, player.Money);
            Assert.False(player.FirstPaid);
        });
    }

    [Fact]
    public void MainShopListsTabsRefreshesAndSellsIntoTheBag()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Press(game, "Shop");
            var shop = Form(game, "UIShopForm", "\"5000\"");   // the first refresh's price (ShopRefreshs row 1)
            Assert.Equal(6, Regex.Matches(shop, "BuyItem").Count);
            // The first good is read before buying, because the purchase takes it off the list
            // (five left).
            var good = player.ShopGears[0];
            Assert.Contains(EquipmentConfig.Get(good.Gear.ItemId).EqpName, shop);
            long gold = player.Gold, diamonds = player.Money;
            var pieces = player.Equipments.Count;
            Press(game, "BuyItem", "UIShopForm");
            Play.Until(game, EquipmentConfig.Get(good.Gear.ItemId).EqpName + "</color> x 1");
            // Token 9001 prices a good in gold and 9002 in diamonds. The other currency stays
            // untouched.
            Assert.Equal(good.Token == 9001 ? gold - good.Price : gold, player.Gold);
            Assert.Equal(good.Token == 9002 ? diamonds - good.Price : diamonds, player.Money);
            Assert.Equal(pieces + 1, player.Equipments.Count);
            Assert.Equal(5, player.ShopGears.Count);

            // A refresh: its price leaves the gold, six new goods, the next refresh costs more.
            gold = player.Gold;
            Press(game, "Refresh", "UIShopForm");
            // After one refresh, the next one's price shows 10000.
            Play.Until(game, "\"10000\"");
            Assert.Equal(gold - 5000, player.Gold);
            Assert.Equal(1, player.ShopRefreshes);
            Assert.Equal(6, player.ShopGears.Count);

            // Two pages of consumables; the third (5 exp potions for 30000 gold) bought twice from its dialog.
            Press(game, "ConsumableTab", "UIShopForm");
            Form(game, "UIShopForm", "\"1/2\"");
            gold = player.Gold;
            // "#3" counts on the shop form only, so it is the third consumable there.
            Press(game, "BuyItem#3", "UIShopForm");
            var dialog = Form(game, "ConfirmBuyForm");
            Assert.Contains("经验药水*5", dialog);
            Press(game, "Plus", "ConfirmBuyForm");
            // One Plus makes two lots: 2 × 30000 = 60000 gold.
            Assert.Contains("\"60000\"", Form(game, "ConfirmBuyForm"));
            Press(game, "Buy", "ConfirmBuyForm");
            Play.Until(game, "经验药水</color> x 10");
            Assert.Equal(gold - 60000, player.Gold);
            // Two lots of 5 potions give 10 of item 893.
            Assert.Equal(10, player.Items[893]);

            Press(game, "StoneTab", "UIShopForm");
            Form(game, "UIShopForm", "攻击宝石");
            Press(game, "PetTab", "UIShopForm");
            Form(game, "UIShopForm", "兽魂");
            Press(game, "TrumpTab", "UIShopForm");
            var trumps = Form(game, "UIShopForm", "魂石");
            Assert.Contains("灵石", trumps);
            // Only the tab pressed last is on.
            Assert.Contains("EquipTab(off), ConsumableTab(off), StoneTab(off), PetTab(off), TrumpTab(on)", trumps);
            Press(game, "EquipTab", "UIShopForm");   // back to the equipment: the six goods of the refresh
            Assert.Equal(6, Regex.Matches(Form(game, "UIShopForm", "EquipTab(on)"), "BuyItem").Count);
        });
    }

    [Fact]
    public void ShortOfDiamondsTheShopShowsWhereToGetThemAndTheMysteryShopSellsForMoneyOnly()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_saver");
            var player = servers.PlayerNamed(Saver);
            Press(game, "Shop"); Press(game, "ConsumableTab");
            Form(game, "UIShopForm", "升星石*5");
            Press(game, "BuyItem#2", "UIShopForm");   // 5 star stones for 50 diamonds: 40 held
            Form(game, "UIItemObtainForm", "\"钻石\"  \"充值\"  \"神秘商店\"");
            // A purchase short of diamonds leaves them untouched at 40.
            Assert.Equal(40, player.Money);

            Press(game, "ObtainBar(Clone)", "UIItemObtainForm");
            // The first mystery refresh costs 20 and the next one 30. The 20 paid leaves 40 − 20 =
            // 20.
            var mystery = Form(game, "UIMysteryShopForm", "\"20\"");
            Assert.Equal(3, player.MysteryGoods.Count);
            foreach (var id in player.MysteryGoods) Assert.Contains(MysteriousStoreConfig.Get(id).Name, mystery);

            Press(game, "Refresh", "UIMysteryShopForm");
            Play.Until(game, "\"30\"");
            Assert.Equal(20, player.Money);
            Assert.Equal(1, player.MysteryRefreshes);

            // A good for money: the order is made, the SDK answers unpaid, nothing reaches the bag.
            var goods = player.MysteryGoods[0];
            // A player holding none of item 34 counts as 0.
            var fragments = player.Items.TryGetValue(34, out var held) ? held : 0;
            Press(game, "Button", "UIMysteryShopForm");
            // A mystery order is type 10, with the good's id as its level.
            Assert.Equal(new[] { (10, goods, false) }, Orders(game, servers, player, 1));
            Assert.Equal(fragments, player.Items.TryGetValue(34, out held) ? held : 0);
            Assert.Contains(goods, player.MysteryGoods);
        });
    }

    [Fact]
    public void DiamondsBuyGoldFiveTimesADayThenTheCodesTip()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            long gold = player.Gold, diamonds = player.Money;
            Press(game, "AddGold");
            Form(game, "UIBuyGoldForm", "\"消耗10钻石\"  \"获得10000金币\"  \"今日已购买0/5次\"");
            // Each of the five buys shows its count before the next press, so the server has
            // answered every one.
            for (int i = 1; i <= 5; i++)
            {
                Press(game, "Confirm", "UIBuyGoldForm");
                Play.Until(game, "今日已购买" + i + "/5次");
            }
            // 5 × 10000 gold for 5 × 10 diamonds.
            Assert.Equal(gold + 50000, player.Gold);
            Assert.Equal(diamonds - 50, player.Money);
            // A sixth buy is refused and the count stays at 5.
            Press(game, "Confirm", "UIBuyGoldForm");
            Play.Until(game, "今日购买次数已用完");
            Assert.Equal(5, player.BuyGoldCount);
        });
    }

    [Fact]
    public void VipPagesShowEachLevelsNeedPrivilegesAndGift()
    {
        Play.Run(game =>
        {
            NewRole(game);
            Press(game, "VIP");
            var vip = Form(game, "UIVipForm", "\"0\"  \"1\"  \"再充值6元即可升级\"");
            Assert.Contains("\"每日金币购买次数+1\"", vip);
            // VIP 0's page is the first page, so it has no Left.
            Assert.DoesNotContain("Left", vip);
            Press(game, "Right", "UIVipForm");
            Form(game, "UIVipForm", "\"每日金币购买次数+2\"");
            Press(game, "VipDetail", "UIVipForm");
            Form(game, "UIVipDetailForm", "\"2\"  \"每日金币购买次数+2");
            Press(game, "Right", "UIVipDetailForm");
            Form(game, "UIVipDetailForm", "背包格子+15");
        });
    }

    [Fact]
    public void RechargeListsThePackagesAndAnUnpaidOrderGrantsNothing()
    {
        Play.Run((game, servers) =>
        {
            var name = NewRole(game);
            var player = servers.PlayerNamed(name);
            var pay = OpenRecharge(game);
            Assert.Equal(5, Regex.Matches(pay, "ButtonBuy").Count);   // 648 needs VIP3
            Assert.Contains("\"680钻石\"  \"首充额外赠送700钻石\"  \"68元\"", pay);

            Press(game, "ButtonBuy", "UIPayForm");   // 30 yuan: the SDK answers unpaid
            // The first order's unpaid answer has to be done before the SDK is switched to paid.
            game.Wait(3);
            // The SDK says paid, the billing side does not: the result polling finds the order unpaid.
            AndroidBilling.Paid = true;
            Press(game, "ButtonBuy#2", "UIPayForm");
            Orders(game, servers, player, 2);
            game.Wait(15);   // the SDK's success, then the result asked again and again
            Assert.Equal(new[] { (1, 1, false), (1, 2, false) }, servers.OrdersOf(player));
            Assert.Equal(0, player.Money);
            Assert.Equal(0, player.Vip);
            Assert.Equal(0, player.PaidMoney);
            Assert.False(player.FirstPaid);
        });
    }

    [Fact]
    public void APaidRechargeGrantsDiamondsVipExpAndTheFirstPayBonusOnce()
    {
        Play.Run((game, servers) =>
        {
            var name = NewRole(game);
            var player = servers.PlayerNamed(name);
            Paid(servers, true);   // this test's own call: the SDK and the billing side pay
            OpenRecharge(game);
            Press(game, "ButtonBuy#2", "UIPayForm");   // 6 yuan: 60 diamonds, 60 more the first time
            Play.Until(game, "钻石</color> x 120");
            Assert.Equal(1, player.Vip);   // 6 yuan reach VIP1 (Vips row 1 Pay 6): its gift too
            // 120 + 200 + 50 = 370. The second 6-yuan package brings this to 430.
            Assert.Equal(120 + 200 + 50, player.Money);   // the package, the first pay's bonus, VIP1's gift
            // The check is ">=" because the idle fight keeps adding gold.
            Assert.True(player.Gold >= 50000 + 20000);   // the first pay's gold and VIP1's (and the idle fight's)
            Assert.Equal(5, player.Items[893]);
            // After 6 yuan paid, the hint moves to the next VIP level's remainder.
            Play.Until(game, "再充值12元即可升级");

            Press(game, "ButtonBuy#2", "UIPayForm");   // the same package again: no first-time bonus
            Play.Until(game, "钻石</color> x 60");
            Assert.Equal(12, player.PaidMoney);
            Assert.Equal(1, player.Vip);
            Assert.Equal(430, player.Money);
            Assert.All(servers.OrdersOf(player), order => Assert.True(order.Granted));
        });
    }

    [Fact]
    public void MonthCardsShowTheirDaysAndPriceAndAPaidCardRunsThirtyDays()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Press(game, "MonthCard");
            var card = Form(game, "UIMonthCardForm", "\"持续30天\"");
            Assert.Contains("\"30元\"", card);
            Press(game, "PlatinumCard", "UIMonthCardForm");
            Play.Until(game, "\"68元\"");
            Press(game, "Buy", "UIMonthCardForm");
            // Type 2 is the month card order, and level 2 is the platinum card pressed above.
            Assert.Equal(new[] { (2, 2, false) }, Orders(game, servers, player, 1));
            Assert.Equal(0, player.MonthCardEnds[1]);

            Paid(servers, true);
            Press(game, "Buy", "UIMonthCardForm");
            Play.Until(game, "到期");
            // Seconds to days. The range allows for the time between the grant and this reading.
            var days = (player.MonthCardEnds[1] - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) / 86400.0;
            Assert.InRange(days, 29.9, 30.0);
            Assert.Equal(68, player.PaidMoney);
        });
    }

    [Fact]
    public void FirstPayShowsItsBonusAndOnceReallyPaidIsGone()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Press(game, "FirstPay");
            Form(game, "UIFirstPayForm", "\"200\"  \"50000\"  \"5\"");   // 200 diamonds, 50000 gold, 5 exp potions
            Press(game, "Pay2", "UIFirstPayForm");
            Assert.Equal(new[] { (1, 2, false) }, Orders(game, servers, player, 1));
            Assert.False(player.FirstPaid);

            Paid(servers, true);
            Press(game, "Pay2", "UIFirstPayForm");
            Play.Until(game, "钻石</color> x 120");
            Assert.True(player.FirstPaid);
            // 2000 held + 120 + 200 + 50 = 2370.
            Assert.Equal(2000 + 120 + 200 + 50, player.Money);   // the package, the bonus, VIP1's gift
            // The FirstPay entry leaves the main screen some time after the grant.
            for (int i = 0; i < 50 && game.Screen().Contains("FirstPay"); i++) game.Wait(0.1f);
            Assert.DoesNotContain("FirstPay", game.Screen());
        });
    }

    [Fact]
    public void GrowthFundIsBoughtThroughThePipelineThenPaysEachLevelReached()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Press(game, "Fund");
            Form(game, "UIFundForm", "\"98元\"  \"4700钻石\"");
            Press(game, "UnReceive", "UIFundForm");
            Play.Until(game, "请先购买成长基金");
            Press(game, "Buy", "UIFundForm");
            Assert.Equal(new[] { (5, 1, false) }, Orders(game, servers, player, 1));
            Assert.Equal(0, player.FundLevel);

            Paid(servers, true);
            Press(game, "Buy", "UIFundForm");
            Play.Until(game, "成长基金购买成功");
            var fund = Form(game, "UIFundForm", "Receive, Receive, Receive, UnReceive");   // levels 10, 20, 30 reached; 40 not
            Assert.Equal(1, player.FundLevel);
            var diamonds = player.Money;
            Press(game, "Receive", "UIFundForm");
            Play.Until(game, "钻石</color> x 200");
            Assert.Equal(diamonds + 200, player.Money);
            // Only the first fund row, 101, is claimed by the one Receive.
            Assert.Equal(new[] { 101 }, player.FundClaimed);
            Press(game, "UnReceive", "UIFundForm");
            Play.Until(game, "等级不足");
        });
    }

    [Fact]
    public void LimitGiftOfTheLevelIsSoldOnceForMoney()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Press(game, "LimitGift1");
            Form(game, "UILimitGiftForm", "\"30\"  \"98\"");   // the level-30 gift: 30 yuan, was 98
            Press(game, "Confirm", "UILimitGiftForm");
            Assert.Equal(new[] { (3, 3, false) }, Orders(game, servers, player, 1));
            Assert.Empty(player.GiftsBought);

            Paid(servers, true);
            var diamonds = player.Money;
            Press(game, "Confirm", "UILimitGiftForm");
            Play.Until(game, "礼包已通过邮件发送");
            Assert.Equal(new[] { 3 }, player.GiftsBought);
            // 1000 + 50 + 80 + 100 = 1230 diamonds.
            Assert.Equal(diamonds + 1000 + 50 + 80 + 100, player.Money);   // the gift; VIP1-3's gifts, as 30 yuan reach VIP3
            // The gift's 60 of item 3001 plus VIP3's 20.
            Assert.Equal(60 + 20, player.Items[3001]);
        });
    }

    [Fact]
    public void RingGiftPaysIntoVip3AndTheTrumpGiftShowsThen()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Press(game, "Ring");
            Form(game, "UIRingForm", "\"30元购买\"");
            Press(game, "Confirm", "UIRingForm");
            Assert.Equal(new[] { (1, 1, false) }, Orders(game, servers, player, 1));
            Assert.Equal(0, player.Vip);

            Paid(servers, true);
            // The form is opened again from the main screen for the paid attempt.
            Press(game, "Ring");
            Press(game, "Confirm", "UIRingForm");
            Play.Until(game, "钻石</color> x 600");   // 300, 300 more the first time
            Assert.Equal(3, player.Vip);
            Assert.Equal(20, player.Items[3001]);   // VIP3's gift
            Press(game, "LimitTrump");   // shown from VIP3 to VIP4 at level 30
            Form(game, "UILimitTrumpForm", "\"600元购买\"");
            Press(game, "Confirm", "UILimitTrumpForm");
            Form(game, "UIPayForm", "ButtonBuy, ButtonBuy, ButtonBuy, ButtonBuy, ButtonBuy, ButtonBuy");   // 648 too from VIP3
        });
    }

    [Fact]
    public void BetaTesterPaysWithTestCreditWhenItCoversThePrice()
    {
        Play.Run((game, servers) =>
        {
            // The credit is 40 yuan for 7 × 86400 seconds.
            servers.SetPayFree(Buyer, 40, 7 * 86400);   // this test's own call: the stand-in never gives credit by itself
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            OpenRecharge(game);
            Press(game, "ButtonBuy", "UIPayForm");   // 30 yuan
            Form(game, "UIBetaPlayerConfirm", "免费额度充足");
            Assert.Contains("本次需支付30元，剩余免费额度40元", game.Screen());
            Press(game, "Confirm", "UIBetaPlayerConfirm");
            Play.Until(game, "钻石</color> x 600");
            // 40 − 30 leaves 10 yuan of credit. The order is granted with neither payment flag
            // set.
            Assert.Equal(10, player.PayFree);
            Assert.Equal(3, player.Vip);
            Assert.Equal(new[] { (1, 1, true) }, servers.OrdersOf(player));

            Press(game, "ButtonBuy#3", "UIPayForm");   // 68 yuan: 10 left is too little, the normal pay (unpaid) goes on
            Form(game, "UIBetaPlayerConfirm", "免费额度不足");
            Press(game, "Confirm", "UIBetaPlayerConfirm");
            // Index 1 is the second order, the 68-yuan one.
            Assert.Equal((1, 3, false), Orders(game, servers, player, 2)[1]);
            Assert.Equal(10, player.PayFree);
        });
    }

    [Fact]
    public void AliPayWeChatBuildsChooseThePayChannel()
    {
        Play.Run((game, servers) =>
        {
            var name = NewRole(game);
            var player = servers.PlayerNamed(name);
            ServerData.channelType = ChannelType.GuardAliWx;   // as that channel's build
            OpenRecharge(game);
            Press(game, "ButtonBuy", "UIPayForm");
            Form(game, "UIPayListForm", "\"300钻石\"  \"30\"");
            Press(game, "AliPay", "UIPayListForm");
            Orders(game, servers, player, 1);
            Press(game, "ButtonBuy#2", "UIPayForm");
            Form(game, "UIPayListForm", "\"60钻石\"  \"6\"");
            Press(game, "WxPay", "UIPayListForm");
            Assert.Equal(new[] { (1, 1, false), (1, 2, false) }, Orders(game, servers, player, 2));
            // One channel per order: AliPay first, then WeChat.
            Assert.Equal(new[] { 1, 2 }, servers.OrderChannelsOf(player));
            Assert.Equal(0, player.Money);
        });
    }

    [Fact]
    public void MonthCardTipShowsTheDaysLeftOfAnEndingCardAtTheNextLogin()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_buyer");
            var player = servers.PlayerNamed(Buyer);
            Paid(servers, true);   // this test's own call: the gold card is paid
            Press(game, "MonthCard");
            Form(game, "UIMonthCardForm", "\"持续30天\"");
            Press(game, "Buy", "UIMonthCardForm");
            Play.Until(game, "到期");
            // Back to unpaid, so the renewal below stays ungranted.
            Paid(servers, false);

            servers.LetDaysPass(Buyer, 28);   // this test's own call: 28 days away, the card has 2 left
            // A second client, booted anew, stands for the next login.
            var again = new Game();
            again.Boot();
            Play.Until(again, "shop_buyer</color>");
            Press(again, "Button_Login");
            // The day's notices (when they come in time), then what the idle fight brought while away.
            for (int i = 0; i < 600 && !again.Screen().Contains("[UIOfflineRewardForm]"); i++)
                if (!again.Screen().Contains("[UIStartNotificationForm]") || !again.Press("Close")) again.Wait(0.1f);
            Form(again, "UIOfflineRewardForm");
            Press(again, "Close", "UIOfflineRewardForm");
            var tip = Form(again, "UIMonthCardTipForm", "天");
            // Whole days by the client's clock can show 2 days as 1.
            Assert.Matches("\"[12]天\"  \"30\"", tip);   // some 2 days left (whole days, by the client's clock), the card's price
            Press(again, "Renew", "UIMonthCardTipForm");
            // Index 1 follows the granted gold card order.
            Assert.Equal((2, 1, false), Orders(again, servers, player, 2)[1]);   // renewing goes through the pipeline: unpaid
        });
    }
}
