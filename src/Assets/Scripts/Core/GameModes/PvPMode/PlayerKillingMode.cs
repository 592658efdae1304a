/*
 * Runs the player-killing PvP mode on the map set by GameConfig.PkMapId: it preloads and switches
 * to that map, reports the fight's outcome to the server, and turns the reply into inventory
 * updates and result forms. A win is reported as result 1 with the damage manager's battle logs,
 * and only after DamageManager.IsPassClient passes; a loss is reported as result 0 with an empty
 * JSON object. Each reply comes back through PvPWinBack or PvPFailedBack, which refresh the server
 * token when the reply holds one, add the returned items, then open the win or failed form if it
 * is not already showing.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI;

namespace Assets.Scripts.Core.GameModes.PvPMode
{
    public class PlayerKillingMode : BasePvPMode
    {
        /// <summary>
        /// 加载地图资源
        /// </summary>
        protected override void PreLoadMap()
        {
            MapManager.Instance.PreloadMap(GameConfig.PkMapId);
        }

        /// <summary>
        /// 切换地图
        /// </summary>
        protected override void ChangeMap()
        {
            MapManager.Instance.ChangeMap(GameConfig.PkMapId);
        }

        /// <summary>
        /// 玩家胜利
        /// </summary>
        public override void PlayerWin(UnityEngine.Vector3 pos)
        {
            _dropPos = pos;
            // When the client-side check fails, nothing is sent and only error tip 801 appears, so
            // no win reply ever arrives.
            if (DamageManager.Instance.IsPassClient())
            {
                ConnectServer.Instance.GetPKResoult(1, DamageManager.Instance.GetBattleLogs(), PvPWinBack);
            }
            else
            {
                ErrorCode.ErrorTip(801);
            }
        }

        /// <summary>
        /// 玩家失败
        /// </summary>
        public override void PlayerFailed()
        {
            PlayerFailedTip();
            // The loss tip is shown before the request, so it appears whether or not the server
            // answers.
            ConnectServer.Instance.GetPKResoult(0, "{}", PvPFailedBack);
        }

        /// <summary>
        /// PvP胜利返回
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jsonData"></param>
        private void PvPWinBack(int code, LitJson.JsonData jsonData)
        {
            switch (code)
            {
                // On success the "z" key is optional, but "d" is read without a check, so a
                // success reply is expected to carry it.
                case 0:
                    //更新服务器验证数组
                    if (jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }

                    //更新物品
                    InventoryManager.Instance.AddPvPItemByJson(jsonData["d"]);

                    // The win form opens only from Drop's callback, after the drop step, and only
                    // if no copy is showing already; a second attempt just logs an error.
                    Drop(jsonData, () =>
                    {
                        if (UIManager.Instance.GetShowForm(UIFormId.UIPvPWinForm) == null)
                        {
                            UIManager.Instance.ShowForm(UIFormId.UIPvPWinForm, jsonData);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("UIPvPWinForm is Show!!!");
                        }
                    });
                    break;

                // Code 1037 shows a confirm dialog with the invalid-battle text and passes
                // ErrorCode.OutOfGame as its action, instead of the generic error tip.
                case 1037:
                    System.Action showAction = ErrorCode.OutOfGame;
                    UIManager.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringInvalidBattle, showAction);
                    break;

                default:
                    UnityEngine.Debug.LogError(code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }

        /// <summary>
        /// PvP失败返回
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jsonData"></param>
        private void PvPFailedBack(int code, LitJson.JsonData jsonData)
        {
            // Any nonzero code shows the tip and returns, so no items are added and no failed form
            // opens.
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                UnityEngine.Debug.LogError(code);
                return;
            }

            // A null body on success is allowed: the inventory step is skipped and the failed form
            // still opens, receiving null as its data.
            if (jsonData != null)
            {
                //更新服务器验证数组
                if (jsonData.Keys.Contains("z"))
                {
                    InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                }

                //更新物品
                InventoryManager.Instance.AddPvPItemByJson(jsonData["d"]);
            }

            if (UIManager.Instance.GetShowForm(UIFormId.UIPvPFailedForm) == null)
            {
                UIManager.Instance.ShowForm(UIFormId.UIPvPFailedForm, jsonData);
            }
            else
            {
                UnityEngine.Debug.LogError("UIPvPFailedForm is Show!!!");
            }
        }

        /// <summary>
        /// 退出副本后需要进行的重置数据方法
        /// </summary>
        public override void ExitGameMode()
        {
            // Passing null to RefreshPkData is how the stored PK data is reset when leaving the
            // mode.
            PkManager.Instance.RefreshPkData(null);
        }

        /// <summary>
        /// 延迟显示界面
        /// </summary>
        /// <param name="isPlayerDead"></param>
        public override void DelayShowForm(bool isPlayerDead)
        {
            // isPlayerDead is ignored; UIPvPForm opens in either case.
            UIManager.Instance.ShowForm(UIFormId.UIPvPForm);
        }
    }
}
