/*
 * Runs the transport-robbing PvP mode on GameConfig.RobTransportMapId with the same
 * report-and-reply flow as the PK mode, but through ConnectServer.GetRobTransportResurt. A
 * verified win sends result 1 with the battle logs and, on success, refreshes the server token,
 * adds the items through AddItemByJson and shows UIRobWinForm after Drop. A loss sends result 0
 * with an empty JSON object and opens UIPvPFailedForm straight away, without waiting for the
 * reply; the failure callback only reports error codes.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI;

namespace Assets.Scripts.Core.GameModes.PvPMode
{
    public class RobTransportMode : BasePvPMode
    {
        /// <summary>
        /// 加载地图资源
        /// </summary>
        protected override void PreLoadMap()
        {
            MapManager.Instance.PreloadMap(GameConfig.RobTransportMapId);
        }

        /// <summary>
        /// 切换地图
        /// </summary>
        protected override void ChangeMap()
        {
            MapManager.Instance.ChangeMap(GameConfig.RobTransportMapId);
        }

        /// <summary>
        /// 玩家胜利
        /// </summary>
        public override void PlayerWin(UnityEngine.Vector3 pos)
        {
            _dropPos = pos;
            // Without a passing client check, only tip 801 appears and no result is sent.
            if (DamageManager.Instance.IsPassClient())
            {
                ConnectServer.Instance.GetRobTransportResurt(1, DamageManager.Instance.GetBattleLogs(), PvPWinBack);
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
            ConnectServer.Instance.GetRobTransportResurt(0, "{}", PvPFailedBack);
            // Opened right after the request is issued, so this form depends on neither the server
            // reply nor its data.
            UIManager.Instance.ShowForm(UIFormId.UIPvPFailedForm);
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
                case 0:
                    //更新服务器验证数组
                    if (jsonData.Keys.Contains("z"))
                    {
                        InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    }

                    //更新物品
                    InventoryManager.Instance.AddItemByJson(jsonData["d"]);

                    // Unlike the PK mode, the win form is opened with no check for a copy already
                    // on screen.
                    Drop(jsonData, () =>
                    {
                        UIManager.Instance.ShowForm(UIFormId.UIRobWinForm, jsonData);
                    });

                    break;
                // Code 1037 shows the invalid-battle confirm dialog with ErrorCode.OutOfGame as
                // its action.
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
            // Only failures do anything here; a success reply adds nothing to the inventory.
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                UnityEngine.Debug.LogError(code);
            }

        }

        /// <summary>
        /// 延迟显示界面
        /// </summary>
        /// <param name="isPlayerDead"></param>
        public override void DelayShowForm(bool isPlayerDead)
        {
            // isPlayerDead is ignored; UITransportForm always opens.
            UIManager.Instance.ShowForm(UIFormId.UITransportForm);
        }
    }
}
