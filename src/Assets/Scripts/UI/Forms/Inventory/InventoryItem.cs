/*
 * Shows one inventory grid cell. Init takes an item icon from the shared PoolHandler the first
 * time, fills it with the item or an empty slot, and shows the lock marker for locked equipment.
 * RecycleItemIcon returns the icon to the pool and clears the reference, so the next Init fetches
 * a new one.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using UnityEngine;

namespace Assets.Scripts.UI.Forms.Inventory
{
    /// <summary>
    /// 背包物品
    /// </summary>
    public class InventoryItem : MonoBehaviour
    {
        /// <summary>
        /// 物品父节点
        /// </summary>
        public Transform ItemParentTransform;
        private DisplayRewardItemIcon _itemIcon;
        /// <summary>
        /// 锁定按键
        /// </summary>
        public GameObject LockGameObject;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(BaseItem item)
        {
            // The pooled icon is reused across Init calls until RecycleItemIcon clears it.
            if(_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(ItemParentTransform);
            }
            if (item == null)
            {
                // An empty slot shows no lock marker, takes no touch and has no red dot.
                LockGameObject.SetActive(false);
                _itemIcon.Init(null, ItemIconOption.ShowNameDisableTouch, ShowType.InventoryUse);
                _itemIcon.HideRedDot();
            }
            else
            {
                _itemIcon.Init(item, ItemIconOption.ShowNameEnableTouch, ShowType.InventoryUse);
                Equipment tmpEquipment = item as Equipment;
                // Only equipment can be locked, so consumables and chests always hide the marker.
                LockGameObject.SetActive(tmpEquipment != null && tmpEquipment.IsLocked);
                _itemIcon.RefreshRedDot();
            }
        }

        public void RecycleItemIcon()
        {
            _itemIcon.HideRedDot();
            MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
            _itemIcon = null;
        }
    }
}
