/*
 * Offers the VIP level 3 gift. It lists the rewards from VipConfig level 3 and shows that level's
 * pay amount on the buy button. Confirm either opens UIPayListForm so the player can choose Alipay
 * or WeChat, or, on other channels, requests the order directly and finishes in GetPayBack.
 * Dynamic objects are switched on at show and off at hide, and the reward list is recycled at
 * hide.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UIVip3RingGiftForm : BaseForm
    {
        public RewardListBar Rewards;
        [SerializeField]
        private Text _buyText;
        [SerializeField]
        private GameObject[] _dynamicGameObjects;

        /// <summary>
        /// Toggles every entry of _dynamicGameObjects. The array must hold no null entries.
        /// </summary>
        private void ActiveDynamicObjects(bool active)
        {
            for (int i = 0; i < _dynamicGameObjects.Length; i++)
            {
                _dynamicGameObjects[i].SetActive(active);
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow (param);
            ShowForm();
            ActiveDynamicObjects(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiveDynamicObjects(false);
            // Recycling on hide lets Rewards.Init fill the list from scratch at the next show.
            Rewards.RecycleItems();
        }

        public override void OnClick (GameObject button)
        {
            base.OnClick(button);
            switch (button.name) {
            case "Close":
                CloseForm ();
                break;
            case "Confirm":
                ButtonBuyOnClick ();
                break;
            default:
                break;
            }
        }

        public void ButtonBuyOnClick()
        {
            // Preloaded and GuardAliWx hand off to UIPayListForm with PayType.Normal and item 1,
            // which asks for a channel. Every other channel creates the order here with
            // PayChannelType.None.
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                ShowForm(UIFormId.UIPayListForm,PayType.Normal,1);
                    break;
                default:
                    DisableFormTouch();
                    PayObserver.PayStart();
                    // The level 3 Pay value is used as is. There is no division by 100, unlike the
                    // product price in UIPayListForm.
                    int price  = VipConfig.Get(3).Pay;
                    MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType (PayType.Normal,1, 
                        new System.Action<int, JsonData> (GetPayBack), string.Format (GameConst.StringPayTip, price), price,PayChannelType.None);
                    break;
            }
        }

        private void ShowForm()
        {
            if(_buyText!=null){
                // The text is the pay amount followed by the buy wording when
                // GameConfig.CheckBuyText is above zero, and by the get wording otherwise.
                _buyText.text = string.Format("{0}{1}",VipConfig.Get(3).Pay,GameConfig.CheckBuyText >0 ? GameConst.StringPayTextBuy : GameConst.StringPayTextGet);
            }
            Rewards.Init(VipConfig.Get(3).Gift.TransformItems ());
        }

        private void GetPayBack (int code, JsonData jsonStr)
        {
            // On success the form closes first, then the first reply element is stored as the
            // order id. PayConfig 1 supplies the product name for GoToPay.
            EnableFormTouch();
            if(code ==0)
            {
                CloseForm ();
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound (SoundList.BuyDiamonds);
                PayControl.PayOrderID = jsonStr [0].ToString(); 
                string payname = PayConfig.Get(1).Name;
                MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr,payname, PayChannelType.None);
            }
            else
            {
                // On failure it shows the error text for the code and calls PayObserver.PayClose,
                // which matches the PayStart call in ButtonBuyOnClick.
                ErrorCode.PayErrorTips(code);
                PayObserver.PayClose();
            }
        }
    }
}
