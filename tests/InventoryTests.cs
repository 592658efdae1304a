using System.Linq;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.UI.Customs;
using GameServer;
using Start;
using Xunit;

// The backpack, the role and its equipment, skills, forge, red equipment, reborn, companions and other players' profiles,
// as a player reaches them from the main screen's PowerUp (the character menu) and its other buttons. The kept players:
// item_hero (level 60: worn weapon and helmet, six pieces in the bag, stones, gems, keys, chests, a timed chest ready and
// one an hour away), item_reborn (level 100, its skills at 20), item_rookie (level 20, its equipment tutorial to come).
[Collection("Boot")]
public class InventoryTests
{
    private const string Hero = "装备达人";

    // Presses the control of that name once it is there (a reply, a form's opening come meanwhile).
    private static void Tap(Game game, string name)
    {
        // 50 tries 0.1 s apart: about five seconds of game time before the test fails.
        for (int i = 0; i < 50; i++)
        {
            if (game.Press(name))
            {
                // After the press, 0.2 s lets the press start its reply or open its form before
                // the next step.
                game.Wait(0.2f);
                return;
            }
            game.Wait(0.1f);
        }
        Assert.Fail("No " + name + " to press:\n" + game.Screen());
    }

    // Presses the shown item icon whose name and amount texts hold that text.
    private static void TapItem(Game game, string item)
    {
        // Only active icons count. The name and amount texts are joined, so a text may match
        // either of them.
        var icon = UnityEngine.Object.FindObjectsOfType<DisplayRewardItemIcon>()
            .FirstOrDefault(i => i.gameObject.activeInHierarchy && i.NameText && (i.NameText.text + i.AmounText.text).Contains(item));
        Assert.True(icon != null, "No icon of " + item + ":\n" + game.Screen());
        Tap(game, icon.name);
    }

    // Lets game time pass until the stand-in's state holds (its answer come).
    private static void Until(Game game, System.Func<bool> done, string what)
    {
        // 300 waits of 0.1 s: thirty seconds of game time. done() is asked once more so the
        // message shows the last screen.
        for (int i = 0; i < 300 && !done(); i++) game.Wait(0.1f);
        Assert.True(done(), "Not " + what + ":\n" + game.Screen());
    }

    // The form's block of the screen once it shows the text.
    private static string Form(Game game, string form, string text = "")
    {
        for (int i = 0; i < 300; i++)
        {
            var screen = game.Screen();
            // The last occurrence is taken, so when a form is open twice the later one is read.
            // The block runs to the next line starting with "[". For example, with "[A]\n x\n[B]"
            // and form A the block is "[A]\n x". With the default empty text, any block of the
            // form matches.
            var at = screen.LastIndexOf("[" + form + "]");
            var end = at < 0 ? -1 : screen.IndexOf("\n[", at + 1);
            var block = at < 0 ? null : end < 0 ? screen.Substring(at) : screen.Substring(at, end - at);
            if (block != null && block.Contains(text)) return block;
            game.Wait(0.1f);
        }
        Assert.Fail("No " + text + " on " + form + ":\n" + game.Screen());
        // Assert.Fail throws; this return exists only to satisfy the compiler.
        return null;
    }

    // Logs in as a kept player, closes the day's banners and opens a page of the main screen's PowerUp menu.
    private static Player Enter(Game game, GameServers servers, string user, string name, string page = null)
    {
        Play.LoginAs(game, user);
        // 30 waits of 0.1 s: three seconds in which the banners may show.
        for (int i = 0; i < 30; i++)   // the day's banners, if they show
        {
            game.Wait(0.1f);
            if (game.Screen().Contains("[UIStartNotificationForm]"))   // its Close the last: the tutorial may have opened the role form beneath
                Tap(game, "Close#" + game.Screen().Split('\n').Where(l => l.StartsWith("  buttons:")).Sum(l => l.Substring(10).Split(", ").Count(n => n.Trim() == "Close")));
        }
        if (page != null)
        {
            Tap(game, "PowerUp");
            Tap(game, page + "#2");   // the PowerUp form's: the main screen's menu bar is under it
        }
        return servers.PlayerNamed(name);
    }

    [Fact]
    public void BackpackLocksDecomposesJunkAndExpandsForDiamonds()
    {
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero, "InventoryEquipment");
            // Six pieces in a bag of 100.
            Assert.Contains("\"6/100\"", Form(game, "UIInventoryForm", "龙鳞头盔"));

            // The locked helmet: unlocked, locked again, unlocked and decomposed (gold by its part score, a stone a quality step).
            var helmet = hero.Equipments.First(g => g.ItemId == 10602);
            TapItem(game, "龙鳞头盔");
            Tap(game, "Unlock");
            Form(game, "UIEquipInfoForm", "Lock");
            Assert.False(helmet.Locked);
            Tap(game, "Lock");
            Form(game, "UIEquipInfoForm", "Unlock");
            Assert.True(helmet.Locked);
            Tap(game, "Unlock");
            long gold = hero.Gold, stones = hero.Items[11];
            // Each amount is read before the decompose, so only its change is asserted.
            Tap(game, "Decompose#2");
            Play.Until(game, "\"5/100\"");
            Assert.DoesNotContain(helmet, hero.Equipments);
            Assert.Equal(gold + 1200, hero.Gold);   // 20 x level 60, part score 1
            Assert.Equal(stones + 4, hero.Items[11]);   // legendary: 4 steps above white

            // One-key decompose keeps the best warrior piece of each slot and the locked; the mage's spare weapon and the
            // white weapon go: 20 + 1000 gold, a stone.
            gold = hero.Gold;
            Tap(game, "Decompose");
            Play.Until(game, "\"3/100\"");
            Assert.Equal(gold + 1020, hero.Gold);
            // Only the three spare pieces that are kept stay unworn in the bag.
            Assert.Equal(new[] { 10503, 10507, 10601 }, hero.Equipments.Where(g => !hero.IsWorn(g)).Select(g => g.ItemId).OrderBy(i => i));

            // Expansion: three steps of five slots for 20 + 40 + 60 diamonds; four more cost more than the 180 left: where to get diamonds.
            Tap(game, "Expansion");
            Tap(game, "Plus");
            Tap(game, "Plus");
            Tap(game, "Confirm");
            Play.Until(game, "背包扩展成功");
            Assert.Equal(115, hero.Capacity);
            Assert.Equal(180, hero.Money);
            Tap(game, "Expansion");
            for (int i = 0; i < 3; i++) Tap(game, "Plus");
            Tap(game, "Confirm");
            Form(game, "UIItemObtainForm", "钻石");
            // The refused expansion changes nothing.
            Assert.Equal(115, hero.Capacity);
        });
    }

    // A shop good's equipment detail offers to buy it (its "Unlock" labelled 购买): bought for gold; one for diamonds that
    // shop_saver (40) lacks shows where to get them.
    [Fact]
    public void ShopEquipmentDetailBuysTheGoodOrShowsWhereToGetTheToken()
    {
        Play.Run((game, servers) =>
        {
            Play.Enter(game, "shop_saver");
            var saver = servers.PlayerNamed("精打细算");
            Tap(game, "Shop");
            Form(game, "UIShopForm", "BuyItem");
            // The shop is refreshed at most five times until both goods, 9001 and 9002, are
            // offered. The counter is compared with i, so the player's refresh count must start at
            // zero.
            for (int i = 1; i <= 5 && !(saver.ShopGears.Any(g => g.Token == 9001) && saver.ShopGears.Any(g => g.Token == 9002)); i++)
            {
                Tap(game, "Refresh");
                Until(game, () => saver.ShopRefreshes == i, "refreshed");
                // One second lets the refreshed list reach the screen before the next press or
                // read.
                game.Wait(1);
            }
            var good = saver.ShopGears.First(g => g.Token == 9001);
            long gold = saver.Gold;
            var pieces = saver.Equipments.Count;
            // Icon names are 1-based with a "00" prefix, so the name is only right for the first
            // nine goods.
            Tap(game, "ItemIcon00" + (saver.ShopGears.IndexOf(good) + 1));
            Form(game, "UIEquipInfoForm", "\"购买\"");
            Tap(game, "Unlock");
            Until(game, () => saver.Equipments.Count == pieces + 1, "bought");
            Assert.Equal(gold - good.Price, saver.Gold);
            Assert.DoesNotContain(good, saver.ShopGears);
            // The bought good has left the list, so the second good's index is looked up again
            // below.
            game.Wait(1);
            Tap(game, "ItemIcon00" + (saver.ShopGears.FindIndex(g => g.Token == 9002) + 1));
            Tap(game, "Unlock");
            Form(game, "UIItemObtainForm", "\"钻石\"");
            // The diamonds and the bag stay as they were after the refused buy.
            Assert.Equal(40, saver.Money);
            Assert.Equal(pieces + 1, saver.Equipments.Count);
        });
    }

    [Fact]
    public void ConsumablesAreUsedSoldAndDecomposedAndChestsOpenWithKeysLevelAndTime()
    {
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero, "InventoryEquipment");
            Tap(game, "ConsumableTab");
            TapItem(game, "经验药水");   // all five used: 25000 exp
            Tap(game, "Sell");
            Play.Until(game, "经验</color> x 25000");
            Assert.Equal(25000, hero.Exp);
            // A used-up consumable may be removed or left at zero; either passes.
            Assert.False(hero.Items.ContainsKey(893) && hero.Items[893] > 0);

            long gold = hero.Gold;
            TapItem(game, "攻击宝石");   // sold, ten of them at 50 gold
            Tap(game, "Max");
            Tap(game, "Sell");
            Play.Until(game, "金币 x 500");
            Assert.Equal(gold + 500, hero.Gold);

            long stones = hero.Items[11];
            TapItem(game, "金沙保护符");   // decomposed after the confirmation: two strengthen stones each
            Tap(game, "Sell");
            Tap(game, "Confirm");
            Play.Until(game, "强化石</color> x 2");
            Assert.Equal(stones + 2, hero.Items[11]);
            Assert.Equal(2, hero.Items[42]);

            TapItem(game, "破军剑碎片");   // a trump's shard shows the trump it makes
            Form(game, "UIConsumableInfoSPForm", "破军剑·护体");
            Tap(game, "Close#2");
            TapItem(game, "炎灵狐之魂");   // a pet's shard shows the pet: its attributes at the top level and its two skills
            // On the screen, texts are quoted and separated by two spaces; the two skill texts
            // must be adjacent.
            var pet = Form(game, "UIConsumableInfoSPForm", "\"宠物自身攻击提升10%\"  \"每10秒为主人每秒恢复5%生命，持续5秒\"");
            Assert.Contains("\"炎灵狐\"  \"1200\"", pet);
            Tap(game, "Close#2");

            Tap(game, "ChestTab");
            gold = hero.Gold;
            TapItem(game, "青铜宝箱");   // three, no key: 1000 gold and two stones each
            Tap(game, "Use");
            Play.Until(game, "强化石</color> x 6");
            Assert.Equal(gold + 3000, hero.Gold);
            long diamonds = hero.Money;
            TapItem(game, "白银宝箱");   // one key, one of the two chests
            Tap(game, "Use");
            Play.Until(game, "钻石</color> x 20");
            Assert.Equal(diamonds + 20, hero.Money);
            // One of the two chests is left.
            Assert.Equal(1, hero.Chests[5002]);
            Assert.Equal(0, hero.Items[6]);
            TapItem(game, "黄金宝箱");   // level 70 wanted
            Tap(game, "Use");
            Play.Until(game, "70级可开启");
            Assert.Equal(1, hero.Chests[5003]);
            Tap(game, "Close#2");
            TapItem(game, "可开启");   // the timed chest whose time has come
            Tap(game, "Use");
            Play.Until(game, "攻击宝石</color> x 1");
            Assert.Single(hero.TimedChests);
            TapItem(game, "59:");   // the other counts down: not yet
            Tap(game, "Use");
            Play.Until(game, "未到开启时间");
            Assert.Single(hero.TimedChests);
        });
    }

    [Fact]
    public void RoleEquipsTheBestChangesASlotSetsRingsAndTheCaptainOfARecruit()
    {
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero, "RolePage");
            var role = hero.Roles[0];
            Form(game, "UIRoleForm", "勇气之戒");
            Tap(game, "SA");
            Assert.Contains("攻击", Form(game, "UIRoleAttributeForm", "生命"));
            Tap(game, "Confirm");

            // The weapon slot's info, then the better weapon from the bag (the server's slot and the power follow).
            var better = hero.Equipments.First(g => g.ItemId == 10601);
            Tap(game, "Slot");
            Form(game, "UISlotInfoForm", "钻石武器");
            Tap(game, "Change");
            Form(game, "UIEquipChangeForm", "龙鳞武器");
            Tap(game, "Equip");
            // The power gain the equip shows.
            Play.Until(game, "+ 216");
            Assert.Equal(better.Id, role.Slots[0]);

            // One-key: the armor and a ring to their slots.
            Tap(game, "CA");
            // The weapon and helmet were already worn; the one-key equip adds the armor and a
            // ring, for four slots.
            Until(game, () => role.Slots.Count(id => id != 0) == 4, "four slots worn");
            Assert.Contains(hero.Equipments.First(g => g.ItemId == 10503).Id, role.Slots);
            Assert.Contains(hero.Equipments.First(g => g.ItemId == 10507).Id, role.Slots);

            // The first special ring: activated for 2 emblem essences, raised for 4, then 6 missing: where to get them.
            Tap(game, "Ring1");
            Tap(game, "Active");
            Until(game, () => role.Rings[0] == 1, "ring active");
            game.Wait(1);   // the answer closes the form
            Tap(game, "Ring1");
            Tap(game, "LvUp");
            // The raise leaves 4 essences against the 6 the next level wants, so the second LvUp
            // does not raise it.
            Form(game, "UISpecialRingForm", "4</color>/6");
            Assert.Equal(2, role.Rings[0]);
            Assert.Equal(4, hero.Items[3001]);
            Tap(game, "LvUp");
            Form(game, "UIItemObtainForm", "徽章精华");
            Assert.Equal(2, role.Rings[0]);
        });
    }

    [Fact]
    public void SkillsRiseOneOrAllForGoldAndEvolveWhenGoldAllows()
    {
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero, "SkillPage");
            var skills = hero.Roles[0].Skills;
            Form(game, "UISkillForm", "冲锋");
            // skill[0] is the level and skill[1] the evolution level, as the asserts below read
            // them.
            Assert.All(skills, skill => Assert.Equal(1, skill[0]));   // all five open at level 60
            long gold = hero.Gold;
            Tap(game, "Button_SkillUpgrade#2");
            Play.Until(game, "+ 10");
            Assert.Equal(2, skills[1][0]);
            Assert.Equal(gold - 300, hero.Gold);   // level 1's SkillUpgrades gold
            Tap(game, "Button_MaxLevel");
            Play.Until(game, "+ 960");
            // The bounds are loose: the all-skills press rises as far as the gold allows, so only
            // at least 20 each and a gold below 6300 are asserted.
            Assert.True(skills.All(skill => skill[0] >= 20) && hero.Gold < 6300, "skills " + string.Join(",", skills.Select(s => s[0])));
            Tap(game, "Button_MaxLevel");   // gold for none left: where gold comes from
            Form(game, "NotEnoughMoneyForm", "钻石兑换金币");
            Tap(game, "Close#2");
            Tap(game, "Evolution");
            Form(game, "UISkillEvolutionForm", "需要技能等级达到:10级");
            Tap(game, "Get_Btn");   // 10000 gold wanted
            Play.Until(game, "金币不足");
            // The refused evolution leaves the first skill's evolution at 0.
            Assert.Equal(0, skills[0][1]);
        });
    }

    [Fact]
    public void ForgeStrengthensStarsAndGemsOneSlotOrAllAndMakesRedEquipment()
    {
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero, "EquipIntensityPage");
            var role = hero.Roles[0];
            Form(game, "UIIntensityForm", "武器部件");
            long gold = hero.Gold;
            Tap(game, "Intensity");   // the weapon: level 0's 1 stone, 1000 gold
            Until(game, () => role.Intensities[0] == 1, "strengthened");
            Assert.Equal(1, role.Intensities[0]);
            Assert.Equal(gold - 1000, hero.Gold);
            // Fifty stones before the press, one spent.
            Assert.Equal(49, hero.Items[11]);
            Tap(game, "IntensityAll");   // the worn weapon and helmet, the lowest first while stones and gold last
            Until(game, () => role.Intensities[4] > 0, "all strengthened");
            Assert.True(role.Intensities[0] > 1 && role.Intensities[4] > 0);
            // Only worn slots are strengthened.
            Assert.Equal(0, role.Intensities[1]);   // no necklace worn

            Tap(game, "StarTab");
            Tap(game, "Intensity");
            Until(game, () => role.Stars[0] == 1, "starred");
            Assert.Equal(1, role.Stars[0]);
            Tap(game, "StoneTab");
            var gems = hero.Items[21];
            Tap(game, "IntensityAll");
            Form(game, "UIIntensityForm", "攻击宝石 攻击");
            Assert.True(role.Stones[0] > 0 && hero.Items[21] < gems);

            // Out of attack gems: the quick buy of one (the main screen has a "Buy" too).
            Until(game, () => hero.Items[21] == 0, "gems used");
            Tap(game, "Intensity");
            Form(game, "UIItemObtainForm", "攻击宝石");
            gold = hero.Gold;
            Tap(game, "Buy#2");
            Play.Until(game, "攻击宝石</color> x 1");
            Assert.Equal(1, hero.Items[21]);
            // The quick buy costs 50000 gold for one gem.
            Assert.Equal(gold - 50000, hero.Gold);
            Tap(game, "Close");

            // Red equipment: the weapon made for 50 pieces into its slot; raising it wants level 70.
            Tap(game, "MakeEquip");
            Form(game, "UIMakeEquipmentForm", "/50");
            Tap(game, "MakeButton");
            Play.Until(game, "红·龙鳞武器</color> x 1");
            Play.Until(game, "装备已通过邮件返还");   // the blue weapon worn before
            var red = hero.GearById(role.Slots[0]);
            Assert.Equal(110601, red.ItemId);
            Assert.Equal(6, red.Quality);
            Assert.Equal(70, hero.Items[34]);
            Assert.DoesNotContain("\"龙鳞武器\"", Form(game, "UIMakeEquipmentForm", "星辰武器"));   // the made slot: its upgrade texts only
            Tap(game, "LevelUpButton");
            Play.Until(game, "等级不足");
            Assert.Equal(red.Id, role.Slots[0]);
            Tap(game, "RedSlot2");
            Assert.DoesNotContain("星辰武器", Form(game, "UIMakeEquipmentForm", "龙鳞戒指"));   // the ring to make: its make texts only
            Tap(game, "Close");
            Tap(game, "Mail");
            Tap(game, "ReceiveAll");
            Play.Until(game, "钻石武器</color> x 1");
            // The replaced blue weapon comes back by mail at quality 3, and it is not worn.
            Assert.Contains(hero.Equipments, g => g.ItemId == 10501 && g.Quality == 3 && !hero.IsWorn(g));
        });
        Play.Run((game, servers) =>
        {
            // No gem and 1000 gold (main_gear, his weapon worn): the quick buy of one is the code's "not enough".
            var gear = Enter(game, servers, "main_gear", "换装的剑士");
            // The offer to put on better pieces is waited out first, so the menu presses below
            // reach the PowerUp form.
            Until(game, () => gear.Roles[0].Slots[4] != 0 && !game.Screen().Contains("[UIReplaceEquipForm]"), "the better pieces put on");
            Tap(game, "PowerUp");   // (not while they are offered)
            Tap(game, "EquipIntensityPage#2");
            Tap(game, "StoneTab");
            Tap(game, "Intensity");
            Form(game, "UIItemObtainForm", "攻击宝石");
            Tap(game, "Buy#2");
            Form(game, "UInsufficientForm", "金币不足");
            // The failed buy adds no key for the gem at all.
            Assert.False(gear.Items.ContainsKey(21));
        });
    }

    [Fact]
    public void RebornTradesALevelUsesBallsAndStartsTheNextRebornWithItsReward()
    {
        Play.Run((game, servers) =>
        {
            var player = Enter(game, servers, "item_reborn", "转生勇者");

            // Its first skill (level 20) learns the first level of its first evolution: a skill book, 10000 gold.
            Tap(game, "PowerUp");
            Tap(game, "SkillPage#2");
            Tap(game, "Evolution");
            long gold = player.Gold;
            Tap(game, "Get_Btn");
            // Skills[0][1] is the first skill's evolution level.
            Until(game, () => player.Roles[0].Skills[0][1] == 1, "evolved");
            Assert.Equal(2, player.Items[7]);
            Assert.Equal(gold - 10000, player.Gold);
            Tap(game, "Close#2");
            Tap(game, "Close");   // back to the main screen

            Tap(game, "ReBorn");
            Form(game, "UIReBornForm", "3000");
            Tap(game, "Reward");
            Form(game, "UIRebornRewardForm", "转生球");
            Tap(game, "Close#2");
            Tap(game, "Reborn");   // 2000 short
            Play.Until(game, "转生经验不足");
            Tap(game, "GetExp");
            Tap(game, "LevelGet");   // level 100's 2000
            Play.Until(game, "修为</color> x 2000");
            Assert.Equal(99, player.Level);
            // 3000 held plus 2000 from the level gives 5000, so the balls' press answers that the
            // reborn exp is full.
            Assert.Equal(5000, player.RebornExp);
            Tap(game, "BallGet");
            Play.Until(game, "转生经验已满");
            Tap(game, "Reborn");
            Tap(game, "Confirm");
            Play.Until(game, "钻石</color> x 500");
            Assert.Equal(10001, player.Level);
            // The reborn spends all of its exp.
            Assert.Equal(0, player.RebornExp);
            Assert.Equal(7, player.Items[31]);
        });
    }

    [Fact]
    public void CompanionsNeedLevelThirtyTheCaptainIsChosenAndTheProfileShowsAnotherPlayersPages()
    {
        Play.Run((game, servers) =>
        {
            // The equipment tutorial opens the role form, equips the best of the bag and goes back to the main screen,
            // each step at the press of its finger.
            var rookie = Enter(game, servers, "item_rookie", "见习勇者");
            // One press for each of the tutorial's three steps; the tutorial does not advance
            // without them.
            Tap(game, "Finger");
            Tap(game, "Finger");
            Tap(game, "Finger");
            Until(game, () => rookie.Roles[0].Slots[0] != 0 && rookie.Guides.Contains(3), "the tutorial's equipment");
            Form(game, "UIMainForm", "见习勇者");
            Tap(game, "Comrade");
            Tap(game, "Create");
            Play.Until(game, "等级不足");
            Assert.Single(rookie.Roles);
        });
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero);

            // The leaderboard's first: the profile of its characters (level, power; skills, wing).
            Tap(game, "Rank");
            Tap(game, "Rank#2");
            Tap(game, "FirstCheckButton");
            // The first player's power shows in the profile next to the level and name.
            Assert.Contains("100000", Form(game, "UIUserCheckForm", "100级 转生勇者"));
            Tap(game, "SkillTab");
            Form(game, "UIUserCheckForm", "旋风斩");
            Tap(game, "WingTab");
            Form(game, "UIUserCheckForm", "蝶翼");
            // The three opened forms are closed top first, each Close picked by its place among
            // those shown.
            Tap(game, "Close#3");
            Tap(game, "Close#2");
            Tap(game, "Close");

            Tap(game, "Comrade");   // closed and opened again: the first free class chosen again (its toggle, on, pressed again)
            Tap(game, "Close");
            Tap(game, "Comrade");   // the mage, in its second suit (皮甲: defence 600 in its power)
            Tap(game, "Suit1");
            Tap(game, "Create");
            Play.Until(game, "+ 8010");
            // The new companion is the second role; the captain set below is read from the server.
            Assert.Equal(2, hero.Roles[1].Career);
            Assert.Equal(202, hero.Roles[1].SuitId);
            Tap(game, "PowerUp");
            Tap(game, "RolePage#2");
            Tap(game, "Leader");
            Tap(game, "Captain2");
            Play.Until(game, "已将法师设为队长");
            Assert.Equal(2, hero.Captain);
        });
    }

    [Fact]
    public void TheSkillTutorialUpgradesTheSkillsOnlyAtThePressOfItsFinger()
    {
        Play.Run((game, servers) =>
        {
            var rookie = Enter(game, servers, "item_rookie", "见习勇者");
            Tap(game, "Finger");   // the equipment tutorial's three steps first
            Tap(game, "Finger");
            Tap(game, "Finger");
            Until(game, () => rookie.Guides.Contains(3), "the equipment tutorial done");
            Tap(game, "PowerUp");
            Tap(game, "SkillPage#2");
            // The finger waits on the all-upgrade button. For three seconds nothing is spent,
            // since the tutorial acts only at its press.
            Form(game, "Finger");   // the first visit: the finger on upgrading all, nothing spent meanwhile
            var gold = rookie.Gold;
            game.Wait(3);
            Assert.True(rookie.Gold >= gold);
            Assert.Equal(1, rookie.Roles[0].Skills[0][0]);
            Tap(game, "Finger");
            Until(game, () => rookie.Roles[0].Skills[0][0] == 10, "the skills upgraded");
            // The tutorial's upgrade to level 10 spends more than 40000 gold.
            Assert.True(rookie.Gold < gold - 40000);
            Until(game, () => rookie.Guides.Contains(10), "the skill tutorial done");
        });
    }

    // The client's own request; the error code it is answered.
    private static int Ask(Game game, System.Action<System.Action<int, LitJson.JsonData>> request)
    {
        // code stays null until the callback runs, so the loop can tell an answer from none.
        int? code = null;
        request((err, ret) => code = err);
        // 100 waits of 0.1 s: ten seconds of game time for the answer.
        for (int i = 0; i < 100 && code == null; i++) game.Wait(0.1f);
        Assert.NotNull(code);
        return code.Value;
    }

    [Fact]
    public void TheStandInMakesEquipmentAsTheClientDoesAndRefusesWhatTheRulesForbid()
    {
        Play.Run((game, servers) =>
        {
            var hero = Enter(game, servers, "item_hero", Hero);

            // Each piece of the bag: the attributes the stand-in made are those the client makes for its item and quality.
            var bag = InventoryManager.Instance;
            // The six unworn pieces of the bag, as the client holds them after the login.
            Assert.Equal(6, bag.EquipmentAmount());
            for (int i = 0; i < bag.EquipmentAmount(); i++)
            {
                var piece = bag.GetEquipment(i);
                var made = ItemPool.Instance.GetEquipment(piece.ItemId, piece.Quality);
                // Compared by their text, since the made piece and the bag's piece are separate
                // objects.
                Assert.Equal(made.EquipCombatAttribute.ToString(), piece.EquipCombatAttribute.ToString());
                Assert.Equal(made.GetEquipGradeOnForm(), piece.GetEquipGradeOnForm());
            }

            var server = ConnectServer.Instance;
            int mage = hero.Equipments.First(g => g.ItemId == 20501).Id, weapon = hero.Equipments.First(g => g.ItemId == 10601).Id;
            int worn = hero.Roles[0].Slots[0], locked = hero.Equipments.First(g => g.Locked).Id;
            Assert.Equal(800, Ask(game, back => server.GetRoleEquip(1, mage, 1, back)));   // another class's
            Assert.Equal(800, Ask(game, back => server.GetRoleEquip(1, weapon, 5, back)));   // a weapon in the helmet's slot
            Assert.Equal(814, Ask(game, back => server.GetLockEquip(worn, back)));   // worn, not in the bag
            Assert.Equal(800, Ask(game, back => server.GetPartEquipOne(locked, back)));
            // The refused requests left the worn weapon and the bag as they were.
            Assert.Equal(worn, hero.Roles[0].Slots[0]);
            Assert.Equal(6, hero.Equipments.Count(g => !hero.IsWorn(g)));

            // Forging an empty slot (the necklace), or without the stones; a skill past the level's top.
            Assert.Equal(800, Ask(game, back => server.GetRoleLevelUp(1, 2, back)));
            // The server's own stone count is set to zero, so the refusal comes from the server
            // and not from the client's check.
            hero.Items[11] = 0;
            Assert.Equal(811, Ask(game, back => server.GetRoleLevelUp(1, 1, back)));
            Assert.Equal(0, hero.Roles[0].Intensities[0]);
            // The server's skill level is raised past the top directly, so the next level-up must
            // be refused.
            hero.Roles[0].Skills[0][0] = 60;
            Assert.Equal(820, Ask(game, back => server.GetRoleSkillUp(1, 1, back)));
        });
    }
}
