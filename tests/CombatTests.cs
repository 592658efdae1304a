using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.TitleBar;
using GameServer;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.DCamera;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.General;
using Assets.Scripts.Core.Statistic;
using Assets.Scripts.Core.Buffs;

[Collection("Boot")]
public class CombatTests
{
    // The client's own check before it reports a PvP win: every unit's figures and every hit's damage are not negative,
    // and no hit names a damage index the battle never gave out.
    [Fact]
    public void BattleCheckRefusesNegativeFiguresAndUnknownDamageIndexes()
    {
        // Engine.Reset gives fresh singletons, so DamageManager holds no earlier battle.
        Engine.Reset();
        var manager = DamageManager.Instance;
        // Each false case below breaks one rule alone: power, damage taken, the hit's damage, or
        // the index.
        Assert.True(Battle(manager, 9000, 50, 50, 0));
        Assert.False(Battle(manager, -1, 50, 50, 0));
        Assert.False(Battle(manager, 9000, -1, 50, 0));
        Assert.False(Battle(manager, 9000, 50, -1, 0));
        Assert.False(Battle(manager, 9000, 50, 50, 1));
        Assert.True(Battle(manager, 9000, 50, 50, 0));   // a new battle forgets the last one
    }

    // One battle of one hit: the target's power and damage taken, the hit's damage, and its index past the one given out.
    private static bool Battle(DamageManager manager, long power, long taken, long lastDamage, int indexOver)
    {
        // StartBattle drops the last battle's logs and indexes, which is what the final case
        // relies on.
        manager.StartBattle();
        var damage = manager.GetFreeDamage();
        // An indexOver of 0 names the index just given out. Anything above names one never given.
        var log = manager.GetFreeLog(2, 1, damage.Index + indexOver);
        log.SetLastDamage(lastDamage);
        manager.AddLog(2, log);
        manager.AddData(2, power, taken);
        return manager.IsPassClient();
    }
}

// A team of three (data/players.json: cbt_team, a level-80 swordsman, mage and hunter, a wave short of stage 3's boss).
public class CombatGame : KeptPlayerGame
{
    public CombatGame() : base("cbt_team", "secret123", true)   // waves come as fast as the servers answer, in real time
    {
        Play.Notices(Game);
    }
}

/// <summary>
/// This is an empty subclass so IClassFixture gives the leader tests a boot of their own, apart
/// from CombatTeamTests.
/// </summary>
public sealed class CombatLeaderGame : CombatGame
{
}

// Lets the fight run until the condition holds (at most a minute of game time: the speed guard counts fast frames) and
// nothing on the way throws, noting the damage numbers shown, by kind (a skill's name with it).
internal static class Fight
{
    internal static PlayerController Team => PlayerController.Instance;

    internal static void Until(Game game, System.Func<bool> done, Dictionary<string, int> shown = null)
    {
        var errors = new List<string>();
        System.Action<string, string> onLog = (kind, message) => { if (kind == "Exception") errors.Add(message); };
        Debug.LogReceived += onLog;
        // 600 ticks of 0.1 s make 60 s of game time. The loop stops at the first exception logged.
        for (int i = 0; i < 600 && !done() && errors.Count == 0; i++)
        {
            game.Wait(0.1f);
            // Damage numbers are sampled every fifth tick (each half second), and only when a
            // dictionary is passed.
            var pool = shown == null || i % 5 != 0 ? null : GameObject.Find("DamageText");
            for (int j = 0; pool != null && j < pool.transform.childCount; j++)
            {
                var text = pool.transform.GetChild(j);
                if (!text.gameObject.activeSelf) continue;
                // Pooled text names end in digits. Trimming them counts "Hit3" and "Hit17" both
                // under "Hit".
                var kind = text.name.TrimEnd("0123456789".ToCharArray());
                if (kind == "SkillName") kind += ":" + text.GetComponentsInChildren<Text>(true)[0].text;
                // A number still showing at the next sample is counted again, so counts are
                // sightings, not hits.
                shown[kind] = shown.TryGetValue(kind, out var n) ? n + 1 : 1;
            }
        }
        // The handler is removed before the asserts, so a failed assert leaves nothing on the
        // shared Debug event.
        Debug.LogReceived -= onLog;
        Assert.Empty(errors);
        Assert.True(done(), game.Screen());
    }
}

// The game and the team's state on the servers' stand-in, for the classes below.
public abstract class CombatPlay
{
    protected readonly Game _game;
    protected readonly Player _team;

    protected CombatPlay(CombatGame combat)
    {
        _game = combat.Game;
        _team = combat.Servers.PlayerNamed("三英战队");
    }
}

[Collection("Boot")]
public class CombatTeamTests : CombatPlay, IClassFixture<CombatGame>
{
    public CombatTeamTests(CombatGame combat) : base(combat)
    {
    }

    // Game modes, the team, skills, damage numbers, title bars, drops, the virtual players and the stage boss, in one run.
    [Fact]
    public void TeamFightsTheWavesWithSkillsAndDamageNumbersThenTheBossAndGoesOnToTheNextStage()
    {
        Fight.Until(_game, () => GameManager.Instance.CurrentGameMode == GameMode.LevelNormal);
        var players = Fight.Team.GetPlayers().OfType<BasePlayer>().ToList();
        Assert.Equal(new[] { "Warrior", "Wizard", "WitchHunter" }, players.Select(p => p.name.Replace("(Clone)", "")));
        Assert.Contains("\"" + Fight.Team.CombatPower + "\"", _game.Screen());
        // The combat power shown is the sum of the three players'.
        Assert.Equal((long)Fight.Team.CombatPower, players.Sum(p => (long)p.MainPlayerStatus.CombatPower));
        var shown = new Dictionary<string, int>();
        var gold = _team.Gold;
        Fight.Until(_game, () => LevelManager.Instance.IsLevelProgressComplete(), shown);
        Assert.True(shown.Keys.Any(k => k.EndsWith("Damage")), string.Join(" ", shown.Keys));   // the hits' numbers
        Assert.True(shown.Keys.Count(k => k.StartsWith("SkillName:")) >= 3, string.Join(" ", shown.Keys));   // the skills cast
        var bars = Object.FindObjectsOfType<PlayerTitleBar>().Select(b => string.Join("|", b.GetComponentsInChildren<Text>().Select(t => t.text))).ToList();
        Assert.Contains(bars, b => b.Contains("80级 三英战队") && b.Contains("40000"));   // the captain's name, level and HP
        Assert.Contains(Object.FindObjectsOfType<VirtualPlayer>(), v => v.gameObject.activeInHierarchy);

        Play.Press(_game, "OpenMap", "Stage_2#3");                       // now the boss: its mode, then back to the waves
        Fight.Until(_game, () => GameManager.Instance.CurrentGameMode == GameMode.LevelBoss);
        Play.Until(_game, "\"3级  狼王\"");
        var money = _team.Money;
        Fight.Until(_game, () => GameManager.Instance.CurrentGameMode == GameMode.LevelNormal);
        Assert.Contains("\"熔岩峡谷-1\"", Play.Until(_game, "\"距离首领还有10波\""));
        Assert.Equal(4, _team.StageId);
        Assert.Equal(money + 10, _team.Money);                          // stage 3's boss drops 10 diamonds
        Assert.True(_team.Gold > gold);                                  // and coins: dropped, picked up and kept by the server
        Play.Press(_game, "OpenMap", "Stage_2");                         // stage 4's boss before its waves are beaten
        Play.Until(_game, "\"请先击败本关所有怪物\"");
    }
}

[Collection("Boot")]
public class CombatLeaderTests : CombatPlay, IClassFixture<CombatLeaderGame>
{
    public CombatLeaderTests(CombatLeaderGame combat) : base(combat)
    {
        // xUnit builds the class anew for each test, so every test waits here for the waves and
        // all three alive. This includes the test after the one that fells the team.
        Fight.Until(_game, () => GameManager.Instance.CurrentGameMode == GameMode.LevelNormal && Fight.Team.GetAlivePlayers().Count == 3);
    }

    [Fact]
    public void CaptainChosenOnTheLeaderFormLeadsTheTeamAndTheServerKeepsIt()
    {
        Play.Press(_game, "RolePage");
        Assert.True(ModelMaker.Instance.HasModel());                     // the role form's 3D model stage
        Play.Press(_game, "Leader", "Captain2");
        Play.Until(_game, "已将法师设为队长");
        Assert.Equal(2, _team.Captain);
        Assert.Equal("Wizard(Clone)", Fight.Team.MainPlayer.name);
        Assert.Same(Fight.Team.MainPlayer.CacheTransform, Camera.main.GetComponent<TopDownCamera>().Target);   // the camera follows
        Play.Press(_game, "Captain2");                                   // the swordsman back
        Play.Until(_game, "已将战士设为队长");
        Assert.Equal(1, _team.Captain);
    }

    // A fallen captain hands the lead to the next one alive; once all have fallen the stage starts over with all alive.
    [Fact]
    public void FallenCaptainHandsOnTheLeadAndAFallenTeamRevives()
    {
        var captain = Fight.Team.MainPlayer;
        // 10000000 is far above the captain's HP (40000 on his title bar).
        captain.TackDamageDirectly(10000000);
        Assert.False(captain.IsAlive());
        Assert.NotSame(captain, Fight.Team.MainPlayer);
        foreach (var player in Fight.Team.GetAlivePlayers().ToList()) player.TackDamageDirectly(10000000);
        Assert.False(Fight.Team.IsAlive());
        Fight.Until(_game, () => Fight.Team.GetAlivePlayers().Count == 3 && Fight.Team.GetPlayers().All(p => p.IsAlive()));
        Assert.Same(captain, Fight.Team.MainPlayer);
    }

    // The idle fight's kill speed, as GameStatistics measures it wave by wave (ten surveys of ten waves), goes to the servers.
    [Fact]
    public void KillSpeedMeasuredOverAHundredWavesIsKeptByTheServers()
    {
        // Up to 150 samples are taken 0.1 s apart until the servers hold a speed.
        for (int i = 0; i < 150 && _team.StageSpeed == 0; i++)
        {
            SingletonObject<GameStatistics>.Instance.CheckAddSample();   // as LevelNormalMode.SpawnEnemy at each wave
            _game.Wait(0.1f);
        }
        Assert.True(_team.StageSpeed > 0);
        // The client's own figure matches the one the servers kept.
        Assert.Equal(_team.StageSpeed, (int)DataManager.Instance.PlayerData.PlayerVelocityPerHour);
    }

    // Crit and dodge chances by the level constant (RoleAttributes' Lcc 1000): CrtNum 50 and AgiNum 100 give about 5% and
    // 9%, far below their caps (0.99, 0.8).
    [Fact]
    public void PlayersCritAndDodgeRarely()
    {
        foreach (var status in Fight.Team.GetPlayers().OfType<BasePlayer>().Select(p => p.MainPlayerStatus))
        {
            Assert.Equal(1000f, status.GetLcc());
            Assert.InRange((float)status.Crt, 0.04f, 0.06f);
            Assert.InRange((float)status.Agi, 0.08f, 0.1f);
        }
    }

    // Crit rate from the level constant (RoleAttributes' Lcc, at least 1), a crit buff adding to it up to its cap and
    // leaving at its end; damage bonuses adding up and leaving one by one; an invincible buff.
    [Fact]
    public void BuffsStackUpToTheirCapsAndEndOnTime()
    {
        var status = Fight.Team.MainPlayer.MainPlayerStatus;
        // With Lcc 1000, 50 / 1050 is about 0.0476.
        var crt = 50f / (50f + System.Math.Max(status.GetLcc(), 1f));   // CrtNum 50
        Assert.Equal(crt, status.Crt, 4);
        // This buff lasts 1 second and adds 1.0 to the crit rate, which is cut to the cap.
        status.AddBuff(SingletonObject<BuffPool>.Instance.GetCrtBaseAdditionBuff(1, 1f));
        Assert.Equal(0.99f, status.Crt, 4);                              // CombatSetting.MaxCrtOrCrtDef
        status.AddBuff(SingletonObject<BuffPool>.Instance.GetDamageBonusBuff(1, 0.5f));
        status.AddBuff(SingletonObject<BuffPool>.Instance.GetDamageBonusBuff(3, 0.3f));
        // The two bonuses add up: 0.5 + 0.3 = 0.8.
        Assert.Equal(0.8f, status.DamageBonus, 4);
        status.AddBuff(SingletonObject<BuffPool>.Instance.GetInvincibleBuff(3));
        // 1.5 s ends the 1-second buffs but not the 3-second ones.
        _game.Wait(1.5f);
        Assert.Equal(crt, status.Crt, 4);                                // the first ones have ended
        Assert.Equal(0.3f, status.DamageBonus, 4);
        Fight.Team.MainPlayer.TackDamageDirectly(10000000);
        Assert.True(Fight.Team.MainPlayer.IsAlive());
        // By 3.5 s in, the 3-second bonus and the invincibility have ended.
        _game.Wait(2);
        Assert.Equal(0f, status.DamageBonus, 4);
        Assert.False(status.IsInvincible());
    }

    // A stun stops the player's animator for its time; the state after it starts the animator again and he fights on.
    [Fact]
    public void AStunnedPlayerFightsOnAfterTheStun()
    {
        var player = Fight.Team.MainPlayer;
        Animator animator = null;
        Fight.Until(_game, () => (animator = player.GetComponentInChildren<Animator>()) != null);   // the model loaded
        var mate = Fight.Team.GetPlayers().OfType<BasePlayer>().First(p => p != player).MainPlayerStatus;
        var damage = DamageManager.Instance.GetFreeDamage();
        damage.Reset(mate, mate.MainAttribute, 1, null, 0, 0, 1f);   // no damage, a second's stun
        // Up to 20 hits are tried, since a single hit may be dodged (about 9%).
        for (int i = 0; i < 20 && animator.enabled; i++) player.TakeDamage(damage);   // the player may dodge
        Assert.False(animator.enabled);
        Fight.Until(_game, () => animator.enabled);
    }

    // The king weapon's config buff at level 2: DataFix's fixed attack and HP for the class, then Data's (type, value) pairs,
    // every main attribute (attack, defence, HP) +4% and every sub attribute +2%, as the arena's weapon page shows them.
    [Fact]
    public void KingWeaponAddsItsFixedValuesThenItsPercentages()
    {
        var role = Fight.Team.MainPlayer.RoleData;
        var level = role.KingWeaponLevel;
        // Level 2 is set only for Init and then restored, so the running game's role data is left
        // as it was.
        role.KingWeaponLevel = 2;
        var buff = new KingWeaponBuff();
        buff.Init(role);
        role.KingWeaponLevel = level;
        var attribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
        attribute.Atk = 1000;
        attribute.Def = 500;
        attribute.MaxHp = 10000;
        attribute.CrtNum = 100;
        buff.DotBuff(ref attribute);
        Assert.Equal(1248, (int)attribute.Atk);       // (1000 + 200) x 1.04
        // 500 x 1.04 = 520, with no fixed defence added.
        Assert.Equal(520, (int)attribute.Def);
        Assert.Equal(11440L, (long)attribute.MaxHp);  // (10000 + 1000) x 1.04
        // A sub attribute: 100 x 1.02 = 102.
        Assert.Equal(102, (int)attribute.CrtNum);
    }
}
