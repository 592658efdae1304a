/*
 * Runs the month card shop, with one toggle per card type. Each show or card-tab click fetches
 * MonthCard pay info again, and ShowForm picks the entry for the selected type to fill in the
 * days, value, banner and remaining time. Buying records the type, then goes to the diamond form
 * on two channels or through PayControl, which hands the order reply to GoToPay. The public
 * CheckCardTime reads an expiry list indexed by the bought type, plays that card's effect and
 * updates the sign red dot.
 */
using System;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UIMonthCardForm : BaseFormWithHelp
    {
        #region members

        [Space(10)] [SerializeField] private Toggle[] CardList;
        [Space(5)] [SerializeField] private GameObject BaseCardInFo;
        [SerializeField] private GameObject[] CardInfo;
        [SerializeField] private Image _cardBannerImage;
        [SerializeField] private Text _cardDayText;
        [Space(5)] public Text CardValue;
        public Text CardTime;
        /// <summary>
        /// Entry of the selected card inside jsonMonth, set by CheckCardToggle. It is read for days
        /// (field 0), value (field 4) and seconds left (field 6).
        /// </summary>
        private JsonData jsonCard;
        private JsonData jsonMonth;

        private MonthCardType cardType = MonthCardType.GodCard;
        /// <summary>
        /// Type recorded when Buy is pressed; CheckCardTime uses it to index the expiry list and
        /// pick the effect.
        /// </summary>
        private MonthCardType payCardType;

        #endregion

        #region framwork

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (param != null && param.Length > 0)
            {
                // The first parameter, if given, selects the opening card type; otherwise the gold
                // card opens.
                cardType = (MonthCardType)param[0];
            }
            else
            {
                cardType = MonthCardType.GodCard;
            }
            ConnectMonthCardData();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Clicks are ignored while PayControl.CANCLICK is false.
            if (PayControl.CANCLICK == true)
            {
                switch (button.name)
                {
                    case "Close":
                        CloseForm();
                        break;
                    case "GoldenCard":
                        cardType = MonthCardType.GodCard;
                        // Each tab switch fetches all card data again rather than reusing
                        // jsonMonth.
                        ConnectMonthCardData();
                        break;
                    case "PlatinumCard":
                        cardType = MonthCardType.PlatinumCard;
                        ConnectMonthCardData();
                        break;
                    case "SupremacyCard":
                        cardType = MonthCardType.SuperCard;
                        ConnectMonthCardData();
                        break;
                    case "Buy":
                        ButtonBuyOnClick();
                        break;
                }
            }
        }
        #endregion

        public void ButtonBuyOnClick()
        {
            payCardType = cardType;
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    ShowForm((UIFormId)UIFormIdList.FormDiamondId, PayType.MonthCard, (int)payCardType);
                    break;
                default:
                    GoToNormalPay();
                    break;
            }
        }

        private void GoToNormalPay()
        {
            PayObserver.PayStart();
            // Relies on cardType and on jsonCard from a completed ShowForm. The price is field 4
            // parsed as an integer.
            MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(PayType.MonthCard,
                (int)cardType, GetPayMonthBack,
                string.Format(GameConst.StringPayTip, CardValue.text),
                int.Parse(jsonCard[4].ToString()));
        }

        private void ConnectMonthCardData()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetPayInFo(PayInfoType.MonthCard, GetMonthCardInFo);
        }

        private void GetPayMonthBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.PayErrorTips(code);
                // Closes the pay session opened by PayStart in GoToNormalPay.
                PayObserver.PayClose();
                Debug.LogError("GetPayMonthBack " + code);
                return;
            }

            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.BuyMonthCard);
            PayControl.PayOrderID = jsonStr[0].ToString();
            MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr, GameConst.GetMonthCardName((MonthCardType)cardType));

        }

        private void GetMonthCardInFo(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                Debug.LogError("GetMonthCardInFo " + code);
                return;
            }
            jsonMonth = jsonStr;
            ShowForm();
        }

        private void ShowForm()
        {
            CheckCardToggle(jsonMonth);
            _cardBannerImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetMonthCardBannerSprite((int)cardType);
            _cardDayText.text = string.Format(GameConst.StringMonthCardDayText, jsonCard[0].ToString());
            CardValue.text = string.Format(GameConst.StringMonthCardValue, jsonCard[4].ToString());
            // Field 6 holds seconds left, so 86400 shows an expiry one day from now and 0 hides
            // the time line.
            double timeLength = (int)jsonCard[6];
            if (timeLength != 0)
            {
                CardTime.gameObject.SetActive(true);
                var timeValue = DateTime.Now.AddSeconds(timeLength);
                CardTime.text = string.Format(GameConst.StringMonthCardTime,
                    timeValue.ToString(GameConst.FormatStringShortTime));
            }
            else
            {
                CardTime.gameObject.SetActive(false);
            }
        }

        public void CheckCardTime(JsonData jsonData)
        {
            DateTime temp = DateTime.Now;
            // The list is indexed by type value minus one. A nonzero entry is a Unix timestamp,
            // while 0 hides the time line and leaves temp at the current time.
            long v = long.Parse(jsonData[(int)payCardType - 1].ToString());

            if (v != 0)
            {
                CardTime.gameObject.SetActive(true);
                temp = GameConst.UnixTimeStampToDateTime(v);
            }
            else
            {
                CardTime.gameObject.SetActive(false);
            }

            ShowCardEffict(GameConst.GetMonthCardEffect(payCardType));
            
            if (payCardType != MonthCardType.SuperCard)
                MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.SignRed, 1 << (int)payCardType);

            // The text is written even when the line is hidden.
            CardTime.text = $"月卡将于{temp.ToString(GameConst.FormatStringShortTime)}到期";
        }

        private void ShowCardEffict(string path)
        {
            // Loads the prefab at "Effects/" plus the path and places it under this form at the
            // local origin with unit scale; each call adds a new instance.
            GameObject go = (GameObject)Instantiate(MonoBehaviourSingleton<ResourcesManager>.Instance.Load<GameObject>("Effects/" + path, false),
                transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        private void CheckCardToggle(JsonData jsonStr)
        {
            bool active = false;
            for (int i = 0; i < CardList.Length; i++)
            {
                // Type values are one-based against the arrays: value 1 selects toggle 0 and panel
                // 0. CardInfo needs at least as many panels as CardList has toggles.
                active = i == (int)cardType - 1;
                CardList[i].isOn = active;
                CardInfo[i].SetActive(active);
                // Sends toggle clicks through OnClick, where the toggle's object name picks the
                // card.
                EventTriggerListener.Get(CardList[i].gameObject).OnClick = OnClick;
            }

            // Picks the selected card's entry, which ShowForm and GoToNormalPay then read.
            jsonCard = jsonStr[(int)cardType - 1];
        }
    }
}
