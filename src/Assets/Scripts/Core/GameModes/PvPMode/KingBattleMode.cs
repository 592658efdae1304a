/*
 * King battle mode runs the same team flow as the guild battle: PkManager brings in, spawns and
 * recycles both teams and serves all targeting queries by camp. The mode itself only swaps in the
 * king battle map and the result request. It also reuses the guild battle fight, win and fail
 * forms and the guild error tips. A win is sent with the battle log only when the damage check
 * passes. Successful replies refresh tokens and add "d" items, and wins also drop those items at
 * the win position before the win form opens.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp.Guild;
using LitJson;
using System;
using System.Collections.Generic;
using Assets.Scripts.Tutorial;
using UnityEngine;

namespace Assets.Scripts.Core.GameModes.PvPMode
{
    public class KingBattleMode : BasePvPMode
    {
        /// <summary>
        /// Replaces the base entry, so the base's opponent data and transfer particles are skipped;
        /// BattleMembersTransIn brings the teams in instead.
        /// </summary>
        public override void EntryGameMode()
        {
            PlayerController.Instance.SetPlayersVisible(false);
            SoundManager.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            ChangeMap();
            GameManager.Instance.SetDownCamera();
            PkManager.Instance.BattleMembersTransIn();
            UIManager.Instance.ShowForm(UIFormId.UIGuildBattleFightForm);
            if (TutorialManager.Instance.HasMaster)
            {
                MasterPlayer.Instance.Hide();
            }
        }

        public override void SpawnEnemy()
        {
            PkManager.Instance.SpawnBattleMembers();
        }

        protected override void PreLoadMap()
        {
            MapManager.Instance.PreloadMap(GameConfig.KingBattleMapId);
        }

        protected override void ChangeMap()
        {
            MapManager.Instance.ChangeMap(GameConfig.KingBattleMapId);
        }

        public override void PlayerWin(Vector3 pos)
        {
            _dropPos = pos;
            if (DamageManager.Instance.IsPassClient())
            {
                // Record, stop and hide happen only after the damage check passes; a failed check
                // shows a prediction error and sends nothing.
                PkManager.Instance.Record();
                PkManager.Instance.StopAllMembersAction();
                UIManager.Instance.HideForm(UIFormId.UIGuildBattleFightForm);
                ConnectServer.Instance.GetKingBattleResult(1, DamageManager.Instance.GetBattleLogs(), PvPWinBack);
            }
            else
            {
                ErrorCode.ErrorTip((int)NetWorkErrorCode.PredictionError);
            }
        }

        public override void PlayerFailed()
        {
            PkManager.Instance.StopAllMembersAction();
            UIManager.Instance.HideForm(UIFormId.UIGuildBattleFightForm);
            ConnectServer.Instance.GetKingBattleResult(0, "{}", PvPFailedBack);
        }

        private void PvPWinBack(int code, JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    if (jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }
                    if (jsonData.Keys.Contains("d"))
                    {
                        InventoryManager.Instance.AddItemByJson(jsonData["d"], false);
                    }
                    // The win form waits until the dropped items have been collected.
                    Drop(jsonData, () => UIManager.Instance.ShowForm(UIFormId.UIGuildBattleWinForm, jsonData));
                    break;
                // Code 1037 asks the player to confirm an invalid battle and then leaves the game.
                case 1037:
                    var action = (Action)ErrorCode.OutOfGame;
                    UIManager.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringInvalidBattle, action);
                    break;
                default:
                    // Other codes resume the level before showing the guild error tip.
                    LevelManager.Instance.ContinueGame(false);
                    ErrorCode.GuildOperateErrorTips(code);
                    break;
            }
        }

        /// <summary>
        /// A loss also refreshes tokens and adds any "d" items, but it shows the fail form without
        /// dropping them.
        /// </summary>
        private void PvPFailedBack(int code, JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    if (jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }
                    if (jsonData.Keys.Contains("d"))
                    {
                        InventoryManager.Instance.AddItemByJson(jsonData["d"], false);
                    }
                    UIManager.Instance.ShowForm(UIFormId.UIGuildBattleFailForm, jsonData);
                    break;
                default:
                    LevelManager.Instance.ContinueGame(false);
                    ErrorCode.GuildOperateErrorTips(code);
                    break;
            }
        }

        /// <summary>
        /// After the battle, the king battle form opens instead of the guild info requests that
        /// GuildBattleMode makes.
        /// </summary>
        public override void DelayShowForm(bool isPlayerDead)
        {
            UIManager.Instance.ShowForm(UIFormId.UIKingBattleForm);
        }

        /// <summary>
        /// Recycles the battle members and restores PlayerController's main player; the base exit
        /// does nothing.
        /// </summary>
        public override void ExitGameMode()
        {
            base.ExitGameMode();
            PkManager.Instance.RecycleBattleMembers();
            GameManager.Instance.ChangeMainPlayer(PlayerController.Instance.MainPlayer);
        }

        public override IDamageable GetNearestEnemy(Transform trans, FightingCamp selfCamp)
        {
            return PkManager.Instance.GetNearestEnemy(trans, selfCamp);
        }

        /// <summary>
        /// Copies PkManager's players for the camp into a new list; a null result gives an empty
        /// list, never null.
        /// </summary>
        public override List<IDamageable> GetAllEnemies(FightingCamp selfCamp)
        {
            var players = PkManager.Instance.GetPlayers(selfCamp);
            var list = new List<IDamageable>();
            if (players != null)
            {
                for (var i = 0; i < players.Count; i++)
                {
                    list.Add(players[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Mates are the enemies of the opposite camp, so Evils and Amicable swap; other camps use
        /// the base.
        /// </summary>
        public override List<IDamageable> GetAllMate(FightingCamp selfCamp)
        {
            switch (selfCamp)
            {
                case FightingCamp.Evils:
                    return GetAllEnemies(FightingCamp.Amicable);
                case FightingCamp.Amicable:
                    return GetAllEnemies(FightingCamp.Evils);
                default:
                    return base.GetAllMate(selfCamp);
            }
        }

        public override List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp)
        {
            var players = PkManager.Instance.GetPlayers(selfCamp);
            var list = new List<IDamageable>();
            if (players != null)
            {
                for (var i = 0; i < players.Count; i++)
                {
                    // Null entries and entries without a transform are skipped; only players
                    // strictly closer than distance are kept.
                    if (players[i] != null && players[i].GeTransform() != null && Vector3.Distance(pos, players[i].GeTransform().position) < distance)
                    {
                        list.Add(players[i]);
                    }
                }
            }
            return list;
        }
    }
}
