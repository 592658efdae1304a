/*
 * Shows a confirmation popup before a payment, telling the player whether their free beta-pay
 * balance covers the price. OnFormShow unpacks the caller's arguments, and ShowBetaPlayerInfo
 * compares the balance with the price. It keeps the result in isCanBetaPay and also writes it to
 * Channel.ChannelPayControl.IsCanBetaPay. OnClick then either cancels, or sends the pay request to
 * the server with that flag and the caller's callback.
 */
using System;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.BetaPlayer
{
    public class UIBetaPlayerConfirm : BaseForm
    {
        [SerializeField]
        private GameObject EnoughBetaPayPanel;

        [SerializeField]
        private GameObject EmptyBetaPayPanel;

        [SerializeField]
        private Text betaPayContenText;

        [SerializeField]
        private Text tipText;

        private PayType payType;

        private int payLevel;

        private bool isCanBetaPay;

        private int needPayAmount;

        /// <summary>
        /// Callback passed on unchanged to ConnectServer.GetPayPay when the player confirms.
        /// </summary>
        private Action<int, JsonData> payBackAction;

        private PlayerServerData playerData;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // Callers pass four arguments in the order pay type, pay level, price and callback.
            // With fewer, the form closes itself and logs an error.
            if (param != null && param.Length > 3)
            {
                payType = (PayType)param[0];
                payLevel = (int)param[1];
                needPayAmount = (int)param[2];
                payBackAction = (Action<int, JsonData>)param[3];
                ShowBetaPlayerInfo();
            }
            else
            {
                CloseForm();
                Debug.LogError("UIBetaPlayerConfirm Param Error");
            }
        }

        private void ShowBetaPlayerInfo()
        {
            playerData = DataManager.Instance.PlayerData;
            // For example, a balance of 500 against a price of 300 gives true, while 200 against
            // 300 gives false.
            isCanBetaPay = playerData.PayFreeAmount >= needPayAmount;

            Channel.ChannelPayControl.IsCanBetaPay = isCanBetaPay;

            betaPayContenText.text = string.Format(GameConst.StringBetaPlayerPayContent, needPayAmount, playerData.PayFreeAmount, playerData.GetBetaPayLostDays());
            tipText.text = isCanBetaPay ? GameConst.StringBetaPlayerEnoughAmount : GameConst.StringBetaPlayerEmptyAmount;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    // Only the Close path sets PayControl.CANCLICK back to true in this form.
                    PayControl.CANCLICK = true;
                    CloseForm();
                    break;

                case "Confirm":
                    CloseForm();
                    // The balance flag is sent as 1 when the free balance covers the price,
                    // otherwise 0.
                    ConnectServer.Instance.GetPayPay((int)payType, payLevel, isCanBetaPay ? 1 : 0, payBackAction, PayChannelType.None);
                    break;
            }
        }
    }
}
