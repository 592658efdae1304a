/*
 * Login popup that fills one text with the player's free beta-pay balance, total historical
 * payment and the days from GetBetaPayLostDays. All three are read from DataManager's player data
 * each time the form is shown. Close only closes the form.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.BetaPlayer
{
    public class UIBetaPlayerLoginForm : BaseForm
    {
        [SerializeField]
        private Text LoginContent;

        private PlayerServerData playerData;

        private int _payFreeAmount;
        private int _historyPayAmount;

        public override void OnFormShow(params object[] param)
        {
            ShowBetaPlayerLoginContent();
        }

        private void ShowBetaPlayerLoginContent()
        {
            playerData = DataManager.Instance.PlayerData;

            // These fields only feed the format call below and are re-read on every show.
            _payFreeAmount = playerData.PayFreeAmount;
            _historyPayAmount = playerData.HistoryPayAmount;

            LoginContent.text = string.Format(GameConst.StringBetaPlayerLoginContent, _payFreeAmount, _historyPayAmount, playerData.GetBetaPayLostDays());
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }
    }
}
