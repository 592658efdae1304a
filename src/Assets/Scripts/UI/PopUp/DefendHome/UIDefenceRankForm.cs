/*
 * Fills the defend-home score leaderboard and its two reward tables each time the form is shown.
 * OnFormShow takes the server's rank rows from the first parameter, finds the local player's row
 * and fills up to ten score rows. It then reads the current defence level's reward multiplier into
 * _reward, which ShowVictoryReward and ShowDefeatReward both use to scale every reward entry. All
 * three lists reuse pooled rows cloned from a scene template, so Init must have seeded the pools
 * first. Three toggles each show or hide one panel.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Base;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.PopUp.Arena;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
    /// <summary>
    /// 保卫家园得分排行榜界面
    /// </summary>
    public class UIDefenceRankForm : BaseForm
    {

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [SerializeField]
        private GameObject _noDataGameObject;

        [SerializeField]
        private DefenceScoreRank _scoreRankBar;

        /// <summary>
        /// Pool of score rows. Index 0 is the scene template, and clones are added beside it and
        /// kept for reuse. GenerateRankBar is only ever asked for min(rows, 10), so the pool never
        /// goes past ten.
        /// </summary>
        private List<DefenceScoreRank> _scoreRankBars;

        public Text MyScore;
        public Text MyRank;
        [SerializeField]
        private RankRewardBar _rankVictoryRewardBar;
        /// <summary>
        /// Pool of victory reward rows, seeded with the template at index 0 and grown to the number
        /// of reward config keys.
        /// </summary>
        private List<RankRewardBar> _rankVictoryRewardBars;
        /// <summary>
        /// Reward config keys in the order GetKeys returns them; row i shows key i.
        /// </summary>
        private List<int> _victoryRewardKeys;
        [SerializeField]
        private RankRewardBar _rankDefeatRewardBar;
        /// <summary>
        /// Pool of defeat reward rows, built the same way as the victory pool.
        /// </summary>
        private List<RankRewardBar> _rankDefeatRewardBars;
        private List<int> _defeatRewardKeys;

        public Toggle ScoreRankTog;
        public Toggle VictoryRewardTog;
        public Toggle DefeatRewardTog;
        public GameObject ScoreRankPanel;
        public GameObject VictoryRewardPanel;
        public GameObject DefeatRewardPanel;

        /// <summary>
        /// Each pool starts with its template so the Generate methods can clone from it and extend
        /// from its count. OnFormShow depends on these lists being non-null.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _scoreRankBars = new List<DefenceScoreRank>(10);
            _scoreRankBars.Add(_scoreRankBar);
            _rankVictoryRewardBars = new List<RankRewardBar>();
            _rankVictoryRewardBars.Add(_rankVictoryRewardBar);
            _rankDefeatRewardBars = new List<RankRewardBar>();
            _rankDefeatRewardBars.Add(_rankDefeatRewardBar);

            // Each toggle only switches its own panel on or off.
            ScoreRankTog.onValueChanged.AddListener(OnScoreToggleChange);
            VictoryRewardTog.onValueChanged.AddListener(OnVictoryToggleChange);
            DefeatRewardTog.onValueChanged.AddListener(OnDefeatToggleChange);
        }

        /// <summary>
        /// Multiplier applied to every reward count. It is set only when a defence progress exists;
        /// otherwise it keeps its last value, which is 0 before the first set, and then every
        /// scaled count truncates to 0.
        /// </summary>
        private float _reward;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            JsonData rankData = null;
            if (param != null && param.Length > 0)
            {
                // The first parameter must be the JsonData array of rank rows, or the cast throws.
                // A missing parameter leaves rankData null and takes the empty branch.
                rankData = (JsonData) param[0];
            }
            if(rankData == null || rankData.Count<1)
            {
                _scrollRect.gameObject.SetActive(false);
                _noDataGameObject.SetActive(true);
                MyRank.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                MyScore.text = GameConst.StringMyDamageText + 0;
            }
            else
            {
                _noDataGameObject.SetActive(false);
                _scrollRect.gameObject.SetActive(true);

                // -1 means the local player is not in the list.
                int index = -1;
                //筛选出我的名次
                for (int i = 0; i < rankData.Count; i++)
                {
                    // Column 5 of a row holds the user id. The search runs over every row, not
                    // only the first ten, so a rank past 10 is still reported.
                    if ((int)rankData[i][5] == ServerData.gameUseID)
                    {
                        index = i;
                        break;
                    }
                }
                //对自己的排名和分数更新UI
                if (index > -1)
                {
                    MyRank.text = GameConst.StringMyRankText + (index + 1);
                    // The rank is the row position plus one. Column 1 holds the score, parsed
                    // through its string form as a long before formatting.
                    MyScore.text = GameConst.StringMyScoreText + NumberFormater.FormatNumber(long.Parse(rankData[index][1].ToString()));
                }
                else
                {
                    MyRank.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                    MyScore.text = GameConst.StringMyScoreText + 0;
                }

                // The pool is grown to at most ten rows. With 25 rows it grows to 10 and all of
                // them are filled. With 3 rows and an older pool of 10, rows 4 to 10 are hidden by
                // the else branch.
                GenerateRankBar(Mathf.Min(rankData.Count, 10));
                for (int i = 0; i < _scoreRankBars.Count; i++)
                {
                    if (i < rankData.Count)
                    {
                        if (!_scoreRankBars[i].gameObject.activeSelf)
                        {
                            _scoreRankBars[i].gameObject.SetActive(true);
                        }
                        // Each bar gets its 1-based rank and its raw JSON row.
                        _scoreRankBars[i].Init(i + 1, rankData[i]);
                    }
                    else
                    {
                        _scoreRankBars[i].gameObject.SetActive(false);
                    }
                }
            }

            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() != null)
            {
                // Reward is read from the config of the current progress level.
                _reward = DefendConfig.Get(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().Level).Reward;
            }

            ShowVictoryReward();
            ShowDefeatReward();

            // With no rank data the score tab has nothing to show, so the victory reward tab is
            // turned on instead.
            if (rankData == null || rankData.Count < 1)
            {
                VictoryRewardTog.isOn = true;
            }
        }

        /// <summary>
        /// Builds one victory reward row per reward config key, labelling each with its rank range
        /// and listing the scaled RewardWin items.
        /// </summary>
        private void ShowVictoryReward()
        {
            var keys = DefendRewardConfig.GetKeys();
            _victoryRewardKeys = new List<int>();
            for (int i = 0; i < keys.Length; i++)
            {
                _victoryRewardKeys.Add(keys[i]);
            }
            GenerateVictoryReward(_victoryRewardKeys.Count);
            for (int i = 0; i < _rankVictoryRewardBars.Count; i++)
            {
                if (i < _victoryRewardKeys.Count)
                {
                    if (!_rankVictoryRewardBars[i].gameObject.activeSelf)
                    {
                        _rankVictoryRewardBars[i].gameObject.SetActive(true);
                    }
                    var config = DefendRewardConfig.Get(_victoryRewardKeys[i]);
                    // One rank uses the single-number format, a range uses the two-number format.
                    // For example, RankMin 4 and RankMax 10 gives the range text.
                    var rank = config.RankMin == config.RankMax
                        ? string.Format(GameConst.StringRankText1, config.RankMin)
                        : string.Format(GameConst.StringRankText2, config.RankMin, config.RankMax);
                    // RankMin and RankMax both -1 marks the participation reward.
                    if ((config.RankMin == config.RankMax) && (config.RankMin == -1))
                    {
                        rank = GameConst.StringRankJoinReward;
                    }
                    // Brackets are stripped and the rest is split on commas into flat triples. For
                    // example, "[1,200,50],[2,7,3]" becomes six values, that is two items. An
                    // empty string splits to one value, so it gives no items.
                    string[] str = config.RewardWin.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
                    List<BaseItem> items = new List<BaseItem>(str.Length/3);
                    for (int s = 0; s < str.Length / 3; s++)
                    {
                        // The third value of each triple is scaled by _reward and truncated. 50 ×
                        // 1.5 gives 75; 1 × 0.5 gives 0, and that item is dropped. Values left
                        // over after the last full triple are ignored.
                        int count = (int)(int.Parse(str[s * 3 + 2]) * _reward);
                        if (count != 0)
                        {
                            // The first two values of the triple are passed through unchanged as
                            // the item's identifying pair.
                            items.Add(ItemTransformer.TransformItem(int.Parse(str[s * 3]), int.Parse(str[s * 3 + 1]), count));
                        }
                    }
                    _rankVictoryRewardBars[i].Init(rank, items);
                }
                else
                {
                    _rankVictoryRewardBars[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Clones the template under the same parent until the pool holds count rows. It never
        /// shrinks the pool; surplus rows are hidden by the caller.
        /// </summary>
        private void GenerateVictoryReward(int count)
        {
            var parent = _rankVictoryRewardBar.transform.parent;
            for (int i = _rankVictoryRewardBars.Count; i < count; i++)
            {
                _rankVictoryRewardBars.Add(Instantiate(_rankVictoryRewardBar, parent));
            }
        }

        /// <summary>
        /// Works exactly like ShowVictoryReward over the same config keys, but reads RewardFail
        /// instead of RewardWin.
        /// </summary>
        private void ShowDefeatReward()
        {
            var keys = DefendRewardConfig.GetKeys();
            _defeatRewardKeys = new List<int>();
            for (int i = 0; i < keys.Length; i++)
            {
                _defeatRewardKeys.Add(keys[i]);
            }
            GenerateDefeatReward(_defeatRewardKeys.Count);
            for (int i = 0; i < _rankDefeatRewardBars.Count; i++)
            {
                if (i < _defeatRewardKeys.Count)
                {
                    if (!_rankDefeatRewardBars[i].gameObject.activeSelf)
                    {
                        _rankDefeatRewardBars[i].gameObject.SetActive(true);
                    }
                    var config = DefendRewardConfig.Get(_defeatRewardKeys[i]);
                    var rank = config.RankMin == config.RankMax
                        ? string.Format(GameConst.StringRankText1, config.RankMin)
                        : string.Format(GameConst.StringRankText2, config.RankMin, config.RankMax);
                    if ((config.RankMin == config.RankMax) && (config.RankMin == -1))
                    {
                        rank = GameConst.StringRankJoinReward;
                    }
                    // Same triple parsing as the victory table: every third value is a count
                    // scaled by _reward.
                    string[] str = config.RewardFail.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
                    List<BaseItem> items = new List<BaseItem>(str.Length / 3);
                    for (int s = 0; s < str.Length / 3; s++)
                    {
                        int count = (int)(int.Parse(str[s * 3 + 2]) * _reward);
                        if (count != 0)
                        {
                            items.Add(ItemTransformer.TransformItem(int.Parse(str[s * 3]), int.Parse(str[s * 3 + 1]), count));
                        }
                    }
                    _rankDefeatRewardBars[i].Init(rank, items);
                }
                else
                {
                    _rankDefeatRewardBars[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Grows the defeat pool the same way GenerateVictoryReward grows the victory pool.
        /// </summary>
        private void GenerateDefeatReward(int count)
        {
            var parent = _rankDefeatRewardBar.transform.parent;
            for (int i = _rankDefeatRewardBars.Count; i < count; i++)
            {
                _rankDefeatRewardBars.Add(Instantiate(_rankDefeatRewardBar, parent));
            }
        }

        /// <summary>
        /// 生成排行榜Bar
        /// </summary>
        /// <param name="count"></param>
        private void GenerateRankBar(int count)
        {
            var parent = _scoreRankBar.transform.parent;
            for (int i = _scoreRankBars.Count; i < count; i++)
            {
                _scoreRankBars.Add(Instantiate(_scoreRankBar, parent));
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Buttons are told apart by their GameObject name; only "Close" is handled here.
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        private void OnScoreToggleChange(bool isOn)
        {
            ScoreRankPanel.SetActive(isOn);
        }

        private void OnVictoryToggleChange(bool isOn)
        {
            VictoryRewardPanel.SetActive(isOn);
        }

        private void OnDefeatToggleChange(bool isOn)
        {
            DefeatRewardPanel.SetActive(isOn);
        }
    }
}
