/*
 * Shows a daily recharge activity with three recharge tiers chosen by toggles, each offering a
 * list of per-day rewards. On show it loads the config, labels the toggles and requests activity
 * info. The info callback stores the recharge total and parses the per-tier record of claimed days
 * and last claim time. It then sets the tier red dots and builds bars for the selected tier.
 * Changing the toggle rebuilds the list from the same cached record. Claiming sends the Daily
 * action for the selected tier; the response adds items, reparses the record and rebuilds.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    /// <summary>
    /// 活动天天充值
    /// </summary>
    public class UIActivityDayDayPayForm : BaseFormWithHelp
    {
        [SerializeField]
        ActivityBar _activityBar;
        [SerializeField]
        Text _activityTimeText;
        [SerializeField]
        Text _activityRuleText;
        [SerializeField]
        Text _myRechargeText;

        [SerializeField]
        ScrollRect _scrollRect;
        [SerializeField]
        VerticalLayoutGroup _gridLayoutGroup;
        [SerializeField]
        ActivityRechargeBar _activityRechargeBar;
        [SerializeField]
        Toggle[] _standerToggles;
        [SerializeField]
        GameObject[] _redDots;

        /// <summary>
        /// Tier thresholds live in StandPay and each tier's rewards in StandBonus1–3, indexed like
        /// _standerToggles.
        /// </summary>
        ActvDayDayPayConfig _currentConfig;

        int _myRecharge;

        /// <summary>
        /// Bar pool; ShowForm adds the scene template as element 0, and GenerateRechargeBar adds
        /// clones after it.
        /// </summary>
        List<ActivityRechargeBar> _activityRechargeBars = new List<ActivityRechargeBar>();

        /// <summary>
        /// Per tier, the number of days already claimed (record[i][0]), filled by AnalysisRecord.
        /// </summary>
        List<int> _dayIndexs = new List<int>(3);
        /// <summary>
        /// Per tier, whether the last claim fell on today's day of month.
        /// </summary>
        List<bool> _recieveTimes = new List<bool>(3);

        ActivityData _activityData;

        /// <summary>
        /// Parses the selected tier's JSON again on every read, and returns null when no toggle is
        /// on.
        /// </summary>
        JsonData _currentRewards
        {
            get
            {
                if (_standerToggles[0].isOn)
                {
                    return JsonMapper.ToObject(_currentConfig.StandBonus1);
                }
                else if (_standerToggles[1].isOn)
                {
                    return JsonMapper.ToObject(_currentConfig.StandBonus2);
                }
                else if (_standerToggles[2].isOn)
                {
                    return JsonMapper.ToObject(_currentConfig.StandBonus3);
                }
                return null;
            }
        }

        /// <summary>
        /// First toggle that is on, falling back to 0 when none is.
        /// </summary>
        int _currentStanderIndex
        {
            get
            {
                for (int i = 0; i < _standerToggles.Length; i++)
                {
                    if (_standerToggles[i].isOn)
                    {
                        return i;
                    }
                }
                return 0;
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowForm(param);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _activityRechargeBars.Count; i++)
            {
                _activityRechargeBars[i].RecycleItemIcon();
            }
        }

        void ShowForm(params object[] param)
        {
            // ShowForm runs on every show, so the template is added only once.
            if (!_activityRechargeBars.Contains(_activityRechargeBar))
            {
                _activityRechargeBars.Add(_activityRechargeBar);
            }
            _activityData = param[0] as ActivityData;
            if (_activityData != null)
            {
                _activityBar.Init(_activityData);
                _currentConfig = ActvDayDayPayConfig.Get(_activityData.ConfigId);
                InitToggles();
                _activityTimeText.text = _activityData.ActivityTimeString;
                _activityRuleText.text = _currentConfig.Desc;
                _myRechargeText.text = string.Empty;
                // Touch stays disabled until OnAcitvityInfoBack; the bars are built there, not
                // here.
                DisableFormTouch();
                ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnAcitvityInfoBack);
            }
            else
            {
                CloseForm();
            }
        }

        void InitToggles()
        {
            _standerToggles[0].isOn = true;
            for (int i = 0; i < _standerToggles.Length; i++)
            {
                Text content = _standerToggles[i].transform.Find("Text").GetComponent<Text>();
                Text contentOff = _standerToggles[i].transform.Find("Text2").GetComponent<Text>();
                content.text = string.Format(GameConst.StringRecharge, _currentConfig.StandPay[i]);
                contentOff.text = string.Format(GameConst.StringRecharge, _currentConfig.StandPay[i]);
                // Listeners are replaced, not stacked, so repeated shows register OnToggleChange
                // only once per toggle.
                _standerToggles[i].onValueChanged.RemoveAllListeners();
                _standerToggles[i].onValueChanged.AddListener(OnToggleChange);
                // "Text" is visible on the selected toggle and "Text2" on the others; both carry
                // the same label.
                content.gameObject.SetActive(_standerToggles[i].isOn);
                contentOff.gameObject.SetActive(!_standerToggles[i].isOn);
            }
        }

        void OnToggleChange(bool value)
        {
            // Runs for any toggle's change, and rebuilds the list only for the toggle that is
            // currently on.
            for (int i = 0; i < _standerToggles.Length; i++)
            {
                GameObject content = _standerToggles[i].transform.Find("Text").gameObject;
                GameObject contentOff = _standerToggles[i].transform.Find("Text2").gameObject;
                content.SetActive(_standerToggles[i].isOn);
                contentOff.SetActive(!_standerToggles[i].isOn);
                if (_standerToggles[i].isOn)
                {
                    InitActivityRewards();
                }
            }
        }

        void InitActivityRewards()
        {
            if (!_scrollRect.gameObject.activeSelf)
            {
                _scrollRect.gameObject.SetActive(true);
            }
            if (_currentRewards != null)
            {
                GenerateRechargeBar(_currentRewards.Count);
                float height = 0;
                for (int i = 0; i < _activityRechargeBars.Count; i++)
                {
                    // E.g. 7 reward days with 9 pooled bars shows bars 0–6 and hides bars 7–8.
                    if (i < _currentRewards.Count)
                    {
                        if (!_activityRechargeBars[i].gameObject.activeSelf)
                        {
                            _activityRechargeBars[i].gameObject.SetActive(true);
                        }
                        List<BaseItem> list = new List<BaseItem>(_currentRewards[i].Count);
                        for (int j = 0; j < _currentRewards[i].Count; j++)
                        {
                            list.Add(ItemTransformer.TransformItem((int)_currentRewards[i][j][0], (int)_currentRewards[i][j][1], (int)_currentRewards[i][j][2]));
                        }
                        // Bar i (day i+1) is received when i is below the claimed-day count. It is
                        // claimable only when the recharge meets the tier threshold, the tier was
                        // not claimed today, and i equals that count. E.g. 2 claimed days makes
                        // only bar 2 claimable. Init returns the bar height, which is summed for
                        // the content size.
                        height += _activityRechargeBars[i].Init(i, i < _dayIndexs[_currentStanderIndex], i + 1, list, _myRecharge, _myRecharge >= _currentConfig.StandPay[_currentStanderIndex] && !_recieveTimes[_currentStanderIndex] && i == _dayIndexs[_currentStanderIndex]);
                        Button btn = _activityRechargeBars[i]._receivedGameObject.GetComponent<Button>();
                        btn.onClick.RemoveAllListeners();
                        // The loop variable is copied so each click handler keeps its own bar
                        // index.
                        int index = i;
                        btn.onClick.AddListener(
                            () =>
                            {
                                GetReward(_activityRechargeBars[index]);
                            });
                    }
                    else
                    {
                        _activityRechargeBars[i].gameObject.SetActive(false);
                    }
                }
                // Sizes the layout content to the summed bar heights so the scroll range fits the
                // visible bars.
                _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
            else
            {
                CloseForm();
            }
        }

        void GenerateRechargeBar(int count)
        {
            Transform parent = _activityRechargeBar.transform.parent;
            for (int i = _activityRechargeBars.Count; i < count; i++)
            {
                _activityRechargeBars.Add(Instantiate<ActivityRechargeBar>(_activityRechargeBar, parent));
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                default:
                    break;
            }
        }

        void OnAcitvityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                Debug.LogError(code);
                return;
            }
            // Index 3 of the info response is the recharge total and index 4 the per-tier record.
            _myRecharge = (int)jsonData[3];
            _myRechargeText.text = _myRecharge.ToString();
            AnalysisRecord(jsonData[4]);
            InitActivityRewards();
            _scrollRect.verticalNormalizedPosition = 1f;
        }

        void AnalysisRecord(JsonData record)
        {
            // Missing entries default to 0 days and not received today; a null record yields three
            // default tiers.
            _dayIndexs.Clear();
            _recieveTimes.Clear();
            if (record != null)
            {
                for (int i = 0; i < record.Count; i++)
                {
                    if (record[i] != null)
                    {
                        if (record[i][0] != null)
                        {
                            _dayIndexs.Add((int)record[i][0]);
                        }
                        else
                        {
                            _dayIndexs.Add(0);
                        }
                        if (record[i][1] != null)
                        {
                            // The claim timestamp counts as today when its day of month equals the
                            // local current day of month.
                            _recieveTimes.Add(GameConst.UnixTimeStampToDateTime(long.Parse(record[i][1].ToString())).Day == DateTime.Now.Day);
                        }
                        else
                        {
                            _recieveTimes.Add(false);
                        }
                    }
                    else
                    {
                        _dayIndexs.Add(0);
                        _recieveTimes.Add(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    _dayIndexs.Add(0);
                    _recieveTimes.Add(false);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                // A tier's dot shows when it is not claimed today, the recharge meets its
                // threshold and fewer than 7 days are claimed.
                _redDots[i].SetActive(!_recieveTimes[i] && _myRecharge >= _currentConfig.StandPay[i] && _dayIndexs[i] < 7);
            }
        }

        public void GetReward(ActivityRechargeBar bar)
        {
            if (bar._canReceive)
            {
                DisableFormTouch();
                // Sends the 1-based tier index, not the bar index; the bar only gates whether the
                // request is sent.
                ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.Daily, _currentStanderIndex + 1, OnGetRewardBack);
            }
            else
            {
                // Unclaimable bars show a tip instead of sending a request.
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDisCondition, true);
            }
        }

        void OnGetRewardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            // "y" carries the updated per-tier record, reparsed before rebuilding the list.
            AnalysisRecord(jsonData["y"]);
            InitActivityRewards();
        }
    }
}
