/*
 * Wraps a pooled display icon placed under this object's transform for a single item. Init reuses
 * the icon across calls and releases the previously shown item through TryRecycle before storing
 * the new one. RecycleItemIcon returns the icon to the pool and, if asked, releases the item too.
 * Calls that forward to the icon are ignored while no icon is held.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.Customs
{
    /// <summary>
    /// 显示物品Icon，能做简单操作
    /// </summary>
    public class PureItemIcon : CacheTransformMonoBehaviour
    {
        private BaseItem _item;
        private DisplayRewardItemIcon _itemIcon;

        public void Init(BaseItem item)
        {
            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(CacheTransform);
            }

            // Passing a new item recycles the one shown before, so the old item should not be used
            // afterwards.
            if (this._item != null)
            {
                TryRecycleItem();
            }

            _item = item;
            _itemIcon.Init(item);
        }

        public void SetToucheEnable(bool enable)
        {
            if (_itemIcon != null)
            {
                _itemIcon.SetTouchEnable(enable);
            }
        }

        public void RecycleItemIcon(bool recycleItem = false)
        {
            if (_itemIcon)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
                _itemIcon = null;
            }

            if (recycleItem)
            {
                TryRecycleItem();
            }
        }

        /// <summary>
        /// The reference is cleared after recycling, so this component never recycles the same item
        /// twice.
        /// </summary>
        private void TryRecycleItem()
        {
            if (_item != null)
            {
                _item.TryRecycle();
                _item = null;
            }
        }

        public void SetIconAndQualityMaterial(Material material)
        {
            if (_itemIcon)
            {
                _itemIcon.SetIconAndQualityMaterial(material);
            }
        }
    }
}
