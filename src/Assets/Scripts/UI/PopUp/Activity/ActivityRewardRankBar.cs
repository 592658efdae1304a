/*
 * One row of a ranking reward list. It always shows the rank and the reward list. When a player
 * holds that rank, it also shows the player's name, consumption and combat power; with no player,
 * it shows a waiting placeholder instead.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityRewardRankBar : MonoBehaviour
    {
        [SerializeField]
        private Image _rankFrameImage;
        [SerializeField]
        private Text _rankText;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _consumeText;
        [SerializeField]
        private Text _combatPowerText;
        [SerializeField]
        private RewardListBar _rewardList;
        [SerializeField]
        private GameObject _waitObj;

        public void Init(int rankId, string playerName, string consumeStr, string combatPowerStr , List<BaseItem> rewardItems)
        {
            // Any rankId below 4 gets a special frame sprite from SpriteManager. Higher ranks make
            // the frame transparent rather than swapping its sprite.
            if (rankId < 4)
            {
                _rankFrameImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetArenaBgSprite(rankId);
                _rankFrameImage.color = Color.white;
            }
            else
            {
                _rankFrameImage.color = Color.clear;
            }
            _rankText.text = rankId.ToString();
            _rewardList.Init(rewardItems);
            // A playerName equal to GameConst.StringEmpty marks an unfilled rank: the three texts
            // are hidden and left unchanged, and _waitObj is shown.
            var isWait = playerName.Equals(GameConst.StringEmpty);
            _waitObj.SetActive(isWait);
            _nameText.gameObject.SetActive(!isWait);
            _consumeText.gameObject.SetActive(!isWait);
            _combatPowerText.gameObject.SetActive(!isWait);
            if (!isWait)
            {
                _nameText.text = playerName;
                _consumeText.text = consumeStr;
                _combatPowerText.text = combatPowerStr;
            }
        }

        public void RecycleItems()
        {
            _rewardList.RecycleItems(true);
        }
    }
}
