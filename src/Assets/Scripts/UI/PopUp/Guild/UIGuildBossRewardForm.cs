/*
 * Shows a boss reward popup with a countdown. It lays out the reward items from param[0] in a grid
 * of three per row and sets the scroll position. On hide the items are recycled. When the
 * countdown stops, the game continues with true only if no player is alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBossRewardForm : BaseCountTimeForm
    {
        [Space(10)]
        [SerializeField]
        private RewardListBar _rewardListBar;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            List<BaseItem> items = param[0] as List<BaseItem>;
            if (items != null && items.Count > 0)
            {
                RectTransform rectTrans = _rewardListBar.GetComponent<RectTransform>();
                _rewardListBar.Init(items);
                
                ScrollRect scroll = rectTrans.GetComponentInParent<ScrollRect>();
                GridLayoutGroup grid = rectTrans.GetComponent<GridLayoutGroup>();
                // Height is rows × (cell height + spacing + 5), with rows = ceil(count / 3); e.g.
                // 7 items give 3 rows.
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.CeilToInt(items.Count / 3f) * (grid.cellSize.y + grid.spacing.y + 5));
                // Nine items or fewer (up to three full rows) set the position to 0; more set it
                // to 1.
                scroll.verticalNormalizedPosition = items.Count <= 9 ? 0 : 1;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems(true);
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(MonoBehaviourSingleton<PlayerController>.Instance.GetAlivePlayers().Count == 0);
        }
    }
}
