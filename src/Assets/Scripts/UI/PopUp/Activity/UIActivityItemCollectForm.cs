/*
 * Shows a tiered activity popup in which reaching each threshold in ActvLimStandConfig.Standard
 * unlocks the matching reward list from the StandardBonus JSON. On show it clears the claimed
 * flags, fills the texts and requests activity info with touch disabled. The reply gives the
 * player's progress at [3] and the claimed flags at [4]. Refresh then builds one
 * ActivityRechargeBar per threshold and sizes the layout to their summed heights. GetReward claims
 * one tier, and its reply adds the items, replaces the flags and refreshes.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class UIActivityItemCollectForm:BaseFormWithHelp
    {
          [SerializeField]
        private ActivityBar _activityBar;
        [SerializeField]
        private Text _activityTimeText;
        [SerializeField]
        private Text _activityRuleText;
        [SerializeField]
        private Text _myRechargeText;
        [SerializeField] private Text _itemName;
        [SerializeField] private AsynchronousImage _itemIcon;


        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private VerticalLayoutGroup _gridLayoutGroup;
        [SerializeField]
        private ActivityRechargeBar _activityRechargeBar;
        /// <summary>
        /// The serialized _activityRechargeBar is the template and the first element; any further
        /// bars are clones under the same parent.
        /// </summary>
        private List<ActivityRechargeBar> _activityRechargeBars;
        /// <summary>
        /// One flag per StandardBonus entry, true once that tier's reward has been claimed.
        /// </summary>
        private bool[] _isReceivedReward;

        private ActivityData _activityData;
        private ActvLimStandConfig _config;
        private int _myRecharge;

        public override void Init()
        {
            base.Init();
            _activityRechargeBars = new List<ActivityRechargeBar>();
            _activityRechargeBars.Add(_activityRechargeBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _activityData = param[0] as ActivityData;
            _activityBar.Init(_activityData);
            _config = ActvLimStandConfig.Get(_activityData.ConfigId);
            // Sized from StandardBonus. Refresh indexes it by threshold, so Standard must not have
            // more entries than StandardBonus.
            _isReceivedReward = new bool[JsonMapper.ToObject(_config.StandardBonus).Count];
            for (int i = 0; i < _isReceivedReward.Length; i++)
            {
                _isReceivedReward[i] = false;
            }
            _activityTimeText.text = _activityData.ActivityTimeString;
            _activityRuleText.text = _config.Desc;
            _myRechargeText.text = string.Empty;
            _itemName.text = string.Format(GameConst.StringCurrentItemNum, ItemConfig.Get(_config.ItemId).ItemName);
            _itemIcon.SetImage(ItemConfig.Get(_config.ItemId).ItemIcon, 0);
            DisableFormTouch();
            ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnAcitvityInfoBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Hidden on hide and shown again only by Refresh, so old bars are not visible before
            // the next reply arrives.
            _scrollRect.gameObject.SetActive(false);
            for (int i = 0; i < _activityRechargeBars.Count; i++)
            {
                _activityRechargeBars[i].RecycleItemIcon();
            }
        }

        private void OnAcitvityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                Debug.LogError(code);
                return;
            }
            _myRecharge = (int)jsonData[3];
            _myRechargeText.text = _myRecharge.ToString();

            var myStandardList = jsonData[4];
            // A null list leaves every flag false; a value of 1 marks a claimed tier.
            if (myStandardList != null)
            {
                for (int i = 0; i < myStandardList.Count; i++)
                {
                    _isReceivedReward[i] = (int) myStandardList[i] == 1;
                }
            }

            Refresh();
            // Scrolls to the top only after the info request; a refresh after claiming keeps the
            // scroll position.
            _scrollRect.verticalNormalizedPosition = 1f;

        }

        private void Refresh()
        {
            if (!_scrollRect.gameObject.activeSelf)
            {
                _scrollRect.gameObject.SetActive(true);
            }
            // Each entry itemsJson[i] is a list of rewards whose elements 0 to 2 are passed to
            // ItemTransformer.TransformItem.
            var itemsJson = JsonMapper.ToObject(_config.StandardBonus);
            GenerateRechargeBar(_config.Standard.Length);
            float height = 0;
            for (int i = 0; i < _activityRechargeBars.Count; i++)
            {
                if (i < _config.Standard.Length)
                {
                    if (!_activityRechargeBars[i].gameObject.activeSelf)
                    {
                        _activityRechargeBars[i].gameObject.SetActive(true);
                    }
                    var itemList = new List<BaseItem>(itemsJson[i].Count);
                    for (int j = 0; j < itemsJson[i].Count; j++)
                    {
                        itemList.Add(ItemTransformer.TransformItem((int) itemsJson[i][j][0], (int) itemsJson[i][j][1],
                            (int) itemsJson[i][j][2]));
                    }
                    // Init returns the bar's height, which is added to the total. A tier is
                    // reached when progress meets its threshold: 250 against 200 is true, 150 is
                    // false.
                    height += _activityRechargeBars[i].Init(i, _isReceivedReward[i], _config.Standard[i], itemList,
                        _myRecharge, _myRecharge >= _config.Standard[i]);
                }
                else
                {
                    _activityRechargeBars[i].gameObject.SetActive(false);
                }
            }
            // The content height equals the sum of the active bars' heights.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        private void GenerateRechargeBar(int count)
        {
            var parent = _activityRechargeBar.transform.parent;
            for (int i = _activityRechargeBars.Count; i < count; i++)
            {
                _activityRechargeBars.Add(Instantiate(_activityRechargeBar, parent));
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
                case "GoTo":
                    CloseForm();
                    SingletonObject<UIGotoManager>.Instance.ShowFormByDropType((ItemDropType)(int)_config.DropType[0]);
                    break;
            }
        }

        /// <summary>
        /// id is the zero-based tier; the server numbers tiers from 1. Touch stays off until
        /// OnGetRewardBack.
        /// </summary>
        public void GetReward(int id)
        {
            DisableFormTouch();
            ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.ResumeReward,
                id + 1, OnGetRewardBack);
        }

        private void OnGetRewardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            InventoryManager.Instance.AddItemByJson(jsonData["d"], true);
            // "y" replaces the claimed flags in the same format as [4] of the info reply.
            var myStandardList = jsonData["y"];
            if (myStandardList != null)
            {
                for (int i = 0; i < myStandardList.Count; i++)
                {
                    _isReceivedReward[i] = (int) myStandardList[i] == 1;
                }
            }
            Refresh();
        }
    }
}
