/*
 * One reward tier row shared by the recharge and item-collect activity forms. Init sets the
 * threshold, progress, claimed state and rewards, then resizes the row to fit its reward grid and
 * returns the height so the caller can lay rows out. GetReward and ItemCollectGetReward forward a
 * claim for _id to the matching open form, or show a tip when the tier can't be claimed.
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
    public class ActivityRechargeBar : MonoBehaviour
    {
        [SerializeField]
        private Text _rechargeText;
        [SerializeField]
        public GameObject _receivedGameObject;
        [SerializeField]
        private GameObject _disReceiveGameObject;
        [SerializeField]
        private GameObject _redDotGameObject;
        [SerializeField]
        private Text _currentText;

        [SerializeField]
        private RewardListBar _rewardList;

        public int _id;
        /// <summary>
        /// True only when the tier isn't received yet and the caller said its condition is met.
        /// </summary>
        public bool _canReceive;
        [SerializeField]
        float _baseHeight = 350;

        public float Init(int id, bool isReceived, int rechargeValue, List<BaseItem> baseItems, int myRecharge = 0, bool canReceive = false)
        {
            _id = id;
            _canReceive = !isReceived && canReceive;
            // _receivedGameObject is shown while the tier is not yet received, and the optional
            // _disReceiveGameObject is shown once it is.
            _receivedGameObject.SetActive(!isReceived);
            _rechargeText.text = rechargeValue.ToString();

            if (_currentText)
            {
                // Progress text such as (300/500) for myRecharge 300 against rechargeValue 500.
                _currentText.text = string.Format("({0}/{1})", myRecharge, rechargeValue);
            }
            if (_disReceiveGameObject)
            {
                _disReceiveGameObject.SetActive(isReceived);
            }

            _redDotGameObject.SetActive(_canReceive);

            _rewardList.Init(baseItems);

            GridLayoutGroup grid = _rewardList.GetComponent<GridLayoutGroup>();
            // Rewards are laid out four per row. For example, 5 items with cell height 100 and
            // spacing 10 give ceil(1.25) = 2 rows, so 2 * 110 + 350 = 570.
            float height = Mathf.CeilToInt(baseItems.Count / 4.0f) * (grid.cellSize.y + grid.spacing.y) + _baseHeight;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            return height;
        }

        public void GetReward()
        {
            if (_canReceive)
            {
                UIActivityRechargeForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIActivityRechargeForm) as UIActivityRechargeForm;
                if (form)
                {
                    form.GetReward(_id);
                }
            }
            else
            {
   
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDisCondition,true);
            }
        }

        /// <summary>
        /// Same gate as GetReward, but the claim goes to the item-collect form.
        /// </summary>
        public void ItemCollectGetReward()
        {
            if (_canReceive)
            {
                UIActivityItemCollectForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIActivityItemCollectForm) as UIActivityItemCollectForm;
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

        public void RecycleItemIcon()
        {
            _rewardList.RecycleItems(true);
        }
    }
}
