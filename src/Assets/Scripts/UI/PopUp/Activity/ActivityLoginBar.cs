/*
 * One day's row in the login activity form: it shows a label and a reward list, and it forwards a
 * claim to the open login form by row index.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityLoginBar : MonoBehaviour
    {
        [SerializeField]
        private Text _text;
        [SerializeField]
        private RewardListBar _rewardList;
        [SerializeField]
        private GameObject _receiveGameObject;
        [SerializeField]
        private GameObject _disReceiveGameObject;

        private int _index;

        public void Init(int index, string text, List<BaseItem> items)
        {
            _index = index;
            _text.text = text;
            _rewardList.Init(items);
            // Starts with both claim states hidden until the form calls Refresh with real values.
            Refresh(false,false);
        }

        public void Refresh(bool isReceived,bool isTimeEnough)
        {
            // A state is shown only when isTimeEnough is true: the claim object if the reward is
            // not yet received, the received object otherwise. Until then, both stay hidden.
            if (isTimeEnough)
            {
                _receiveGameObject.SetActive(!isReceived);
                _disReceiveGameObject.SetActive(isReceived);
            }
            else
            {
                _receiveGameObject.SetActive(false);
                _disReceiveGameObject.SetActive(false);
            }
            
        }

        public void GetReward()
        {
            // Claiming is routed through the currently shown login form; if that form isn't shown,
            // nothing happens.
            UIActivityLoginForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIActivityLoginForm) as UIActivityLoginForm;
            if (form)
            {
                form.GetReward(_index);
            }
        }

        public void RecycleItemIcon()
        {
            _rewardList.RecycleItems(true);
        }

    }
}
