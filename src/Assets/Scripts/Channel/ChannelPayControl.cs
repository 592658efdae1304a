/*
 * Starts a channel payment from the server's pay response and hands it to the SDK. CheckChannelPay
 * first updates the beta-pay amount, then either completes the order locally when both beta flags
 * are set, or takes sign, base, info and orderId from the response's third element and passes them
 * to CheckUserPay. CheckUserPay completes the order at once for one user type and otherwise goes
 * to AndroidPay, which calls the SDK's pay method and, for most channel types, schedules
 * PayChannelClose two seconds later.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using UnityEngine;

namespace Assets.Scripts.Channel
{
    /// <summary>
    /// 渠道支付管理控制器
    /// </summary>
    public class ChannelPayControl : MonoBehaviourSingleton<ChannelPayControl>
    {
        /// <summary>
        /// Both beta flags must be true for CheckChannelPay to take the local-completion path,
        /// which then resets both to false.
        /// </summary>
        public static bool IsBetaPay = false;

        public static bool IsCanBetaPay = false;

        /// <summary>
        /// 渠道支付初始化
        /// </summary>
        public void CheckChannelPay(JsonData payJsonData, string payName, PayChannelType payChannelType = PayChannelType.None)
        {
            DataManager.Instance.PlayerData.UpdateBetaPayAmount(payJsonData);
            if (IsBetaPay && IsCanBetaPay)
            {
                IsBetaPay = false;
                IsCanBetaPay = false;
                MonoBehaviourSingleton<PayControl>.Instance.paySuccess(PayControl.PayOrderID);
                // When the free amount is under 6 it is zeroed and a tip is shown; e.g. 5 becomes
                // 0, while 6 is kept.
                if (DataManager.Instance.PlayerData.PayFreeAmount < 6)
                {
                    DataManager.Instance.PlayerData.PayFreeAmount = 0;
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBetaPlayerTipPay, false);
                }
            }
            else if (payJsonData != null && payJsonData.Count > 2)
            {
                // The response must have at least three elements: element 2 holds the SDK order
                // fields, while elements 0 and 1 are read later by AndroidPay.
                var jsonObj = payJsonData[2];
                if (jsonObj != null)
                {
                    var channelPay = new ChannelControl.ChannelPay();
                    channelPay.sign = jsonObj.Keys.Contains("sign") ? jsonObj["sign"].ToString() : string.Empty;
                    channelPay.baseInfo = jsonObj.Keys.Contains("base") ? jsonObj["base"].ToString() : string.Empty;
                    // info must be present, since it is read without the Contains check used for
                    // the other fields.
                    channelPay.info = jsonObj["info"];
                    channelPay.orderId = jsonObj.Keys.Contains("orderId") ? jsonObj["orderId"].ToString() : string.Empty;
                    CheckUserPay(payJsonData, payName, channelPay.sign, channelPay.baseInfo, channelPay.info.ToJson(), channelPay.orderId, payChannelType);
                }
                else
                {
                    Debug.LogError("Channel Pay Data illegal: " + ServerData.channelType + " Pay Data  : " + payJsonData.ToJson());
                    PayObserver.PayClose();
                }

            }
            else
            {
                Debug.LogError("Channel Pay Data illegal: " + ServerData.channelType);
                PayObserver.PayClose();
            }
        }

        /// <summary>
        /// 支付账户类型
        /// </summary>
        void CheckUserPay(JsonData jsonStr, string payName, string payReqSign, string orderBase, string orderInfo, string orderPayId, PayChannelType payChannelType = PayChannelType.None)
        {
            switch (PayControl.UserType)
            {
                // This user type skips the SDK entirely and marks the order paid.
                case UserPayType.WightList:
                    MonoBehaviourSingleton<PayControl>.Instance.paySuccess(PayControl.PayOrderID);
                    break;
                default:
                    AndroidPay(jsonStr, payName, payReqSign, orderBase, orderInfo, orderPayId, payChannelType);
                    break;
            }
        }

        /// <summary>
        /// 渠道支付
        /// </summary>
        void AndroidPay(JsonData jsonStr, string payName, string payReqSign, string orderBase, string orderInfo, string orderPayId, PayChannelType payChannelType = PayChannelType.None)
        {
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    // Element 1 must parse as an int; these two types also receive the pay channel
                    // type narrowed to a byte and widened back to int.
                    PayControl.jaro.Call("pay", jsonStr[0].ToString(), payName, int.Parse(jsonStr[1].ToString()), payReqSign, orderBase, orderInfo, orderPayId, (int)(byte)payChannelType);
                    break;
                default:
                    // Scheduled before the SDK call, so the close timer fires two seconds later
                    // whatever the SDK does.
                    Invoke("PayChannelClose", 2f);
                    PayControl.jaro.Call("pay", jsonStr[0].ToString(), payName, int.Parse(jsonStr[1].ToString()), payReqSign, orderBase, orderInfo, orderPayId);
                    break;
            }
        }

        /// <summary>
        /// 渠道支付关闭 关闭界面操作
        /// </summary>
        void PayChannelClose()
        {
            // Only the GuildChannel type closes the pay UI when the timer fires; for any other
            // type this only cancels.
            if (ServerData.channelType == ChannelType.GuildChannel)
            {
                PayObserver.PayClose();
            }
            // Cancels any other pending PayChannelClose invocations, so repeated pay calls leave
            // no later duplicate.
            CancelInvoke("PayChannelClose");
        }
    }
}
