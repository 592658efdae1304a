/*
 * Drives one row of the resource recovery list, showing yesterday's progress, the reward list and
 * a coin or diamond cost choice. Init stores the RecoveryData and parent form, selects diamonds by
 * default, runs Refresh, then updates the toggles and loads rewards. For index 8, Refresh also
 * checks that the player holds enough of consumable 1. Recovery opens the confirm form with the
 * chosen currency. Whether the diamond path is open depends only on PlayerVip being above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.Recovery
{
    public class ResourceRecoveryItem : MonoBehaviour
    {

        [SerializeField]
        private Text _tittle;
        [SerializeField]
        private Text _yesterdayCount;
        [SerializeField]
        private Text _recoveryCount;
        [SerializeField]
        private RewardListBar _listBar;
        [SerializeField]
        private GameObject _coinCost;
        [SerializeField]
        private GameObject _diamondCost;
        [SerializeField]
        private Text _coinCostNum;
        [SerializeField]
        private Text _diamondCostNum;
        [SerializeField]
        private GameObject _vipNeed;
        [SerializeField]
        private Toggle _coinToggle;
        [SerializeField]
        private Toggle _diamondToggle;
        [SerializeField]
        private GameObject _canRecoveryBtn;
        [SerializeField]
        private GameObject _cannotRecoveryBtn;
        [SerializeField]
        private AsynchronousImage _costItem;
        [SerializeField]
        private Text _costNumText;

        private RecoveryData _data;
        private ConsumableItem _item;
        [HideInInspector]
        public int Index;
        /// <summary>
        /// Set by Refresh. Rows other than index 8 are always recoverable.
        /// </summary>
        private bool _canRecovery;
        /// <summary>
        /// How many units of the consumable are missing. It is only meaningful when _canRecovery is
        /// false.
        /// </summary>
        private int _needBuyCount;
        private UIResourceRecoveryForm _parentForm;

        /// <summary>
        /// Reading this has a side effect when false: it shows a not-enough tip and opens the item
        /// obtain form for the missing count.
        /// </summary>
        public bool CanRecovery
        {
            get
            {
                if (!_canRecovery)
                {
                   
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringSomethingIsNotEnough, _item.ItemName.TransToColor(_item.Quality)), true);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, _item, _needBuyCount);
                }
                return _canRecovery;
            }
        }

        public void Init(RecoveryData data, UIResourceRecoveryForm parent)
        {
            gameObject.SetActive(true);
            _data = data;
            _parentForm = parent;
            Index = _data.Index;
            _tittle.text = GameConst.GetResourcesRecoveryTittle(_data.Index);
            _yesterdayCount.text = _data.YesterdayCount + "/" + _data.TotalCount;

            // Diamonds are the default choice. OnToggleValueChange runs after Refresh so the
            // buttons match this state.
            _diamondToggle.isOn = true;
            _coinToggle.isOn = false;
            Refresh();
            _costItem.gameObject.SetActive(Index == 8);
            OnToggleValueChange();
            InitRewards();
        }

        public void Refresh()
        {
            // Total 5 and yesterday 2 give 3 to recover. Holding 1 of consumable 1 makes the row
            // unrecoverable, with 2 still to buy.
            int recoveryCount = _data.TotalCount - _data.YesterdayCount;
            _recoveryCount.text = recoveryCount.ToString();
            if (Index == 8)
            {
                _item = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(1);
                _costItem.SetImage(_item.ItemIconId);
                _canRecovery = _item.CurrentAmount >= recoveryCount;
                _needBuyCount = recoveryCount - _item.CurrentAmount;
                // The held amount is shown in green or red depending on whether it covers the
                // count, followed by "/" and the needed count.
                _costNumText.text = string.Format(_canRecovery ? GameConst.StringGreenContent : GameConst.StringRedContent, _item.CurrentAmount.FormatNumber()) + "/" + recoveryCount.FormatNumber();
            }
            else
            {
                _canRecovery = true;
            }
        }

        private void InitRewards()
        {
            var items = _data.Rewards.TransformItems();
            _listBar.Init(items);
        }

        /// <summary>
        /// The coin route is always open. The diamond route needs VIP above zero, and non-VIP
        /// players see the cannot button and the VIP requirement. Only the cost text of the
        /// selected currency is refreshed.
        /// </summary>
        public void OnToggleValueChange()
        {
            bool isVip = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip > 0;
            _coinCost.SetActive(_coinToggle.isOn);
            _diamondCost.SetActive(_diamondToggle.isOn && isVip);
            _canRecoveryBtn.SetActive(_coinToggle.isOn || isVip);
            _cannotRecoveryBtn.SetActive(_diamondToggle.isOn && (!(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip > 0)));
            _vipNeed.SetActive(_diamondToggle.isOn && !isVip);
           
            if (_coinToggle.isOn)
            {
                _coinCostNum.text = _data.CoinCost.FormatNumber();
            }
            else if (_diamondToggle.isOn)
            {
                _diamondCostNum.text = _data.DiamondCost.FormatNumber();
            }

        }

        public void Recovery()
        {
            // Passes 0 for coins and 1 for diamonds, with 0, the row data and the parent form, to
            // the confirm form.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIResourceRecoveryConfirmForm, _coinToggle.isOn? 0 :1, 0, _data, _parentForm);
        }

        /// <summary>
        /// Shows the VIP tip only when the player has no VIP level. Otherwise it does nothing.
        /// </summary>
        public void CannotRecorvery()
        {
            if (!(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip > 0))
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketVipNotEnough, true);
            }
        }

        /// <summary>
        /// Returns the reward items so the row can be set up again with Init.
        /// </summary>
        public void Recycle()
        {
            _listBar.RecycleItems();
        }
    }
}
