/*
 * Confirms one resource recovery: it shows the cost in the chosen currency and the rewards, sends
 * the recovery request on Confirm, and on success adds the items, closes itself and asks the list
 * form that opened it to fetch its list again. Without recovery data it shows a tip and closes at
 * once.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recovery
{
    /// <summary>
    /// 资源找回确认：显示找回的花费与奖励，确认后找回（打开参数：0金币/1钻石，0，找回数据，找回界面）
    /// </summary>
    public class UIResourceRecoveryConfirmForm : BaseForm
    {
        [SerializeField]
        private Text _tittle;

        [SerializeField]
        private Text _costText;

        [SerializeField]
        private GameObject _coinIcon;

        [SerializeField]
        private GameObject _diamondIcon;

        [SerializeField]
        private RewardListBar _listBar;

        private int _type;
        private RecoveryData _data;
        private UIResourceRecoveryForm _parentForm;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[1] is not read; the data and the parent form come from slots 2 and 3, and each
            // is null when missing or of another type.
            _type = (int)param[0];
            _data = param.Length > 2 ? param[2] as RecoveryData : null;
            _parentForm = param.Length > 3 ? param[3] as UIResourceRecoveryForm : null;
            if (_data == null)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringResourceRecoveryDataIsNull, true);
                CloseForm();
                return;
            }
            _tittle.text = GameConst.GetResourcesRecoveryTittle(_data.Index);
            // A type of 0 takes the coin cost and any other value takes the diamond cost, while
            // each icon shows only for its exact value, 0 or 1.
            _costText.text = (_type == 0 ? _data.CoinCost : _data.DiamondCost).FormatNumber();
            _coinIcon.SetActive(_type == 0);
            _diamondIcon.SetActive(_type == 1);
            _listBar.Init(_data.Rewards.TransformItems());
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _listBar.RecycleItems();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Confirm":
                    // Touch stays off until the reply arrives; RecoveryBack turns it back on
                    // before checking the result.
                    DisableFormTouch();
                    ConnectServer.Instance.GetResourcesRecoveryReward(_data.Index, _type, RecoveryBack);
                    break;
            }
        }

        private void RecoveryBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            // The reply carries the new token under z and the granted items under d; both are
            // applied before the list form is asked to refresh.
            MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            CloseForm();
            if (_parentForm != null)
            {
                _parentForm.ReqRecoveryData();
            }
        }
    }
}
