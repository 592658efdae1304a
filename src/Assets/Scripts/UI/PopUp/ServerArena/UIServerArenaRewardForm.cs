/*
 * Shows the peak arena rank rewards from either the daily or the season table, chosen by
 * rewardType, together with the player's rank passed in when the form opens. RefreshUI reads the
 * key list of the selected table and sets the tip text, then grows the bar pool to at least that
 * many bars. It then fills each bar with a rank label and the items decoded from that row's reward
 * array. The Daily and Weekly buttons switch rewardType and refresh only when the selection
 * changes. The pool never shrinks; surplus bars are hidden.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Arena;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class UIServerArenaRewardForm : BaseForm
    {
        /// <summary>
        /// Starts as DayReward, the enum default, and is not reset when the form hides, so a
        /// reopened form shows the table chosen last.
        /// </summary>
        private RewardType rewardType;
        [SerializeField] private Text _rankText;
        [SerializeField] private RankRewardBar _rankRewardBar;
        /// <summary>
        /// Element zero is the inspector bar; GenerateRankBar appends clones when a larger table
        /// needs them.
        /// </summary>
        private List<RankRewardBar> _rankRewardBars;

        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;
        [SerializeField] private Toggle[] _toggleList;
        [SerializeField] private Text tipText;
        private int[] _keysList;
        private RewardPeakArenaDailyConfig rewardPeakArenaDailyConfig;
        private RewardPeakArenaSeasonConfig rewardPeakArenaSeasonConfig;
        private enum RewardType
        {
            DayReward,

            WeekReward
        }

        public override void Init()
        {
            base.Init();
            _rankRewardBars = new List<RankRewardBar>();
            _rankRewardBars.Add(_rankRewardBar);
            // The daily tab is selected once here to match the initial DayReward value.
            _toggleList[0].isOn = true;
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[0] is appended to the rank label; a null array closes the form without
            // refreshing.
            if (param != null)
            {
                _rankText.text = GameConst.StringMyRankText + param[0];
                RefreshUI();
            }
            else
            {
                CloseForm();
            }
        }

        private void RefreshUI()
        {
            // The key list must be loaded before the pool is sized and before the bars read rows
            // by key.
            ResetKeyList();
            GenerateRankBar(_keysList.Length);
            RefreshRanReward();
        }
        
        private void RefreshRanReward()
        {
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                if (i < _keysList.Length)
                {
                    if (!_rankRewardBars[i].gameObject.activeSelf)
                    {
                        _rankRewardBars[i].gameObject.SetActive(true);
                    }
                    //根据不同的排行榜有不同的奖励信息
                    switch (rewardType)
                    {
                        case RewardType.DayReward:
                            {
                                rewardPeakArenaDailyConfig = RewardPeakArenaDailyConfig.Get(_keysList[i]);
                                // A single rank uses the one-value format and a range uses the
                                // two-value format, e.g. RankMin 4 and RankMax 10 give a label
                                // built from 4 and 10.
                                string rankText = rewardPeakArenaDailyConfig.RankMin == rewardPeakArenaDailyConfig.RankMax ? string.Format(GameConst.StringRankText1, rewardPeakArenaDailyConfig.RankMin) : string.Format(GameConst.StringRankText2, rewardPeakArenaDailyConfig.RankMin, rewardPeakArenaDailyConfig.RankMax);
                                // Reward is a flat array of triples, each passed as three
                                // arguments to ItemTransformer.TransformItem; a length of 7 yields
                                // two items, and the integer division ignores the trailing value.
                                List<BaseItem> itemInfos = new List<BaseItem>(rewardPeakArenaDailyConfig.Reward.Length / 3);
                                for (int j = 0; j < rewardPeakArenaDailyConfig.Reward.Length / 3; j++)
                                {
                                    itemInfos.Add(ItemTransformer.TransformItem(rewardPeakArenaDailyConfig.Reward[j * 3], rewardPeakArenaDailyConfig.Reward[j * 3 + 1], rewardPeakArenaDailyConfig.Reward[j * 3 + 2]));
                                }
                                _rankRewardBars[i].Init(rankText, itemInfos);
                            }
                            break;
                        case RewardType.WeekReward:
                            {
                                // Same decoding as the daily case, but from the season table.
                                rewardPeakArenaSeasonConfig = RewardPeakArenaSeasonConfig.Get(_keysList[i]);
                                string rankText = rewardPeakArenaSeasonConfig.RankMin == rewardPeakArenaSeasonConfig.RankMax ? string.Format(GameConst.StringRankText1, rewardPeakArenaSeasonConfig.RankMin) : string.Format(GameConst.StringRankText2, rewardPeakArenaSeasonConfig.RankMin, rewardPeakArenaSeasonConfig.RankMax);
                                List<BaseItem> itemInfos = new List<BaseItem>(rewardPeakArenaSeasonConfig.Reward.Length / 3);
                                for (int j = 0; j < rewardPeakArenaSeasonConfig.Reward.Length / 3; j++)
                                {
                                    itemInfos.Add(ItemTransformer.TransformItem(rewardPeakArenaSeasonConfig.Reward[j * 3], rewardPeakArenaSeasonConfig.Reward[j * 3 + 1], rewardPeakArenaSeasonConfig.Reward[j * 3 + 2]));
                                }
                                _rankRewardBars[i].Init(rankText, itemInfos);
                            }
                            break;
                    }
                }
                else
                {
                    _rankRewardBars[i].gameObject.SetActive(false);
                }
            }

            // Content height is at least seven rows: 4 keys with cell height 80 and spacing 20
            // give 7 * 100 = 700.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(_keysList.Length, 7) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            // A normalized vertical position of 1 is the top, so each refresh starts at the first
            // rank.
            _scrollRect.verticalNormalizedPosition = 1f;
            _scrollRect.gameObject.SetActive(true);
        }

        private void ResetKeyList()
        {
            switch (rewardType)
            {
                case RewardType.DayReward:
                    _keysList = RewardPeakArenaDailyConfig.GetKeys();
                    tipText.text = string.Format(GameConst.StringServerArenaRewaedTipText, GameConst.StringEveryDay);
                    break;
                case RewardType.WeekReward:
                    _keysList = RewardPeakArenaSeasonConfig.GetKeys();
                    tipText.text = string.Format(GameConst.StringServerArenaRewaedTipText, GameConst.StringEveryMonday);
                    break;
            }
        }

        private void GenerateRankBar(int count)
        {
            Transform trans = _gridLayoutGroup.transform;
            // Starts from the current pool size, so bars made for an earlier, longer table are
            // reused and nothing is added when the pool is already large enough.
            for (int i = _rankRewardBars.Count; i < count; i++)
            {
                _rankRewardBars.Add(Instantiate(_rankRewardBar, trans));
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
                case "DailyReward":
                    if (rewardType!=RewardType.DayReward)
                    {
                        rewardType = RewardType.DayReward;
                        RefreshUI();
                    }
                    break;
                case "WeeklyReward":
                    if (rewardType!=RewardType.WeekReward)
                    {
                        rewardType = RewardType.WeekReward;
                        RefreshUI();
                    }
                    break;
            }
        }
        
        public override void OnFormHide()
        {
            base.OnFormHide();
            _scrollRect.gameObject.SetActive(false);
            // Every pooled bar is recycled, hidden ones included, whichever table was shown.
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                _rankRewardBars[i].Recycle();
            }
        }
    }
}
