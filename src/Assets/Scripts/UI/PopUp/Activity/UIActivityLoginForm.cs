/*
 * Shows a login-reward activity by parsing the config's StandardBonus JSON into one row of reward
 * items per entry and filling a pool of ActivityLoginBar rows cloned from the serialized template.
 * After filling the rows, OnFormShow blocks touch and asks the server for the activity's state.
 * OnActivityInfoBack stores the claimed flags in _record and the claim count in _receivedTimes,
 * and Refresh pushes both into the rows. GetReward sends a claim, and its reply adds the items to
 * the inventory and marks the entry at _receivedTimes as claimed. OnFormHide returns the rows'
 * item icons to their pool.
 */
namespace Assets.Scripts.UI.PopUp.Activity
{
    using LitJson;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Core.Items;
    using Core.Manager;
    using General;
    using UI.Base;

    /// <summary>
    /// 活动:登录.
    /// </summary>
    public class UIActivityLoginForm : BaseFormWithHelp
    {

        /// <summary>
        /// 活动条.
        /// </summary>
        [SerializeField]
        private ActivityBar _activityBar;

        /// <summary>
        /// 活动时间.
        /// </summary>
        [SerializeField]
        private Text _activityTimeText;

        /// <summary>
        /// 活动规则.
        /// </summary>
        [SerializeField]
        private Text _activityRuleText;

        /// <summary>
        /// 签到条.
        /// </summary>
        [SerializeField]
        private ActivityLoginBar _activityLoginBar;

        /// <summary>
        /// 签到条.
        /// </summary>
        private List<ActivityLoginBar> _activityLoginBars;

        /// <summary>
        /// 滑动框.
        /// </summary>
        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// 格子布局.
        /// </summary>
        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        /// <summary>
        /// 活动数据.
        /// </summary>
        private ActivityData _activityData;

        /// <summary>
        /// 配置文件.
        /// </summary>
        private ActvLoginTotalConfig _config;

        /// <summary>
        /// 奖励JSON.
        /// </summary>
        private JsonData _rewardJsonData;

        /// <summary>
        /// 记录.
        /// </summary>
        private bool[] _record;

        /// <summary>
        /// 领取次数.
        /// </summary>
        private int _receivedTimes;

        /// <summary>
        /// 初始化.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // The template bar becomes entry 0, so the list holds every row with the template
            // included; the capacity of 7 only presizes it.
            _activityLoginBars = new List<ActivityLoginBar>(7)
            {
                _activityLoginBar
            };
        }

        /// <summary>
        /// 当表单显示.
        /// </summary>
        /// <param name="param">参数.</param>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // param[0] must be the ActivityData, since the config lookup and both server calls use
            // its ids.
            _activityData = param[0] as ActivityData;
            _activityBar.Init(_activityData);

            _config = ActvLoginTotalConfig.Get(_activityData.ConfigId);
            // StandardBonus is a JSON array with one element per row, and each element is an array
            // of triples passed to ItemTransformer.TransformItem.
            _rewardJsonData = JsonMapper.ToObject(_config.StandardBonus);

            _activityTimeText.text = _activityData.ActivityTimeString;
            _activityRuleText.text = _config.Desc;

            // Rows are added before they are filled, and the pool never shrinks, so after a show
            // with fewer entries the extra rows are only hidden in the loop below.
            GenerateRewardBar(_rewardJsonData.Count);

            // _record is sized by Standard, not by the bonus JSON, so Refresh touches only the
            // first min(row count, Standard length) rows.
            _record = new bool[_config.Standard.Length];
            for (int i = 0; i < _record.Length; i++)
            {
                _record[i] = false;
            }

            // Sets the content height to rows times (cell height plus vertical spacing) so the
            // ScrollRect can reach every row; for example, 7 rows with 100-unit cells and 10-unit
            // spacing give 770.
            _gridLayoutGroup.GetComponent<RectTransform>()
                .SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    _rewardJsonData.Count*(_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));

            for (int i = 0; i < _activityLoginBars.Count; i++)
            {
                if (i < _rewardJsonData.Count)
                {
                    _activityLoginBars[i].gameObject.SetActive(true);

                    var rewardItems = new List<BaseItem>(_rewardJsonData[i].Count);
                    for (int j = 0; j < _rewardJsonData[i].Count; j++)
                    {
                        rewardItems.Add(ItemTransformer.TransformItem((int) _rewardJsonData[i][j][0], (int) _rewardJsonData[i][j][1], (int) _rewardJsonData[i][j][2]));
                    }

                    _activityLoginBars[i].Init(i, string.Format(GameConst.StringActivityLoginText, (i + 1)), rewardItems);
                }
                else
                {
                    _activityLoginBars[i].gameObject.SetActive(false);
                }
            }

            // A value of 1 puts the scroll view at its top.
            _scrollRect.verticalNormalizedPosition = 1;

            // Touch stays off until OnActivityInfoBack runs.
            DisableFormTouch();
            ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnActivityInfoBack);
        }

        /// <summary>
        /// 当表单隐藏.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();

            // The loop covers every pooled row, including hidden ones.
            for (int i = 0; i < _activityLoginBars.Count; i++)
            {
                _activityLoginBars[i].RecycleItemIcon();
            }
        }

        /// <summary>
        /// 生成Bar.
        /// </summary>
        /// <param name="count">数量.</param>
        private void GenerateRewardBar(int count)
        {
            var transform = _activityLoginBar.transform.parent;
            // Starts at the current pool size, so it clones only what is missing; with 5 rows and
            // a count of 7 it adds two clones under the template's parent.
            for (int i = _activityLoginBars.Count; i < count; i++)
            {
                _activityLoginBars.Add(Instantiate(_activityLoginBar, transform));
            }
        }

        /// <summary>
        /// 活动信息返回.
        /// </summary>
        /// <param name="code">返回码.</param>
        /// <param name="jsonData">返回数据.</param>
        private void OnActivityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();

            // A nonzero code logs the code and closes the form without updating anything.
            if (0 != code)
            {
                CloseForm();
                Debug.LogError(code);
                return;
            }

            // Element 0 is the claim count, and element 4, when present, is a list whose entries
            // are read both as claimed flags (a value above 0) and as Unix timestamps.
            _receivedTimes = (int)jsonData[0];

            if (null != jsonData[4])
            {
                // Copies only as many flags as both lists hold, and the remaining flags stay
                // false.
                int min = Mathf.Min(_record.Length, jsonData[4].Count);
                for (int i = 0; i < min; i++)
                {
                    _record[i] = ((int)jsonData[4][i]) > 0;
                }

                // When the latest claim's timestamp falls on the same day of the month as the time
                // in element 5, the count drops by one; for example, three claims with the third
                // on the 12th and element 5 also on the 12th give a _receivedTimes of 2.
                if (_receivedTimes > 0 && GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[4][_receivedTimes - 1].ToString())).Day == GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[5].ToString())).Day)
                {
                    _receivedTimes--;
                }
            }

            Refresh();
        }

        /// <summary>
        /// 刷新.
        /// </summary>
        private void Refresh()
        {
            int min = Math.Min(_activityLoginBars.Count, _record.Length);
            for (int i = 0; i < min; i++)
            {
                // The second argument is true for every row whose index is at most _receivedTimes,
                // so a _receivedTimes of 2 marks rows 0, 1 and 2.
                _activityLoginBars[i].Refresh(_record[i], _receivedTimes >= i);
            }
        }

        /// <summary>
        /// 点击按钮事件.
        /// </summary>
        /// <param name="button">按钮.</param>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        /// <summary>
        /// 获取奖励.
        /// </summary>
        public void GetReward(int id)
        {
            DisableFormTouch();
            // Touch stays off until OnGetRewardBack returns.
            ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.Login, OnGetRewardBack);
        }

        /// <summary>
        /// 当获取奖励返回.
        /// </summary>
        /// <param name="code">返回码.</param>
        /// <param name="jsonData">返回数据.</param>
        private void OnGetRewardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (0 != code)
            {
                Debug.LogError(code);
                return;
            }

            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            // Marks the row at the current _receivedTimes as claimed without asking the server
            // again, then redraws.
            _record[_receivedTimes] = true;
            Refresh();
        }
    }
}
