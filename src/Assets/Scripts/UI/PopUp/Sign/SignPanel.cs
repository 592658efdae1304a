/*
 * Drives the sign-in page of the task form: three sign card types, a list of daily rewards and
 * four milestone boxes. OnFormShow picks the first card type whose red-dot bit is set and asks the
 * server for its sign list. SignListBack stores the counts and claim flags, and ShowSign lays out
 * the reward cells, after which CheckSignShow sets each day's marker and the sign button and
 * CheckSignBox sets the boxes. Sign and box clicks disable the parent form's touch until their
 * callbacks return; those callbacks update local counts, inventory and red dots. The tab red dots
 * are combined and passed up to the parent form.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.PopUp.Sign;
using Assets.Scripts.UI.PopUp.Task;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/**********************************************************************
 * 任务界面签到控制脚本
 * 负责解析签到json并填充相关信息
 * 负责点击按钮签到（如果有补签签到）
 * 负责显示签到奖励
 **********************************************************************/
public class SignPanel : MonoBehaviour
{
    /// <summary>
    /// Days already signed; cells below this index show as claimed, and the cell at this index is
    /// the next one to sign.
    /// </summary>
    private int SignCount;
    /// <summary>
    /// True when the server's second y value is 0, which lets the cell at SignCount be signed now.
    /// </summary>
    private bool IsSign;
    [Space(5f)] public Transform PageList;
    public Transform SignItemParent;
    public ScrollRect SignScroll;
    public SignItem SignItem;
    public Toggle[] PageToggle = new Toggle[3];

    [Space(5f)] public Transform SignButton;
    public GameObject RedDot;
    public GameObject SignFinish;
    public Image RewardProgress;

    [Space(5f)]
    [SerializeField]
    Assets.Scripts.UI.PopUp.Sign.SignBoxItem[] signBoxItem;
    [SerializeField]
    GameObject[] _tabRedDot;

    /// <summary>
    /// One claim flag per milestone box; 0 means not yet claimed.
    /// </summary>
    private int[] RewardData;
    /// <summary>
    /// Per-box reward lists from the k entry, shown in UISignBoxForm.
    /// </summary>
    private JsonData BoxData;
    /// <summary>
    /// The sign count that drives box progress; the fill bar shows this value over 28.
    /// </summary>
    private int SignBoxCount;
    /// <summary>
    /// The 1-based id of the last clicked box, kept for GetSignBoxBack.
    /// </summary>
    private int ClickBoxID;
    SignInActiveConfig signActiveConfig;
    /// <summary>
    /// Card type 1 to 3, matching PageToggle index plus one and red-dot bit 1 &lt;&lt; (type - 1).
    /// </summary>
    private int SignType = 1;
    /// <summary>
    /// Pool of day cells; the scene's template cell is entry 0, and clones are added when a sign
    /// list needs more.
    /// </summary>
    List<SignItem> _signItems;
    /// <summary>
    /// Red-dot bit mask read when the panel shows; bits 0, 1 and 2 stand for card types 1, 2 and 3.
    /// </summary>
    private int _redDotInfo;
    /// <summary>
    /// Refill counter, taken from the server's fifth y value minus one. The refill price is
    /// FillSignPrice plus FillSignPriceIncrease times this value, so a base of 10, an increase of 5
    /// and a counter of 2 cost 20.
    /// </summary>
    int fillcheckCount;

    UITaskForm _parentForm;
    public void Init(UITaskForm form)
    {
        _parentForm = form;
        InitPageClick();
        // Starts with room for 31 cells and grows past that if needed.
        _signItems = new List<SignItem>(31);
        _signItems.Add(SignItem);
    }

    public void OnFormShow()
    {
        _redDotInfo = MonoBehaviourSingleton<RedTipControl>.Instance.GetRedInfo(RedDotType.SignRed);
        // The boxes stay hidden until ShowSign has data for them.
        BoxParent.SetActive(false);
        IsSign = false;
        CheckTogglePage();
        // Touch comes back in SignListBack.
        _parentForm.DisableFormTouch();
        ConnectServer.Instance.GetSignList(SignType, SignListBack);
        // Called with type 1 and isSign false, so every tab dot comes from the mask.
        CheckSignItem(PageList);
    }

    public void OnFormHide()
    {
        BoxParent.SetActive(false);
        for (int i = 0; i < _signItems.Count; i++)
        {
            _signItems[i].RecycleItemIcon();
        }
    }
    private void CheckTogglePage()
    {
        SignType = 1;
        // Example: mask 6 has bits 1 and 2 set, so the first match is i = 1 and page 2 is
        // selected; mask 0 keeps page 1.
        for (int i = 0; i < 3; i++)
        {
            if ((_redDotInfo & (1 << i)) > 0)
            {
                SignType = i + 1;
                break;
            }
        }
        for (int i = 0; i < PageToggle.Length; i++)
        {
            PageToggle[i].isOn = false;
        }
        PageToggle[SignType - 1].isOn = true;
    }


    public void OnClick(GameObject button)
    {
        switch (button.name)
        {
            case "OrdinaryCard":
                // Switching pages refetches only when the type changes; the same holds for pages 2
                // and 3.
                if (SignType != 1)
                {
                    SignType = 1;
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetSignList(SignType, SignListBack);
                }
                break;
            case "GoldenCard":
                if (SignType != 2)
                {
                    SignType = 2;
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetSignList(SignType, SignListBack);
                }
                break;
            case "PlatinumCard":
                if (SignType != 3)
                {
                    SignType = 3;
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetSignList(SignType, SignListBack);
                }
                break;
            case "Sign":
                // isSignNow comes from CheckSignButton: it is true for a normal sign and false
                // when the button offers a refill.
                if (isSignNow)
                {
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetSignSign(SignType, GetSignBack);
                }
                else
                {
                    // A refill needs token 9002 to cover the current refill price; if the balance
                    // is short, the obtain form for that token opens.
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002,
                        (ulong)(GameConfig.FillSignPrice + GameConfig.FillSignPriceIncrease * fillcheckCount)))
                    {
                        _parentForm.DisableFormTouch();
                        ConnectServer.Instance.GetSignSign(SignType, GetSignBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                    }
                }
                break;
            case "1":
            case "2":
            case "3":
            case "4":
                // Box buttons are named by their 1-based id, and the threshold is
                // SignInActiveConfig entry 100 plus that id; for example, box 2 reads entry 102.
                ClickBoxID = int.Parse(button.name);
                signActiveConfig = SignInActiveConfig.Get(100 + ClickBoxID);
                // A reached, unclaimed box is claimed from the server; a claimed or unreached box
                // only shows its reward preview.
                if (SignBoxCount >= signActiveConfig.SignDay)
                {
                    if (RewardData[ClickBoxID - 1] == 0)
                    {
                        _parentForm.DisableFormTouch();
                        ConnectServer.Instance.GetSignBox(ClickBoxID, GetSignBoxBack);
                    }
                    else
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISignBoxForm, BoxData[ClickBoxID - 1]);
                }
                else
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISignBoxForm, BoxData[ClickBoxID - 1]);
                }
                break;
            case "MonthCard":
                // Closes the task form before opening the other form.
                _parentForm.CloseSelf();
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMonthCardForm);
                break;
            case "RedPacket":
                _parentForm.CloseSelf();
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketForm);
                break;
        }
    }

    [SerializeField]
    GameObject BoxParent;
    [SerializeField]
    Text _signPrice;

    private void GetSignBoxBack(int Code, JsonData jsonStr)
    {
        _parentForm.EnableFormTouch();
        if (Code != ErrorCode.ERROR_SUCCESS)
        {
            Debug.LogError("GetSignBoxBack : " + Code);
            return;
        }
        // Marks the box claimed locally, so the next click shows the preview instead of claiming
        // again.
        signBoxItem[ClickBoxID - 1].RefreshBoxItem(true, true);
        RewardData[ClickBoxID - 1] = 1;
        MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"], true);
        //刷新签到红点
        MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.SignRed, 8);
    }

    void InitPageClick()
    {
        // Every child of PageList sends its clicks to OnClick, which switches on the child's name.
        for (int i = 0; i < PageList.childCount; i++)
        {
            EventTriggerListener.Get(PageList.GetChild(i).gameObject).OnClick = OnClick;
        }
    }

    bool isSignNow = true;

    private void SignListBack(int Code, JsonData jsonStr)
    {
        _parentForm.EnableFormTouch();
        if (Code != ErrorCode.ERROR_SUCCESS)
        {
            // A failed list closes the whole task form.
            _parentForm.CloseSelf();
            Debug.Log("SignListBack Error : " + Code);
            return;
        }
        // y holds, in order: days signed, the sign-open flag, box claim flags, box progress count
        // and refill counter.
        SignCount = (int)jsonStr["y"][0];
        IsSign = (int)jsonStr["y"][1] == 0;
        JsonData boxRewardJson = jsonStr["y"][2];
        RewardData = new int[boxRewardJson.Count];
        for (int i = 0; i < RewardData.Length; i++)
        {
            RewardData[i] = (int)boxRewardJson[i];
        }
        SignBoxCount = (int)jsonStr["y"][3];
        fillcheckCount = (int)jsonStr["y"][4] - 1;
        // k feeds the box previews, and d holds the day rewards laid out by ShowSign.
        BoxData = jsonStr["k"];
        ShowSign(jsonStr["d"]);
        _parentForm.SignPanelInit();
    }

    private void ShowSign(JsonData jsonStr)
    {
        // Clones cells until there is one per reward entry, then hides surplus cells left from a
        // longer earlier list.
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
            SignItem signItem = _signItems[i];
            signItem.gameObject.SetActive(true);
            signItem.InitSignItem(jsonStr[i]);
        }
        // Markers are set after every cell has been reinitialised, since InitSignItem clears them.
        CheckSignShow();
        BoxParent.SetActive(true);
        CheckSignBox();
    }

    private void CheckSignBox()
    {
        // Example: a SignBoxCount of 14 fills half the bar.
        float fillFloat = (float)SignBoxCount / 28.0f;
        RewardProgress.fillAmount = fillFloat;
        for (int i = 0; i < RewardData.Length; i++)
        {
            // Box i uses config entry 101 + i, the same entry InitBoxItem reads for id i + 1.
            signActiveConfig = SignInActiveConfig.Get(101 + i);
            if (SignBoxCount >= signActiveConfig.SignDay)
            {
                if (RewardData[i] == 0)
                {
                    //可领取
                    signBoxItem[i].InitBoxItem(i + 1, true, false);
                }
                else
                {
                    //领取完
                    signBoxItem[i].InitBoxItem(i + 1, true, true);
                }
            }
            else
            {
                //未领取
                signBoxItem[i].InitBoxItem(i + 1, false, false);
            }
        }
    }

    void CheckSignButton(bool showSign, bool signNow)
    {
        // Remembered for the Sign click, which checks the refill price only when this is false.
        isSignNow = signNow;
        // showSign false hides the button and shows the finished mark; child 0 is the normal sign
        // face and child 1 is the refill face.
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
        // Starts from the finished state; only the cell at SignCount can turn the button back on.
        CheckSignButton(false, false);
        for (int i = 0; i < _signItems.Count; i++)
        {
            SignItem item = _signItems[i];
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
                    // Type 1 always shows the dot; types 2 and 3 show it only when their mask bit
                    // is set.
                    RedDot.SetActive(true);
                    switch (SignType)
                    {
                        case 2:
                            RedDot.SetActive((_redDotInfo & 2) > 0);
                            break;
                        case 3:
                            RedDot.SetActive((_redDotInfo & 4) > 0);
                            break;
                    }
                }
                else
                {
                    // When today's sign is not open, a missed day is offered as a refill only
                    // while the day of the month exceeds the count signed; for example, day 10
                    // with 7 signed marks cell 7 as missed.
                    if (DateTime.Now.Day > SignCount)
                    {
                        item.ShowSignAction(false, false, true);
                        CheckSignButton(true, false);
                        //补签
                        _signPrice.text = (GameConfig.FillSignPrice + GameConfig.FillSignPriceIncrease * fillcheckCount).ToString();
                    }
                }
            }
        }
    }

    private void GetSignItem()
    {
        // New cells are clones of the template, placed under SignItemParent.
        _signItems.Add(Instantiate(SignItem, SignItemParent));
    }

    private void GetSignBack(int code, JsonData jsonStr)
    {
        _parentForm.EnableFormTouch();
        switch (code)
        {
            case ErrorCode.ERROR_SUCCESS:
                // Success updates the counts locally instead of refetching, and box progress is
                // raised to at least the new sign count.
                SignCount++;
                fillcheckCount++;
                if (SignCount > SignBoxCount)
                {
                    SignBoxCount = SignCount;
                }
                IsSign = false;
                CheckSignShow();
                CheckSignBox();
                // Tokens 9001 and 9002 are replaced only when z carries at least two values.
                if (jsonStr.Keys.Contains("z") && (jsonStr["z"].Count > 1))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.SetTokenAmount(9001,
                        ulong.Parse(jsonStr["z"][0].ToString()));
                    MonoBehaviourSingleton<InventoryManager>.Instance.SetTokenAmount(9002,
                        ulong.Parse(jsonStr["z"][1].ToString()));
                }
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"], true);
                // Clears the signed page's tab dot and reports the combined state upward.
                CheckSignItem(PageList, SignType, true);
                // Marks the bit for the signed card type as dirty; for example, type 3 gives 4.
                MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.SignRed, 1 << (SignType - 1));
                _parentForm.GetTaskRedDotInfo();
                break;
            // Code 854 only logs, while 809 and 878 show month-card tips.
            case 854:
                Debug.Log("已经签到过啦");
                break;
            case 809:
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMonthCardNotEnough, false);
                break;
            case 878:
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMonthCardExpired, false);
                break;

            default:
                Debug.Log("GetSignBack Error : " + code);
                break;
        }
    }

    private static System.Collections.Generic.Dictionary<string, int> kv;

    void CheckSignItem(Transform pageTransform, int type = 1, bool isSign = false)
    {
        if (!isSign)
        {
            for (int i = 0; i < 3; i++)
            {
                int show = 1 << i;
                _tabRedDot[i].SetActive((_redDotInfo & show) > 0);
            }
        }
        else
        {
            // After a sign, only the signed page's dot changes; the others keep their state.
            _tabRedDot[type - 1].SetActive(false);
        }
        bool isDot = false;
        for (int i = 0; i < 3; i++)
        {
            // The parent's dot shows if any of the three tab dots is active.
            isDot |= _tabRedDot[i].activeSelf;
        }
        _parentForm.UpdateSignRedPoint(isDot);
    }
}
