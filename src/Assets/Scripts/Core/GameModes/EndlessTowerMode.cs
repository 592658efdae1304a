/*
 * Runs one endless tower floor on a fixed tower map, with the boss row chosen from
 * EndlessTowerConfig by the player's current tower level when the mode is constructed. Entry
 * mirrors the dungeon flow: boss music, map switch, camera, entry particle and hiding the tutorial
 * master. A win sends battle logs through GetTowerResult only if the damage check passes, and
 * OnResultBack resets tower data from "y" and drops rewards at the kill position that PlayerWin
 * stored in _tempPos. A loss calls ReviewLevel before reporting, and OnResultFailedBack shows the
 * failed form.
 */
using System;
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using LitJson;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Core.GameModes
{
	/// <summary>
	///     无尽之塔模式
	/// </summary>
	public class EndlessTowerMode : BaseGameMode
	{
		/// <summary>
		/// Picked once from CurrentLevel in the constructor. SpawnEnemy and GetModeId read
		/// CurrentLevel again on every call.
		/// </summary>
		private readonly EndlessTowerConfig _towerConfig;
		private Vector3 _tempPos;

		public EndlessTowerMode()
		{
			_towerConfig =
				EndlessTowerConfig.Get((int)
					MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.CurrentLevel);
		}

		public override void CheckResource()
		{
			// One GameConfig map id serves every floor; only the boss comes from the floor's
			// config.
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(GameConfig.EndlessTowerMapId);
			MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_towerConfig.BossId);
		}

		public override void EntryGameMode()
		{
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GameConfig.EndlessTowerMapId);
			MonoBehaviourSingleton<GameManager>.Instance.SetDownCamera();
			MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyTranserIn,
				GameConst.Vector3Zero, null);
			if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
			{
				MonoBehaviourSingleton<MasterPlayer>.Instance.Hide();
			}
		}

		public override void ExitGameMode()
		{
		}

		public override void DelayShowForm(bool isPlayerDead)
		{
			// The tower form receives true when the player survived and false on death.
			MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITowerForm, !isPlayerDead);
		}

		public override void SpawnEnemy()
		{
			var bossCombatAttribute =
				SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(
					_towerConfig.Hp,
					_towerConfig.Atk,
					_towerConfig.Def,
					_towerConfig.DexNum,
					_towerConfig.AgiNum,
					_towerConfig.CrtNum,
					_towerConfig.CrtDefNum);

			// The boss level is the current tower floor itself rather than a config value.
			MonoBehaviourSingleton<EnemyManager>.Instance.SpawnBoss(_towerConfig.BossId,
				bossCombatAttribute, (int) MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.CurrentLevel,
				_towerConfig.BossSkill, _towerConfig.Lcc, _towerConfig.CrtDmg);
		}

		public override void PlayerWin(Vector3 pos)
		{
			_tempPos = pos;
			if (MonoBehaviourSingleton<DamageManager>.Instance.IsPassClient())
			{
				// The first argument is true for a win. Without a passing damage check, error 801
				// is shown and nothing is sent.
				ConnectServer.Instance.GetTowerResult(true,
					MonoBehaviourSingleton<DamageManager>.Instance.GetBattleLogs(), OnResultBack);
			}
			else
			{
				ErrorCode.ErrorTip(801);
			}
		}

		public override void PlayerFailed()
		{
			// Tower data is changed locally through ReviewLevel before the failure is sent,
			// whatever code the server returns.
			MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.ReviewLevel();
			ConnectServer.Instance.GetTowerResult(false,
				"{}", OnResultFailedBack);
		}

		private void OnResultFailedBack(int code, JsonData jsonData)
		{
			switch (code)
			{
				case 0:
					var monsterConfig = MonsterConfig.Get(_towerConfig.BossId);
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UILevelFailedForm,
						string.Format(GameConst.StringFailed, monsterConfig.MonsterTitle, monsterConfig.MonsterName));
					break;
				// Code 847 only shows its tip. Any other non-zero code goes to DelayPlayerFailed
				// after 1.0 and is logged.
				case 847:
					ErrorCode.ErrorTip(code);
					break;
				default:
					MonoBehaviourSingleton<LevelManager>.Instance.DelayPlayerFailed(1.0f);
					Debug.LogError(code);
					break;
			}
		}

		private void OnResultBack(int code, JsonData jsonData)
		{
			switch (code)
			{
				case 0:
					// Tower data is reset from the "y" node before any drop handling.
					MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.Reset(jsonData["y"]);
					var baseItems = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(jsonData["d"], false,
						5);

					// Uses the same overflow rule as the dungeons. If "d" parses to no items, or
					// to fewer items than its entries, and "f" exists, the overflow equipment is
					// appended and the mail tip and red dot are raised.
					if (baseItems.Count == 0 || baseItems.Count != jsonData["d"].Count)
					{
						if (jsonData.Keys.Contains("f"))
						{
							baseItems.AddRange(
								MonoBehaviourSingleton<DropManager>.Instance.GetOverflowEquipFromJson(jsonData["f"]));
							MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL,true);
							MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
						}
					}
					// Here baseItems, overflow included, is what gets dropped. There is no
					// separate drop-count list as in the non-equipment dungeons.
					MonoBehaviourSingleton<DropManager>.Instance.DropItemAtPos(baseItems, _tempPos);

					var monsterConfig = MonsterConfig.Get(_towerConfig.BossId);
					MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"],false);
					MonoBehaviourSingleton<LevelManager>.Instance.StartCoroutine(
						MonoBehaviourSingleton<LevelManager>.Instance.WaitForCollect(
							string.Format(GameConst.StringWin, monsterConfig.MonsterTitle, monsterConfig.MonsterName),
							baseItems));
					break;
				// Code 1037 shows a confirm form whose OK action is ErrorCode.OutOfGame.
				case 1037:
					Action okAction = ErrorCode.OutOfGame;
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
						GameConst.StringInvalidBattle, okAction);
					break;
				default:
					Debug.LogError(code);
					ErrorCode.ErrorTip(code);
					break;
			}
		}

		public override int GetModeId()
		{
			// The mode id is the live tower level, cast to int.
			return (int) MonoBehaviourSingleton<DataManager>.Instance.PlayerTowerData.CurrentLevel;
		}
	}
}
