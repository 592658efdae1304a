/*
 * Shows a cumulative-recharge activity and lets the player claim the reward of each tier they have
 * reached. OnFormShow fills the static texts from the activity config, then asks the server for
 * activity info with touch disabled. OnActivityInfoBack reads the player's total and the claim
 * record, and RefreshBars builds one bar per tier. A claim goes out through GetReward and comes
 * back in OnGetRewardBack, which adds the granted items and rebuilds the bars from the returned
 * record. _config, _myRecharge and _received are state that RefreshBars reads, so they must be set
 * before it runs.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    /// <summary>
    /// 累计充值活动：充值达到各档位后领取对应奖励
    /// </summary>
    public class UIActivityRechargeForm : BaseFormWithHelp
    {
        [SerializeField]
        private ActivityBar _activityBar;

        [SerializeField]
        private Text _activityTimeText;

        [SerializeField]
        private Text _activityRuleText;

        [SerializeField]
        private Text _myRechargeText;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private ActivityRechargeBar _activityRechargeBar;

        /// <summary>
        /// Pool of tier bars; the serialized template becomes its first entry in Init.
        /// </summary>
        private readonly List<ActivityRechargeBar> _activityRechargeBars = new List<ActivityRechargeBar>();

        private ActivityData _activityData;

        private ActvPayTotalConfig _config;

        private int _myRecharge;

        /// <summary>
        /// 各档位是否已领取
        /// </summary>
        private readonly List<bool> _received = new List<bool>();

        public override void Init()
        {
            base.Init();
            _activityRechargeBars.Add(_activityRechargeBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The caller must pass the ActivityData as the first parameter; anything else closes
            // the form before any config lookup.
            _activityData = param[0] as ActivityData;
            if (_activityData == null)
            {
                CloseForm();
                return;
            }
            _config = ActvPayTotalConfig.Get(_activityData.ConfigId);
            _activityBar.Init(_activityData);
            _activityTimeText.text = _activityData.ActivityTimeString;
            _activityRuleText.text = _config.Desc;
            _myRechargeText.text = string.Empty;
            // Touch stays disabled until OnActivityInfoBack runs, whatever code that callback
            // receives.
            DisableFormTouch();
            ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnActivityInfoBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _activityRechargeBars.Count; i++)
            {
                _activityRechargeBars[i].RecycleItemIcon();
            }
        }

        private void OnActivityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                CloseForm();
                return;
            }
            // Index 3 of the reply is read as the player's recharge total and index 4 as the
            // per-tier claim record.
            _myRecharge = (int)jsonData[3];
            _myRechargeText.text = _myRecharge.ToString();
            AnalysisRecord(jsonData[4]);
            RefreshBars();
            // A normalized position of 1 scrolls the list back to its top.
            _scrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// 领奖记录：每档位1为已领取
        /// </summary>
        private void AnalysisRecord(JsonData record)
        {
            // Holds one flag per tier in Standard; a flag is true only if the record has a
            // non-null 1 at that index. Example: three tiers and record [1, 0] give true, false,
            // false, and a null record gives all false.
            _received.Clear();
            for (int i = 0; i < _config.Standard.Length; i++)
            {
                _received.Add(record != null && i < record.Count && record[i] != null && (int)record[i] == 1);
            }
        }

        private void RefreshBars()
        {
            // StandardBonus is parsed as one JSON array per tier, each a list of three-integer
            // entries that ItemTransformer turns into items.
            JsonData rewards = JsonMapper.ToObject(_config.StandardBonus);
            float height = 0;
            // Bars are made per StandardBonus entry, but _received and Standard are read with the
            // same index, so both need at least that many entries.
            ShowListItems(_activityRechargeBars, _activityRechargeBar, rewards.Count, (bar, i) =>
            {
                List<BaseItem> items = new List<BaseItem>(rewards[i].Count);
                for (int j = 0; j < rewards[i].Count; j++)
                {
                    items.Add(ItemTransformer.TransformItem((int)rewards[i][j][0], (int)rewards[i][j][1], (int)rewards[i][j][2]));
                }
                // The last argument is whether the total meets the tier threshold, e.g. a total of
                // 500 against 300 gives true; each bar's returned height is added to the running
                // sum.
                height += bar.Init(i, _received[i], _config.Standard[i], items, _myRecharge, _myRecharge >= _config.Standard[i]);
                EventTriggerListener.Get(bar._receivedGameObject).OnClick = OnClick;   // the copies' button too
            });
            // Resizes the bars' parent to the summed heights so the scroll view covers every bar.
            _activityRechargeBar.transform.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        /// <summary>
        /// 领取第id档奖励
        /// </summary>
        public void GetReward(int id)
        {
            DisableFormTouch();
            // Tier indices are sent one-based, so index 0 goes out as 1.
            ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.Bonus, id + 1, OnGetRewardBack);
        }

        private void OnGetRewardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                // A failed claim only logs; the form stays open and the bars keep their state.
                return;
            }
            // Entry 'd' holds the granted items, and 'y' holds the updated claim record that the
            // bars are rebuilt from.
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            AnalysisRecord(jsonData["y"]);
            RefreshBars();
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
                    // Any other button is routed to the tier bar that contains it.
                    ActivityRechargeBar bar = button.GetComponentInParent<ActivityRechargeBar>();
                    if (bar != null)
                    {
                        bar.GetReward();
                    }
                    break;
            }
        }
    }
}
