/*
 * Polls the server for a payment order's result and, on success, applies it to player data and any
 * open forms. CheckPayResault clears the retry state and asks once. Each failure schedules
 * RefreshGetPay, which asks again using PayControl.PayOrderID. A success reads the reply array by
 * position (VIP level, token total, inventory capacity, pay type, amount or items), branches on
 * the pay type, and then releases the click lock through PayObserver.PayClose.
 */
using LitJson;
using UnityEngine;
using Assets.Scripts.General;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.PopUp.Recharge;
using Assets.Scripts.UI.PopUp.LimitGift;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;

public class PayResault : MonoBehaviourSingleton<PayResault>
{
    /// <summary>
    /// The token whose amount is set from the reply and whose config supplies the name in the
    /// reward tip.
    /// </summary>
    private const int DiamondItemId = 9002;

    private PlayerServerData _playerData;
    private UIPayForm _uiPayForm;
    private UIMainForm _uiMainForm;
    private UIFundForm _uiFundForm;

    /// <summary>
    /// Failed polls for the current order; it picks the retry delay and when the lock is released.
    /// </summary>
    private int _tryCount = 0;
    /// <summary>
    /// Delay in seconds before the next poll.
    /// </summary>
    private float _checkTime = 3f;

    public void CheckPayResault(string orderId)
    {
        ResetCheckObserver();
        ConnectServer.Instance.GetPayResult(orderId, GetPayResultBack);
    }
    private void ResetCheckObserver()
    {
        _tryCount = 0;
        _checkTime = 3;
        // Cancelling by name stops a poll still scheduled from an earlier check from running
        // alongside the new one.
        CancelInvoke("RefreshGetPay");
    }

    private void GetPayResultBack(int code, JsonData jsonStr)
    {
        if (code != 0)
        {
            _tryCount++;
            // The delay is read before the updates below. Failures 1 to 15 retry after 3 s, and 16
            // to 21 after 1.5 s. After the 21st, the count restarts, the lock is released and
            // later polls wait 100 s.
            Invoke("RefreshGetPay", _checkTime);
            if (_tryCount == 15)
            {
                _checkTime = 1.5f;
            }
            // 请求失败超过20次释放支付锁定
            if (_tryCount > 20)
            {
                _tryCount = 0;
                _checkTime = 100;
                Debug.LogError("PayResult Error ： " + code + "orderID : " + PayControl.PayOrderID);
                PayObserver.PayClose();
            }
            return;
        }
        PayControl.Instance.SuccessPop = true;
        RedTipControl.Instance.RefreshServerRedDot(true);
        // Clearing the retry state also cancels any poll still scheduled for this order.
        ResetCheckObserver();
        _playerData = DataManager.Instance.PlayerData;
        var oldVip = (int)_playerData.PlayerVip;
        // Index 6 of the reply holds the new VIP level; a change from the old level requests the
        // mail red dot.
        _playerData.SetPlayerVip((int)jsonStr[6]);
        if (oldVip != (int)_playerData.PlayerVip)
        {
            RedTipControl.Instance.RequestRedDot(RedDotType.MailRed);
        }
        _uiPayForm = UIManager.Instance.GetForm(UIFormId.UIPayForm) as UIPayForm;
        if (_uiPayForm != null)
        {
            _uiPayForm.RefreshPayItems();
            _uiPayForm.CheckIsDouble(jsonStr[3]);
            _uiPayForm.CheckVipShow((int)_playerData.PlayerVip, (int)jsonStr[4]);
        }
        _uiMainForm = UIManager.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
        if (_uiMainForm != null)
        {
            _uiMainForm.UpdatePlayerVip();
        }
        _uiFundForm = UIManager.Instance.GetForm(UIFormId.UIFundForm) as UIFundForm;
        if (_uiFundForm != null)
        {
            _uiFundForm.RefreshFundInfo();
        }
        // Index 5 is taken from its JSON text and parsed as a ulong, so a negative or non-numeric
        // value throws here.
        InventoryManager.Instance.SetTokenAmount(DiamondItemId, ulong.Parse(jsonStr[5].ToJson()));
        DataManager.Instance.PlayerData.SetInventoryCapacity((int)jsonStr[7]);
        RedTipControl.Instance.RefreshLocalRedDot(RedDotType.ComradeRed, false);
        // Index 8 selects the branch. An unhandled value is only logged, and the lock is still
        // released below.
        var payType = (PayType)(int)jsonStr[8];
        switch (payType)
        {
            case PayType.Normal:
                var tokenConfig = ItemTokenConfig.Get(DiamondItemId);
                TipControl.Instance.ResetItemTipIndex();
                // Index 9 is the count shown in the received-item tip for the 9002 token.
                TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(tokenConfig.ItemName, (ItemQuality)tokenConfig.Grade), (int)jsonStr[9], false);
                if (_uiMainForm != null)
                {
                    _uiMainForm.UpdateLimitGiftPay();
                }
                if (UIManager.Instance.GetForm(UIFormId.UIFirstPayForm) != null)
                {
                    UIManager.Instance.HideForm(UIFormId.UIFirstPayForm);
                }
                break;
            case PayType.MonthCard:
                var uiMonthCardForm = UIManager.Instance.GetForm(UIFormId.UIMonthCardForm) as UIMonthCardForm;
                if (uiMonthCardForm != null)
                {
                    uiMonthCardForm.CheckCardTime(jsonStr);
                }
                var uiMonthCardTipForm = UIManager.Instance.GetForm(UIFormId.UIMonthCardTipForm) as UIMonthCardTipForm;
                if (uiMonthCardTipForm != null)
                {
                    uiMonthCardTipForm.RefreshCardTip(jsonStr);
                }
                DataManager.Instance.PlayerData.PayResultSetMonthCardTime(jsonStr);
                break;
            case PayType.GiftBoxVip:
            case PayType.GiftBox:
                TipControl.Instance.Tip_One(ErrorCode.Tip_PayMail, true);
                var uiLimitGiftForm = UIManager.Instance.GetForm(UIFormId.UILimitGiftForm) as UILimitGiftForm;
                if (uiLimitGiftForm != null)
                {
                    uiLimitGiftForm.FinishGift();
                }
                if (_uiMainForm != null)
                {
                    _uiMainForm.UpdateLimitGiftPay();
                }
                break;
            case PayType.Fund:
                TipControl.Instance.Tip_One(GameConst.StringFundBuySuccess, true);
                break;
            case PayType.MysteryShop:
                // For mystery shop orders, index 9 carries the bought items, which are added and
                // the open shop list rebuilt.
                if (jsonStr[9] != null)
                {
                    InventoryManager.Instance.AddMysteryItemByJson(jsonStr[9], true);
                    RedTipControl.Instance.RefreshServerRedDot(true);
                    var uiMysteryShopForm = UIManager.Instance.GetForm(UIFormId.UIMysteryShopForm) as UIMysteryShopForm;
                    if (uiMysteryShopForm != null)
                    {
                        uiMysteryShopForm.InitItemList();
                        uiMysteryShopForm.EnableFormTouch();
                    }
                }
                break;
            default:
                Debug.LogError("未知类型" + payType);
                break;
        }
        // Every success path, including an unknown pay type, ends here: clicks are unlocked and
        // the mail red dot is requested.
        PayObserver.PayClose();
        RedTipControl.Instance.RequestRedDot(RedDotType.MailRed);
    }
    private void RefreshGetPay()
    {
        // Polls again with the order id stored in PayControl, not the one passed to
        // CheckPayResault.
        ConnectServer.Instance.GetPayResult(PayControl.PayOrderID, GetPayResultBack);
    }
}
