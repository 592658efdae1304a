/*
 * Shows one guild that the player's guild may take revenge on, and starts that revenge. Init reads
 * the row from a positional array and records whether revenge is still open. Revenge checks, in
 * this order, that the local player is an admin, that the battle state is Curr0, and (after a
 * confirm dialog) that the guild has enough money. Only then is the request sent. On success the
 * locally cached guild money is updated, the revenge form is closed and the player is taken to the
 * guild battle page.
 */
using System.Linq;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildRevengeItem : MonoBehaviour
    {

        [SerializeField] AsynchronousImage _guildIcon;
        [SerializeField] Text _guildName;
        [SerializeField] Text _chairmanName;
        [SerializeField] Text _guildScore;
        [SerializeField] Text _guildLv;
        [SerializeField] GameObject _revengeBtn;
        [SerializeField] GameObject _hasRevenge;
        /// <summary>
        /// Parsed from element 0 as a long and sent with the revenge request.
        /// </summary>
        private long _guildId;
        /// <summary>
        /// Whatever form created this row. Used only to lock and unlock touch around the request.
        /// </summary>
        private BaseForm _parentForm;
        private bool _revenge;

        /// <summary>
        /// Array order: 0 guild id, 1 revenge flag (0 means revenge is still possible), 2 icon id,
        /// 3 name, 4 chairman, 5 score, 6 level.
        /// </summary>
        public void Init(JsonData data, BaseForm parent)
        {
            _guildId = long.Parse(data[0].ToString());
            _revenge = (int)data[1] == 0;
            _guildIcon.SetImage(GuildIconConfig.Get((int) data[2]).Icon);
            _guildName.text = data[3].ToString();
            _chairmanName.text = data[4].ToString();
            _guildScore.text = data[5].ToString();
            _guildLv.text = data[6].ToString();
            _revengeBtn.SetActive(_revenge);
            _hasRevenge.SetActive(!_revenge);
            _parentForm = parent;
        }

        public void Revenge()
        {
            var guildData = DataManager.Instance.PlayerData.GuildData;
            if (guildData.IsAddmin)
            {
                if (guildData.BattleState == GuildBattleState.Curr0)
                {
                    // Cost grows with the guild's war count. For example, base 100, step 50 and a
                    // war count of 2 give 200.
                    var cost = GameConfig.GuildBattleMatchPriceBase +
                               guildData.GuildWarCount*GameConfig.GuildBattleMatchPriceAdd;
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, string.Format(GameConst.StringGuildBattleRevengeConfirm,cost), GameConst.StringConfirm, GameConst.StringCancel, new System.Action(() =>
                    {
                        // Money is checked only after the player confirms, against the cost
                        // captured when the dialog opened. Cancelling runs nothing.
                        if (guildData.GuildMoney >= cost)
                        {
                            _parentForm.DisableFormTouch();
                            ConnectServer.Instance.GetGuildRevenge(_guildId, RevengeServerDataBack);
                        }
                        else
                        {
                            TipControl.Instance.Tip_One(GameConst.StringGuildMoneyNotEnough);
                        }

                    }), null); 
                }
                else
                {
                    // Any battle state other than Curr0 blocks revenge with the already-matched
                    // tip.
                    TipControl.Instance.Tip_One(GameConst.StringGuileBattleHasMatched);
                }
            }
            else
            {
                TipControl.Instance.Tip_One(GameConst.StringTipGuildAurthortyIsNotEnough);
            }
        }

        private void RevengeServerDataBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            switch (code)
            {
                case 0:
                    if (data.Keys.Contains("y"))
                    {
                        // When the reply has a "y" entry, its element 1 becomes the new local
                        // guild money.
                        DataManager.Instance.PlayerData.GuildData.GuildMoney = (int)data["y"][1];
                    }
                    MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIGuildBattleRevengeForm);
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildBattle);
                    TipControl.Instance.Tip_One(GameConst.StringGuildBattleMatchSuccessfully);
                    break;
                default:
                    ErrorCode.GuildOperateErrorTips(code);
                    break;
            }
        }
    }
}
