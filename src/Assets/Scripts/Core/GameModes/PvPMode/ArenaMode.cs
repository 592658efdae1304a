/*
 * Runs an arena duel on a fixed map, sending the result to the server and showing the win or loss
 * screen from its reply. Loading, spawning and the other shared steps come from the PvP base
 * class. Both result callbacks refresh the server token from "z" and add item rewards from "d"
 * when those keys are present.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI;
using UnityEngine;
using System;
using LitJson;
using Assets.Scripts.Core.Combat;

namespace Assets.Scripts.Core.GameModes.PvPMode
{
	public class ArenaMode : BasePvPMode
	{
		public ArenaMode()
		{
		}

		protected override void PreLoadMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(GameConfig.ArenaMapId);
		}

		protected override void ChangeMap()
		{
			MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GameConfig.ArenaMapId);
		}

		public override void PlayerWin(Vector3 pos)
		{
			// `_dropPos` is inherited and is used by `Drop` when the server's win reply arrives.
			this._dropPos = pos;
			if (MonoBehaviourSingleton<DamageManager>.Instance.IsPassClient())
			{
				ConnectServer.Instance.GetArenaResult(1, MonoBehaviourSingleton<DamageManager>.Instance.GetBattleLogs(), new Action<int, JsonData>(this.PvPWinBack));
			}
			else
			{
				ErrorCode.ErrorTip(801);
			}
		}

		public override void PlayerFailed()
		{
			// The failure tip is shown at once, before the server replies, and the loss is
			// reported with an empty battle log.
			this.PlayerFailedTip();
			ConnectServer.Instance.GetArenaResult(0, "{}", new Action<int, JsonData>(this.PvPFailedBack));
		}

		private void PvPWinBack(int code, JsonData jsonData)
		{
			switch (code)
			{
			case 0:
				if (jsonData.Keys.Contains("z"))
				{
					MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
				}
				if (jsonData.Keys.Contains("d"))
				{
					MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
				}
				// The win flag and win form wait for `Drop` to finish its callback, so they follow
				// the reward drop.
				this.Drop(jsonData, delegate
				{
					MonoBehaviourSingleton<PkManager>.Instance.IsArenaWin = true;
					MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArenaWinForm, new object[]
					{
						jsonData
					});
				});
				break;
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
				Debug.LogError(code);
				ErrorCode.ErrorTip(code);
				break;
			}
		}

		private void PvPFailedBack(int code, JsonData jsonData)
		{
			if (code != 0)
			{
				Debug.LogError(code);
				ErrorCode.ErrorTip(code);
			}
			else
			{
				if (jsonData.Keys.Contains("z"))
				{
					MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
				}
				if (jsonData.Keys.Contains("d"))
				{
					MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
				}
				MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArenaFailedForm, new object[]
				{
					jsonData
				});
			}
		}

		public override void DelayShowForm(bool isPlayerDead)
		{
			// Shows the arena screen whether or not the player died.
			MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArenaForm, new object[0]);
		}
	}
}
