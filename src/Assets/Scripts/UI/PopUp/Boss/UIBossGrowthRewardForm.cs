/*
 * Shows the rank rewards for the current boss, with a win tab and a fail tab and a last-hit reward
 * on the win tab. OnFormShow takes a BossProgress and the player's rank from its parameters, reads
 * the reward-rate multiplier for that boss and sets every toggle to the Win tab. Refresh runs only
 * through OnTabChange. It picks the config rows that belong to the boss's group, grows a pool of
 * cloned rank bars to match, then fills or hides each bar and resizes the grid. OnFormHide
 * recycles the bars and drops the progress, so a tab change must come after OnFormShow.
 */
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Arena;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    /// <summary>
    /// Boss战斗胜利/失败奖励界面
    /// </summary>
    public class UIBossGrowthRewardForm : BaseForm
    {
        [SerializeField]
        private Text _rankText;
        [SerializeField]
        private RankRewardBar _rankRewardBar;

        /// <summary>
        /// Pool of rank bars. Index 0 is the serialized template itself. The pool only grows, and
        /// bars beyond the current row count are hidden rather than destroyed.
        /// </summary>
        private List<RankRewardBar> _rankRewardBars;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;
        /// <summary>
        /// Config keys chosen by the last Refresh; the same list is reused and cleared each time.
        /// </summary>
        private List<int> _keys;
        private BossProgress _bossProgress;
        [SerializeField]
        private RankRewardBar _bossKillerRewardBar;
        [SerializeField]
        private BossRewardToggle[] _toggles;
        private RewardTap _currentTap;
        /// <summary>
        /// Multiplier from BossGrowthConfig.RewardRate. Every item count is multiplied by it and
        /// truncated to an int.
        /// </summary>
        private float _reward;

        public override void Init()
        {
            base.Init();
            _rankRewardBars = new List<RankRewardBar>();
            // The template goes in first, so GenerateRankBar only clones bars for rows after the
            // first.
            _rankRewardBars.Add(_rankRewardBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[0] must be a BossProgress. param[1] must be a boxed ObscuredInt, because the
            // unboxing cast below needs that exact type.
            _bossProgress = param[0] as BossProgress;
            _reward = BossGrowthConfig.Get((int)_bossProgress.CurrentBossData.Tid).RewardRate;
            _rankText.text = GameConst.StringMyRankText + (ObscuredInt)param[1];
            // Each show starts on the Win tab, whatever tab was open when the form was last
            // closed.
            _currentTap = RewardTap.Win;
            for (int i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].OnToggleChange(_currentTap);
            }
        }

        public void OnTabChange(RewardTap rewardTap)
        {
            _currentTap = rewardTap;
            Refresh();
        }

        private void Refresh()
        {
            int[] allId = BossGrowthRankRewardConfig.GetKeys();
            int index = 0;
            if (_keys == null)
            {
                _keys = new List<int>();
            }
            else
            {
                _keys.Clear();
            }

            // Replaces the last two digits of the boss Tid with 01 to find the group's first row.
            // For example, Tid 1203 gives 1200 + 1 = 1201. If no key matches, index stays 0 and
            // collection starts at the first key.
            int tid0 = (int)_bossProgress.CurrentBossData.Tid / 100 * 100 + 1;
            for (int i = 0; i < allId.Length; i++)
            {
                if (allId[i] == tid0)
                {
                    index = i;
                    break;
                }
            }
            // Takes rows from tid0 onward and stops after the last key, or when the next row's
            // RankMax drops below the current one, which marks the start of another group. For
            // example, RankMax values 1, 3, 10, 50 followed by 1 keep four rows. This relies on
            // GetKeys returning the rows in that grouped order.
            for (int i = index; i < allId.Length; i++)
            {
                _keys.Add(allId[i]);
                if (i == allId.Length - 1 || BossGrowthRankRewardConfig.Get(allId[i + 1]).RankMax < BossGrowthRankRewardConfig.Get(allId[i]).RankMax)
                {
                    break;
                }
            }

            GenerateRankBar(_keys.Count);
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                if (i < _keys.Count)
                {
                    if (!_rankRewardBars[i].gameObject.activeSelf)
                    {
                        _rankRewardBars[i].gameObject.SetActive(true);
                    }
                    BossGrowthRankRewardConfig config = BossGrowthRankRewardConfig.Get(_keys[i]);
                    // A single rank uses the one-value format; a range such as 4 to 10 uses the
                    // two-value format.
                    string rankString = (config.RankMin == config.RankMax) ? string.Format(GameConst.StringRankText1, config.RankMin) : string.Format(GameConst.StringRankText2, config.RankMin, config.RankMax);

                    // Reward arrays hold triples. The first two values go to ItemTransformer and
                    // the third is the count; trailing values that don't fill a triple are ignored
                    // by the integer division.
                    int[] reward = _currentTap == RewardTap.Win ? config.Reward : config.RewardFail;
                    List<BaseItem> items = new List<BaseItem>(reward.Length / 3);
                    for (int j = 0; j < reward.Length / 3; j++)
                    {
                        // The count is scaled and truncated: 150 × 0.5 gives 75, while 1 × 0.5
                        // gives 0 and that item is left out.
                        int count = (int)(reward[j * 3 + 2] * _reward);
                        if (count != 0)
                        {
                            items.Add(ItemTransformer.TransformItem(reward[j * 3], reward[j * 3 + 1], count));
                        }
                    }
                    _rankRewardBars[i].Init(rankString, items);

                }
                else
                {
                    _rankRewardBars[i].gameObject.SetActive(false);
                }
            }

            // The last-hit bar is only refilled on the Win tab, so on the Fail tab it keeps
            // whatever it last showed. Its row is the group's xx99 key; for example, Tid 1203
            // gives 1299.
            if (_currentTap == RewardTap.Win)
            {
                BossGrowthRankRewardConfig config = BossGrowthRankRewardConfig.Get((int)_bossProgress.CurrentBossData.Tid / 100 * 100 + 99);
                int[] reward = config.Reward;
                List<BaseItem> items = new List<BaseItem>(reward.Length / 3);
                for (int j = 0; j < reward.Length / 3; j++)
                {
                    int count = (int)(reward[j * 3 + 2] * _reward);
                    if (count != 0)
                    {
                        items.Add(ItemTransformer.TransformItem(reward[j * 3], reward[j * 3 + 1], count));
                    }
                }
                _bossKillerRewardBar.Init(GameConst.StringLastHitText, items);
            }

            // Grid height is max(6 on Win or 7 on Fail, row count) × (cell height + spacing). For
            // example, 10 rows with a cell of 80 and spacing of 10 give 900. Short lists still get
            // the minimum height.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(_currentTap == RewardTap.Win ? 6 : 7, _keys.Count) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            // 1 scrolls the view back to the top after each tab change.
            _scrollRect.verticalNormalizedPosition = 1;
            _scrollRect.gameObject.SetActive(true);
        }

        private void GenerateRankBar(int count)
        {
            Transform parentTrm = _rankRewardBar.transform.parent;
            // Clones only the bars that are missing, as siblings of the template, so repeated
            // refreshes reuse earlier clones.
            for (int i = _rankRewardBars.Count; i < count; i++)
            {
                _rankRewardBars.Add(Instantiate(_rankRewardBar, parentTrm));
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // The scroll view stays hidden until the next Refresh turns it back on.
            _scrollRect.gameObject.SetActive(false);
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                _rankRewardBars[i].Recycle();
            }
            _bossKillerRewardBar.Recycle();
            _bossProgress = null;
        }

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
    }
}
