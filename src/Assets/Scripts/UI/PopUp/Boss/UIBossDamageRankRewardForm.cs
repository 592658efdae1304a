/*
 * Lists the rank reward tiers for the current boss. OnFormShow takes a BossProgress and the
 * player's rank, then picks the infinite-HP or limited-HP rank reward config by the boss's HpType.
 * It finds where that boss's tiers begin among the config keys and collects consecutive keys until
 * the tier group ends. Each collected key fills one pooled RankRewardBar with a rank label and
 * reward items, and spare bars are hidden. OnFormHide recycles every bar and drops the
 * BossProgress.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Arena;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class UIBossDamageRankRewardForm : BaseForm
    {
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private RankRewardBar _rankRewardBar;

        /// <summary>
        /// Pool of rows whose first element is the serialized template. The pool only grows.
        /// </summary>
        private List<RankRewardBar> _rankRewardBars;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        /// <summary>
        /// Config keys of the tiers shown on the current show, rebuilt each time.
        /// </summary>
        private List<int> _keys;

        private BossProgress _bossProgress;


        public override void Init()
        {
            base.Init();
            _rankRewardBars = new List<RankRewardBar>();
            _rankRewardBars.Add(_rankRewardBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // param[0] is read as a BossProgress and param[1] as an ObscuredInt rank.
            _bossProgress = param[0] as BossProgress;

            int bossTid = (int)_bossProgress.CurrentBossData.Tid;
            _rankText.text = GameConst.StringMyRankText + (ObscuredInt)param[1];

            int[] keys = _bossProgress.CurrentBossData.HpType == BossHPType.Infinity ? BossInfiniteRankRewardConfig.GetKeys() : BossGrowthRankRewardConfig.GetKeys();
            // If no key matches, startIndex stays 0 and the list starts at the first config key.
            int startIndex = 0;
            _keys = new List<int>();
            switch (_bossProgress.CurrentBossData.HpType)
            {
                case BossHPType.Infinity:
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (keys[i] == bossTid)
                        {
                            startIndex = i;
                            break;
                        }
                    }
                    // Within one boss's group RankMax does not fall, so a drop at the next key
                    // marks the start of another group. For example, RankMax values 1, 3, 10, 50
                    // followed by 1 stop after the key with 50.
                    for (int i = startIndex; i < keys.Length; i++)
                    {
                        _keys.Add(keys[i]);
                        if (i == (keys.Length - 1) || BossInfiniteRankRewardConfig.Get(keys[i + 1]).RankMax < BossInfiniteRankRewardConfig.Get(keys[i]).RankMax)
                        {
                            break;
                        }
                    }

                    GenerateRankBar(_keys.Count);

                    // The Limited branch below repeats this fill pass against
                    // BossGrowthRankRewardConfig.
                    for (int i = 0; i < _rankRewardBars.Count; i++)
                    {
                        if (i < _keys.Count)
                        {
                            if (!_rankRewardBars[i].gameObject.activeSelf)
                                _rankRewardBars[i].gameObject.SetActive(true);

                            var info = BossInfiniteRankRewardConfig.Get(_keys[i]);
                            // Equal bounds use the single-rank format; otherwise the range format
                            // shows both bounds.
                            string rank = info.RankMin == info.RankMax ? string.Format(GameConst.StringRankText1, info.RankMin) : string.Format(GameConst.StringRankText2, info.RankMin, info.RankMax);

                            // Reward is read as flat triples, each passed to
                            // ItemTransformer.TransformItem. A length that is not a multiple of 3
                            // leaves the trailing values unused.
                            List<BaseItem> items = new List<BaseItem>(info.Reward.Length / 3);
                            for (int j = 0; j < info.Reward.Length / 3; j++)
                            {
                                items.Add(ItemTransformer.TransformItem(info.Reward[j * 3], info.Reward[j * 3 + 1], info.Reward[j * 3 + 2]));
                            }
                            _rankRewardBars[i].Init(rank, items);
                        }
                        else
                        {
                            _rankRewardBars[i].gameObject.SetActive(false);
                        }
                    }
                    break;
                case BossHPType.Limited:
                    // Limited bosses share one tier group per hundred. For example, Tid 305 gives
                    // 305 / 100 * 100 + 1 = 301, the key the search looks for.
                    int index = (int)_bossProgress.CurrentBossData.Tid / 100 * 100 + 1;
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (keys[i] == index)
                        {
                            startIndex = i;
                            break;
                        }
                    }

                    for (int i = startIndex; i < keys.Length; i++)
                    {
                        _keys.Add(keys[i]);
                        if (i == (keys.Length - 1) || BossGrowthRankRewardConfig.Get(keys[i + 1]).RankMax < BossGrowthRankRewardConfig.Get(keys[i]).RankMax)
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
                                _rankRewardBars[i].gameObject.SetActive(true);

                            var info = BossGrowthRankRewardConfig.Get(_keys[i]);
                            string rank = info.RankMin == info.RankMax ? string.Format(GameConst.StringRankText1, info.RankMin) : string.Format(GameConst.StringRankText2, info.RankMin, info.RankMax);

                            List<BaseItem> items = new List<BaseItem>(info.Reward.Length / 3);
                            for (int j = 0; j < info.Reward.Length / 3; j++)
                            {
                                items.Add(ItemTransformer.TransformItem(info.Reward[j * 3], info.Reward[j * 3 + 1], info.Reward[j * 3 + 2]));
                            }
                            _rankRewardBars[i].Init(rank, items);
                        }
                        else
                        {
                            _rankRewardBars[i].gameObject.SetActive(false);
                        }
                    }
                    break;
            }

            // Content height covers at least 6 rows, and verticalNormalizedPosition 1 scrolls the
            // list to the top.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(6, _keys.Count) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            _scrollRect.verticalNormalizedPosition = 1;
            _scrollRect.gameObject.SetActive(true);
        }

        private void GenerateRankBar(int count)
        {
            Transform barTransform = _rankRewardBar.transform.parent;
            for (int i = _rankRewardBars.Count; i < count; i++)
            {
                _rankRewardBars.Add(Instantiate(_rankRewardBar, barTransform));
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Hiding the scroll view here pairs with OnFormShow turning it back on as its last
            // step.
            _scrollRect.gameObject.SetActive(false);
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                _rankRewardBars[i].Recycle();
            }
            // Cleared so the next show works only from the BossProgress it is given.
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
