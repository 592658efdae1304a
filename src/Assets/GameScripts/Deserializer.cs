/// <summary>
/// Replaces the contents of many config lookup tables with the records carried by one
/// SerializableSet. Deserialize handles one array at a time: it empties the matching config class's
/// dictionary through GetDictionary, then adds each element of the array under a key read from that
/// element. The key is usually Id, but a few tables use Rank, Time, HeadId, PresetId or RewardID.
/// The method returns nothing; callers see the new data only through the config classes'
/// dictionaries. The blocks run in a fixed sequence, so an exception in one leaves the earlier
/// tables replaced, the failing table cleared or partly filled, and the later tables holding what
/// they held before the call.
/// </summary>
public class Deserializer
{
    /// <summary>
    /// Holds no state and does no work. Deserialize is static, so callers can invoke it without
    /// creating an instance.
    /// </summary>
    public Deserializer()
    {
    }
    /// <summary>
    /// Expects set and every array it exposes to be non-null. If set is null, the AchievementConfig
    /// table is still cleared before the first Length read throws NullReferenceException. That
    /// table ends up empty while every other table keeps its old rows. A null array behaves the
    /// same way for its own block: its table is cleared, then the Length read throws and no later
    /// block runs.
    /// </summary>
    public static void Deserialize(SerializableSet set)
    {
        // Emptying the table before adding is what lets the method run more than once. Add throws
        // on a key already present, so without this Clear a second call with the same data would
        // stop at the first achievement. It also drops rows whose Id is absent from the new set,
        // so the table mirrors the incoming array instead of merging with it.
        AchievementConfig.GetDictionary().Clear();
        // length is read once, before the first pass. An empty Achievements array skips the loop
        // entirely. The table is then left empty after the Clear above, rather than keeping the
        // previous load's rows.
        for (int i = 0, length = set.Achievements.Length; i < length; i++)
        {
            // Add rejects a key that is already present with an ArgumentException, where the
            // indexer would overwrite it. With Ids 5 and 9, the table ends with exactly those two
            // keys. With Ids 5 and 5, the second Add throws: this table keeps only the first
            // record, and every later table keeps its old contents.
            AchievementConfig.GetDictionary().Add(set.Achievements[i].Id, set.Achievements[i]);
        }
        AchivRequireConfig.GetDictionary().Clear();
        // Each block declares its own i and length inside the for statement. That scoping is why
        // the same names can repeat block after block without clashing.
        for (int i = 0, length = set.AchivRequires.Length; i < length; i++)
        {
            // No block reads any other table, so the order of the blocks carries no data
            // dependency. Moving a block changes only which tables are already replaced if an
            // exception ends the method early.
            AchivRequireConfig.GetDictionary().Add(set.AchivRequires[i].Id, set.AchivRequires[i]);
        }
        ActivityConfig.GetDictionary().Clear();
        // The array property names are used exactly as the set exposes them. The loop reads
        // Activitys for its Length and again on each pass for the element it adds.
        for (int i = 0, length = set.Activitys.Length; i < length; i++)
        {
            // The key comes from the element itself, not from its position in the array. A record
            // at index 0 with Id 40 is stored under 40. Gaps or unsorted Ids in the array are
            // fine, as long as no two records share an Id.
            ActivityConfig.GetDictionary().Add(set.Activitys[i].Id, set.Activitys[i]);
        }
        // A new table needs both halves of this pattern: the Clear line and the loop. Without the
        // Clear, the second call to Deserialize would throw on that table's first key, because Add
        // finds the key from the earlier load.
        ActivityBoardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActivityBoards.Length; i < length; i++)
        {
            ActivityBoardConfig.GetDictionary().Add(set.ActivityBoards[i].Id, set.ActivityBoards[i]);
        }
        ActivityFestivalConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActivityFestivals.Length; i < length; i++)
        {
            ActivityFestivalConfig.GetDictionary().Add(set.ActivityFestivals[i].Id, set.ActivityFestivals[i]);
        }
        ActivityMergeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActivityMerges.Length; i < length; i++)
        {
            ActivityMergeConfig.GetDictionary().Add(set.ActivityMerges[i].Id, set.ActivityMerges[i]);
        }
        ActivityStartConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActivityStarts.Length; i < length; i++)
        {
            ActivityStartConfig.GetDictionary().Add(set.ActivityStarts[i].Id, set.ActivityStarts[i]);
        }
        ActivityWeekConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActivityWeeks.Length; i < length; i++)
        {
            // Nothing here validates or converts any field other than reading the key. Any check
            // on record contents has to happen when the set is built or when the table is read.
            ActivityWeekConfig.GetDictionary().Add(set.ActivityWeeks[i].Id, set.ActivityWeeks[i]);
        }
        Actv10StoreConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Actv10Stores.Length; i < length; i++)
        {
            Actv10StoreConfig.GetDictionary().Add(set.Actv10Stores[i].Id, set.Actv10Stores[i]);
        }
        // The Clear runs even when Actv11Boards holds the same records as the last load. The
        // method never compares old and new contents, so each table is rebuilt in full on every
        // call.
        Actv11BoardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Actv11Boards.Length; i < length; i++)
        {
            Actv11BoardConfig.GetDictionary().Add(set.Actv11Boards[i].Id, set.Actv11Boards[i]);
        }
        ActvConsumeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvConsumes.Length; i < length; i++)
        {
            ActvConsumeConfig.GetDictionary().Add(set.ActvConsumes[i].Id, set.ActvConsumes[i]);
        }
        ActvDayDayPayConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvDayDayPays.Length; i < length; i++)
        {
            ActvDayDayPayConfig.GetDictionary().Add(set.ActvDayDayPays[i].Id, set.ActvDayDayPays[i]);
        }
        ActvDrawCardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvDrawCards.Length; i < length; i++)
        {
            ActvDrawCardConfig.GetDictionary().Add(set.ActvDrawCards[i].Id, set.ActvDrawCards[i]);
        }
        ActvLimExchConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvLimExchs.Length; i < length; i++)
        {
            ActvLimExchConfig.GetDictionary().Add(set.ActvLimExchs[i].Id, set.ActvLimExchs[i]);
        }
        ActvLimStandConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvLimStands.Length; i < length; i++)
        {
            ActvLimStandConfig.GetDictionary().Add(set.ActvLimStands[i].Id, set.ActvLimStands[i]);
        }
        ActvLoginTotalConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvLoginTotals.Length; i < length; i++)
        {
            ActvLoginTotalConfig.GetDictionary().Add(set.ActvLoginTotals[i].Id, set.ActvLoginTotals[i]);
        }
        ActvOnSaleConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvOnSales.Length; i < length; i++)
        {
            ActvOnSaleConfig.GetDictionary().Add(set.ActvOnSales[i].Id, set.ActvOnSales[i]);
        }
        ActvPayTotalConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvPayTotals.Length; i < length; i++)
        {
            ActvPayTotalConfig.GetDictionary().Add(set.ActvPayTotals[i].Id, set.ActvPayTotals[i]);
        }
        // The block's work grows linearly with its array: one Clear, then one key read and one Add
        // for each element of ActvRoulettes.
        ActvRouletteConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ActvRoulettes.Length; i < length; i++)
        {
            ActvRouletteConfig.GetDictionary().Add(set.ActvRoulettes[i].Id, set.ActvRoulettes[i]);
        }
        // If ArenaRewards were null, the Length read in this for statement would throw right after
        // the Clear above. The ArenaReward table would then be empty, while ArenaScore and every
        // table after it still held its rows from before the call.
        ArenaRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ArenaRewards.Length; i < length; i++)
        {
            ArenaRewardConfig.GetDictionary().Add(set.ArenaRewards[i].Id, set.ArenaRewards[i]);
        }
        ArenaScoreConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ArenaScores.Length; i < length; i++)
        {
            ArenaScoreConfig.GetDictionary().Add(set.ArenaScores[i].Id, set.ArenaScores[i]);
        }
        AttrConstConfig.GetDictionary().Clear();
        for (int i = 0, length = set.AttrConsts.Length; i < length; i++)
        {
            AttrConstConfig.GetDictionary().Add(set.AttrConsts[i].Id, set.AttrConsts[i]);
        }
        BossGrowthConfig.GetDictionary().Clear();
        for (int i = 0, length = set.BossGrowths.Length; i < length; i++)
        {
            BossGrowthConfig.GetDictionary().Add(set.BossGrowths[i].Id, set.BossGrowths[i]);
        }
        BossGrowthRankRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.BossGrowthRankRewards.Length; i < length; i++)
        {
            BossGrowthRankRewardConfig.GetDictionary().Add(set.BossGrowthRankRewards[i].Id, set.BossGrowthRankRewards[i]);
        }
        BossInfiniteConfig.GetDictionary().Clear();
        for (int i = 0, length = set.BossInfinites.Length; i < length; i++)
        {
            BossInfiniteConfig.GetDictionary().Add(set.BossInfinites[i].Id, set.BossInfinites[i]);
        }
        // BossInfiniteDamageRewardConfig and BossInfiniteRankRewardConfig are filled from separate
        // arrays into separate tables. An Id that appears in both is not a duplicate, because Add
        // only checks keys within the one dictionary it is called on.
        BossInfiniteDamageRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.BossInfiniteDamageRewards.Length; i < length; i++)
        {
            BossInfiniteDamageRewardConfig.GetDictionary().Add(set.BossInfiniteDamageRewards[i].Id, set.BossInfiniteDamageRewards[i]);
        }
        BossInfiniteRankRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.BossInfiniteRankRewards.Length; i < length; i++)
        {
            BossInfiniteRankRewardConfig.GetDictionary().Add(set.BossInfiniteRankRewards[i].Id, set.BossInfiniteRankRewards[i]);
        }
        BossSkillConfig.GetDictionary().Clear();
        for (int i = 0, length = set.BossSkills.Length; i < length; i++)
        {
            BossSkillConfig.GetDictionary().Add(set.BossSkills[i].Id, set.BossSkills[i]);
        }
        // Once this loop completes, the Bubble table's entry count equals set.Bubbles.Length. Each
        // successful Add inserts exactly one new key, and any clash throws instead of being
        // skipped.
        BubbleConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Bubbles.Length; i < length; i++)
        {
            BubbleConfig.GetDictionary().Add(set.Bubbles[i].Id, set.Bubbles[i]);
        }
        ChannelConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Channels.Length; i < length; i++)
        {
            ChannelConfig.GetDictionary().Add(set.Channels[i].Id, set.Channels[i]);
        }
        ChapterConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Chapters.Length; i < length; i++)
        {
            ChapterConfig.GetDictionary().Add(set.Chapters[i].Id, set.Chapters[i]);
        }
        CheatDetecConfig.GetDictionary().Clear();
        for (int i = 0, length = set.CheatDetecs.Length; i < length; i++)
        {
            CheatDetecConfig.GetDictionary().Add(set.CheatDetecs[i].Id, set.CheatDetecs[i]);
        }
        CheatNameConfig.GetDictionary().Clear();
        for (int i = 0, length = set.CheatNames.Length; i < length; i++)
        {
            CheatNameConfig.GetDictionary().Add(set.CheatNames[i].Id, set.CheatNames[i]);
        }
        // Defend and DefendReward are independent tables. While this block runs, the DefendReward
        // rows are still the ones from the previous load, and they stay until the next block
        // clears them. Code that reads tables during the call can therefore see a mix of new and
        // old data.
        DefendConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Defends.Length; i < length; i++)
        {
            DefendConfig.GetDictionary().Add(set.Defends[i].Id, set.Defends[i]);
        }
        DefendRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DefendRewards.Length; i < length; i++)
        {
            DefendRewardConfig.GetDictionary().Add(set.DefendRewards[i].Id, set.DefendRewards[i]);
        }
        DuelRankRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DuelRankRewards.Length; i < length; i++)
        {
            DuelRankRewardConfig.GetDictionary().Add(set.DuelRankRewards[i].Id, set.DuelRankRewards[i]);
        }
        DuelRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DuelRewards.Length; i < length; i++)
        {
            DuelRewardConfig.GetDictionary().Add(set.DuelRewards[i].Id, set.DuelRewards[i]);
        }
        DuelRobotConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DuelRobots.Length; i < length; i++)
        {
            // DuelRobotConfig is keyed by each record's Rank, not by an Id, so lookups into this
            // table go by rank. Two robot records with the same Rank make Add throw, even if their
            // other fields differ.
            DuelRobotConfig.GetDictionary().Add(set.DuelRobots[i].Rank, set.DuelRobots[i]);
        }
        DuelScoreConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DuelScores.Length; i < length; i++)
        {
            DuelScoreConfig.GetDictionary().Add(set.DuelScores[i].Id, set.DuelScores[i]);
        }
        DungeonConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Dungeons.Length; i < length; i++)
        {
            DungeonConfig.GetDictionary().Add(set.Dungeons[i].Id, set.Dungeons[i]);
        }
        DungeonEquipmentConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DungeonEquipments.Length; i < length; i++)
        {
            DungeonEquipmentConfig.GetDictionary().Add(set.DungeonEquipments[i].Id, set.DungeonEquipments[i]);
        }
        DungeonFeatherConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DungeonFeathers.Length; i < length; i++)
        {
            DungeonFeatherConfig.GetDictionary().Add(set.DungeonFeathers[i].Id, set.DungeonFeathers[i]);
        }
        DungeonGoldConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DungeonGolds.Length; i < length; i++)
        {
            DungeonGoldConfig.GetDictionary().Add(set.DungeonGolds[i].Id, set.DungeonGolds[i]);
        }
        DungeonItemConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DungeonItems.Length; i < length; i++)
        {
            DungeonItemConfig.GetDictionary().Add(set.DungeonItems[i].Id, set.DungeonItems[i]);
        }
        // A DungeonVips array of three records with Ids 1, 2 and 3 leaves the table with exactly
        // those three keys. The number of rows the previous load held makes no difference.
        DungeonVipConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DungeonVips.Length; i < length; i++)
        {
            DungeonVipConfig.GetDictionary().Add(set.DungeonVips[i].Id, set.DungeonVips[i]);
        }
        DynamicDiffConfig.GetDictionary().Clear();
        for (int i = 0, length = set.DynamicDiffs.Length; i < length; i++)
        {
            DynamicDiffConfig.GetDictionary().Add(set.DynamicDiffs[i].Id, set.DynamicDiffs[i]);
        }
        EffectConfigConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EffectConfigs.Length; i < length; i++)
        {
            EffectConfigConfig.GetDictionary().Add(set.EffectConfigs[i].Id, set.EffectConfigs[i]);
        }
        EmblemConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Emblems.Length; i < length; i++)
        {
            EmblemConfig.GetDictionary().Add(set.Emblems[i].Id, set.Emblems[i]);
        }
        EmblemLevelConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EmblemLevels.Length; i < length; i++)
        {
            EmblemLevelConfig.GetDictionary().Add(set.EmblemLevels[i].Id, set.EmblemLevels[i]);
        }
        EndlessTowerConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EndlessTowers.Length; i < length; i++)
        {
            EndlessTowerConfig.GetDictionary().Add(set.EndlessTowers[i].Id, set.EndlessTowers[i]);
        }
        // EquipmentConfig and the equipment tables that follow each get their own Clear and loop.
        // An exception in one of them leaves the earlier ones already replaced and the later ones
        // unchanged.
        EquipmentConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Equipments.Length; i < length; i++)
        {
            EquipmentConfig.GetDictionary().Add(set.Equipments[i].Id, set.Equipments[i]);
        }
        EquipmentAttrConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EquipmentAttrs.Length; i < length; i++)
        {
            EquipmentAttrConfig.GetDictionary().Add(set.EquipmentAttrs[i].Id, set.EquipmentAttrs[i]);
        }
        EquipmentLevelConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EquipmentLevels.Length; i < length; i++)
        {
            EquipmentLevelConfig.GetDictionary().Add(set.EquipmentLevels[i].Id, set.EquipmentLevels[i]);
        }
        EquipmentQualityConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EquipmentQualitys.Length; i < length; i++)
        {
            EquipmentQualityConfig.GetDictionary().Add(set.EquipmentQualitys[i].Id, set.EquipmentQualitys[i]);
        }
        EquipmentSlotConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EquipmentSlots.Length; i < length; i++)
        {
            EquipmentSlotConfig.GetDictionary().Add(set.EquipmentSlots[i].Id, set.EquipmentSlots[i]);
        }
        EquipRuleConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EquipRules.Length; i < length; i++)
        {
            EquipRuleConfig.GetDictionary().Add(set.EquipRules[i].Id, set.EquipRules[i]);
        }
        EscortConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Escorts.Length; i < length; i++)
        {
            EscortConfig.GetDictionary().Add(set.Escorts[i].Id, set.Escorts[i]);
        }
        EscortPrestigeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EscortPrestiges.Length; i < length; i++)
        {
            EscortPrestigeConfig.GetDictionary().Add(set.EscortPrestiges[i].Id, set.EscortPrestiges[i]);
        }
        EscortRefreshConfig.GetDictionary().Clear();
        for (int i = 0, length = set.EscortRefreshs.Length; i < length; i++)
        {
            EscortRefreshConfig.GetDictionary().Add(set.EscortRefreshs[i].Id, set.EscortRefreshs[i]);
        }
        ExcaliburConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Excaliburs.Length; i < length; i++)
        {
            ExcaliburConfig.GetDictionary().Add(set.Excaliburs[i].Id, set.Excaliburs[i]);
        }
        ExcaliburQuestConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ExcaliburQuests.Length; i < length; i++)
        {
            ExcaliburQuestConfig.GetDictionary().Add(set.ExcaliburQuests[i].Id, set.ExcaliburQuests[i]);
        }
        ExtendedBackpackConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ExtendedBackpacks.Length; i < length; i++)
        {
            // ExtendedBackpackConfig uses each record's Time field as its key, so the table holds
            // at most one record per Time value. A second record with an equal Time throws instead
            // of replacing the first.
            ExtendedBackpackConfig.GetDictionary().Add(set.ExtendedBackpacks[i].Time, set.ExtendedBackpacks[i]);
        }
        FindBackConfig.GetDictionary().Clear();
        for (int i = 0, length = set.FindBacks.Length; i < length; i++)
        {
            FindBackConfig.GetDictionary().Add(set.FindBacks[i].Id, set.FindBacks[i]);
        }
        ForgeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Forges.Length; i < length; i++)
        {
            ForgeConfig.GetDictionary().Add(set.Forges[i].Id, set.Forges[i]);
        }
        ForgeGemConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ForgeGems.Length; i < length; i++)
        {
            ForgeGemConfig.GetDictionary().Add(set.ForgeGems[i].Id, set.ForgeGems[i]);
        }
        ForgeGemPeakConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ForgeGemPeaks.Length; i < length; i++)
        {
            ForgeGemPeakConfig.GetDictionary().Add(set.ForgeGemPeaks[i].Id, set.ForgeGemPeaks[i]);
        }
        ForgeStarConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ForgeStars.Length; i < length; i++)
        {
            ForgeStarConfig.GetDictionary().Add(set.ForgeStars[i].Id, set.ForgeStars[i]);
        }
        // Only the key is read from each record; the record itself is stored as the value. A
        // lookup in this table returns the ForgeStrengthens element with all of its fields.
        ForgeStrengthenConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ForgeStrengthens.Length; i < length; i++)
        {
            ForgeStrengthenConfig.GetDictionary().Add(set.ForgeStrengthens[i].Id, set.ForgeStrengthens[i]);
        }
        ForgeWingConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ForgeWings.Length; i < length; i++)
        {
            ForgeWingConfig.GetDictionary().Add(set.ForgeWings[i].Id, set.ForgeWings[i]);
        }
        ForgeWingEvolutionConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ForgeWingEvolutions.Length; i < length; i++)
        {
            ForgeWingEvolutionConfig.GetDictionary().Add(set.ForgeWingEvolutions[i].Id, set.ForgeWingEvolutions[i]);
        }
        FundConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Funds.Length; i < length; i++)
        {
            FundConfig.GetDictionary().Add(set.Funds[i].Id, set.Funds[i]);
        }
        // GameConfigConfig is filled by the same Clear-then-Add pattern as every Id-keyed table,
        // with nothing in this method treating it differently.
        GameConfigConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GameConfigs.Length; i < length; i++)
        {
            GameConfigConfig.GetDictionary().Add(set.GameConfigs[i].Id, set.GameConfigs[i]);
        }
        GodSuitConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GodSuits.Length; i < length; i++)
        {
            GodSuitConfig.GetDictionary().Add(set.GodSuits[i].Id, set.GodSuits[i]);
        }
        GodWeaponConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GodWeapons.Length; i < length; i++)
        {
            GodWeaponConfig.GetDictionary().Add(set.GodWeapons[i].Id, set.GodWeapons[i]);
        }
        GuildBattleChestConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildBattleChests.Length; i < length; i++)
        {
            GuildBattleChestConfig.GetDictionary().Add(set.GuildBattleChests[i].Id, set.GuildBattleChests[i]);
        }
        GuildBattleInspireConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildBattleInspires.Length; i < length; i++)
        {
            GuildBattleInspireConfig.GetDictionary().Add(set.GuildBattleInspires[i].Id, set.GuildBattleInspires[i]);
        }
        GuildBattleParamConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildBattleParams.Length; i < length; i++)
        {
            GuildBattleParamConfig.GetDictionary().Add(set.GuildBattleParams[i].Id, set.GuildBattleParams[i]);
        }
        GuildBattleRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildBattleRewards.Length; i < length; i++)
        {
            GuildBattleRewardConfig.GetDictionary().Add(set.GuildBattleRewards[i].Id, set.GuildBattleRewards[i]);
        }
        // A GuildBattleScores array with Ids 10, 20 and 10 throws on the third element. The table
        // is left with the records for 10 and 20, and every table from GuildDungeon onward keeps
        // its old rows.
        GuildBattleScoreConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildBattleScores.Length; i < length; i++)
        {
            GuildBattleScoreConfig.GetDictionary().Add(set.GuildBattleScores[i].Id, set.GuildBattleScores[i]);
        }
        GuildDungeonConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildDungeons.Length; i < length; i++)
        {
            GuildDungeonConfig.GetDictionary().Add(set.GuildDungeons[i].Id, set.GuildDungeons[i]);
        }
        GuildDungeonRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildDungeonRewards.Length; i < length; i++)
        {
            GuildDungeonRewardConfig.GetDictionary().Add(set.GuildDungeonRewards[i].Id, set.GuildDungeonRewards[i]);
        }
        GuildIconConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildIcons.Length; i < length; i++)
        {
            GuildIconConfig.GetDictionary().Add(set.GuildIcons[i].Id, set.GuildIcons[i]);
        }
        GuildMsgConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildMsgs.Length; i < length; i++)
        {
            GuildMsgConfig.GetDictionary().Add(set.GuildMsgs[i].Id, set.GuildMsgs[i]);
        }
        GuildNoticeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildNotices.Length; i < length; i++)
        {
            GuildNoticeConfig.GetDictionary().Add(set.GuildNotices[i].Id, set.GuildNotices[i]);
        }
        GuildRandNameConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildRandNames.Length; i < length; i++)
        {
            GuildRandNameConfig.GetDictionary().Add(set.GuildRandNames[i].Id, set.GuildRandNames[i]);
        }
        GuildShopConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildShops.Length; i < length; i++)
        {
            GuildShopConfig.GetDictionary().Add(set.GuildShops[i].Id, set.GuildShops[i]);
        }
        GuildSkillConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildSkills.Length; i < length; i++)
        {
            GuildSkillConfig.GetDictionary().Add(set.GuildSkills[i].Id, set.GuildSkills[i]);
        }
        GuildTaskConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildTasks.Length; i < length; i++)
        {
            GuildTaskConfig.GetDictionary().Add(set.GuildTasks[i].Id, set.GuildTasks[i]);
        }
        GuildTributeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildTributes.Length; i < length; i++)
        {
            GuildTributeConfig.GetDictionary().Add(set.GuildTributes[i].Id, set.GuildTributes[i]);
        }
        GuildUpgradeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.GuildUpgrades.Length; i < length; i++)
        {
            GuildUpgradeConfig.GetDictionary().Add(set.GuildUpgrades[i].Id, set.GuildUpgrades[i]);
        }
        HeadIconConfig.GetDictionary().Clear();
        for (int i = 0, length = set.HeadIcons.Length; i < length; i++)
        {
            // HeadIconConfig is keyed by HeadId. Each record's HeadId must be unique within
            // HeadIcons, and any Id field the record may have plays no part in the key.
            HeadIconConfig.GetDictionary().Add(set.HeadIcons[i].HeadId, set.HeadIcons[i]);
        }
        InfoConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Infos.Length; i < length; i++)
        {
            InfoConfig.GetDictionary().Add(set.Infos[i].Id, set.Infos[i]);
        }
        InfoPrefabConfig.GetDictionary().Clear();
        for (int i = 0, length = set.InfoPrefabs.Length; i < length; i++)
        {
            InfoPrefabConfig.GetDictionary().Add(set.InfoPrefabs[i].Id, set.InfoPrefabs[i]);
        }
        IntensifyConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Intensifys.Length; i < length; i++)
        {
            IntensifyConfig.GetDictionary().Add(set.Intensifys[i].Id, set.Intensifys[i]);
        }
        IntensifyAnticipateConfig.GetDictionary().Clear();
        for (int i = 0, length = set.IntensifyAnticipates.Length; i < length; i++)
        {
            IntensifyAnticipateConfig.GetDictionary().Add(set.IntensifyAnticipates[i].Id, set.IntensifyAnticipates[i]);
        }
        IntensifyAppraiseConfig.GetDictionary().Clear();
        for (int i = 0, length = set.IntensifyAppraises.Length; i < length; i++)
        {
            IntensifyAppraiseConfig.GetDictionary().Add(set.IntensifyAppraises[i].Id, set.IntensifyAppraises[i]);
        }
        ItemConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Items.Length; i < length; i++)
        {
            // ItemConfig is emptied and refilled like the others. Between its Clear and the end of
            // its loop, the table holds only the items added so far, so a read at that point would
            // find fewer items than the set carries.
            ItemConfig.GetDictionary().Add(set.Items[i].Id, set.Items[i]);
        }
        ItemChestConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ItemChests.Length; i < length; i++)
        {
            ItemChestConfig.GetDictionary().Add(set.ItemChests[i].Id, set.ItemChests[i]);
        }
        ItemHeaderConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ItemHeaders.Length; i < length; i++)
        {
            ItemHeaderConfig.GetDictionary().Add(set.ItemHeaders[i].Id, set.ItemHeaders[i]);
        }
        ItemTitleConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ItemTitles.Length; i < length; i++)
        {
            ItemTitleConfig.GetDictionary().Add(set.ItemTitles[i].Id, set.ItemTitles[i]);
        }
        ItemTokenConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ItemTokens.Length; i < length; i++)
        {
            ItemTokenConfig.GetDictionary().Add(set.ItemTokens[i].Id, set.ItemTokens[i]);
        }
        ItemUseConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ItemUses.Length; i < length; i++)
        {
            ItemUseConfig.GetDictionary().Add(set.ItemUses[i].Id, set.ItemUses[i]);
        }
        KingShopConfig.GetDictionary().Clear();
        for (int i = 0, length = set.KingShops.Length; i < length; i++)
        {
            KingShopConfig.GetDictionary().Add(set.KingShops[i].Id, set.KingShops[i]);
        }
        LimitGiftConfig.GetDictionary().Clear();
        for (int i = 0, length = set.LimitGifts.Length; i < length; i++)
        {
            LimitGiftConfig.GetDictionary().Add(set.LimitGifts[i].Id, set.LimitGifts[i]);
        }
        LoginRndName1Config.GetDictionary().Clear();
        for (int i = 0, length = set.LoginRndName1s.Length; i < length; i++)
        {
            // LoginRndName1Config and LoginRndName2Config are separate tables fed by separate
            // arrays. Clearing one leaves the other untouched until its own block runs.
            LoginRndName1Config.GetDictionary().Add(set.LoginRndName1s[i].Id, set.LoginRndName1s[i]);
        }
        LoginRndName2Config.GetDictionary().Clear();
        for (int i = 0, length = set.LoginRndName2s.Length; i < length; i++)
        {
            LoginRndName2Config.GetDictionary().Add(set.LoginRndName2s[i].Id, set.LoginRndName2s[i]);
        }
        MainQuestConfig.GetDictionary().Clear();
        for (int i = 0, length = set.MainQuests.Length; i < length; i++)
        {
            MainQuestConfig.GetDictionary().Add(set.MainQuests[i].Id, set.MainQuests[i]);
        }
        MainQuestLeadConfig.GetDictionary().Clear();
        for (int i = 0, length = set.MainQuestLeads.Length; i < length; i++)
        {
            MainQuestLeadConfig.GetDictionary().Add(set.MainQuestLeads[i].Id, set.MainQuestLeads[i]);
        }
        MonsterConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Monsters.Length; i < length; i++)
        {
            MonsterConfig.GetDictionary().Add(set.Monsters[i].Id, set.Monsters[i]);
        }
        MysteriousMonthConfig.GetDictionary().Clear();
        for (int i = 0, length = set.MysteriousMonths.Length; i < length; i++)
        {
            MysteriousMonthConfig.GetDictionary().Add(set.MysteriousMonths[i].Id, set.MysteriousMonths[i]);
        }
        MysteriousStoreConfig.GetDictionary().Clear();
        for (int i = 0, length = set.MysteriousStores.Length; i < length; i++)
        {
            MysteriousStoreConfig.GetDictionary().Add(set.MysteriousStores[i].Id, set.MysteriousStores[i]);
        }
        OfflineExpConfig.GetDictionary().Clear();
        for (int i = 0, length = set.OfflineExps.Length; i < length; i++)
        {
            OfflineExpConfig.GetDictionary().Add(set.OfflineExps[i].Id, set.OfflineExps[i]);
        }
        OnlineRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.OnlineRewards.Length; i < length; i++)
        {
            OnlineRewardConfig.GetDictionary().Add(set.OnlineRewards[i].Id, set.OnlineRewards[i]);
        }
        PayConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Pays.Length; i < length; i++)
        {
            // PayConfig, PayCrystalConfig and PayProductConfig are rebuilt one after another. If
            // PayCrystals holds a repeated Id, the Pay table is already new, the PayCrystal table
            // is partly filled, and PayProduct still holds the old rows.
            PayConfig.GetDictionary().Add(set.Pays[i].Id, set.Pays[i]);
        }
        PayCrystalConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PayCrystals.Length; i < length; i++)
        {
            PayCrystalConfig.GetDictionary().Add(set.PayCrystals[i].Id, set.PayCrystals[i]);
        }
        PayProductConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PayProducts.Length; i < length; i++)
        {
            PayProductConfig.GetDictionary().Add(set.PayProducts[i].Id, set.PayProducts[i]);
        }
        PeakArenaChestConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PeakArenaChests.Length; i < length; i++)
        {
            PeakArenaChestConfig.GetDictionary().Add(set.PeakArenaChests[i].Id, set.PeakArenaChests[i]);
        }
        PeakShopConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PeakShops.Length; i < length; i++)
        {
            PeakShopConfig.GetDictionary().Add(set.PeakShops[i].Id, set.PeakShops[i]);
        }
        PetConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Pets.Length; i < length; i++)
        {
            PetConfig.GetDictionary().Add(set.Pets[i].Id, set.Pets[i]);
        }
        PetCostConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PetCosts.Length; i < length; i++)
        {
            PetCostConfig.GetDictionary().Add(set.PetCosts[i].Id, set.PetCosts[i]);
        }
        PetExchangeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PetExchanges.Length; i < length; i++)
        {
            PetExchangeConfig.GetDictionary().Add(set.PetExchanges[i].Id, set.PetExchanges[i]);
        }
        PetSkillConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PetSkills.Length; i < length; i++)
        {
            PetSkillConfig.GetDictionary().Add(set.PetSkills[i].Id, set.PetSkills[i]);
        }
        PreLoadConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PreLoads.Length; i < length; i++)
        {
            PreLoadConfig.GetDictionary().Add(set.PreLoads[i].Id, set.PreLoads[i]);
        }
        PresetMailConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PresetMails.Length; i < length; i++)
        {
            // PresetMailConfig is keyed by PresetId rather than Id. Each mail record's PresetId
            // must be unique within PresetMails.
            PresetMailConfig.GetDictionary().Add(set.PresetMails[i].PresetId, set.PresetMails[i]);
        }
        PresetNoticeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PresetNotices.Length; i < length; i++)
        {
            // PresetNoticeConfig is also keyed by PresetId, but in its own dictionary. A notice
            // and a mail may share a PresetId without conflict.
            PresetNoticeConfig.GetDictionary().Add(set.PresetNotices[i].PresetId, set.PresetNotices[i]);
        }
        PreTitleConfig.GetDictionary().Clear();
        for (int i = 0, length = set.PreTitles.Length; i < length; i++)
        {
            PreTitleConfig.GetDictionary().Add(set.PreTitles[i].Id, set.PreTitles[i]);
        }
        RankTowerRewardConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RankTowerRewards.Length; i < length; i++)
        {
            RankTowerRewardConfig.GetDictionary().Add(set.RankTowerRewards[i].Id, set.RankTowerRewards[i]);
        }
        RebornConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Reborns.Length; i < length; i++)
        {
            RebornConfig.GetDictionary().Add(set.Reborns[i].Id, set.Reborns[i]);
        }
        RedBagConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RedBags.Length; i < length; i++)
        {
            RedBagConfig.GetDictionary().Add(set.RedBags[i].Id, set.RedBags[i]);
        }
        RedBagMsgConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RedBagMsgs.Length; i < length; i++)
        {
            RedBagMsgConfig.GetDictionary().Add(set.RedBagMsgs[i].Id, set.RedBagMsgs[i]);
        }
        RewardMailConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RewardMails.Length; i < length; i++)
        {
            // RewardMailConfig uses the RewardID field as its key. Two reward mail records with
            // the same RewardID throw on the second Add.
            RewardMailConfig.GetDictionary().Add(set.RewardMails[i].RewardID, set.RewardMails[i]);
        }
        RewardPeakArenaDailyConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RewardPeakArenaDailys.Length; i < length; i++)
        {
            RewardPeakArenaDailyConfig.GetDictionary().Add(set.RewardPeakArenaDailys[i].Id, set.RewardPeakArenaDailys[i]);
        }
        RewardPeakArenaSeasonConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RewardPeakArenaSeasons.Length; i < length; i++)
        {
            RewardPeakArenaSeasonConfig.GetDictionary().Add(set.RewardPeakArenaSeasons[i].Id, set.RewardPeakArenaSeasons[i]);
        }
        RobotDataConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RobotDatas.Length; i < length; i++)
        {
            RobotDataConfig.GetDictionary().Add(set.RobotDatas[i].Id, set.RobotDatas[i]);
        }
        RobotPkConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RobotPks.Length; i < length; i++)
        {
            RobotPkConfig.GetDictionary().Add(set.RobotPks[i].Id, set.RobotPks[i]);
        }
        RoleAttributeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RoleAttributes.Length; i < length; i++)
        {
            RoleAttributeConfig.GetDictionary().Add(set.RoleAttributes[i].Id, set.RoleAttributes[i]);
        }
        // RoleAttribute2Config, RoleAttribute3Config and RoleAttribute4Config are distinct tables
        // with distinct arrays, each cleared just before its own loop. Ids may repeat across them
        // without conflict.
        RoleAttribute2Config.GetDictionary().Clear();
        for (int i = 0, length = set.RoleAttribute2s.Length; i < length; i++)
        {
            RoleAttribute2Config.GetDictionary().Add(set.RoleAttribute2s[i].Id, set.RoleAttribute2s[i]);
        }
        RoleAttribute3Config.GetDictionary().Clear();
        for (int i = 0, length = set.RoleAttribute3s.Length; i < length; i++)
        {
            RoleAttribute3Config.GetDictionary().Add(set.RoleAttribute3s[i].Id, set.RoleAttribute3s[i]);
        }
        RoleAttribute4Config.GetDictionary().Clear();
        for (int i = 0, length = set.RoleAttribute4s.Length; i < length; i++)
        {
            RoleAttribute4Config.GetDictionary().Add(set.RoleAttribute4s[i].Id, set.RoleAttribute4s[i]);
        }
        RoleClassConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RoleClasss.Length; i < length; i++)
        {
            // When RoleClasss is empty, this table ends up empty after the call. There is no
            // fallback to the earlier rows.
            RoleClassConfig.GetDictionary().Add(set.RoleClasss[i].Id, set.RoleClasss[i]);
        }
        RoleUpgradeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RoleUpgrades.Length; i < length; i++)
        {
            RoleUpgradeConfig.GetDictionary().Add(set.RoleUpgrades[i].Id, set.RoleUpgrades[i]);
        }
        RoyalContendMsgConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RoyalContendMsgs.Length; i < length; i++)
        {
            RoyalContendMsgConfig.GetDictionary().Add(set.RoyalContendMsgs[i].Id, set.RoyalContendMsgs[i]);
        }
        RoyalContendParamConfig.GetDictionary().Clear();
        for (int i = 0, length = set.RoyalContendParams.Length; i < length; i++)
        {
            RoyalContendParamConfig.GetDictionary().Add(set.RoyalContendParams[i].Id, set.RoyalContendParams[i]);
        }
        SetGuildHeadConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SetGuildHeads.Length; i < length; i++)
        {
            SetGuildHeadConfig.GetDictionary().Add(set.SetGuildHeads[i].Id, set.SetGuildHeads[i]);
        }
        SetHeadConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SetHeads.Length; i < length; i++)
        {
            SetHeadConfig.GetDictionary().Add(set.SetHeads[i].Id, set.SetHeads[i]);
        }
        SetHeadBoxConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SetHeadBoxs.Length; i < length; i++)
        {
            SetHeadBoxConfig.GetDictionary().Add(set.SetHeadBoxs[i].Id, set.SetHeadBoxs[i]);
        }
        SevenDayTargetConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SevenDayTargets.Length; i < length; i++)
        {
            SevenDayTargetConfig.GetDictionary().Add(set.SevenDayTargets[i].Id, set.SevenDayTargets[i]);
        }
        // Each shop table that follows is filled independently. An Id used in ShopArenas has no
        // bearing on the keys accepted by ShopChest or any later shop table.
        ShopArenaConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopArenas.Length; i < length; i++)
        {
            ShopArenaConfig.GetDictionary().Add(set.ShopArenas[i].Id, set.ShopArenas[i]);
        }
        ShopChestConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopChests.Length; i < length; i++)
        {
            ShopChestConfig.GetDictionary().Add(set.ShopChests[i].Id, set.ShopChests[i]);
        }
        ShopEquipPriceConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopEquipPrices.Length; i < length; i++)
        {
            ShopEquipPriceConfig.GetDictionary().Add(set.ShopEquipPrices[i].Id, set.ShopEquipPrices[i]);
        }
        ShopEquipQualityConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopEquipQualitys.Length; i < length; i++)
        {
            ShopEquipQualityConfig.GetDictionary().Add(set.ShopEquipQualitys[i].Id, set.ShopEquipQualitys[i]);
        }
        ShopGemConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopGems.Length; i < length; i++)
        {
            ShopGemConfig.GetDictionary().Add(set.ShopGems[i].Id, set.ShopGems[i]);
        }
        ShopItemConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopItems.Length; i < length; i++)
        {
            ShopItemConfig.GetDictionary().Add(set.ShopItems[i].Id, set.ShopItems[i]);
        }
        ShopPetConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopPets.Length; i < length; i++)
        {
            ShopPetConfig.GetDictionary().Add(set.ShopPets[i].Id, set.ShopPets[i]);
        }
        ShopRefreshConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopRefreshs.Length; i < length; i++)
        {
            ShopRefreshConfig.GetDictionary().Add(set.ShopRefreshs[i].Id, set.ShopRefreshs[i]);
        }
        ShopTrumpConfig.GetDictionary().Clear();
        for (int i = 0, length = set.ShopTrumps.Length; i < length; i++)
        {
            ShopTrumpConfig.GetDictionary().Add(set.ShopTrumps[i].Id, set.ShopTrumps[i]);
        }
        SignInConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SignIns.Length; i < length; i++)
        {
            SignInConfig.GetDictionary().Add(set.SignIns[i].Id, set.SignIns[i]);
        }
        SignInActiveConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SignInActives.Length; i < length; i++)
        {
            SignInActiveConfig.GetDictionary().Add(set.SignInActives[i].Id, set.SignInActives[i]);
        }
        SkillConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Skills.Length; i < length; i++)
        {
            // SkillConfig, SkillAdaptConfig, SkillAdaptUpgradeConfig and SkillUpgradeConfig are
            // rebuilt in that order. Nothing here checks that Ids referenced between them exist;
            // each table only enforces unique keys within itself.
            SkillConfig.GetDictionary().Add(set.Skills[i].Id, set.Skills[i]);
        }
        SkillAdaptConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SkillAdapts.Length; i < length; i++)
        {
            SkillAdaptConfig.GetDictionary().Add(set.SkillAdapts[i].Id, set.SkillAdapts[i]);
        }
        SkillAdaptUpgradeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SkillAdaptUpgrades.Length; i < length; i++)
        {
            SkillAdaptUpgradeConfig.GetDictionary().Add(set.SkillAdaptUpgrades[i].Id, set.SkillAdaptUpgrades[i]);
        }
        SkillUpgradeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SkillUpgrades.Length; i < length; i++)
        {
            SkillUpgradeConfig.GetDictionary().Add(set.SkillUpgrades[i].Id, set.SkillUpgrades[i]);
        }
        StageConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Stages.Length; i < length; i++)
        {
            StageConfig.GetDictionary().Add(set.Stages[i].Id, set.Stages[i]);
        }
        StageDropConfig.GetDictionary().Clear();
        for (int i = 0, length = set.StageDrops.Length; i < length; i++)
        {
            StageDropConfig.GetDictionary().Add(set.StageDrops[i].Id, set.StageDrops[i]);
        }
        SysOpenLvConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SysOpenLvs.Length; i < length; i++)
        {
            SysOpenLvConfig.GetDictionary().Add(set.SysOpenLvs[i].Id, set.SysOpenLvs[i]);
        }
        SystemGotoConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SystemGotos.Length; i < length; i++)
        {
            SystemGotoConfig.GetDictionary().Add(set.SystemGotos[i].Id, set.SystemGotos[i]);
        }
        SystemGotoConditionConfig.GetDictionary().Clear();
        for (int i = 0, length = set.SystemGotoConditions.Length; i < length; i++)
        {
            SystemGotoConditionConfig.GetDictionary().Add(set.SystemGotoConditions[i].Id, set.SystemGotoConditions[i]);
        }
        TaskConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Tasks.Length; i < length; i++)
        {
            // TaskConfig and TaskActiveConfig are independent tables. The same rule holds for
            // each: keys must be unique in the array, and an empty array leaves the table empty.
            TaskConfig.GetDictionary().Add(set.Tasks[i].Id, set.Tasks[i]);
        }
        TaskActiveConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TaskActives.Length; i < length; i++)
        {
            TaskActiveConfig.GetDictionary().Add(set.TaskActives[i].Id, set.TaskActives[i]);
        }
        TestRebateConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TestRebates.Length; i < length; i++)
        {
            TestRebateConfig.GetDictionary().Add(set.TestRebates[i].Id, set.TestRebates[i]);
        }
        TitleIntensifyConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TitleIntensifys.Length; i < length; i++)
        {
            TitleIntensifyConfig.GetDictionary().Add(set.TitleIntensifys[i].Id, set.TitleIntensifys[i]);
        }
        TransportPositionConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TransportPositions.Length; i < length; i++)
        {
            TransportPositionConfig.GetDictionary().Add(set.TransportPositions[i].Id, set.TransportPositions[i]);
        }
        TrumpConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Trumps.Length; i < length; i++)
        {
            // The trump tables from here to TrumpSkill follow the same pattern. A failure in
            // TrumpCosts, for example, leaves TrumpConfig already replaced and TrumpExchange,
            // TrumpLink, TrumpShow and TrumpSkill unchanged.
            TrumpConfig.GetDictionary().Add(set.Trumps[i].Id, set.Trumps[i]);
        }
        TrumpCostConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TrumpCosts.Length; i < length; i++)
        {
            TrumpCostConfig.GetDictionary().Add(set.TrumpCosts[i].Id, set.TrumpCosts[i]);
        }
        TrumpExchangeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TrumpExchanges.Length; i < length; i++)
        {
            TrumpExchangeConfig.GetDictionary().Add(set.TrumpExchanges[i].Id, set.TrumpExchanges[i]);
        }
        TrumpLinkConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TrumpLinks.Length; i < length; i++)
        {
            TrumpLinkConfig.GetDictionary().Add(set.TrumpLinks[i].Id, set.TrumpLinks[i]);
        }
        TrumpShowConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TrumpShows.Length; i < length; i++)
        {
            TrumpShowConfig.GetDictionary().Add(set.TrumpShows[i].Id, set.TrumpShows[i]);
        }
        TrumpSkillConfig.GetDictionary().Clear();
        for (int i = 0, length = set.TrumpSkills.Length; i < length; i++)
        {
            TrumpSkillConfig.GetDictionary().Add(set.TrumpSkills[i].Id, set.TrumpSkills[i]);
        }
        VipConfig.GetDictionary().Clear();
        for (int i = 0, length = set.Vips.Length; i < length; i++)
        {
            // VipConfig and VipPrivilegeConfig are separate tables. Records with the same Id in
            // Vips and VipPrivileges go into different dictionaries and do not collide.
            VipConfig.GetDictionary().Add(set.Vips[i].Id, set.Vips[i]);
        }
        VipPrivilegeConfig.GetDictionary().Clear();
        for (int i = 0, length = set.VipPrivileges.Length; i < length; i++)
        {
            VipPrivilegeConfig.GetDictionary().Add(set.VipPrivileges[i].Id, set.VipPrivileges[i]);
        }
        VirtualPlayerConfig.GetDictionary().Clear();
        for (int i = 0, length = set.VirtualPlayers.Length; i < length; i++)
        {
            VirtualPlayerConfig.GetDictionary().Add(set.VirtualPlayers[i].Id, set.VirtualPlayers[i]);
        }
        VirtualPlayerRankConfig.GetDictionary().Clear();
        for (int i = 0, length = set.VirtualPlayerRanks.Length; i < length; i++)
        {
            VirtualPlayerRankConfig.GetDictionary().Add(set.VirtualPlayerRanks[i].Id, set.VirtualPlayerRanks[i]);
        }
        VirtualPlayerShowConfig.GetDictionary().Clear();
        for (int i = 0, length = set.VirtualPlayerShows.Length; i < length; i++)
        {
            VirtualPlayerShowConfig.GetDictionary().Add(set.VirtualPlayerShows[i].Id, set.VirtualPlayerShows[i]);
        }
        VirtualWeightConfig.GetDictionary().Clear();
        for (int i = 0, length = set.VirtualWeights.Length; i < length; i++)
        {
            // This is the last block. Once its loop finishes, every table the method handles has
            // been rebuilt from set. If an exception occurs in any earlier block, this table still
            // holds its rows from before the call.
            VirtualWeightConfig.GetDictionary().Add(set.VirtualWeights[i].Id, set.VirtualWeights[i]);
        }
    }
}
