/*
 * Runs the ordinary wave stages between bosses, choosing the stage from the player's saved level
 * id each time it is called. Entering the mode sets up the map, music and camera, frees unused
 * assets and brings the master back if one exists. Spawning builds enemy stats from the stage row,
 * adds any reincarnation bonus, and hands them to the enemy manager. Wins and losses need no
 * handling here.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Statistic;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Damage;

namespace Assets.Scripts.Core.GameModes
{
	public class LevelNormalMode : BaseGameMode
	{
		public LevelNormalMode()
		{
		}

		public override void CheckResource()
		{
			// The stage is re-read from the saved level id on each call, so a level change between
			// calls is picked up without rebuilding the mode.
			StageConfig stageConfig = StageConfig.Get((int)(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000L));
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(ChapterConfig.Get(stageConfig.ChapterNum).MapSrc);
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadEnemy(stageConfig.MonsterId);
		}

		public override void EntryGameMode()
		{
			StageConfig stageConfig = StageConfig.Get((int)(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000L));
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.LevelMusic);
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(ChapterConfig.Get(stageConfig.ChapterNum).MapSrc);
			MonoBehaviourSingleton<GameManager>.Instance.SetNormalCamera();
			MonoBehaviourSingleton<PlayerController>.Instance.ResetDamageRate();
			// Unloads assets left over from the previous mode and runs a generation-0 garbage
			// collection as the map changes.
			Resources.UnloadUnusedAssets();
			GC.Collect(0);
			if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
			{
				MonoBehaviourSingleton<MasterPlayer>.Instance.StartOver();
				MonoBehaviourSingleton<MasterPlayer>.Instance.TransferIn();
			}
		}

		public override void ExitGameMode()
		{
		}

		public override void DelayShowForm(bool isPlayerDead)
		{
		}

		public override void SpawnEnemy()
		{
			StageConfig stageConfig = StageConfig.Get((int)(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000L));
			// Uses the same reincarnation bonus as the boss mode but reads entries 1 to 3 of
			// `StandStageList` for HP, Atk and Def.
			CombatAttribute combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute((Int64)stageConfig.Hp, (int)stageConfig.Atk, (int)stageConfig.Def, (int)stageConfig.DexNum, (int)stageConfig.AgiNum, (int)stageConfig.CrtNum, (int)stageConfig.CrtDefNum);
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsReincarnation)
			{
				RebornConfig rebornConfig = RebornConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel);
				StageConfig stageConfig2 = StageConfig.Get(rebornConfig.StandStage);
				combatAttribute *= rebornConfig.StandStagePer;
				double num = Convert.ToDouble(Mathf.Floor((float)stageConfig2.Hp * (float)rebornConfig.StandStageList[1]));
				combatAttribute.MaxHp += (Int64)num;
				combatAttribute.Atk += (int)((float)stageConfig2.Atk * (float)rebornConfig.StandStageList[2]);
				combatAttribute.Def += (int)((float)stageConfig2.Def * (float)rebornConfig.StandStageList[3]);
			}
			// The stats are computed in every case but applied, and a statistics sample taken,
			// only while the game is actually in normal-level mode.
			if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
			{
				SingletonObject<GameStatistics>.Instance.CheckAddSample();
				MonoBehaviourSingleton<EnemyManager>.Instance.ResetLevel(stageConfig.MonsterId, combatAttribute, stageConfig.Level, stageConfig.Lcc, stageConfig.CrtDmg);
			}
		}

		public override void PlayerWin(Vector3 pos)
		{
		}

		public override void PlayerFailed()
		{
		}

		public override int GetModeId()
		{
			// Returns the full level id, not the four-digit stage number used for config lookups.
			return (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId;
		}
	}
}
