/*
 * One row of the reborn exp panel that turns exp balls into reborn exp; the panel initialises two
 * of these, for items 31 and 35. Init sizes the use from the exp still needed and the balls held.
 * OnClick either opens the item obtain form when none are held or asks the server to use that
 * many. The reply updates the inventory and the panel's exp, then Refresh rebuilds the rows.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;

public class GetExpByRebornBall : CacheMonoBehaviour
{
    [SerializeField] private Text _tittle;
    [SerializeField] private Text _cost;
    [SerializeField] private Text _name;
    [SerializeField] private PureItemIcon _icon;
    
    private GetRebornExpPanel _parentForm;
    private int _expBallId;
    private long _exp;
    private int _needNum;
    private int _costNum;

    public void Init(GetRebornExpPanel form,int ballId)
    {
        _parentForm = form;
        _expBallId = ballId;
        // Any id other than 31 gets the super ball exp.
        _exp = _expBallId == 31 ? GameConfig.RebornBallExp : GameConfig.RebornSuperBallExp;
        var item = InventoryManager.Instance.GetConsumableItem(_expBallId);
        var count = item.CurrentAmount;
        _icon.Init(item);
        // The need is NeedExp divided by the per-ball exp, rounded up, and the cost is that need
        // clamped to at least 1 and at most the held count capped at 9999. With NeedExp 2500 and
        // exp 1000 the need is 3: holding 2 gives cost 2, and holding 0 gives cost 1.
        _costNum = Mathf.Clamp(_needNum = Mathf.CeilToInt(form.NeedExp/_exp), 1,Mathf.Max(1,Mathf.Min(count,9999)));
        // The held count is shown green when it covers the cost, and red otherwise.
        _cost.text = string.Format(count >= _costNum ? GameConst.StringGreenContent : GameConst.StringRedContent, count) + "/" + _costNum;
        _tittle.text = string.Format(GameConst.StringRebornGetExp, (_costNum * _exp).FormatNumber());
        _name.text = ItemConfig.Get(ballId).ItemName + ":";
    }

    public void OnClick()
    {
        if (_parentForm.ExpEnough)
        {
            TipControl.Instance.Tip_One(GameConst.StringRebornExpEnough, true);
            return;
        }
        var itemCount = InventoryManager.Instance.GetConsumableItem(_expBallId).CurrentAmount;
        if (itemCount <= 0)
        {
            _parentForm.DisableFormTouch();
            // With no balls held, the obtain form is opened with the full need rather than the
            // clamped cost.
            UIManager.Instance.ShowForm(UIFormId.UIItemObtainForm, ItemTransformer.TransformItem(1,_expBallId,1), _needNum);
            return;
        }
        _parentForm.DisableFormTouch();
        ConnectServer.Instance.GetBagUseItem(_expBallId, _costNum, UseRebornBallServerBack);
    }

    private void UseRebornBallServerBack(int code, JsonData data)
    {
        _parentForm.EnableFormTouch();
        if (code != 0)
        {
            ErrorCode.ErrorTip(code);
            return;
        }
        // The same _costNum sent to the server is removed locally, then items from "d" are added;
        // an "f" key triggers the full-bag tip and the mail red dot.
        InventoryManager.Instance.GetConsumableItem(_expBallId).UseItem(_costNum);
        InventoryManager.Instance.AddItemByJson(data["d"],true);
        if (data.Keys.Contains("f"))
        {
            TipControl.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL, true);
            RedTipControl.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
        }
        // The added exp is cost times per-ball exp, the same amount shown in the title.
        _parentForm.CurrentExp += _costNum * _exp;

        _parentForm.Refresh();
    }
}
