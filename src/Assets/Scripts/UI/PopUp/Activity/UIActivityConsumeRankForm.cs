/*
 * Shows an activity's consumption ranking in two tabs: a top-ten rank list with its rewards, and
 * personal threshold rewards the player can claim. OnFormShow resets state, sizes the claim flags
 * from the config and fires two requests. The rank callback stores the list and the player's rank
 * and amount, then redraws the rank tab. The info callback fills the claim flags, then updates the
 * red dot and the personal list. Both tabs reuse pooled bars: the scene template is element 0,
 * clones are added under its parent and reused on later shows, and their items are recycled on
 * hide.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.UI.PopUp.Activity
{
    /// <summary>
    /// 活动消耗排行
    /// </summary>
    public class UIActivityConsumeRankForm : BaseFormWithHelp
    {
        /// <summary>
        /// Tab toggles; OnFormShow switches each one to the rank tab, and they call back into
        /// OnTabChange.
        /// </summary>
        [SerializeField]
        ActivityRewardToggle[] _toggles;

        [Header("消耗排行")]
        [SerializeField]
        Text _myRankText;
        [SerializeField]
        Text _myConsumeText;
        [SerializeField]
        Text _discribeText;
        [SerializeField]
        ActivityBar _activityBar;
        [SerializeField]
        ScrollRect _rankScrollRect;
        [SerializeField]
        ActivityRewardRankBar _activityRewardRankBar;
        /// <summary>
        /// Pool of rank bars; element 0 is the scene template and GenerateRankBar adds clones after
        /// it.
        /// </summary>
        List<ActivityRewardRankBar> _rewardBars;

        [Header("个人奖励")]
        [SerializeField]
        GameObject _personalRewardRetDotGameObject;
        [SerializeField]
        ScrollRect _personalScrollRect;
        [SerializeField]
        GridLayoutGroup _personalGridLayoutGroup;
        [SerializeField]
        ActivityRewardPersonalBar _activityRewardPersonalBar;
        /// <summary>
        /// Pool of personal tier bars; element 0 is the template and GeneratePersonalBar adds
        /// clones after it.
        /// </summary>
        List<ActivityRewardPersonalBar> _rewardPersonalBars;

        /// <summary>
        /// StandardBonus and RankBonus are JSON strings parsed again on every refresh; Standard
        /// holds the consumption thresholds, indexed like the StandardBonus tiers.
        /// </summary>
        ActvConsumeConfig _consumeConfig;

        [SerializeField]
        Text _currentText;

        /// <summary>
        /// 0 means unranked, and RefreshRankReward then shows StringNoRank in place of a number.
        /// </summary>
        int _myRank;
        int _myConsumeAmount;

        ActivityData _activityData;

        /// <summary>
        /// The "l" array of the rank response, null until it arrives; per entry, [2] is shown
        /// as-is, [3] after the combat power prefix and [4] after the condition text.
        /// </summary>
        JsonData _rankJsonData;
        /// <summary>
        /// One flag per personal tier, true once claimed; its length is fixed at show time from the
        /// StandardBonus tier count.
        /// </summary>
        bool[] _isReceivedReward;

        public override void Init()
        {
            base.Init();
            // Seeding each pool with its template means the generate methods only clone beyond it.
            _rewardBars = new List<ActivityRewardRankBar>();
            _rewardBars.Add(_activityRewardRankBar);
            _rewardPersonalBars = new List<ActivityRewardPersonalBar>();
            _rewardPersonalBars.Add(_activityRewardPersonalBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _activityData = param[0] as ActivityData;
            _myRank = 0;
            _myConsumeAmount = 0;
            _consumeConfig = ActvConsumeConfig.Get(_activityData.ConfigId);
            _isReceivedReward = new bool[JsonMapper.ToObject(_consumeConfig.StandardBonus).Count];
            for (int i = 0; i < _isReceivedReward.Length; i++)
            {
                _isReceivedReward[i] = false;
            }
            // Red dot stays hidden until the info callback has the claim flags.
            _personalRewardRetDotGameObject.SetActive(false);
            for (int i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].OnToggleChange(RewardTabType.RankReward);
            }
            // Two requests run; RefreshPersonalReward uses _myConsumeAmount, which stays at the 0
            // set here until the rank callback arrives.
            RequestRank();
            ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnActivityInfoBack);
        }

        void OnActivityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                // A failed info request closes the whole form, while a failed rank request only
                // logs.
                CloseForm();
                Debug.LogError(code);
                return;
            }
            // Index 4 of the info response lists the claim state per tier by position, where 1
            // means claimed.
            if (jsonData[4] != null)
            {
                for (int i = 0; i < jsonData[4].Count; i++)
                {
                    _isReceivedReward[i] = (int)jsonData[4][i] == 1;
                }
            }
            CheckRewardDot();
            RefreshPersonalReward();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Scroll views are deactivated so the refresh methods reactivate them on the next
            // show; bar items are recycled but the bars stay pooled.
            if (_personalScrollRect.gameObject.activeSelf)
            {
                _personalScrollRect.gameObject.SetActive(false);
            }
            if (_rankScrollRect.gameObject.activeSelf)
            {
                _rankScrollRect.gameObject.SetActive(false);
            }
            for (int i = 0; i < _rewardPersonalBars.Count; i++)
            {
                _rewardPersonalBars[i].RecycleItems();
            }
            for (int i = 0; i < _rewardBars.Count; i++)
            {
                _rewardBars[i].RecycleItems();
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

        /// <summary>
        /// 当Tab页变化时
        /// </summary>
        /// <param name="rewardTabType">Reward tab type.</param>
        public void OnTabChange(RewardTabType rewardTabType)
        {
            switch (rewardTabType)
            {
                case RewardTabType.RankReward:
                    RefreshRankReward();
                    break;
                case RewardTabType.PersonalReward:
                    // Scrolls to the top and redraws at once from cached flags, then refetches the
                    // info; touch stays disabled until OnActivityInfoBack.
                    _personalScrollRect.verticalNormalizedPosition = 1f;
                    RefreshPersonalReward();
                    DisableFormTouch();
                    ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnActivityInfoBack);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 向服务器请求消耗排行数据
        /// </summary>
        void RequestRank()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetActivityRecord(_activityData.ActivityId, OnAcitivityRankBack);
        }

        /// <summary>
        /// 当获取到消耗排行数据
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jsonData"></param>
        void OnAcitivityRankBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            _rankJsonData = jsonData["l"];
            // "m" holds [rank, consumed amount] for the player.
            _myRank = (int)jsonData["m"][0];
            _myConsumeAmount = (int)jsonData["m"][1];
            RefreshRankReward();
        }

        /// <summary>
        /// 生成排行奖励Bar
        /// </summary>
        /// <param name="count">数量.</param>
        void GenerateRankBar(int count)
        {
            Transform parent = _activityRewardRankBar.transform.parent;
            // The pool only grows; a count at or below its size adds nothing.
            for (int i = _rewardBars.Count; i < count; i++)
            {
                _rewardBars.Add(Instantiate<ActivityRewardRankBar>(_activityRewardRankBar, parent));
            }
        }

        /// <summary>
        /// 刷新排行奖励
        /// </summary>
        void RefreshRankReward()
        {
            string conditionDesc = _consumeConfig.ConditionDesc;
            // E.g. rank 3 shows the prefix followed by "3"; rank 0 shows the prefix followed by
            // StringNoRank.
            _myRankText.text = GameConst.StringMyRankText + (_myRank > 0 ? _myRank.ToString() : GameConst.StringNoRank);
            _myConsumeText.text = string.Format(GameConst.StringAcitivityMyComsume, conditionDesc) + _myConsumeAmount;
            _discribeText.text = _consumeConfig.Desc;
            _activityBar.Init(_activityData);
            int rankCount = 0;
            if (_rankJsonData != null)
            {
                rankCount = _rankJsonData.Count;
            }
            if (!_rankScrollRect.gameObject.activeSelf)
            {
                _rankScrollRect.gameObject.SetActive(true);
            }
            JsonData rankBonus = JsonMapper.ToObject(_consumeConfig.RankBonus);
            // The pool holds at least 10 bars, and only entries whose index is below the pool size
            // get a bar.
            GenerateRankBar(10);
            _rankScrollRect.verticalNormalizedPosition = 1f;
            for (int i = 0; i < _rewardBars.Count; i++)
            {
                // rankBonus[i] is the reward list for rank i+1, each item a three-number array
                // converted by ItemTransformer.
                if (i < rankBonus.Count)
                {
                    List<BaseItem> list = new List<BaseItem>(rankBonus[i].Count);
                    for (int j = 0; j < rankBonus[i].Count; j++)
                    {
                        list.Add(ItemTransformer.TransformItem((int)rankBonus[i][j][0], (int)rankBonus[i][j][1], (int)rankBonus[i][j][2]));
                    }
                    // E.g. with 10 bonus tiers and 4 rank entries, bars 1–4 show player data and
                    // bars 5–10 show only their rewards.
                    if (i < rankCount)
                    {
                        _rewardBars[i].Init(i + 1, _rankJsonData[i][2].ToString(), conditionDesc + _rankJsonData[i][4].ToString(), GameConst.StringCombatePowerTextPre + _rankJsonData[i][3], list);
                    }
                    else
                    {
                        _rewardBars[i].Init(i + 1, GameConst.StringEmpty, string.Empty, string.Empty, list);
                    }
                }
                else
                {
                    Debug.LogError("ActvConsumeConfig.RankBonus lost items of 10!");
                    // A bar beyond the configured bonuses gets an empty reward list so it still
                    // renders.
                    _rewardBars[i].Init(i + 1, GameConst.StringEmpty, string.Empty, string.Empty, new List<BaseItem>());
                }
            }
            _rankScrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// 刷新个人奖励
        /// </summary>
        void RefreshPersonalReward()
        {
            // Runs from both the info callback and the tab change, so it must cope with
            // _myConsumeAmount still being 0.
            if (!_personalScrollRect.gameObject.activeSelf)
            {
                _personalScrollRect.gameObject.SetActive(true);
            }
            JsonData standarBonus = JsonMapper.ToObject(_consumeConfig.StandardBonus);
            GeneratePersonalBar(_consumeConfig.Standard.Length);
            for (int i = 0; i < _rewardPersonalBars.Count; i++)
            {
                if (i < _consumeConfig.Standard.Length)
                {
                    if (!_rewardPersonalBars[i].gameObject.activeSelf)
                    {
                        _rewardPersonalBars[i].gameObject.SetActive(true);
                    }
                    List<BaseItem> list = new List<BaseItem>(standarBonus[i].Count);
                    // Grid height is max(4, tier count) × (cell height + spacing); e.g. 6 tiers,
                    // 100 cell, 10 spacing gives 660.
                    _personalGridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(4, standarBonus.Count) * (_personalGridLayoutGroup.cellSize.y + _personalGridLayoutGroup.spacing.y));
                    for (int j = 0; j < standarBonus[i].Count; j++)
                    {
                        list.Add(ItemTransformer.TransformItem((int)standarBonus[i][j][0], (int)standarBonus[i][j][1], (int)standarBonus[i][j][2]));
                    }
                    // The bar receives its 0-based tier index, which it hands back to GetReward;
                    // it is marked reachable once the consumed amount meets the tier's threshold.
                    _rewardPersonalBars[i].Init(i, _isReceivedReward[i], string.Format(GameConst.StringActivityConsumeText, _consumeConfig.ThemeName, _consumeConfig.Standard[i]), list, _myConsumeAmount >= _consumeConfig.Standard[i]);
                }
                else
                {
                    _rewardPersonalBars[i].gameObject.SetActive(false);
                }
            }
            _currentText.text = string.Format(GameConst.StringAcitivityMyComsume, _consumeConfig.ConditionDesc) + _myConsumeAmount;
        }

        /// <summary>
        /// 生成个人奖励Bar
        /// </summary>
        /// <param name="count">数量.</param>
        void GeneratePersonalBar(int count)
        {
            // Returns early so the scroll position is only reset when new bars are cloned.
            if (count <= _rewardPersonalBars.Count)
                return;
            Transform parent = _activityRewardPersonalBar.transform.parent;
            for (int i = _rewardPersonalBars.Count; i < count; i++)
            {
                _rewardPersonalBars.Add(Instantiate<ActivityRewardPersonalBar>(_activityRewardPersonalBar, parent));
            }
            _personalScrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// 向服务器请求获取指定Id的奖励
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void GetReward(int id)
        {
            DisableFormTouch();
            // The server counts tiers from 1, so the 0-based index is shifted.
            ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.ResumeReward, id + 1, OnGetRewardBack);
        }

        // 当获取到奖励时
        void OnGetRewardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            // "d" holds the granted items and "y" the updated per-tier claim flags.
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            if (jsonData["y"] != null)
            {
                for (int i = 0; i < jsonData["y"].Count; i++)
                {
                    _isReceivedReward[i] = (int)jsonData["y"][i] == 1;
                }
            }
            RefreshPersonalReward();
            CheckRewardDot();
        }

        void CheckRewardDot()
        {
            // Scans tiers in order and stops at the first threshold not reached, so later tiers
            // are never checked; the dot shows if an earlier reached tier is unclaimed. E.g.
            // Standard [100,500,1000], amount 600, flags [true,false,false] gives dot on.
            bool all = false;
            for (int i = 0; i < _isReceivedReward.Length; i++)
            {
                if (_myConsumeAmount >= _consumeConfig.Standard[i])
                {
                    if (!_isReceivedReward[i])
                    {
                        all = true;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            _personalRewardRetDotGameObject.SetActive(all);
        }
    }
}
