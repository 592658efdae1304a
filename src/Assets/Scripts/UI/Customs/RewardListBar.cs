/*
 * Shows a list of reward items as pooled icons under this object. Init resizes the icon list to
 * match the items: it recycles surplus icons from the end, fetches missing ones, then initializes
 * each with the serialized option. RecycleItems returns every icon to the pool and can first
 * recycle each icon's item.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.Customs
{
    public class RewardListBar : CacheTransformMonoBehaviour
    {
        [SerializeField]
        private ItemIconOption _option;

        private List<DisplayRewardItemIcon> _rewardIcons;

        public List<DisplayRewardItemIcon> RewardIcons
        {
            get { return _rewardIcons; }
        }

        public void Init(List<BaseItem> items)
        {
            // The capacity hint comes from the first call's item count.
            if (_rewardIcons == null)
            {
                _rewardIcons = new List<DisplayRewardItemIcon>(items.Count);
            }

            // Surplus icons are removed from the end; e.g. 5 icons and 3 items recycles indices 4
            // and 3, leaving 0 to 2 to be reused.
            while (items.Count < _rewardIcons.Count)
            {
                var lastIndex = _rewardIcons.Count - 1;
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_rewardIcons[lastIndex]);
                _rewardIcons.RemoveAt(lastIndex);
            }

            for (var i = 0; i < items.Count; i++)
            {
                if (i >= _rewardIcons.Count)
                {
                    _rewardIcons.Add(MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(CacheTransform));
                }

                _rewardIcons[i].Init(items[i], _option, ShowType.Display);
            }
        }

        /// <summary>
        /// With recycleBaseItem, each icon's Recycle runs before the icon goes back to the pool.
        /// The list is emptied in both cases, so the next Init fetches new icons.
        /// </summary>
        public void RecycleItems(bool recycleBaseItem = true)
        {
            if (recycleBaseItem)
            {
                if (_rewardIcons != null)
                {
                    for (var i = 0; i < _rewardIcons.Count; i++)
                    {
                        _rewardIcons[i].Recycle();
                        MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_rewardIcons[i]);
                    }

                    _rewardIcons.Clear();
                }
            }
            else
            {
                if (_rewardIcons != null)
                {
                    for (var i = 0; i < _rewardIcons.Count; i++)
                    {
                        MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_rewardIcons[i]);
                    }

                    _rewardIcons.Clear();
                }
            }
        }
    }
}
