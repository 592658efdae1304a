/*
 * Shows a scrollable grid of reward items taken from param[0] as a List<BaseItem>, and any click
 * closes it.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
    public class UIRewardItemsForm : BaseForm
    {
        [SerializeField]
        private RewardListBar _rewardListBar;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            var items = param[0] as List<BaseItem>;
            _rewardListBar.Init(items);

            //设置滚动区域
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(2, Mathf.CeilToInt(items.Count / 4f)) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            // A value of 1 puts the scroll view at the top.
            _scrollRect.verticalNormalizedPosition = 1.0f;
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            _rewardListBar.RecycleItems(true);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            CloseForm();
        }
    }
}
