/*
 * Shows a guild boss ranking popup with a damage leaderboard tab and win and loss reward tabs.
 * OnFormShow reads param[0] to choose the opening tab, param[1] as the boss id and param[2] as the
 * ranking rows as JsonData. It then syncs the panels to the toggles, fills the leaderboard, and
 * loads nine dungeon configs starting at the boss id. The leaderboard and reward rows come from
 * pools that start with their serialized templates. The two reward list bars have their items
 * recycled when the form hides.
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
using Assets.Scripts.UI.PopUp.Boss;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.PopUp.Arena;
using Assets.Scripts.UI.Customs;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGulidBossRankForm : BaseFormWithHelp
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
        private RewardListBar _finalKillListBar;
        [SerializeField]
        private RewardListBar _joinListBar;
        [SerializeField]
        private GameObject _hasDataGo;
        [SerializeField]
        private GameObject _noDataGameObject;
        [SerializeField]
        private Text _myRankText;
        [SerializeField]
        private Text _myDamageText;

        private int _bossId;
        /// <summary>
        /// Leaderboard row pool, seeded in Init with the template bar. GenerateRankBar grows it to
        /// at most 20 rows.
        /// </summary>
        private List<DamageRankBar> _damageRankBars;

        /// <summary>
        /// Holds nine GuildDungeonConfig entries, from _bossId to _bossId + 8, rebuilt on each
        /// show.
        /// </summary>
        private List<GuildDungeonConfig> _configs = new List<GuildDungeonConfig>(9);
        private List<RankRewardBar> _rewardBars = new List<RankRewardBar>();
        private List<RankRewardBar> _rewarLostdBars = new List<RankRewardBar>();
        public override void Init()
        {
            base.Init();
            _damageRankBars = new List<DamageRankBar>(10);
            _damageRankBars.Add(_damageRankItem);
            _rewardBars.Add(_rewardBar);
            _rewarLostdBars.Add(_rewarLostdBar);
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
            // Sets panel visibility directly, since setting isOn on a toggle that is already on
            // raises no event.
            OnToggleChange();
            ShowRankData((JsonData)param[2]);
            // Assigned before GetBossRewardConfigs, which builds its config ids from this value.
            _bossId = (int)param[1];
            GetBossRewardConfigs();
            ShowWinRewards();
            ShowLoseRewards();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Releases the items held by both reward list bars whenever the form is hidden.
            _finalKillListBar.RecycleItems(true);
            _joinListBar.RecycleItems(true);
        }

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
        /// Each panel's visibility mirrors its own toggle's isOn.
        /// </summary>
        public void OnToggleChange()
        {
            _damagePanel.SetActive(_damageRankToggle.isOn);
            _winRewardsPanel.SetActive(_winRewardsToggle.isOn);
            _loseRewardsPanel.SetActive(_loseRewardsToggle.isOn);
        }

        private void ShowRankData(JsonData rankJsonData)
        {
            // With no rows, the no-data object is shown and the player's line shows an empty rank
            // and a damage of 0.
            if (null == rankJsonData || rankJsonData.Count < 1)
            {
                _hasDataGo.gameObject.SetActive(false);
                _noDataGameObject.SetActive(true);
                _myRankText.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                _myDamageText.text = GameConst.StringMyDamageText + 0;
                return;
            }
            var myRank = -1;
            // Here column 2 is matched against the player's id, and column 1 holds the damage,
            // which differs from the battle ranking's layout.
            for (int i = 0; i < rankJsonData.Count; i++)
            {
                if ((int)rankJsonData[i][2] == ServerData.gameUseID)
                {
                    myRank = i;
                    break;
                }
            }
            if (myRank > -1)
            {
                _myRankText.text = GameConst.StringMyRankText + (myRank + 1);
                _myDamageText.text = GameConst.StringMyDamageText + NumberFormater.FormatNumber(long.Parse(rankJsonData[myRank][1].ToString()));
            }
            else
            {
                _myRankText.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                _myDamageText.text = GameConst.StringMyDamageText + 0;
            }
            _noDataGameObject.SetActive(false);
            _hasDataGo.gameObject.SetActive(true);
            // At most 20 rows are shown. Bars beyond the data count are hidden, so a shorter list
            // after a longer one leaves no stale rows.
            var count = Mathf.Min(rankJsonData.Count, 20);
            GenerateRankBar(count);
            for (int i = 0; i < _damageRankBars.Count; i++)
            {
                if (i < rankJsonData.Count)
                {
                    if (!_damageRankBars[i].gameObject.activeSelf)
                    {
                        _damageRankBars[i].gameObject.SetActive(true);
                    }
                    // Each bar gets its 1-based position, column 0 as text and column 1 formatted
                    // as a number.
                    _damageRankBars[i].Init(i + 1, rankJsonData[i][0].ToString(), NumberFormater.FormatNumber(ulong.Parse(rankJsonData[i][1].ToJson())));
                }
                else
                {
                    _damageRankBars[i].gameObject.SetActive(false);
                }
            }
        }

        private void ShowWinRewards()
        {
        }

        private void ShowLoseRewards()
        {
        }

        private void InstantiateRewardItems(int count, RankRewardBar item, Transform parent, List<RankRewardBar> bars)
        {
            for (int i = parent.childCount; i < count; i++)
            {
                bars.Add(Instantiate(item, parent));
            }
        }

        private void GetBossRewardConfigs()
        {
            _configs.Clear();
            // Loads consecutive ids. For example, boss id 100 loads configs 100 through 108.
            for (int i = 0; i < 9; i++)
            {
                _configs.Add(GuildDungeonConfig.Get(_bossId + i));
            }
        }
    }
}
