/*
 * Shows the arena rivals and starts a fight against one of them. Each show writes the amount of
 * token 9011 into the honour text and requests the rival list. The list callback stores the
 * player's rank in PkManager and fills one ArenaRoleBar per rival. A challenge remembers the rival
 * id; on success, the challenge callback gives that id and the returned player data to PkManager
 * and then switches GameMode to Arena. Every request disables form touch, and every callback
 * enables it again first.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    /// <summary>
    /// 竞技场：显示可挑战的对手，点击对手发起挑战
    /// </summary>
    public class UIArenaForm : BaseFormWithHelp
    {
        [SerializeField]
        private ArenaRoleBar _rivalBar;

        [SerializeField]
        private Text _myRankText;

        [SerializeField]
        private Text _honorText;

        /// <summary>
        /// Init seeds this list with the serialized bar, and ShowListItems is then given both the
        /// list and that template.
        /// </summary>
        private readonly List<ArenaRoleBar> _rivalBars = new List<ArenaRoleBar>();

        /// <summary>
        /// Set in ChallangeRival and read in ChallangeRivalBack, so PkManager learns whose data
        /// came back.
        /// </summary>
        private long _rivalId;

        public override void Init()
        {
            base.Init();
            _rivalBars.Add(_rivalBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _honorText.text = MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9011).ToString();
            ReqArenaList();
        }

        private void ReqArenaList()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetArenaList(ArenaListBack);
        }

        /// <summary>
        /// 对手列表："l"为对手[数值, ID, 等级, 名字, VIP, 头像, 名次, 月卡, 公会]，"m"为[我的名次]
        /// </summary>
        private void ArenaListBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            // On failure the form shows the error and closes, so it never stays open with an
            // unfilled list.
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                CloseForm();
                return;
            }
            // m[0] is the player's own rank. It is stored in PkManager before it is displayed.
            MonoBehaviourSingleton<PkManager>.Instance.ArenaRank = (int)jsonData["m"][0];
            _myRankText.text = ((int)MonoBehaviourSingleton<PkManager>.Instance.ArenaRank).ToString();

            JsonData rivals = jsonData["l"];
            // Bar i is filled from rival i in this order: name [3], level [2], VIP [4], value [0],
            // avatar [5], ID [1], rank [6], guild [8]. Index [7] goes to CheckMonthCard.
            ShowListItems(_rivalBars, _rivalBar, rivals.Count, (bar, i) =>
            {
                JsonData rival = rivals[i];
                bar.Init(rival[3].ToString(), (int)rival[2], (int)rival[4], long.Parse(rival[0].ToJson()), (int)rival[5], long.Parse(rival[1].ToJson()), (int)rival[6], rival[8].ToString());
                bar.CheckMonthCard(rival[7]);
            });
        }

        /// <summary>
        /// 挑战对手
        /// </summary>
        public void ChallangeRival(long playerId, int rank)
        {
            // Returns before any state is touched or any request is sent when GameManager refuses
            // a mode change.
            if (!MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
            {
                return;
            }
            _rivalId = playerId;
            // Paired with RequestFightBack, which the callback calls whatever code comes back.
            MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
            DisableFormTouch();
            ConnectServer.Instance.GetArenaEnter(playerId, rank, 0, ChallangeRivalBack);
        }

        private void ChallangeRivalBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            switch (code)
            {
                case 0:
                    // On success the steps run in this order: set fight headers from 't', clear
                    // popups, close this form, refresh the optional 'z' tokens, store the enemy
                    // data from 'd' under _rivalId, and only then switch the mode to Arena.
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                    MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
                    CloseForm();
                    if (jsonData.Keys.Contains("z"))
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                    }
                    MonoBehaviourSingleton<PkManager>.Instance.SetEnemyPlayerData(_rivalId, jsonData["d"]);
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(GameMode.Arena);
                    break;
                case 903:
                    // Code 903 asks for the rival list again instead of showing an error tip.
                    ReqArenaList();
                    break;
                default:
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Refresh":
                    ReqArenaList();
                    break;
                case "Shop":
                    ShowForm(UIFormId.UIArenaShopForm);
                    break;
                case "Reward":
                    ShowForm(UIFormId.UIPvPRewardForm);
                    break;
            }
        }
    }
}
