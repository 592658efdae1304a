/*
 * Runs a single boss stage, from preloading its map and boss to reporting the fight's result to
 * the server and showing the outcome. The stage row is fixed in the constructor and shared by
 * every later step; `_tempPos` carries the boss's death position from `PlayerWin` to the server
 * callback that drops the loot there. Spawning builds the boss's stats from the stage row, adds
 * reincarnation bonuses, and then buffs the players based on how long they have taken to reach
 * this stage. On level 3 and level 24 the fight also drives the master-character tutorial, both at
 * spawn time and after a win.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.GameModes
{
	public class LevelBossMode : BaseGameMode
	{
		/// <summary>
		/// Full level id; the last four digits select the stage row, and the full value is what the
		/// server and tutorials are keyed on.
		/// </summary>
		private int _levelId;
		private StageConfig _stageConfig;
		/// <summary>
		/// Where the boss died, kept for `LevelBossBack` so the drops appear at that spot once the
		/// server answers.
		/// </summary>
		private Vector3 _tempPos;

		public LevelBossMode(int id)
		{
			this._levelId = id;
			// Only the last four digits pick the stage, e.g. id 10024 reads stage 24.
			this._stageConfig = StageConfig.Get(this._levelId % 10000);
			if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
			{
				MonoBehaviourSingleton<MasterPlayer>.Instance.StopAction();
			}
		}

		public override void CheckResource()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(ChapterConfig.Get(this._stageConfig.ChapterNum).MapBossSrc);
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(this._stageConfig.BossId1, null);
		}

		public override void EntryGameMode()
		{
			if (!MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelBoss))
			{
				return;
			}
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(ChapterConfig.Get(this._stageConfig.ChapterNum).MapBossSrc);
			MonoBehaviourSingleton<GameManager>.Instance.SetDownCamera();
			MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyTranserIn, GameConst.Vector3Zero, null);
			if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
			{
				MonoBehaviourSingleton<MasterPlayer>.Instance.TransferIn();
			}
		}

		public override void ExitGameMode()
		{
			if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
			{
				MonoBehaviourSingleton<MasterPlayer>.Instance.TransferOut();
			}
		}

		public override void DelayShowForm(bool isPlayerDead)
		{
		}

		public override void SpawnEnemy()
		{
			// Both this check and the one in `EntryGameMode` turn the call into a no-op unless the
			// game manager is currently in the boss mode.
			if (!MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelBoss))
			{
				return;
			}
			CombatAttribute combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(this._stageConfig.BossHp, this._stageConfig.BossAtk, this._stageConfig.BossDef, this._stageConfig.BossDexNum, this._stageConfig.BossAgiNum, this._stageConfig.BossCrtNum, this._stageConfig.BossCrtDefNum);
			// Reincarnated players face a tougher boss: the stats are scaled by `StandStagePer`,
			// then a share of a reference stage's boss HP, Atk and Def is added on top, using
			// entries 4 to 6 of `StandStageList`.
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsReincarnation)
			{
				RebornConfig rebornConfig = RebornConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel);
				StageConfig stageConfig = StageConfig.Get(rebornConfig.StandStage);
				combatAttribute *= rebornConfig.StandStagePer;
				double num = Convert.ToDouble(Mathf.Floor((float)stageConfig.BossHp * (float)rebornConfig.StandStageList[4]));
				combatAttribute.MaxHp += (Int64)num;
				combatAttribute.Atk += (int)((float)stageConfig.BossAtk * (float)rebornConfig.StandStageList[5]);
				combatAttribute.Def += (int)((float)stageConfig.BossDef * (float)rebornConfig.StandStageList[6]);
			}
			if (DynamicDiffConfig.GetDictionary().ContainsKey(this._levelId))
			{
				DynamicDiffConfig dynamicDiffConfig = DynamicDiffConfig.Get(this._stageConfig.Id);
				// Time is in whole seconds, and the division below turns it into whole minutes,
				// truncated; e.g. 430 s becomes 7.
				long num2 = (long)Time.timeSinceLevelLoad - MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LastStageTime;
				num2 /= 60L;
				JsonData jsonData = JsonMapper.ToObject(dynamicDiffConfig.Diff);
				// `Diff` is a JSON array of [minutes, percent] pairs. Every pair whose minute
				// threshold is below the elapsed minutes applies, not only the highest one, so
				// with [[5,10],[10,20]] and 7 minutes only the first pair adds its buffs.
				for (int i = jsonData.Count - 1; i > -1; i--)
				{
					if (num2 > (long)((int)jsonData[i][0]))
					{
						List<IDamageable> players = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
						for (int j = 0; j < players.Count; j++)
						{
							// Each qualifying pair adds one damage buff and one reduction buff to
							// every player, with the percent divided by 100, e.g. 10 gives 0.1.
							players[j].AddBuff(SingletonObject<BuffPool>.Instance.GetDamageBaseAdditionBuff(256f, (float)((int)jsonData[i][1]) / 100f));
							players[j].AddBuff(SingletonObject<BuffPool>.Instance.GetReductionBaseAdditionBuff(256f, (float)((int)jsonData[i][1]) / 100f));
						}
					}
				}
			}
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(this._stageConfig.BossId1, combatAttribute, this._stageConfig.Level, this._stageConfig.BossSkill, this._stageConfig.BossLcc, this._stageConfig.BossCrtDmg);
			// Scripted master entrance: the player and enemies are frozen, the master is created
			// and transferred in, enemies are frozen again at 1.1 s, and at 2.2 s the tutorial
			// runs. Its completion callback is the only place that restarts the enemies, the
			// master and the player.
			if (this._levelId == 3 && GameConfigConfig.Get(236).Value == 1)
			{
				MonoBehaviourSingleton<PlayerController>.Instance.StopAction();
				MonoBehaviourSingleton<MasterPlayer>.Instance.CreateMasterPlayer();
				MonoBehaviourSingleton<MasterPlayer>.Instance.TransferIn();
				MonoBehaviourSingleton<EnemyManager>.Instance.StopEnemy();
				TimerUtil.SetTimeOut(1.1f, delegate
				{
					MonoBehaviourSingleton<EnemyManager>.Instance.StopEnemy();
				});
				TimerUtil.SetTimeOut(2.2f, delegate
				{
					MonoBehaviourSingleton<MasterPlayer>.Instance.StopAction();
					MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.MasterAppear, 1, delegate
					{
						MonoBehaviourSingleton<EnemyManager>.Instance.StartEnemy();
						MonoBehaviourSingleton<MasterPlayer>.Instance.StartAttack();
						MonoBehaviourSingleton<PlayerController>.Instance.StartAttack();
					});
				});
			}
		}

		public override void PlayerWin(Vector3 pos)
		{
			// Stored before the pass check so the drop position is set even if the callback
			// arrives later.
			this._tempPos = pos;
			// Progress is recorded locally before the server confirms. If the local damage check
			// fails, the only effect is the error tip.
			if (MonoBehaviourSingleton<DamageManager>.Instance.IsPassClient())
			{
				Statistics.SuccessLevel(this._levelId);
				MonoBehaviourSingleton<DataManager>.Instance.PassLevel(this._levelId + 1);
				ConnectServer.Instance.GetFightBoss(this._levelId, 1, MonoBehaviourSingleton<DamageManager>.Instance.GetBattleLogs(), new Action<int, JsonData>(this.LevelBossBack));
				return;
			}
			ErrorCode.ErrorTip(801);
		}

		/// <summary>
		/// Clears the damage logs, switches off auto-boss and saves that choice locally, then
		/// reports the loss with the player's stored level id rather than `_levelId`.
		/// </summary>
		public override void PlayerFailed()
		{
			MonoBehaviourSingleton<DamageManager>.Instance.ClearLogs();
			if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ISAuto_Boss)
			{
				MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CheckAutoBoss(false);
				MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SaveLocal();
			}
			ConnectServer.Instance.GetFightBoss(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId.GetDecrypted(), 0, "{}", new Action<int, JsonData>(this.LevelBossFailedBack));
		}

		private void LevelBossFailedBack(int code, JsonData jsonData)
		{
			switch (code)
			{
			case 0:
			{
				MonsterConfig monsterConfig = MonsterConfig.Get(StageConfig.Get((int)(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000L)).BossId1);
				PlayerServerData playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
				// The extra `true` argument to the failed form is passed only for players with no
				// VIP level who have finished the ChallengeBoss3Again tutorial and whose level
				// lies between the config values 205 and 201, both inclusive.
				if ((int)playerData.PlayerVip <= 0 && MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.ChallengeBoss3Again) && (int)playerData.PlayerLevel <= GameConfigConfig.Get(201).Value && (int)playerData.PlayerLevel >= GameConfigConfig.Get(205).Value)
				{
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UILevelFailedForm, new object[]
					{
						string.Format(GameConst.StringFailed, monsterConfig.MonsterTitle, monsterConfig.MonsterName),
						true
					});
				}
				else
				{
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UILevelFailedForm, new object[]
					{
						string.Format(GameConst.StringFailed, monsterConfig.MonsterTitle, monsterConfig.MonsterName)
					});
				}
				break;
			}
			case 847:
				ErrorCode.ErrorTip(code);
				break;
			// Any unexpected code schedules the failure handling again after one second, so the
			// failure is retried rather than dropped.
			default:
				MonoBehaviourSingleton<LevelManager>.Instance.DelayPlayerFailed(1f);
				Debug.LogError("Failed Boss:" + code);
				break;
			}
		}

		public override int GetModeId()
		{
			return this._levelId;
		}

		private void LevelBossBack(int code, JsonData jsonData)
		{
			switch (code)
			{
			case 0:
			{
				// A win on level 3 closes the master tutorial and the equipment tutorials that
				// follow it. On level 24, config entry 236 decides whether the master-leave
				// section is simply marked complete or is played first and the master then
				// recycled.
				if (this._levelId == 3)
				{
					MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.MasterAppear, 0f);
					MonoBehaviourSingleton<TutorialManager>.Instance.RefreshMasterState();
					if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.DecomposEquipment))
					{
						MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.DecomposEquipment, 0f);
					}
					if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.Intensity))
					{
						MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.Intensity, 0f);
					}
				}
				else if (this._levelId == 24 && MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.MasterLeave))
				{
					if (GameConfigConfig.Get(236).Value == 0)
					{
						MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.MasterLeave, 0f);
					}
					else
					{
						MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.MasterLeave, 1, delegate
						{
							MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.MasterLeave, 0f);
							MonoBehaviourSingleton<TutorialManager>.Instance.RefreshMasterState();
							MonoBehaviourSingleton<MasterPlayer>.Instance.Recycle();
						});
					}
				}
				List<BaseItem> list = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(jsonData["d"], false, 5);
				// Fewer parsed items than entries in "d" is taken to mean the bag was full. Any
				// "f" overflow equipment is then appended so it still shows in the drop, and the
				// player is told through a tip and the mail red dot.
				if (list.Count == 0 || list.Count != (int)jsonData["d"].Count)
				{
					if (jsonData.Keys.Contains("f"))
					{
						list.AddRange(MonoBehaviourSingleton<DropManager>.Instance.GetOverflowEquipFromJson(jsonData["f"]));
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL, true);
						MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
					}
				}
				MonoBehaviourSingleton<DropManager>.Instance.DropItemAtPos(list, this._tempPos);
				MonsterConfig monsterConfig = MonsterConfig.Get(StageConfig.Get((int)(this._levelId % 10000L)).BossId1);
				MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], false);
				MonoBehaviourSingleton<LevelManager>.Instance.StartCoroutine(MonoBehaviourSingleton<LevelManager>.Instance.WaitForCollect(string.Format(GameConst.StringWin, monsterConfig.MonsterTitle, monsterConfig.MonsterName), list));
				MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotDirty(RedDotType.MapRed);
				// The clock for the next stage's dynamic difficulty starts only when that stage
				// has a difficulty entry; `SpawnEnemy` measures elapsed minutes from this value.
				if (DynamicDiffConfig.GetDictionary().ContainsKey(this._levelId + 1))
				{
					MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LastStageTime = (long)Time.timeSinceLevelLoad;
				}
				break;
			}
			case 1037:
			{
				Action action = new Action(ErrorCode.OutOfGame);
				MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, new object[]
				{
					GameConst.StringInvalidBattle,
					action
				});
				break;
			}
			default:
				Debug.LogWarning("Error:" + code);
				ErrorCode.ErrorTip(code);
				break;
			}
		}

		public override List<IDamageable> GetAllMate(FightingCamp selfCamp)
		{
			// When the master is present, neutral-camp allies are the justice camp plus the
			// master. The recursive call falls through to the base class because the camp is no
			// longer Neutral.
			if (selfCamp == FightingCamp.Neutral && MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
			{
				List<IDamageable> allMate = this.GetAllMate(FightingCamp.Justice);
				allMate.Add(MonoBehaviourSingleton<MasterPlayer>.Instance.GetPlayer());
				return allMate;
			}
			return base.GetAllMate(selfCamp);
		}
	}
}
