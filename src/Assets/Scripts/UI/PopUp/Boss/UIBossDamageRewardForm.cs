/*
 * Lists the damage reward tiers of the current infinite-HP boss together with the player's total
 * damage. OnFormShow takes a BossProgress and an ObscuredLong damage, then finds the boss's Tid
 * among the BossInfiniteDamageRewardConfig keys. It collects that boss's consecutive tiers and
 * fills one pooled DamageRankRewardBar per tier with a damage range and reward items. OnFormHide
 * hides the list and recycles the item icons.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class UIBossDamageRewardForm : BaseForm
    {
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private DamageRankRewardBar _rankRewardBar;

        private List<DamageRankRewardBar> _rankRewardBars;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        private List<int> _keys;

        public override void Init()
        {
            base.Init();
            _rankRewardBars = new List<DamageRankRewardBar>();
            _rankRewardBars.Add(_rankRewardBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            int bossTid = (int)(param[0] as BossProgress).CurrentBossData.Tid;
            // The ObscuredLong argument is cast to long before FormatNumber.
            _rankText.text = GameConst.StringTotalBossDamage + ((long)(ObscuredLong)param[1]).FormatNumber();

            int[] keys = BossInfiniteDamageRewardConfig.GetKeys();
            int startIndex = 0;
            // If the Tid is not found, startIndex stays 0 and the list begins at the first key.
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == bossTid)
                {
                    startIndex = i;
                    break;
                }
            }

            _keys = new List<int>();
            for (int i = startIndex; i < keys.Length; i++)
            {
                _keys.Add(keys[i]);
                // One boss's tiers run in falling DamageMin order, so a rise at the next key ends
                // the group. For example, minimums 1000000, 100000, 0 followed by 5000000 stop
                // after the 0 tier.
                if (i == (keys.Length - 1) || BossInfiniteDamageRewardConfig.Get(keys[i]).DamageMin < BossInfiniteDamageRewardConfig.Get(keys[i + 1]).DamageMin)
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

                    var info = BossInfiniteDamageRewardConfig.Get(_keys[i]);

                    // A DamageMax above 0 gives a "min-max" range. Otherwise the tier is
                    // open-ended; for example, DamageMin 100000 with DamageMax 0 shows the
                    // formatted minimum followed by GameConst.StringOver.
                    string damage = info.DamageMin.FormatNumber() + (info.DamageMax > 0 ? "-" + info.DamageMax.FormatNumber() : GameConst.StringOver);

                    // Reward is flat triples, one item per three values.
                    List<BaseItem> items = new List<BaseItem>(info.Reward.Length / 3);
                    for (int j = 0; j < info.Reward.Length / 3; j++)
                    {
                        items.Add(ItemTransformer.TransformItem(info.Reward[j * 3], info.Reward[j * 3 + 1], info.Reward[j * 3 + 2]));
                    }
                    _rankRewardBars[i].Init(damage, items);
                }
                else
                {
                    _rankRewardBars[i].gameObject.SetActive(false);
                }
            }

            // Unlike the rank reward form, the height has no minimum: it is exactly one cell plus
            // spacing per tier.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _keys.Count * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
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
            _scrollRect.gameObject.SetActive(false);
            for (int i = 0; i < _rankRewardBars.Count; i++)
            {
                _rankRewardBars[i].RecycleItemIcon();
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
            }
        }
    }
}
