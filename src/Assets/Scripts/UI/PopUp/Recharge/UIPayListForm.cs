/*
 * Shows one pay product and starts an order once the player picks Alipay or WeChat Pay. OnFormShow
 * stores the pay type and item id, and ShowForm combines them into a key to load the
 * PayProductConfig that supplies the title and price. A channel button records the channel and
 * calls CreatePayOrder, which disables touch and asks PayControl to create the order. GetPayBack
 * re-enables touch, then either launches payment with the order data or shows the error and calls
 * PayObserver.PayClose. UIVip3RingGiftForm opens this form on some channels.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Core.Items;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Tools;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UIPayListForm : BaseForm {
        [SerializeField]
        private Text _payNameText;
        [SerializeField]
        private Text _payPriceText;
        /// <summary>
        /// Set by the AliPay or WxPay button just before CreatePayOrder, then passed both when the
        /// order is requested and when GoToPay launches payment.
        /// </summary>
        private PayChannelType _choiceChannelType;
        private PayProductConfig _payProductConfig;
        private int _payItemId;
        private PayType _currentPayType;
        /// <summary>
        /// Expects param[0] as a PayType and param[1] as an int item id. An empty array closes the
        /// form with the order-data failure tip instead.
        /// </summary>
        public override void OnFormShow (params object [] param)
        {
            base.OnFormShow(param);
            if(param .Length >0){
                _currentPayType = (PayType)(param [0]);
                _payItemId = (int)param [1];
                ShowForm ();
            }else{
                ErrorCloseForm();
                Debug.LogError("UIPayListForm 参数错误");
            }
        }
        public override void OnClick (GameObject button)
        {
            base.OnClick(button);
            switch(button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "AliPay":
                    _choiceChannelType = PayChannelType.AliPay;
                    CreatePayOrder();
                     break;
                case "WxPay":
                    _choiceChannelType = PayChannelType.WxPay;
                    CreatePayOrder();
                    break;
            }
        }
        public void CreatePayOrder(){
            // Does nothing while PayControl.CANCLICK is false. Otherwise touch stays disabled
            // until GetPayBack runs, and PayObserver.PayStart is later matched by PayClose on
            // failure.
            if(PayControl.CANCLICK){
                PayObserver.PayStart();
                DisableFormTouch();//屏蔽界面
                // Config prices are in hundredths and integer division drops the rest, so 650
                // gives 6. The same whole number fills the tip text and is sent as the price.
                int price  = (_payProductConfig.Price / 100);
                MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType (_currentPayType,_payItemId, 
                                                                                new Action<int, JsonData> (GetPayBack), string.Format (GameConst.StringPayTip, price), price,_choiceChannelType);
            }
        }
        private void GetPayBack (int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if(code ==0)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound (SoundList.BuyDiamonds);
                // The first element of the server reply is kept as the order id before the full
                // reply goes to GoToPay. The form closes only after payment has been launched.
                PayControl.PayOrderID = jsonStr [0].ToString(); 
                MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr,_payProductConfig.Title,_choiceChannelType);
                CloseForm();
            }
            else
            {
                ErrorCode.PayErrorTips(code);
                PayObserver.PayClose();
            }
        }
        private void ErrorCloseForm(){
            CloseForm();
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One("获取订单数据失败,请稍后再试",true);
        }

        /// <summary>
        /// Shows the form.
        /// </summary>
        private void ShowForm ()
        {
            // Packs type and item into one config key. A PayType with value 2 and item 5 give key
            // 2005.
            int payId = (int)_currentPayType *1000 +_payItemId;
            _payProductConfig = PayProductConfig.Get(payId);
            // If no config matches the key, the form closes with the failure tip, because
            // CreatePayOrder would need _payProductConfig.
            if(_payProductConfig !=null){
                _payNameText.text = _payProductConfig.Title;
                _payPriceText.text = (_payProductConfig.Price/100).ToString();
            }else{
                ErrorCloseForm();
            }
        }
    }
}
