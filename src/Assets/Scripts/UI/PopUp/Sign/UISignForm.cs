/*
 * Runs the monthly sign-in popup. It loads one of three sign-in card lists from the server, gives
 * each day one pooled SignItem, and shows a sign, make-up sign or finished state, plus four
 * milestone boxes along a progress bar. Opening the form or switching tab calls GetSignList. Its
 * callback SignListBack fills the shared state (SignCount, IsSign, RewardData, SignBoxCount,
 * fillcheckCount, BoxData), then ShowSign redraws the days, the button and the boxes. Signing and
 * box claims use their own server calls and update that same state locally instead of reloading
 * the list. Each request first disables form touch, and each callback re-enables it before
 * anything else.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.RedDotTip;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

namespace Assets.Scripts.UI.PopUp.Sign
{
    public class UISignForm : BaseFormWithHelp
    {
        [Space(5f)]
        public Transform PageList;
        /// <summary>
        /// Tab toggles indexed by sign type minus one, so type 1 is index 0 and type 3 is index 2.
        /// </summary>
        public Toggle[] PageToggle = new Toggle[3];
        public Transform SignItemParent;
        public ScrollRect SignScroll;
        public SignItem SignItem;
        public Text MonthNum;
        [Space(5f)]
        public Transform SignButton;
        public GameObject RedDot;
        public GameObject SignFinish;
        public Image RewardProgress;

        [SerializeField]
        private GameObject BoxParent;
        [SerializeField]
        private Text _signPrice;

        [Space(5f)]
        [SerializeField]
        private SignBoxItem[] signBoxItem;

        [SerializeField]
        private GameObject[] _tabRedDot;

        /// <summary>
        /// Claim flags for the milestone boxes, one per box. 0 means not yet claimed, and
        /// GetSignBoxBack sets an entry to 1 after a successful claim.
        /// </summary>
        private int[] RewardData;

        /// <summary>
        /// 用于拿宝箱对应文字信息
        /// </summary>
        private JsonData BoxData;

        /// <summary>
        /// Number of days already signed. It is also the index of the day item that gets the sign
        /// or make-up action.
        /// </summary>
        private int SignCount;
        /// <summary>
        /// True when the second value of the list response is 0, which makes the day at SignCount
        /// offer a normal sign.
        /// </summary>
        private bool IsSign;
        /// <summary>
        /// Current card tab, 1 to 3. It is sent with every list and sign request and picks the
        /// toggle and red-dot bit.
        /// </summary>
        private int SignType = 1;
        /// <summary>
        /// Chooses the Sign button path: true sends a normal sign, false a paid make-up sign that
        /// first checks token 9002.
        /// </summary>
        private bool isSignNow = true;
        /// <summary>
        /// Day count compared with each box's SignDay threshold and used to fill the progress bar.
        /// </summary>
        private int SignBoxCount;
        /// <summary>
        /// Box number 1 to 4 from the last box click, kept so GetSignBoxBack knows which box to
        /// update.
        /// </summary>
        private int ClickBoxID;
        private SignInActiveConfig signActiveConfig;

        private List<SignItem> _signItems;
        /// <summary>
        /// Red-dot bit mask read when the form opens. Bits 0, 1 and 2 belong to sign types 1, 2 and
        /// 3.
        /// </summary>
        private int _redDotInfo;
        /// <summary>
        /// Make-up count used for pricing. The make-up price is FillSignPrice plus
        /// FillSignPriceIncrease times this value.
        /// </summary>
        private int fillcheckCount;

        public override void Init()
        {
            base.Init();
            InitPageClick();
            _signItems = new List<SignItem>(31);
            // The scene's own SignItem becomes pool entry 0, so the template itself is reused as
            // the first day item.
            _signItems.Add(SignItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Read only here. Later sign actions clear tab dots and mark server bits dirty, but
            // this cached mask stays as it was until the next show.
            _redDotInfo = MonoBehaviourSingleton<RedTipControl>.Instance.GetRedInfo(RedDotType.SignRed);

            BoxParent.SetActive(false);
            IsSign = false;
            MonthNum.text = DateTime.Now.Month.ToString();

            // The sign type is read from the first argument only when at least two arguments are
            // passed. Otherwise the form opens on type 1.
            if (param != null && param.Length > 1)
            {
                SignType = (int)param[0];
            }
            else
            {
                SignType = 1;
            }

            CheckTogglePage(SignType);
            // Touch stays off until SignListBack runs. The tab red dots are drawn at once from the
            // cached mask without waiting for the reply.
            DisableFormTouch();
            ConnectServer.Instance.GetSignList(SignType, SignListBack);
            CheckSignItem(PageList);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            BoxParent.SetActive(false);
            for (int i = 0; i < _signItems.Count; i++)
            {
                _signItems[i].RecycleItemIcon();
            }
        }

        private void CheckTogglePage(int type)
        {
            for (int i = 0; i < PageToggle.Length; i++)
            {
                PageToggle[i].isOn = false;
            }
            PageToggle[type - 1].isOn = true;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "OrdinaryCard":
                    // Clicking the tab already shown does nothing, so no duplicate list request is
                    // sent.
                    if (SignType != 1)
                    {
                        SignType = 1;
                        DisableFormTouch();
                        ConnectServer.Instance.GetSignList(SignType, SignListBack);
                    }
                    break;
                case "GoldenCard":
                    if (SignType != 2)
                    {
                        SignType = 2;
                        DisableFormTouch();
                        ConnectServer.Instance.GetSignList(SignType, SignListBack);
                    }
                    break;
                case "PlatinumCard":
                    if (SignType != 3)
                    {
                        SignType = 3;
                        DisableFormTouch();
                        ConnectServer.Instance.GetSignList(SignType, SignListBack);
                    }
                    break;
                case "Sign":
                    {
                        // A normal sign goes straight to the server. The make-up path first checks
                        // that enough of token 9002 is held for the current price; if not, it
                        // opens the item-obtain form and sends nothing. For example, a base of 10,
                        // an increase of 5 and two counted make-ups require 20.
                        if (isSignNow)
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.GetSignSign(SignType, GetSignBack);
                        }
                        else
                        {
                            //元宝不足直接判断
                            if (!MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, (ulong)(GameConfig.FillSignPrice + GameConfig.FillSignPriceIncrease * fillcheckCount)))
                            {
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                                return;
                            }

                            DisableFormTouch();
                            ConnectServer.Instance.GetSignSign(SignType, GetSignBack);
                        }
                    }
                    break;
                case "1":
                case "2":
                case "3":
                case "4":
                    // Box buttons are named "1" to "4", so the name gives the box number, and
                    // config id is 100 plus it; for example, "3" reads config 103.
                    ClickBoxID = int.Parse(button.name);
                    signActiveConfig = SignInActiveConfig.Get(100 + ClickBoxID);

                    // Only a box that is both reached and unclaimed sends a claim. A locked or
                    // already claimed box shows its tip from BoxData instead.
                    if (SignBoxCount >= signActiveConfig.SignDay)
                    {
                        if (RewardData[ClickBoxID - 1] == 0)
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.GetSignBox(ClickBoxID, GetSignBoxBack);
                        }
                        else
                        {
                            ShowForm(UIFormId.UITipsForm, BoxData[ClickBoxID - 1]);
                        }
                    }
                    else
                    {
                        ShowForm(UIFormId.UITipsForm, BoxData[ClickBoxID - 1]);
                    }

                    break;
                case "MonthCard":
                    //跳转月卡界面
                    CloseForm();
                    ShowForm(UIFormId.UIPayShopForm);
                    break;
                case "RedPacket":
                    CloseForm();
                    ShowForm(UIFormId.UILuckyPacketForm);
                    break;

            }
        }
        //领取宝箱返回
        private void GetSignBoxBack(int Code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (Code != 0)
            {
                Debug.LogError("GetSignBoxBack : " + Code);
                return;
            }
            // The box is drawn as claimed and its flag set locally, so a later click shows the tip
            // rather than claiming again.
            signBoxItem[ClickBoxID - 1].RefreshBoxItem(true,true);
            RewardData[ClickBoxID - 1] = 1;
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"]);
            // Marks bit 3 (value 8) of the sign red dot dirty, separate from bits 0 to 2 used for
            // the three card types.
            MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.SignRed, 8);
        }


        private void InitPageClick()
        {
            for (int i = 0; i < PageList.childCount; i++)
            {
                // Clicks on every child of PageList go through the same name-based OnClick switch
                // as the form's other buttons.
                EventTriggerListener.Get(PageList.GetChild(i).gameObject).OnClick = OnClick;
            }
        }

        private void SignListBack(int Code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (Code != 0)
            {
                // A failed list load closes the whole form instead of keeping the previous tab's
                // data on screen.
                CloseForm();
                Debug.Log("SignListBack Error : " + Code);
                return;
            }

            // The "y" array is read by position: signed days, a flag that is 0 when a normal sign
            // is open, box claim flags, box day count, and a make-up count.
            SignCount = (int)jsonStr["y"][0];
            IsSign = (int)jsonStr["y"][1] == 0 ? true : false;
            JsonData array = jsonStr["y"][2];
            RewardData = new int[array.Count];
            for (int i = 0; i < RewardData.Length; i++)
            {
                RewardData[i] = (int)array[i];
            }

            SignBoxCount = (int)jsonStr["y"][3];
            // Stored one lower than the fifth value; for example, a value of 1 gives 0, so the
            // make-up price starts at FillSignPrice.
            fillcheckCount = (int)jsonStr["y"][4] - 1;
            // "k" holds per-box tip data, indexed by box number minus one when a box is clicked.
            BoxData = jsonStr["k"];

            ShowSign(jsonStr["d"]);
        }

        private void ShowSign(JsonData jsonStr)
        {
            // Grows the pool until there is one item per day entry. Items beyond the current list
            // are hidden, not destroyed, so a later longer list reuses them.
            for (int i = _signItems.Count; i < jsonStr.Count; i++)
            {
                GetSignItem();
            }

            for (int i = jsonStr.Count; i < _signItems.Count; i++)
            {
                _signItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < jsonStr.Count; i++)
            {
                SignItem item = _signItems[i];
                item.gameObject.SetActive(true);
                item.InitSignItem(jsonStr[i]);
            }

            // Day states and the button are set first. BoxParent, hidden in OnFormShow, is then
            // shown, and CheckSignBox sets each box from RewardData.
            CheckSignShow();
            BoxParent.SetActive(true);
            CheckSignBox();
        }

        /// <summary>
        /// 检查宝箱item的状态
        /// </summary>
        private void CheckSignBox()
        {
            // The bar is measured against 28 days; for example, 14 box days fill half of it.
            float progress = SignBoxCount / 28f;
            RewardProgress.fillAmount = progress;

            for (int i = 0; i < RewardData.Length; i++)
            {
                // Box i reads config 101 plus i, the same id OnClick builds from the button name.
                // InitBoxItem then gets the box number, whether SignDay is reached, and whether it
                // is claimed.
                signActiveConfig = SignInActiveConfig.Get(101 + i);

                if (SignBoxCount >= signActiveConfig.SignDay)
                {
                    if (RewardData[i] == 0)
                    {
                        signBoxItem[i].InitBoxItem(i + 1, true, false);
                    }
                    else
                    {
                        signBoxItem[i].InitBoxItem(i + 1, true, true);
                    }
                }
                else
                {
                    signBoxItem[i].InitBoxItem(i + 1, false, false);
                }
            }
        }

        /// <summary>
        /// When showSign is false, the sign button is hidden and the finished marker shown.
        /// Otherwise child 0 is shown for a normal sign and child 1 for a make-up sign, and
        /// isSignNow follows so OnClick takes the matching path.
        /// </summary>
        private void CheckSignButton(bool showSign, bool signNow)
        {
            isSignNow = signNow;
            SignButton.gameObject.SetActive(showSign);
            SignFinish.gameObject.SetActive(!showSign);

            if (showSign)
            {
                SignButton.GetChild(0).gameObject.SetActive(signNow);
                SignButton.GetChild(1).gameObject.SetActive(!signNow);
            }
        }

        private void CheckSignShow()
        {
            // Starts from the finished state. Only the item at index SignCount can switch the
            // button back on.
            CheckSignButton(false, false);

            for (int i = 0; i < _signItems.Count; i++)
            {
                SignItem item = _signItems[i];
                // Days before SignCount show as signed, and the day at SignCount gets an action.
                // For example, with SignCount 5, IsSign false and today the 9th, item 5 offers a
                // make-up sign. If today were the 5th, nothing is offered and the finished marker
                // stays.
                if (i < SignCount)
                {
                    item.ShowSignAction(false, true, false);
                }
                else if (i == SignCount)
                {
                    if (IsSign)
                    {
                        item.ShowSignAction(true, false, false);
                        CheckSignButton(true, true);
                        // Type 1 always shows the dot while a normal sign is open. Types 2 and 3
                        // show it only when their bit is set in the cached mask.
                        RedDot.SetActive(true);
                        switch (SignType)
                        {
                            case 2:
                                RedDot.SetActive((_redDotInfo & (1 << 1)) > 0);
                                break;
                            case 3:
                                RedDot.SetActive((_redDotInfo & (1 << 2)) > 0);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (DateTime.Now.Day > SignCount)
                    {
                        item.ShowSignAction(false, false, true);
                        CheckSignButton(true, false);
                        // Same formula as the token check in OnClick, so the shown price matches
                        // the amount tested.
                        _signPrice.text = (GameConfig.FillSignPrice + GameConfig.FillSignPriceIncrease * fillcheckCount).ToString();
                    }
                }
            }
        }

        private void GetSignItem()
        {
            _signItems.Add(Instantiate<SignItem>(SignItem, SignItemParent));
        }

        private void GetSignBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            switch (code)
            {
                // 签到成功
                case 0:
                    // The state is advanced locally instead of reloading: one more signed day and
                    // one more counted make-up. The make-up count rises for a normal sign too.
                    SignCount += 1;
                    fillcheckCount++;

                    // The box day count never falls below the signed days, so boxes unlock as days
                    // are signed.
                    if (SignCount > SignBoxCount)
                    {
                        SignBoxCount = SignCount;
                    }

                    IsSign = false;
                    CheckSignShow();
                    CheckSignBox();
                    // Totals for tokens 9001 and 9002 are replaced from "z" only when it has at
                    // least two entries.
                    if (jsonStr.Contains("z") && jsonStr["z"].Count > 1)
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.SetTokenAmount(9001, ulong.Parse(jsonStr["z"][0].ToString()));
                        MonoBehaviourSingleton<InventoryManager>.Instance.SetTokenAmount(9002, ulong.Parse(jsonStr["z"][1].ToString()));
                    }
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"]);
                    // Only the current tab's dot is cleared here. The server bit for this type, 1
                    // shifted by SignType minus one, is marked dirty next.
                    CheckSignItem(PageList,SignType,true);
                    MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.SignRed, 1 << (SignType - 1));
                    break;
                // These codes and any other failure leave the state and display unchanged, with
                // only a tip or log.
                case 854:
                    Debug.Log("已经签到过啦");
                    break;
                case 809:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMonthCardNotEnough);
                    break;
                case 878:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMonthCardExpired);
                    break;
                default:
                    Debug.Log("GetSignBack Error : " + code);
                    break;
            }
        }

        private void CheckSignItem(Transform pageTransform, int type = 1, bool isSign = false)
        {
            // With isSign false, each tab dot follows its bit in the cached mask; for example,
            // mask 5 lights tabs 1 and 3. With isSign true, only the dot for type is cleared.
            if (!isSign)
            {
                for (int i = 0; i < 3; i++)
                {
                    var rediType = 1 << i;
                    _tabRedDot[i].SetActive((_redDotInfo & rediType) > 0);
                }
            }
            else
            {
                _tabRedDot[type - 1].SetActive(false);
            }
        }
    }
}
