/*
 * One row of a rank-reward table. Init writes the rank label and hands the item list to the
 * embedded reward bar, and Recycle passes true to that bar's RecycleItems.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class RankRewardBar : MonoBehaviour
    {
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private RewardListBar _rewardListBar;
        public void Init(string rank, List<BaseItem> items)
        {
            _rankText.text = rank;
            _rewardListBar.Init(items);
        }

        public void Recycle()
        {
            _rewardListBar.RecycleItems(true);
        }
    }
}
