/*
 * One personal reward tier in the consumption ranking form. It shows the required consumption
 * text, the claimed state and the rewards. When allowed, it forwards a claim for _id to the open
 * UIActivityConsumeRankForm; otherwise it shows a tip.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityRewardPersonalBar : MonoBehaviour
    {

        [SerializeField]
        private Text _consumeText;
        [SerializeField]
        private GameObject _receivedGameObject;
        [SerializeField]
        private GameObject _disReceiveGameObject;
        [SerializeField]
        private GameObject _redDotGameObject;
        [SerializeField]
        private RewardListBar _rewardList;

        private int _id;
        private bool _canReceive;

        public void Init(int id, bool isReceived, string consumeStr, List<BaseItem> baseItems,bool canReceive = false)
        {
            _id = id;
            // Claimable only when not yet received and the caller marked the condition as met; the
            // red dot mirrors this flag.
            _canReceive = !isReceived && canReceive;
            _consumeText.text = consumeStr;
            _receivedGameObject.SetActive(!isReceived);
            _disReceiveGameObject.SetActive(isReceived);
            _redDotGameObject.SetActive(_canReceive);
            _rewardList.Init(baseItems);
        }

        public void GetReward()
        {
            if (_canReceive)
            {
                UIActivityConsumeRankForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIActivityConsumeRankForm) as UIActivityConsumeRankForm;
                // If the consume rank form isn't currently shown, the claim is dropped.
                if (form)
                {
                    form.GetReward(_id);
                }
            }
            else
            {

                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDisCondition, true);
            }
        }

        public void RecycleItems()
        {
            _rewardList.RecycleItems(true);
        }

    }
}
