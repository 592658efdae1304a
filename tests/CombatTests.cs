using Assets.Scripts.Core.Manager;
using UnityEngine;
using Xunit;

[Collection("Boot")]
public class CombatTests
{
    // The client's own check before it reports a PvP win: every unit's figures and every hit's damage are not negative,
    // and no hit names a damage index the battle never gave out.
    [Fact]
    public void BattleCheckRefusesNegativeFiguresAndUnknownDamageIndexes()
    {
        Engine.Reset();
        var manager = DamageManager.Instance;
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
        manager.StartBattle();
        var damage = manager.GetFreeDamage();
        var log = manager.GetFreeLog(2, 1, damage.Index + indexOver);
        log.SetLastDamage(lastDamage);
        manager.AddLog(2, log);
        manager.AddData(2, power, taken);
        return manager.IsPassClient();
    }
}
