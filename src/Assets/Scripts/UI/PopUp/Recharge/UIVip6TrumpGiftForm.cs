/*
 * Shows the VIP level 6 gift, listing that level's rewards and its pay amount with the buy or get
 * wording. Confirm does not create an order here; it sends the player to the pay page through
 * UIGotoManager. Dynamic objects are switched on at show and when the form is uncovered, and off
 * at hide, when the reward list is recycled.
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
    public class UIVip6TrumpGiftForm : BaseForm
    {
        public RewardListBar Rewards;
        [SerializeField]
        private Text _buyText;
        [SerializeField]
        private GameObject[] _dynamicGameObject;
        /// <summary>
        /// All config lookups in this form use this level key.
        /// </summary>
        private const int VipIndex=6;
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow (param);
            ShowForm();
            CheckDynamicGameObject(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            Rewards.RecycleItems();
            CheckDynamicGameObject(false);
        }

        /// <summary>
        /// Reactivates the dynamic objects when the form becomes visible again after being covered.
        /// </summary>
        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            CheckDynamicGameObject(true);
        }

        private void CheckDynamicGameObject(bool show)
        {
            for (int i = 0; i < _dynamicGameObject.Length; i++)
            {
                _dynamicGameObject[i].SetActive(show);
            }
        }

        public override void OnClick (GameObject button)
        {
            base.OnClick(button);
            switch (button.name) {
            case "Close":
                CloseForm ();
                break;
            case "Confirm":
                    // Routes to the general pay page through UIGotoManager instead of PayControl,
                    // so no order or touch lock starts in this form.
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.PayPage);
                break;
            default:
                break;
            }
        }

        private void ShowForm()
        {
            if(_buyText!=null){
                _buyText.text = string.Format("{0}{1}",VipConfig.Get(VipIndex).Pay,GameConfig.CheckBuyText >0 ? GameConst.StringPayTextBuy : GameConst.StringPayTextGet);
            }
            Rewards.Init(VipConfig.Get(VipIndex).Gift.TransformItems ());
        }

        /// <summary>
        /// Same success path as the level 3 gift form: it closes the form, plays the sound, stores
        /// the first reply element as the order id and calls GoToPay with PayConfig 1's name.
        /// </summary>
        private void GetPayBack (int code, JsonData jsonStr)
        {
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
                ErrorCode.PayErrorTips(code);
                // On failure it resets PayControl.CANCLICK directly instead of calling
                // PayObserver.PayClose.
                PayControl.CANCLICK = true;
            }
        }

    }
}
