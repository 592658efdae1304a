/*
 * Shows the guild battle ranking popup, with three toggle-driven tabs: a damage/score leaderboard,
 * rewards for winning and rewards for losing. OnFormShow expects param[0] to choose the opening
 * tab (0 is the leaderboard, anything else the win rewards) and param[1] to hold the ranking rows
 * as JsonData. It fills the leaderboard from those rows, loads every GuildBattleRewardConfig into
 * _configs and then builds the win and loss reward rows from that list. Rows for the leaderboard
 * and both reward lists are pooled: each pool starts with its serialized template, and clones are
 * added only when more rows are needed.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using JetBrains.Annotations;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.PopUp.Arena;
using Assets.Scripts.UI.PopUp.Boss;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGulidBattleRankForm : BaseFormWithHelp
    {
        [SerializeField]
        private Toggle _damageRankToggle;
        [SerializeField]
        private Toggle _winRewardsToggle;
        [SerializeField]
        private Toggle _loseRewardsToggle;

        [SerializeField]
        private GameObject _damagePanel;
        [SerializeField]
        private GameObject _winRewardsPanel;
        [SerializeField]
        private GameObject _loseRewardsPanel;
        [SerializeField]
        private DamageRankBar _damageRankItem;
        [SerializeField]
        private Transform _damageRankParent;
        [SerializeField]
        private RankRewardBar _rewardBar;
        [SerializeField]
        private RankRewardBar _rewarLostdBar;
        [SerializeField]
        private Transform _winRewardsParent;
        [SerializeField]
        private Transform _lostRewardsParent;
        [SerializeField]
        private GameObject _hasDataGo;
        [SerializeField]
        private GameObject _noDataGameObject;
        [SerializeField]
        private Text _myRankText;
        [SerializeField]
        private Text _myDamageText;

        /// <summary>
        /// Leaderboard row pool, created in Init with the template bar as its first entry. At most
        /// 20 rows are ever created.
        /// </summary>
        private List<DamageRankBar> _damageRankBars;

        /// <summary>
        /// Filled by GetBossRewardConfigs on each show. Index i supplies reward row i in both
        /// reward tabs.
        /// </summary>
        private List<GuildBattleRewardConfig> _configs = new List<GuildBattleRewardConfig>(9);
        private List<RankRewardBar> _rewardBars = new List<RankRewardBar>();
        private List<RankRewardBar> _rewarLostdBars = new List<RankRewardBar>();

        public override void Init()
        {
            base.Init();
            _damageRankBars = new List<DamageRankBar>(10);
            _damageRankBars.Add(_damageRankItem);
            _rewardBars.Add(_rewardBar);
            _rewarLostdBars.Add(_rewarLostdBar);
            // All three toggles share one handler, which re-reads every toggle, so the handler's
            // argument does not matter.
            _damageRankToggle.onValueChanged.AddListener(OnToggleChange);
            _winRewardsToggle.onValueChanged.AddListener(OnToggleChange);
            _loseRewardsToggle.onValueChanged.AddListener(OnToggleChange);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            var index = (int) param[0];
            if (index == 0)
            {
                _damageRankToggle.isOn = true;
            }
            else
            {
                _winRewardsToggle.isOn = true;
            }
            // Called directly because setting isOn on a toggle that is already on raises no
            // onValueChanged event, so the panels would not be synced otherwise.
            OnToggleChange(true);
            ShowRankData((JsonData)param[1]);
            // Must run before the two reward methods, which read _configs by index.
            GetBossRewardConfigs();
            ShowWinRewards();
            ShowLoseRewards();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
        }

        /// <summary>
        /// Tops up the pool to count rows and never removes any. For example, with 3 bars and count
        /// 20, 17 clones are added.
        /// </summary>
        private void GenerateRankBar(int count)
        {
            for (int i = _damageRankBars.Count; i < count; i++)
            {
                _damageRankBars.Add(Instantiate(_damageRankItem, _damageRankParent));
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch(button.name)
            {
                case "Close": CloseForm(); break;
            }
        }

        /// <summary>
        /// Each panel's visibility mirrors its own toggle's state. The flag is ignored, so any
        /// value works when calling it directly.
        /// </summary>
        public void OnToggleChange(bool flag)
        {
            _damagePanel.SetActive(_damageRankToggle.isOn);
            _winRewardsPanel.SetActive(_winRewardsToggle.isOn);
            _loseRewardsPanel.SetActive(_loseRewardsToggle.isOn);
        }

        private void ShowRankData(JsonData rankJsonData)
        {
            // With no rows, the list is replaced by the no-data object and the player's line shows
            // an empty rank and a score of 0.
            if (null == rankJsonData || rankJsonData.Count < 1)
            {
                _hasDataGo.gameObject.SetActive(false);
                _noDataGameObject.SetActive(true);
                _myRankText.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                _myDamageText.text = GameConst.StringGuildBattleRankMyScore + 0;
                return;
            }
            var myRank = -1;
            // Finds the first row whose column 0 equals the current player's id. The index is
            // zero-based, so it is shown plus one as the rank.
            for (int i = 0; i < rankJsonData.Count; i++)
            {
                if ((int)rankJsonData[i][0] == ServerData.gameUseID)
                {
                    myRank = i;
                    break;
                }
            }
            if (myRank > -1)
            {
                _myRankText.text = GameConst.StringMyRankText + (myRank + 1);
                // Column 8 of the player's row holds the score, parsed as long before it is
                // formatted.
                _myDamageText.text = GameConst.StringGuildBattleRankMyScore + NumberFormater.FormatNumber(long.Parse(rankJsonData[myRank][8].ToString()));
            }
            else
            {
                _myRankText.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                _myDamageText.text = GameConst.StringGuildBattleRankMyScore + 0;
            }
            _noDataGameObject.SetActive(false);
            _hasDataGo.gameObject.SetActive(true);
            // Caps the leaderboard at 20 rows. With 25 rows of data only 20 bars exist, and all
            // are filled.
            var count = Mathf.Min(rankJsonData.Count, 20);
            GenerateRankBar(count);
            // Loops over the whole pool rather than the data, so bars left from a longer earlier
            // list get hidden. For example, with 5 rows and 12 bars, bars 0–4 are filled and 5–11
            // hidden.
            for (int i = 0; i < _damageRankBars.Count; i++)
            {
                if (i < rankJsonData.Count)
                {
                    if (!_damageRankBars[i].gameObject.activeSelf)
                    {
                        _damageRankBars[i].gameObject.SetActive(true);
                    }
                    // Each bar gets its 1-based position, the text of column 2 and column 8
                    // formatted as a number.
                    _damageRankBars[i].Init(i + 1, rankJsonData[i][2].ToString(), NumberFormater.FormatNumber(ulong.Parse(rankJsonData[i][8].ToJson())));
                }
                else
                {
                    _damageRankBars[i].gameObject.SetActive(false);
                }
            }
        }

        private void ShowWinRewards()
        {
            // Ensures the win-rewards parent has one child per config, then labels child i from
            // _configs[i].
            InstantiateRewardItems(_configs.Count, _rewardBar, _winRewardsParent, _rewardBars);
            for (int i = 0; i < _winRewardsParent.childCount; i++)
            {
                var bar = _rewardBars[i];
                if (bar != null)
                {
                    string rank = string.Empty;
                    // A RankMax of 0 or less marks the reward every participant gets, shown with
                    // the join-reward label instead of a rank.
                    if (_configs[i].RankMax <= 0)
                    {
                        rank = GameConst.StringRankJoinReward;
                    }
                    else
                    {
                        // A single rank uses the one-value format. A span such as RankMin 4 and
                        // RankMax 10 passes 4 and 10 to the two-value format.
                        rank = _configs[i].RankMax == _configs[i].RankMin 
                            ? string.Format(GameConst.StringRankText1, _configs[i].RankMax) 
                            : string.Format(GameConst.StringRankText2, _configs[i].RankMin, _configs[i].RankMax);
                    }
                    // Item rows come from the config's RewardWin entries.
                    List<BaseItem> items = ItemTransformer.TransformItems(_configs[i].RewardWin);
                    bar.Init(rank, items);
                }
            }
        }

        /// <summary>
        /// Same labeling as ShowWinRewards, but uses the loss-row pool and the config's RewardLose
        /// items.
        /// </summary>
        private void ShowLoseRewards()
        {
            InstantiateRewardItems(_configs.Count, _rewarLostdBar, _lostRewardsParent, _rewarLostdBars);
            for (int i = 0; i < _lostRewardsParent.childCount; i++)
            {
                var bar = _rewarLostdBars[i];
                if (bar != null)
                {
                    string rank = string.Empty;
                    if (_configs[i].RankMax <= 0)
                    {
                        rank = GameConst.StringRankJoinReward;
                    }
                    else
                    {
                        rank = _configs[i].RankMax == _configs[i].RankMin
                            ? string.Format(GameConst.StringRankText1, _configs[i].RankMax)
                            : string.Format(GameConst.StringRankText2, _configs[i].RankMin, _configs[i].RankMax);
                    }
                    List<BaseItem> items = ItemTransformer.TransformItems(_configs[i].RewardLose);
                    bar.Init(rank, items);
                }
            }
        }

        /// <summary>
        /// Compares count with the parent's child count, not with the list length, and appends each
        /// clone to the given list so the list stays index-aligned with the children.
        /// </summary>
        private void InstantiateRewardItems(int count, RankRewardBar item, Transform parent, List<RankRewardBar> bars)
        {
            for (int i = parent.childCount; i < count; i++)
            {
                bars.Add(Instantiate(item, parent));
            }
        }

        private void GetBossRewardConfigs()
        {
            // Cleared first so that showing the form again does not append a second copy of the
            // configs.
            _configs.Clear();
            foreach(var config in GuildBattleRewardConfig.GetValues())
            {
                _configs.Add(config);
            }
        }
    }
}
