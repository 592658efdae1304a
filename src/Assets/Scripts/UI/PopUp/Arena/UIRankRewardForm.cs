/*
 * Fills a scrollable list of rank reward rows for one leaderboard type. OnFormShow picks the
 * config key set for the given type and grows a pool of rows cloned from a template until it
 * covers every key. It then fills one row per key with a rank label and its reward items, hides
 * surplus rows, sizes the grid and scrolls to the top. Only the arena, player-kill and tower types
 * load keys and fill rows; the other cases do nothing. OnFormHide hides the scroll view and
 * recycles every pooled row.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class UIRankRewardForm : BaseForm
    {
        [SerializeField] private Text _rankText;
        [SerializeField] private RankRewardBar _rankRewardBar;
        /// <summary>
        /// Row pool: index 0 is the scene template, later entries are clones, and the list only
        /// grows.
        /// </summary>
        private List<RankRewardBar> _rankRewardBars;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;
        /// <summary>
        /// Keys of the reward config for the type last shown; each key yields one row.
        /// </summary>
        private int[] _keys;

        public override void Init()
        {
            base.Init();
            // Seeding the pool with the template lets GenerateRankBar count it as an existing row.
            _rankRewardBars = new List<RankRewardBar>();
            _rankRewardBars.Add(_rankRewardBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // A first argument that is not a boxed CommonRankType falls back to the enum's default
            // value.
            CommonRankType commonRankType = param[0] as CommonRankType? ?? default(CommonRankType);
            _rankText.text = GameConst.StringMyRankText + param[1];
            switch (commonRankType)
            {
                case CommonRankType.RankPlayerLevel:
                    break;
                case CommonRankType.RankCombatPower:
                    break;
                case CommonRankType.RankArena:
                    _keys = ArenaRewardConfig.GetKeys();
                    break;
                case CommonRankType.RankWing:
                    break;
                case CommonRankType.RankLevel:
                    break;
                case CommonRankType.RankPlayerKill:
                    _keys = DuelRankRewardConfig.GetKeys();
                    break;
                case CommonRankType.RankTower:
                    _keys = RankTowerRewardConfig.GetKeys();
                    break;
                default:
                    break;
            }

            // The pool must hold at least one row per key before the fill loop indexes it.
            GenerateRankBar(_keys.Length);

            // Walks the whole pool rather than the keys, so rows left over from a longer earlier
            // list are deactivated.
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                if (i < _keys.Length)
                {
                    if (!_rankRewardBars[i].gameObject.activeSelf)
                    {
                        _rankRewardBars[i].gameObject.SetActive(true);
                    }
                    switch (commonRankType)
                    {
                        case CommonRankType.RankPlayerLevel:
                            break;
                        case CommonRankType.RankCombatPower:
                            break;
                        case CommonRankType.RankArena:
                            string rankDes;
                            List<BaseItem> items;
                            ArenaRewardConfig arenaRewardConfig = ArenaRewardConfig.Get(_keys[i]);
                            // Equal bounds print a single rank; otherwise the label shows a
                            // min-to-max range.
                            if (arenaRewardConfig.RankMin == arenaRewardConfig.RankMax)
                            {
                                rankDes = string.Format(GameConst.StringRankText1, arenaRewardConfig.RankMin);
                            }
                            else
                            {
                                rankDes = string.Format(GameConst.StringRankText2, arenaRewardConfig.RankMin, arenaRewardConfig.RankMax);
                            }

                            // Reward is a flat array read in triples passed to
                            // ItemTransformer.TransformItem, and a leftover element is ignored:
                            // length 7 gives 2 items built from indexes 0 to 5.
                            items = new List<BaseItem>(arenaRewardConfig.Reward.Length / 3);
                            for (int j = 0; j < arenaRewardConfig.Reward.Length / 3; j++)
                            {
                                items.Add(ItemTransformer.TransformItem(arenaRewardConfig.Reward[j * 3], arenaRewardConfig.Reward[j * 3 + 1], arenaRewardConfig.Reward[j * 3 + 2]));
                            }

                            _rankRewardBars[i].Init(rankDes, items);
                            break;
                        case CommonRankType.RankWing:
                            break;
                        case CommonRankType.RankLevel:
                            break;
                        case CommonRankType.RankPlayerKill:
                            DuelRankRewardConfig duelRankRewardConfig = DuelRankRewardConfig.Get(_keys[i]);
                            if (duelRankRewardConfig.RankMin == duelRankRewardConfig.RankMax)
                            {
                                rankDes = string.Format(GameConst.StringRankText1, duelRankRewardConfig.RankMin);
                            }
                            else
                            {
                                rankDes = string.Format(GameConst.StringRankText2, duelRankRewardConfig.RankMin, duelRankRewardConfig.RankMax);
                            }

                            // Same triple decoding as the arena case, using DuelRankRewardConfig.
                            items = new List<BaseItem>(duelRankRewardConfig.Reward.Length / 3);
                            for (int j = 0; j < duelRankRewardConfig.Reward.Length / 3; j++)
                            {
                                items.Add(ItemTransformer.TransformItem(duelRankRewardConfig.Reward[j * 3], duelRankRewardConfig.Reward[j * 3 + 1], duelRankRewardConfig.Reward[j * 3 + 2]));
                            }

                            _rankRewardBars[i].Init(rankDes, items);
                            break;
                        case CommonRankType.RankTower:
                            // Tower rows use RankTowerRewardConfig with the same label and reward
                            // layout.
                            RankTowerRewardConfig rankTowerRewardConfig = RankTowerRewardConfig.Get(_keys[i]);
                            if (rankTowerRewardConfig.RankMin == rankTowerRewardConfig.RankMax)
                            {
                                rankDes = string.Format(GameConst.StringRankText1, rankTowerRewardConfig.RankMin);
                            }
                            else
                            {
                                rankDes = string.Format(GameConst.StringRankText2, rankTowerRewardConfig.RankMin, rankTowerRewardConfig.RankMax);
                            }

                            items = new List<BaseItem>(rankTowerRewardConfig.Reward.Length / 3);
                            for (int j = 0; j < rankTowerRewardConfig.Reward.Length / 3; j++)
                            {
                                items.Add(ItemTransformer.TransformItem(rankTowerRewardConfig.Reward[j * 3], rankTowerRewardConfig.Reward[j * 3 + 1], rankTowerRewardConfig.Reward[j * 3 + 2]));
                            }

                            _rankRewardBars[i].Init(rankDes, items);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _rankRewardBars[i].gameObject.SetActive(false);
                }
            }

            // Grid height covers at least 7 rows so short lists still fill the view; with 3 keys,
            // cell height 100 and spacing 10 it is 7 * 110 = 770.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(_keys.Length, 7) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            // A value of 1 places a ScrollRect's vertical content at the top.
            _scrollRect.verticalNormalizedPosition = 1;
            _scrollRect.gameObject.SetActive(true);
        }

        private void GenerateRankBar(int count)
        {
            // Clones go under the template's parent so they sit in the same grid.
            Transform transform = _rankRewardBar.transform.parent;
            // Starts at the current pool size, so only missing rows are created and none are
            // removed.
            for (int i = _rankRewardBars.Count; i < count; i++)
            {
                _rankRewardBars.Add(Instantiate(_rankRewardBar, transform));
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // The scroll view is hidden here and reactivated at the end of OnFormShow.
            _scrollRect.gameObject.SetActive(false);
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                // Each pooled row is recycled, whether active or not.
                _rankRewardBars[i].Recycle();
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                // Dispatch is by the clicked GameObject's name.
                case "Close":
                    CloseForm();
                    break;
            }
        }
    }
}
