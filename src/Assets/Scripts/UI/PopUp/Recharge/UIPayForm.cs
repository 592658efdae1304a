/*
 * Shows the recharge popup. On show it asks the server for pay info and lists the PayConfig
 * entries the player's VIP level allows, adding PayItem widgets as needed. Element 0 of the reply
 * feeds the VIP progress display, and element 4, when present, sets each item's double flag.
 * Purchases go by channel to the pay-list form or through PayControl. A failed pay-info reply
 * closes this form and opens UIRechargeForm instead.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UIPayForm : BaseForm
    {
        [Space(10)]
        public Transform PayItemList;
        /// <summary>
        /// Template widget. Init adds it as slot 0, and further slots are clones under PayItemList.
        /// </summary>
        public PayItem defaultPayItem;
        private VipConfig vipConfig;
        /// <summary>
        /// Set by GoToNormalPay so GetPayBack can pass the product name on to GoToPay.
        /// </summary>
        private PayConfig payConfig;
        private Dictionary<int, PayConfig> payDictionary = new Dictionary<int, PayConfig>();
        private PlayerServerData playerData;
        [Space(5)]
        public Text VipLevel;
        public Text VipLevelText;
        public Text NextVipLevelText;
        public Text VipLevelUpInfo;
        public Image VipProgress;
        [SerializeField] private GameObject betaPayButton;
        [SerializeField] private Text BetaPayAmounText;
        private int PayMoney;
        [SerializeField] private GameObject[] _dynamicGameObject;
        private List<PayItem> _payItems = new List<PayItem>();
        private BaseForm _baseForm;

        /// <summary>
        /// Equal to the number of VipConfig keys, and recomputed on each show.
        /// </summary>
        private int MaxVipLevel;

        public override void Init()
        {
            base.Init();

            _payItems.Add(defaultPayItem);
        }

        private void CheckDynamicGameObject(bool show)
        {
            for (int i = 0; i < _dynamicGameObject.Length; i++)
            {
                _dynamicGameObject[i].SetActive(show);
            }
        }

        /// <summary>
        /// Sets CANCLICK to true, which re-enables the click handlers gated on it.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            MaxVipLevel = VipConfig.GetKeys().Length;
            playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            PayControl.CANCLICK = true;
            DisableFormTouch();
            ConnectServer.Instance.GetPayInFo(PayInfoType.Normal, GetPayInFo);
            CheckDynamicGameObject(true);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            CheckDynamicGameObject(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            CheckDynamicGameObject(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            CheckDynamicGameObject(false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            if (PayControl.CANCLICK)
            {
                switch (button.name)
                {
                    // After closing, the main form's first-pay display is refreshed if that form
                    // is a UIMainForm.
                    case "Close":
                        CloseForm();
                        _baseForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm);
                        UIMainForm _uiMainForm = _baseForm as UIMainForm;
                        if (_uiMainForm != null)
                        {
                            _uiMainForm.UpdateFirstPay();
                        }
                        break;
                    // If the VIP form is already showing, this form closes first. Either way the
                    // VIP form is then shown.
                    case "VIP":
                    case "VipPrivilege":
                        _baseForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIVipForm);
                        if (_baseForm != null)
                        {
                            CloseForm();
                        }
                        ShowForm(UIFormId.UIVipForm);
                        break;
                    case "MonthCard1":
                        CloseForm();
                        ShowForm(UIFormId.UIMonthCardForm, MonthCardType.GodCard);
                        break;
                    case "MonthCard2":
                        CloseForm();
                        ShowForm(UIFormId.UIMonthCardForm, MonthCardType.PlatinumCard);
                        break;
                    case "MonthCard3":
                        CloseForm();
                        ShowForm(UIFormId.UIMonthCardForm, MonthCardType.SuperCard);
                        break;
                }
            }
        }

        /// <summary>
        /// Preloaded and GuardAliWx channels open the pay-list form with PayType.Normal and the
        /// item id. Other channels pay directly.
        /// </summary>
        public void ButtonBuyOnClick(PayItem item)
        {
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    ShowForm(UIFormId.UIPayListForm, PayType.Normal, item.PayItemID);
                    break;
                default:
                    GoToNormalPay(item);
                    break;
            }
        }

        /// <summary>
        /// Returns early while clicks are blocked. The config price is used both in the confirm tip
        /// and as the amount.
        /// </summary>
        private void GoToNormalPay(PayItem item)
        {
            if (!PayControl.CANCLICK)
                return;
            PayObserver.PayStart();
            int payID = item.PayItemID;
            payConfig = PayConfig.Get(payID);
            DisableFormTouch();
            MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(PayType.Normal, payID,
                GetPayBack, string.Format(GameConst.StringPayTip, payConfig.Price), payConfig.Price);
        }

        /// <summary>
        /// Touch comes back on first. A failure shows the pay error tip and closes the observer.
        /// Success stores element 0 as the order id and starts payment.
        /// </summary>
        private void GetPayBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                ErrorCode.PayErrorTips(code);
                PayObserver.PayClose();
                return;
            }
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.BuyDiamonds);
            PayControl.PayOrderID = jsonStr[0].ToString();
            MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr, payConfig.Name);
        }

        /// <summary>
        /// On success, element 0 of the reply is read as the amount paid so far. The double flags
        /// are applied only when the reply has more than four elements.
        /// </summary>
        private void GetPayInFo(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                CloseForm();
                ShowForm(UIFormId.UIRechargeForm);
                Debug.Log("GetPayInFo code " + code);
                return;
            }
            ShowForm(jsonStr);
            if (jsonStr != null && jsonStr.Count > 4)
            {
                CheckIsDouble(jsonStr[4]);
            }
        }

        /// <summary>
        /// An item is double when its element is 0, and items past the array's end also count as
        /// double. A null array marks all items double. For example, [0,1] with three items gives
        /// true, false, true.
        /// </summary>
        public void CheckIsDouble(JsonData jsonStr)
        {
            if (jsonStr != null)
            {
                int len = jsonStr.Count;
                for (int i = 0; i < _payItems.Count; i++)
                {
                    PayItem item = _payItems[i];
                    if (i < len)
                        item.SetIsDouble((int)jsonStr[i] == 0);
                    else
                        item.SetIsDouble(true);
                }
            }
            else
            {
                for (int i = 0; i < _payItems.Count; i++)
                {
                    _payItems[i].SetIsDouble(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the pay list, then draws VIP progress from the current VIP level and element 0
        /// of the reply.
        /// </summary>
        void ShowForm(JsonData jsonStr)
        {
            RefreshPayItems();
            CheckVipShow((int)playerData.PlayerVip, (int)jsonStr[0]);
        }

        /// <summary>
        /// Keeps entries whose VipLimit is at most the player's VIP level, then grows the widget
        /// list to that count. Each widget is initialised with its 1-based position, not the
        /// dictionary key. Widgets are never removed.
        /// </summary>
        public void RefreshPayItems()
        {
            payDictionary.Clear();
            foreach (var v in PayConfig.GetDictionary())
            {
                if ((int)playerData.PlayerVip >= v.Value.VipLimit)
                {
                    payDictionary.Add(v.Key, v.Value);
                }
            }

            for (int i = _payItems.Count; i < payDictionary.Count; i++)
            {
                _payItems.Add(Instantiate(defaultPayItem, PayItemList));
            }
            for (int i = 0; i < _payItems.Count; i++)
            {
                PayItem item = _payItems[i];
                item.InitPayItem(i + 1);
            }
        }

        /// <summary>
        /// The beta pay button appears only when CheckBetaPayAmount is positive, and the text shows
        /// PayFreeAmount.
        /// </summary>
        public void ShowBetaPayInfo()
        {
            betaPayButton.SetActive(playerData.CheckBetaPayAmount() > 0);
            BetaPayAmounText.text = playerData.PayFreeAmount.ToString();
        }

        /// <summary>
        /// At max level the bar is full and the next-level text is hidden. Otherwise the next
        /// level's Pay gives both the remaining amount and the fill. With Pay 1000 and 250 paid,
        /// 750 remains and the fill is 0.25.
        /// </summary>
        public void CheckVipShow(int nowVipLevel, int payMoney)
        {
            ShowBetaPayInfo();
            VipLevel.text = nowVipLevel.ToString();
            VipLevelText.text = nowVipLevel.ToString();

            if (nowVipLevel >= MaxVipLevel)
            {
                VipLevelUpInfo.text = GameConst.StringVipMax;
                NextVipLevelText.gameObject.SetActive(false);
                VipProgress.fillAmount = 1;
                //VIP满级
            }
            else
            {
                int num = nowVipLevel + 1;
                vipConfig = VipConfig.Get(num);
                int vipLevelUpInfo = vipConfig.Pay - payMoney;
                VipLevelUpInfo.text = string.Format(GameConst.StringVipLevelUpText, vipLevelUpInfo);
                NextVipLevelText.gameObject.SetActive(true);
                NextVipLevelText.text = num.ToString();
                VipProgress.fillAmount = (float)payMoney / (float)vipConfig.Pay;
            }
        }
    }
}
