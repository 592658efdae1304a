/*
 * Shows a fixed-price first-pay offer. On show it requests FirstPay info and fills RewardList from
 * the reply, and Confirm either opens the diamond form or starts a PayControl payment for product
 * 2 with amount 6. A failed pay request calls PayObserver.PayClose to match PayStart, and a
 * successful reply closes the form before GoToPay.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UILoseFirstPayForm : BaseForm
    {
        #region members

        public RewardListBar RewardList;
        [SerializeField] private Text _buyText;
        [SerializeField] private GameObject[] _dynamicGameObject;

        #endregion

        #region framwork

        private void CheckDynamicGameObject(bool show)
        {
            for (var i = 0; i < _dynamicGameObject.Length; i++)
            {
                _dynamicGameObject[i].SetActive(show);
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (_buyText != null)
            {
                // The label is "6" followed by a buy word or a get word, chosen by whether
                // GameConfig.CheckBuyText is positive.
                if (GameConfig.CheckBuyText > 0)
                    _buyText.text = "6" + GameConst.StringPayTextBuy;
                else
                    _buyText.text = "6" + GameConst.StringPayTextGet;
            }
            DisableFormTouch();
            // Passes the ShowForm(int, JsonData) overload below as the callback, and that callback
            // re-enables touch.
            ConnectServer.Instance.GetPayInFo(PayInfoType.FirstPay, ShowForm);
            CheckDynamicGameObject(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Returns the reward rows to their pool so the next show starts empty.
            RewardList.RecycleItems(true);
            CheckDynamicGameObject(false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Confirm":
                    ButtonGoToPay();
                    break;
            }
        }

        #endregion

        private void ButtonGoToPay()
        {
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    ShowForm((UIFormId)UIFormIdList.FormDiamondId, PayType.Normal, 2);
                    break;
                default:
                    PayObserver.PayStart();
                    DisableFormTouch();
                    // Product 2 with amount 6, the same figure shown in the label and the pay tip.
                    MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(PayType.Normal, 2, GetPayBack,
                        string.Format(GameConst.StringPayTip, "6"), 6);
                    break;
            }
        }

        private void ShowForm(int code, JsonData data)  {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError("code = " + code);
                CloseForm();
                return;
            }
            // Field 1 of the reply holds the rewards, which DropManager turns into items with the
            // argument 3.
            RewardList.Init(MonoBehaviourSingleton<DropManager>.Instance.GetItemsFormJsonMail(data[1], 3));
        }

        private void GetPayBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.PayErrorTips(code);
                Debug.LogError(code);
                // Ends the pay session started by PayStart in ButtonGoToPay.
                PayObserver.PayClose();
                return;
            }
            CloseForm();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.BuyDiamonds);
            PayControl.PayOrderID = jsonStr[0].ToString();
            // The payment name comes from PayConfig 2, the same id as the product.
            var payName = PayConfig.Get(2).Name;
            MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr, payName);
        }
    }
}
