/*
 * Cross-server arena mode: it loads the arena map and reports each result to the server. On a win
 * it sends the battle log, but only when the client-side damage check passes; on a loss it sends
 * an empty JSON object. Server replies update tokens from the "z" field and open the arena win or
 * fail form. It keeps the base entry, so the opponent data that PlayerFailedTip needs is already
 * cached.
 */
using System;
using Assets.Scripts.Core.Manager;
using LitJson;
using UnityEngine;
using Assets.Scripts.General;
using Assets.Scripts.UI;

namespace Assets.Scripts.Core.GameModes.PvPMode
{
    public class CrossServerArenaMode : BasePvPMode
    {
        protected override void PreLoadMap()
        {
            MapManager.Instance.PreloadMap(GameConfig.CrossServerArenaMapId);
        }

        protected override void ChangeMap()
        {
            MapManager.Instance.ChangeMap(GameConfig.CrossServerArenaMapId);
        }

        public override void PlayerWin(Vector3 pos)
        {
            _dropPos = pos;
            // If the damage check fails, nothing is sent and only a prediction error tip is shown.
            if (DamageManager.Instance.IsPassClient())
            {
                ConnectServer.Instance.GetServerArenaResult(1,
                    DamageManager.Instance.GetBattleLogs(),
                    PvPWinBack);
            }
            else
            {
                ErrorCode.ErrorTip((int)NetWorkErrorCode.PredictionError);
            }
        }
        
        public override void PlayerFailed()
        {
            // The tip is shown before the loss is sent, using the opponent data cached at entry.
            PlayerFailedTip();
            ConnectServer.Instance.GetServerArenaResult(0,"{}",PvPFailedBack);
        }

        private void PvPWinBack(int code, JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    if(jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }
                    // Set only on a confirmed win; the loss callback leaves it untouched.
                    PkManager.Instance.IsCrossServerArenaWin = true;
                    UIManager.Instance.ShowForm(UIFormId.UIServerArenaWinForm, jsonData);
                    break;
                // Code 1037 opens a confirm form with the invalid-battle text, whose action leaves
                // the game. Other codes are logged and shown as error tips.
                case 1037:
                    var action = (Action)ErrorCode.OutOfGame;
                    UIManager.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringInvalidBattle, action);
                    break;
                default:
                    Debug.LogError(code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }
        
        private void PvPFailedBack(int code, JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    if (jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }
                    UIManager.Instance.ShowForm(UIFormId.UIServerArenaFailedForm, jsonData);
                    break;
                default:
                    Debug.LogError(code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }

        public override void DelayShowForm(bool isPlayerDead)
        {
            UIManager.Instance.ShowForm(UIFormId.UIServerArenaForm);
        }
    }
}
