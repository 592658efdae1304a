/*
 * Shows a month card's price and remaining time, and starts its purchase. Init fills the price
 * label and chooses one of two panels: the remaining-days panel, or the other panel when the time
 * is -1. OnClick either opens the pay list form or asks PayControl to check the purchase,
 * depending on the channel. In the second case GetPayMonthBack handles the server reply. On an
 * error it shows the error and lets the player click again. On success it stores the order id and
 * passes the server data to GoToPay.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp.Recharge;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MonthCardTime : MonoBehaviour {

    public MonthCardType MonthCard;




    public Transform TimeLeft1Trans;
    public Text TimeLeft;
    public Transform TimeLeft2Trans;
    public Text CardPrice;

    /// <summary>
    /// The price is kept as a number for the pay check, while the label holds the same value as
    /// text.
    /// </summary>
    private int _cardPrice;

    public void Init(int leftTime,int price)
    {
        _cardPrice = price;
        CardPrice.text = price.ToString();
        if (leftTime == -1)
        {
            TimeLeft1Trans.gameObject.SetActive(false);
            TimeLeft2Trans.gameObject.SetActive(true);
            
        }
        else
        {
            TimeLeft1Trans.gameObject.SetActive(true);
            TimeLeft2Trans.gameObject.SetActive(false);
            // leftTime is in seconds, and integer division by 86400 gives whole days, so 129600
            // shows 1.
            TimeLeft.text = leftTime / 86400 + GameConst.StringTimeDay;
        }
       

    }

    public void OnClick()
    {
        System.Action<int, JsonData> getPayMonthBack = GetPayMonthBack;
        switch (ServerData.channelType)
        {
            case ChannelType.GuardAliWx:
            case ChannelType.Preloaded:
                UIManager.Instance.ShowForm(UIFormId.UIPayListForm, new object[] { PayType.MonthCard, (int)MonthCard });
                break;
            default:
                PayControl.Instance.CheckPayForUseType(PayType.MonthCard, (int)MonthCard, getPayMonthBack, string.Format(GameConst.StringPayTip, CardPrice.text), _cardPrice);
                break;
        }
    }

    /// <summary>
    /// 获得充值信息回调 开始充值
    /// </summary>
    private void GetPayMonthBack(int code, JsonData jsonStr)
    {

        if (code != ErrorCode.ERROR_SUCCESS)
        {
            ErrorCode.PayErrorTips(code);
            PayControl.CANCLICK = true;
            Debug.LogError("GetPayMonthBack " + code);
        }
        else
        {
            SoundManager.Instance.PlaySound(SoundList.BuyMonthCard);
            PayControl.PayOrderID = jsonStr[0].ToString();
            PayControl.Instance.GoToPay(jsonStr, GameConst.GetMonthCardName(MonthCard));
        }
    }
}
