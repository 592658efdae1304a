/*
 * One row of the reborn exp panel that trades player levels for reborn exp a limited number of
 * times. Init reads the use count from the parent panel and shows either the level still needed or
 * the uses left, and computes the exp offered. A click checks the level, then the remaining uses,
 * blocks the panel and calls the server. The reply sets exp, level, token 9006 and the use count,
 * then the parent's Refresh runs Init again on every row.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;

public class GetExpByLv : CacheMonoBehaviour
{
    [SerializeField] private Text _tittle;
    [SerializeField] private Text _needText;
    [SerializeField] private Text _leftCount;
    [SerializeField] private PureItemIcon _icon;


    private int _count;
    private GetRebornExpPanel _parentForm;

    public void Init(GetRebornExpPanel form)
    {
        _parentForm = form;
        _needText.gameObject.SetActive(!lvEnough);
        _leftCount.gameObject.SetActive(lvEnough);
        _count = form.LvExpCount;
        _icon.Init(ItemTransformer.TransformItem(4,9003,1));
        if (!lvEnough)
        {
            // The required level is prefixed with the reincarnation level and StringWingLv only
            // when that level is above 0.
            _needText.text = string.Format(GameConst.StringRebornExpByLvNotEnough,
                ((int) DataManager.Instance.PlayerData.ReincarnationLevel > 0
                    ? DataManager.Instance.PlayerData.ReincarnationLevel + GameConst.StringWingLv : string.Empty) +
                RebornConfig.Get((int) DataManager.Instance.PlayerData.ReincarnationLevel).Lv);
            _tittle.text = GameConst.StringLevelNotEnough;
        }
        else
        {
            _leftCount.text = string.Format(GameConst.StringRebornExpByLvCountLeft, GameConfig.RebornLvBuyMaxCount - _count);
            var lvConfig = RoleUpgradeConfig.Get((int) DataManager.Instance.PlayerData.PlayerLevelMute);
            // The offered exp is the level's Cultivate times the reborn level's CultivatePer,
            // truncated to int and stored in the exp field for the gain tip; for example, 1000 ×
            // 1.5 gives 1500.
            _tittle.text = string.Format(GameConst.StringRebornGetExp, exp = (int)(lvConfig.Cultivate * RebornConfig.Get((int)DataManager.Instance.PlayerData.ReincarnationLevel).CultivatePer));
        }
    }

    private bool lvEnough
    {
        // The comparison is strict, so a level equal to the reborn requirement still counts as too
        // low.
        get { return (int)DataManager.Instance.PlayerData.PlayerLevelMute > RebornConfig.Get((int)DataManager.Instance.PlayerData.ReincarnationLevel).Lv; }
    }

    private bool countEnough
    {
        // Once the count reaches GameConfig.RebornLvBuyMaxCount, no more uses are allowed.
        get { return _count < GameConfig.RebornLvBuyMaxCount; }
    }

    /// <summary>
    /// Holds the value computed in the last Init, not one from the server reply.
    /// </summary>
    private int exp;
    public void OnClick()
    {
        if (!lvEnough)
        {
            TipControl.Instance.Tip_One(GameConst.StringLevelNotEnough, true);
            return;
        }
        if (!countEnough)
        {
            TipControl.Instance.Tip_One(GameConst.StringGuildContributeTimesNotEnough, true);
            return;
        }
        _parentForm.DisableFormTouch();
        ConnectServer.Instance.RebornGetExpByLv(OnLvByServerBack);
    }

    private void OnLvByServerBack(int code, JsonData data)
    {
        _parentForm.EnableFormTouch();
        if (code != 0)
        {
            ErrorCode.ErrorTip(code);
            return;
        }
        // This local exp shadows the field, which is why the tip below uses this.exp.
        var exp = long.Parse(data[0].ToString());
        var lv = (int) data[1];
        var stone = long.Parse(data[2].ToString());
        var token = InventoryManager.Instance.GetTokenItem(9006);
        // The stone value becomes both the token 9006 amount and the panel's CurrentExp.
        token.SetAmount((ulong)stone);
        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(token.ItemName,token.Quality),this.exp,false);
        DataManager.Instance.PlayerData.SetPlayerExp(exp);
        DataManager.Instance.PlayerData.SetPlayerLevel(lv);
        _parentForm.CurrentExp = stone;
        // Index 3 is the new use count, which the next Init reads during Refresh.
        _parentForm.LvExpCount = (int) data[3];
        _parentForm.Refresh();
    }
}
