/*
 * Shows the end-of-boss result popup. OnFormShow only subscribes Show to the BossProgress refresh
 * event and requests fresh boss data, so the base form shows once that data arrives. Show uses the
 * boss's reward type to work out which config tier the player's rank or total damage falls into.
 * It then fills the reward list with that tier's items and plays the win sound. Guild and unknown
 * boss types only log an error and fill no items.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class UIBossEndForm : BaseCountTimeForm
    {
        [SerializeField]
        [Space(10f)]
        private RewardListBar _rewardListBar;

        [SerializeField]
        private Text _damageText;

        /// <summary>
        /// Set on each show and read by Show once the refreshed data returns.
        /// </summary>
        private BossProgress bossProgress;

        public override void OnFormShow(params object[] param)
        {
            bossProgress = (BossProgress)param[0];
            // Show must run after RequestBossData answers, since the rank and damage it reads come
            // from that refresh.
            bossProgress.OnRefreshBack += Show;
            bossProgress.RequestBossData();
        }

        private void Show()
        {
            // The base show runs here rather than in OnFormShow, so the popup appears only with
            // refreshed data. Show then unsubscribes itself, so each request triggers it once.
            base.OnFormShow(null);
            bossProgress.OnRefreshBack -= Show;
            // Set after base.OnFormShow(null), so any value the base assigns is replaced by 9.
            _countTime = 9;

            // Stays null when the rank or damage is 0 or below, no tier matches, or the boss type
            // has no settlement here.
            List<BaseItem> items = null;
            switch (bossProgress.BossType)
            {
                case AcivityBossType.WorldBoss:
                case AcivityBossType.MultiplayrBoss:
                    switch (bossProgress.CurrentBossData.GetBossRewardType())
                    {
                        case BossRewardType.RankReward:
                            {
                                int rank = (int)bossProgress.PlayerData.RankId;
                                // Rank rewards arrive by email, so the text says that instead of
                                // showing a damage figure.
                                _damageText.text = GameConst.StringRewardsByEmail;
                                if (rank > 0)
                                {
                                    int[] keys;
                                    int startIndex;
                                    switch (bossProgress.CurrentBossData.HpType)
                                    {
                                        case BossHPType.Infinity:
                                            keys = BossInfiniteRankRewardConfig.GetKeys();
                                            startIndex = 0;
                                            // Same start search as the rank reward form: the key
                                            // equal to Tid, or index 0 when none matches.
                                            for (int i = 0; i < keys.Length; i++)
                                            {
                                                if (keys[i] == (int)bossProgress.CurrentBossData.Tid)
                                                {
                                                    startIndex = i;
                                                    break;
                                                }
                                            }

                                            for (int i = startIndex; i < keys.Length; i++)
                                            {
                                                var rankConfig = BossInfiniteRankRewardConfig.Get(keys[i]);
                                                // Takes the first tier whose RankMin to RankMax
                                                // range contains the rank. For example, tiers 1-1,
                                                // 2-3 and 4-10 give rank 5 the third tier.
                                                if (rankConfig.RankMax >= rank && rank >= rankConfig.RankMin)
                                                {
                                                    items = rankConfig.Reward.TransformItems();
                                                    break;
                                                }
                                                else
                                                {
                                                    // A RankMin that falls at the next key marks the
                                                    // start of another boss's group, so the scan stops
                                                    // there without a match.
                                                    if (i == (keys.Length - 1) || rankConfig.RankMin > BossInfiniteRankRewardConfig.Get(keys[i + 1]).RankMin)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            break;
                                        case BossHPType.Limited:
                                            keys = BossGrowthRankRewardConfig.GetKeys();
                                            startIndex = 0;
                                            // Limited bosses share one group per hundred, so Tid
                                            // 305 looks for key 301.
                                            int index = (int)bossProgress.CurrentBossData.Tid / 100 * 100 + 1;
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
                                                var rankConfig = BossGrowthRankRewardConfig.Get(keys[i]);
                                                if (rankConfig.RankMax >= rank && rank >= rankConfig.RankMin)
                                                {
                                                    items = rankConfig.Reward.TransformItems();
                                                    break;
                                                }
                                                else
                                                {
                                                    if (i == (keys.Length - 1) || rankConfig.RankMin > BossGrowthRankRewardConfig.Get(keys[i + 1]).RankMin)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                            }
                        case BossRewardType.DamgageReward:
                            {
                                long damage = (long)bossProgress.PlayerData.TotalDamage;
                                _damageText.text = GameConst.StringMyDamageText + damage.FormatNumber();
                                if (damage > 0)
                                {
                                    int[] keys = BossInfiniteDamageRewardConfig.GetKeys();
                                    int startIndex = 0;
                                    for (int i = 0; i < keys.Length; i++)
                                    {
                                        if (keys[i] == (int)bossProgress.CurrentBossData.Tid)
                                        {
                                            startIndex = i;
                                            break;
                                        }
                                    }

                                    for (int i = startIndex; i < keys.Length; i++)
                                    {
                                        var damageConfig = BossInfiniteDamageRewardConfig.Get(keys[i]);
                                        // A negative DamageMax marks an open-ended top tier. A
                                        // tier matches when the damage is at least DamageMin and,
                                        // if bounded, at most DamageMax. For example, with tiers
                                        // 1000000 and up, 100000 to 999999, and 0 to 99999, a
                                        // damage of 250000 fails the first tier on its minimum and
                                        // matches the second.
                                        if (damageConfig.DamageMax < 0 || damageConfig.DamageMax >= damage)
                                        {
                                            if (damage >= damageConfig.DamageMin)
                                            {
                                                items = damageConfig.Reward.TransformItems();
                                                break;
                                            }
                                        }
                                        // Tiers run in falling DamageMin order, so a rise at the
                                        // next key ends this boss's group.
                                        if (i == (keys.Length - 1) || damageConfig.DamageMin < BossInfiniteDamageRewardConfig.Get(keys[i + 1]).DamageMin)
                                        {
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                    }
                    break;
                case AcivityBossType.GuildBoss:
                    Debug.LogError("帮派boss结算");
                    break;
                default:
                    Debug.LogError("New Boss");
                    break;
            }
            // With no matching tier, the reward list gets no new items, but the win sound below
            // still plays.
            if (items != null)
                _rewardListBar.Init(items);

            SoundManager.Instance.PlaySound(SoundList.Win);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems(true);
        }
    }
}
