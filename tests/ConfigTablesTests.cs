/*
 * Fills every public table field of a SerializableSet by reflection, runs Deserializer.Deserialize
 * over it, then checks that each row type's static dictionary holds those same rows. It also
 * checks lookups by key, and that a missing key returns null while logging an error.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfigTablesTests
{
    [Fact]
    public void DeserializeFillsEveryTableAndGetReadsIt()
    {
        var set = ScriptableObject.CreateInstance<SerializableSet>();
        foreach (var field in typeof(SerializableSet).GetFields())
        {
            // Each field is treated as an array of its row type and given one default row, so no
            // table stays empty.
            var rows = Array.CreateInstance(field.FieldType.GetElementType(), 1);
            rows.SetValue(Activator.CreateInstance(field.FieldType.GetElementType()), 0);
            field.SetValue(set, rows);
        }
        // The asserts below expect these rows back in this order, keys 7 then 9.
        set.Achievements = new[] { new AchievementConfig { Id = 7, AchivName = "First blood" }, new AchievementConfig { Id = 9 } };
        set.DuelRobots = new[] { new DuelRobotConfig { Rank = 3 } };

        Deserializer.Deserialize(set);

        foreach (var field in typeof(SerializableSet).GetFields())
        {
            var table = (IDictionary)field.FieldType.GetElementType().GetMethod("GetDictionary").Invoke(null, null);
            Assert.Equal(((Array)field.GetValue(set)).Cast<object>(), table.Values.Cast<object>());
        }
        Assert.Equal("First blood", AchievementConfig.Get(7).AchivName);
        Assert.Equal(new[] { 7, 9 }, AchievementConfig.GetKeys());
        Assert.Equal(set.Achievements, AchievementConfig.GetValues());
        // Rank 3 is the lookup key here, and Get returns the very row instance.
        Assert.Same(set.DuelRobots[0], DuelRobotConfig.Get(3));
        string error = null;
        // The handler is removed right after the miss, so only that lookup's error is caught.
        Action<string, string> onLog = (kind, message) => { if (kind == "Error") error = message; };
        Debug.LogReceived += onLog;
        Assert.Null(AchievementConfig.Get(8));
        Debug.LogReceived -= onLog;
        Assert.Equal("AchievementConfig not contains Id:8", error);
    }
}
