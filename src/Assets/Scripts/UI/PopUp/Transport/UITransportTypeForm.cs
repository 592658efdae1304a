/*
 * Lets the player pick a transport car type, see its cost, time, insurance and rewards, and start
 * a transport. OnFormShow stores the parent UITransportForm, turns insurance on, shows the counts
 * and activity times, and selects the first car. Toggle changes, the Left and Right buttons,
 * ResetToggles and SetToggle all go through CarTypeToggleOnChange, which sets _currentIndex and
 * redraws through InitCarInformation. Pressing Go checks the transport item, then insurance funds,
 * then the remaining count, asking to buy a run when needed, before calling the server.
 * OnStartTransportServerBack writes counts and tokens back to the parent form and the inventory,
 * then closes the form.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.ModelStage;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class UITransportTypeForm : Base.BaseFormWithHelp
    {
        [SerializeField]
        private Text _activityTime;
        [SerializeField]
        private Text _activityDoubleTime;
        [SerializeField]
        private Text _transportCount;
        [SerializeField]
        private Text _transportItemCount;

        [SerializeField]
        private Text _insurancePrice;
        [SerializeField]
        private Toggle _buyInsure;

        [SerializeField]
        private Toggle[] _carTypeToggles;

        [SerializeField]
        private GameObject[] _carTypeSelected;

        [SerializeField]
        private Image _carName;

        [SerializeField]
        private Text _transportTime;

        [SerializeField]
        private Text _transportCost;
        [SerializeField]
        private Customs.PureItemIcon[] _rewardsIcons;
        [SerializeField]
        private Text[] _rewardsNums;

        [SerializeField]
        private GameObject _costGameObject;
        [SerializeField]
        private GameObject _freeGameObject;

        [SerializeField]
        private GameObject _leftArrow;
        [SerializeField]
        private GameObject _rightArrow;

        private UITransportForm _parentForm;
        private bool _insure;
        /// <summary>
        /// Index into EscortConfig.GetValues() for the selected car. It is -1 until a selection is
        /// made, so _currentConfig must not be read before OnFormShow runs.
        /// </summary>
        private int _currentIndex = -1;

        /// <summary>
        /// The config is looked up on every read, so it follows changes to _currentIndex at once.
        /// </summary>
        private EscortConfig _currentConfig
        {
            get
            {
                return (EscortConfig.GetValues())[_currentIndex];
            }
        }

        /// <summary>
        /// Reads and writes the parent form's count; the setter also copies the raw value into the
        /// count label.
        /// </summary>
        public int TransportCount
        {
            get
            {
                return _parentForm.TransportCount;
            }
            set
            {
                _parentForm.TransportCount = value;
                _transportCount.text = value.ToString();
            }
        }

        public override void Init()
        {
            base.Init();

            // Every toggle shares one handler, which rescans all toggles rather than using the
            // flag it is passed.
            for (int i = 0; i < _carTypeToggles.Length; i++)
            {
                _carTypeToggles[i].onValueChanged.AddListener(CarTypeToggleOnChange);
            }
        }

        /// <summary>
        /// Selection markers follow the toggles by index, so _carTypeSelected must not be longer
        /// than _carTypeToggles. The first toggle found on becomes current; if none is on, the
        /// index and the display stay as they were.
        /// </summary>
        private void CarTypeToggleOnChange(bool flag)
        {
            for (int i = 0; i < _carTypeSelected.Length; i++)
            {
                _carTypeSelected[i].SetActive(_carTypeToggles[i].isOn);
            }
            for (int i = 0; i < _carTypeToggles.Length; i++)
            {
                if (_carTypeToggles[i].isOn)
                {
                    _currentIndex = i;
                    InitCarInformation();
                    break;
                }
            }
        }

        void InitCarInformation()
        {
            _carName.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTransportCarName(_currentConfig.CarLv);
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowChoiceTransportCar(_currentConfig.Model, true);
            // Shows the config's time followed by the text GameConstInFo returns for id 3212.
            _transportTime.text = _currentConfig.CostTime + GameConstInFo.GetInFo(3212);
            _insurancePrice.text = _currentConfig.Insurance.ToString();
            // A car with no item cost shows the free marker in place of the cost.
            if(_currentConfig.CostItem > 0)
            {
                _costGameObject.SetActive(true);
                _freeGameObject.SetActive(false);
                _transportCost.text = _currentConfig.CostItem.ToString();
            }
            else
            {
                _costGameObject.SetActive(false);
                _freeGameObject.SetActive(true);
            }

            // Uses the same reward layout as the info form, but shows the base amount with no
            // doubling or scaling.
            var rewards = JsonMapper.ToObject(_currentConfig.CarReward);
            for (int i = 0; i < _rewardsIcons.Length; i++)
            {
                if (i < rewards.Count)
                {
                    _rewardsIcons[i].gameObject.SetActive(true);
                    _rewardsNums[i].gameObject.SetActive(true);
                    _rewardsIcons[i].Init(ItemTransformer.TransformItem((int)rewards[i][0], (int)rewards[i][1], 1));
                    _rewardsIcons[i].SetToucheEnable(true);
                    _rewardsNums[i].text = rewards[i][2].ToString();
                }
                else
                {
                    _rewardsIcons[i].gameObject.SetActive(false);
                    _rewardsNums[i].gameObject.SetActive(false);
                }
            }
        }

        void RefreshItemCount()
        {
            _transportItemCount.text = (MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(GameConfig.TransportItemId)).GetAmountText();
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // Car models are preloaded before the selection below shows one.
            MonoBehaviourSingleton<ModelMaker>.Instance.PreLoadTransportCars();

            _parentForm = (UITransportForm)param[0];
            // Insurance is turned back on at every show, and the toggle is set to match.
            _insure = true;
            _buyInsure.isOn = _insure;

            // Remaining count is the base count minus the parent's count, floored at 0; for
            // example, base 2 with count 3 shows 0.
            _transportCount.text = Mathf.Max(0, GameConfig.TransportBaseCount - _parentForm.TransportCount).ToString();
            RefreshItemCount();

            ResetToggles();
            _activityTime.text = $"{GetHourAndMinuteText(GameConfig.TransportBeginTime)}-{GetHourAndMinuteText(GameConfig.TransportEndTime)}";
            _activityDoubleTime.text = $"{$"{GetHourAndMinuteText(GameConfig.TransportDoubleBeginTime1)}-{GetHourAndMinuteText(GameConfig.TransportDoubleEndTime1)}"} {$"{GetHourAndMinuteText(GameConfig.TransportDoubleBeginTime2)}-{GetHourAndMinuteText(GameConfig.TransportDoubleEndTime2)}"}";
        }

        string GetHourAndMinuteText(int time)
        {
            // Splits an integer such as 1930 into 19 and 30 for the format string; 905 gives 9 and
            // 5.
            return string.Format(GameConst.StringTimeText, time / 100, time % 100);
        }

        /// <summary>
        /// Always returns to the first car; SetToggle does the same work without resetting the
        /// index.
        /// </summary>
        void ResetToggles()
        {
            _currentIndex = 0;
            for (int i = 0; i < _carTypeToggles.Length; i++)
            {
                _carTypeToggles[i].isOn = (i == _currentIndex);
            }
            // Called directly so the display refreshes even when setting isOn raised no change
            // event, such as when the toggle was already on.
            CarTypeToggleOnChange(true);
        }

        void SetToggle()
        {
            for (int i = 0; i < _carTypeToggles.Length; i++)
            {
                _carTypeToggles[i].isOn = (i == _currentIndex);
            }
            CarTypeToggleOnChange(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Hides the model of the current car, which relies on OnFormShow having set a valid
            // _currentIndex.
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowChoiceTransportCar(_currentConfig.Model, false);
        }

        public override void OnFormDiscover()
        {
            // The item count is refreshed whenever this form is uncovered, for example after the
            // item obtain form closes.
            RefreshItemCount();
            base.OnFormDiscover();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    {
                        CloseForm();
                        break;
					}
				case "Go":
					{
                        // Missing items are the car's item cost minus items held; for example,
                        // cost 3 with 1 held opens the obtain form asking for 2. Zero or below
                        // means there are enough.
                        var needItemAmount = _currentConfig.CostItem - MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(GameConfig.TransportItemId).CurrentAmount;
						if(needItemAmount > 0)
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                                MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(GameConfig.TransportItemId),
                                needItemAmount);
                        }
                        else if(_insure && !MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough((ulong)_currentConfig.Insurance))
                        {
                            // Insurance funds are checked only when insurance is chosen; if they
                            // fall short, a tip shows and the obtain form opens for token 9002.
                            MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(GameConst.StringNeedDiamond);
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                                MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                        }
                        else
                        {
                            // A positive base count minus the parent's count starts the transport
                            // at once; otherwise the player must confirm buying a run at
                            // TransportPrice.
                            var needBuyTransportCount = GameConfig.TransportBaseCount - _parentForm.TransportCount;
                            if (needBuyTransportCount > 0)
                            {
                                DisableFormTouch();
                                ConnectServer.Instance.GetStartTransport(_currentConfig.CarLv, _insure ? 1 : 0, OnStartTransportServerBack);
                            }
                            else
                            {
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                                                                                    string.Format(GameConst.StringBuyTransportCount, _parentForm.TransportPrice),
                                                                                    GameConst.StringConfirm,
                                                                                    GameConst.StringCancel
                                    , new Action(() =>
                                    {
                                        // The buy check adds the insurance price when insured; for
                                        // example, price 50 plus insurance 20 needs 70 of token
                                        // 9002.
                                        if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, (ulong)(_parentForm.TransportPrice + (_insure? _currentConfig.Insurance : 0))))
                                        {
                                            DisableFormTouch();
                                            ConnectServer.Instance.GetStartTransport(_currentConfig.CarLv, _insure ? 1 : 0, OnStartTransportServerBack);
                                        }
                                        else
                                        {
                                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                                        }
                                    }), null);
                            }

                        }
                        break;
					}
                case "AddItem":
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                                MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(GameConfig.TransportItemId));
                        break;
                    }
                case "Left":
                    {
                        // The index wraps between 0 and 4, so Left on the first car selects index
                        // 4; the toggle and config arrays need at least five entries.
                        _currentIndex--;
                        if (_currentIndex < 0)
                        {
                            _currentIndex = 4;
                        }
                        SetToggle();
                        break;
                    }
                case "Right":
                    {
                        _currentIndex++;
                        if (_currentIndex > 4)
                        {
                            _currentIndex = 0;
                        }
                        SetToggle();
                        break;
                    }
            }
        }

        /// <summary>
        /// Touch is re-enabled before the code check. On success, "y"[0] becomes the parent's
        /// count, an optional "y"[1] becomes the held item amount, and "z" refreshes tokens.
        /// RequestForList is then set on the parent before this form closes.
        /// </summary>
        void OnStartTransportServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if(code != 0)
            {
                ErrorCode.TransportErrorTips(code);
            }
            else 
            {
                if (data.Keys.Contains("y"))
                {
                    var lessCount = data["y"];
                    _parentForm.TransportCount = (int)lessCount[0];
                    if(lessCount.Count > 1)
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(GameConfig.TransportItemId).CurrentAmount = (int)lessCount[1];
                    }
                }
                if (data.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                }
                _parentForm.RequestForList = true;
                CloseForm();
            }
        }

        public void InsureToggleOnClick()
        {
            // Only the flag changes here; Go reads it when pressed.
            _insure = _buyInsure.isOn;
        }

        public void TransportTypeItemOnClick(TransportTypeItem item)
        {

        }
    }
}
