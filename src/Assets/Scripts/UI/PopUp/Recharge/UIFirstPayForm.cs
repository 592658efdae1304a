/*
 * Runs the first-payment offer form. On show it enables its dynamic objects and pay list, sets
 * PayControl.CANCLICK and wires the buy buttons. After 0.1 seconds it asks the server for
 * first-pay info, and the reply fills the reward list. A buy button whose name contains Pay takes
 * its last character as the pay id. Some channel types open a pay list form, while others start
 * payment through PayControl, whose reply stores the order id and hands off to GoToPay. Hiding the
 * form clears its objects and rewards and opens the charge form.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge {
    public class UIFirstPayForm : BaseForm {
        private PayConfig _payConfig;

        [Space(10)] public RewardListBar RewardList;
        [SerializeField] private GameObject[] buyButtonGameObjects;
        public GameObject[] DynamicGameObjects;
        public GameObject PayListPanelGameObject;

        List<BaseItem> _items = new List<BaseItem>();

        /// <summary>
        /// Covering hides these objects and uncovering restores them, so they are visible only
        /// while this form is on top.
        /// </summary>
        private void ActiveDynamicObjects(bool active) {
            for (int i = 0; i < DynamicGameObjects.Length; i++) {
                DynamicGameObjects[i].SetActive(active);
            }
        }

        public override void OnFormShow(params object[] param) {
            base.OnFormShow(param);

            ActiveDynamicObjects(true);
            PayListPanelGameObject.SetActive(true);
            PayControl.CANCLICK = true;
            // Invoke works by method name, so the string must match QuestInfo exactly.
            Invoke("QuestInfo", 0.1f);
            InitBuyButton();
        }

        public override void OnFormCover() {
            base.OnFormCover();
            ActiveDynamicObjects(false);
        }

        public override void OnFormDiscover() {
            base.OnFormDiscover();
            ActiveDynamicObjects(true);
        }

        private void QuestInfo() {
            ConnectServer.Instance.GetPayInFo(PayInfoType.FirstPay, GetPayFirstInFo);
        }

        public override void OnFormHide() {
            base.OnFormHide();
            ActiveDynamicObjects(false);
            PayListPanelGameObject.SetActive(false);
            RewardList.RecycleItems(true);
            ShowForm(UIFormId.UIChargeForm);
        }

        public override void OnClick(GameObject button) {
            base.OnClick(button);
            switch (button.name) {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        private void InitBuyButton() {
            for (int i = 0; i < buyButtonGameObjects.Length; i++) {
                var buttonName = buyButtonGameObjects[i].name;
                var btn = buyButtonGameObjects[i].GetComponent<Button>();
                // The EventTriggerListener is disabled so clicks go only through the onClick
                // listener added here. RemoveAllListeners stops repeated shows from stacking
                // handlers.
                buyButtonGameObjects[i].GetComponent<EventTriggerListener>().enabled = false;
                btn.onClick.RemoveAllListeners();
                // buttonName is declared inside the loop, so each lambda keeps its own button's
                // name.
                btn.onClick.AddListener(() => ClickBuy(buttonName));
            }
        }

        public void CloseFirstPay() {
            CloseForm();
            ShowForm(UIFormId.UIChargeForm);
        }

        private void ClickBuy(string buttonName) {
            if (buttonName.Contains("Pay")) {
                // Only one trailing character is read: Pay3 gives id 3, and a name ending in a
                // non-digit makes int.Parse throw.
                var payType = int.Parse(buttonName.Substring(buttonName.Length - 1, 1));
                _payConfig = PayConfig.Get(payType);
                switch (ServerData.channelType) {
                    case ChannelType.Preloaded:
                    case ChannelType.GuardAliWx:
                        ShowForm(UIFormId.UIPayListForm, PayType.Normal, payType);
                        break;
                    default:
                        GoToNormalPay(payType);
                        break;
                }
            }
        }

        private void GoToNormalPay(int payType) {
            // Returns without action while PayControl.CANCLICK is false; OnFormShow sets it to
            // true.
            if (!PayControl.CANCLICK) {
                return;
            }
            PayObserver.PayStart();
            _payConfig = PayConfig.Get(payType);
            MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(
                PayType.Normal,
                payType,
                GetPayBack,
                string.Format(GameConst.StringPayTip, _payConfig.Price),
                _payConfig.Price,
                PayChannelType.None);
        }

        private void GetPayBack(int code, JsonData jsonStr) {
            // On failure the error tip is shown, and PayObserver.PayClose pairs with the PayStart
            // made in GoToNormalPay.
            if (code != 0) {
                ErrorCode.PayErrorTips(code);
                Debug.LogError(code);
                PayObserver.PayClose();
                return;
            }
            // Element 0 of the reply is stored as the order id before the whole reply goes to
            // GoToPay, with the name of the config chosen in GoToNormalPay.
            PayControl.PayOrderID = jsonStr[0].ToString();
            MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr, _payConfig.Name, PayChannelType.None);
        }

        private void GetPayFirstInFo(int code, JsonData jsonStr) {
            // Code 0 fills rewards from element 1. Code 832 repeats the request after 0.1 seconds
            // each time it is returned. Any other code closes the form.
            switch (code) {
                case 0:
                    ShowForm(jsonStr[1]);
                    break;
                case 832:
                    Invoke("QuestInfo", 0.1f);
                    break;
                default:
                    CloseForm();
                    Debug.Log("GetPayFirstInFo code " + code);
                    break;
            }
        }

        private void ShowForm(JsonData jsonStr) {
            if (_items != null) _items.Clear();
            _items = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFormJsonMail(jsonStr, 0);
            // The bar is initialized only when items were produced, so an empty or null result
            // leaves it unchanged.
            if (_items != null && _items.Count > 0) {
                RewardList.Init(_items);
            }
        }
    }
}
