/*
 * Popup for buying one time-limited gift box. OnFormShow takes the box id, the seconds left and
 * the LimitGiftItem badge that opened it. It then shows VIP or normal prices and rewards,
 * depending on whether the player's VIP level meets the box's limit. The countdown text copies the
 * badge's timer every second instead of counting on its own. Confirm either opens the pay list
 * form or starts a purchase through PayControl. The reply to that purchase, in GetPayBack, stores
 * the order id and hands off to payment with a name built from the box id.
 */
namespace Assets.Scripts.UI.PopUp.LimitGift
{
    using UnityEngine;
    using UnityEngine.UI;
    using Assets.Scripts.UI.Base;
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.UI.Tips;
    using Assets.Scripts.Tools;
    using Assets.Scripts.General;
    using Assets.Scripts.Core.Items;
    using LitJson;
    using Assets.Scripts.UI.Customs;

    public class UILimitGiftForm : BaseForm
    {
        #region 变量声明
        public Transform ItemList;

        public Text nowPiece;

        public Text oldPiece;

        public Text timeText;

        public Text _buyText;

        private LimitGiftConfig limitGiftConfig;

        private int[] BoxData;

        private int BoxID;

        private int timeSecond;

        /// <summary>
        /// True when the player's VIP level reaches the box's VipLimit, read live, so price,
        /// original price, item list and pay type switch together. limitGiftConfig must already be
        /// set by OnFormShow.
        /// </summary>
        private bool flag
        {
            get { return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip >= limitGiftConfig.VipLimit; }
        }

        [Space(10.0f)]
        [SerializeField]
        private RewardListBar _rewardListBar;

        /// <summary>
        /// The badge that opened the form; its timeSecond is the source of the countdown shown
        /// here.
        /// </summary>
        private LimitGiftItem giftItem;

        /// <summary>
        /// Objects visible only while this form is on top: they turn off when the form is covered
        /// or hidden and back on when it is shown or uncovered.
        /// </summary>
        [SerializeField]
        private GameObject[] _dynamicGameObjects;

        private int _priceNum;

        #endregion

        #region public

        private void ActiveDynamicObjects(bool active)
        {
            for (int n = 0; n < _dynamicGameObjects.Length; n++)
            {
                _dynamicGameObjects[n].SetActive(active);
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // Positional parameters: [0] box id, [1] remaining seconds, [2] the LimitGiftItem
            // badge.
            BoxID = (int)param[0];
            timeSecond = (int)param[1];
            giftItem = (LimitGiftItem)param[2];
            limitGiftConfig = LimitGiftConfig.Get(BoxID);
            

            ShowForm();
            ActiveDynamicObjects(true);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            ActiveDynamicObjects(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            ActiveDynamicObjects(true);
        }

        private void CheckTimeShow()
        {
            // Copies the badge's remaining seconds and formats them as hours:minutes:seconds; once
            // the copied value drops below zero the text is no longer updated.
            if(timeSecond >= 0)
            {
                timeSecond = (int)giftItem.timeSecond;
                timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSecond / 3600, timeSecond % 3600 / 60, timeSecond % 60);
            }
        }

        private void ShowForm()
        {
            _priceNum = flag ? limitGiftConfig.VipCost : limitGiftConfig.Cost;

            nowPiece.text = _priceNum.ToString();
            oldPiece.text = flag ? limitGiftConfig.VipOriginalCost.ToString() : limitGiftConfig.OriginalCost.ToString();
            // The buy label is optional; GameConfig.CheckBuyText above 0 picks the buy wording,
            // otherwise the get wording is used.
            if(_buyText != null)
                _buyText.text = GameConfig.CheckBuyText > 0 ? GameConst.StringPayTextBuy : GameConst.StringPayTextGet;

            InvokeRepeating("CheckTimeShow", 0, 1f);

            BoxData = new int[flag ? limitGiftConfig.VipItemList.Length : limitGiftConfig.ItemList.Length];
            BoxData = flag ? limitGiftConfig.VipItemList : limitGiftConfig.ItemList;
            _rewardListBar.Init(ItemTransformer.TransformItems(BoxData));
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems();
            ActiveDynamicObjects(false);
        }

        public override void OnClick(GameObject button)
        {
            // Clicks are ignored while PayControl.CANCLICK is false.
            if (PayControl.CANCLICK == false) return;

            switch(button.name)
            {
                //Close
                case "Close":
                    {
                        CloseGiftForm();                      
                        break;
                    }
                case "Confirm":
                    {
                        ButtonBuyOnClick();
                        break;
                    }
            }
        }

        #region  Fuctions

        public void ButtonBuyOnClick()
        {
            // Preloaded and GuardAliWx channels choose a payment method in the pay list form.
            // Other channels request an order directly, with a tip that shows the displayed price.
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    ShowForm(UIFormId.UIPayListForm, flag ? PayType.GiftBoxVip : PayType.GiftBox, BoxID);
                    break;
                default:
                {
                    PayObserver.PayStart();
                    MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(
                        flag ? PayType.GiftBoxVip : PayType.GiftBox, BoxID, GetPayBack, string.Format(GameConst.StringPayTip, nowPiece.text), _priceNum);
                    break;
                }
            }
        }

        public void CloseGiftForm()
        {
            CloseForm();
        }

        public void FinishGift()
        {
            // Stops the badge's countdown and closes the form.
            giftItem.CloseTime();
            CloseGiftForm();
        }

        private void GetPayBack(int code, JsonData jsonStr)
        {
            // A non-zero code shows the pay error tip and ends the pay flow begun by
            // PayObserver.PayStart.
            if (code != 0)
            {
                ErrorCode.PayErrorTips(code);
                Debug.LogError(code);
                PayObserver.PayClose();
                return;
            }

            // The order id is the reply's first element.
            PayControl.PayOrderID = jsonStr[0].ToString();
            string name = GetLimitGiftName(BoxID);
            MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr, name);
        }

        private string GetLimitGiftName(int boxId)
        {
            // Builds a name from the digits of boxId through GameConst.StringChineseNumber. Ids up
            // to 10 use a single index. Above 10, a tens digit of 1 maps to index 10, so 12 gives
            // indexes 10 and 2. Exact multiples of ten use index 10 as the second part, so 20
            // gives indexes 2 and 10.
            if (boxId > 10)
            {
                if (boxId % 10 != 0)
                {
                    int n = boxId / 10;
                    n = n == 1 ? 10 : n;
                    int m = boxId % 10;
                    return string.Format(GameConst.StringLimitGiftOne, GameConst.StringChineseNumber[n], GameConst.StringChineseNumber[m]);
                }
                else
                {
                    int n = boxId / 10;
                    return string.Format(GameConst.StringLimitGiftOne, GameConst.StringChineseNumber[n], GameConst.StringChineseNumber[10]);
                }
            }
            return string.Format(GameConst.StringLimitGiftTwo, GameConst.StringChineseNumber[boxId]);
        }

        #endregion

        #endregion
    }
}
