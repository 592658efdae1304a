/*
 * Binds one tab toggle of the inventory form to an InventoryTabs value. When the toggle turns on,
 * it plays a click sound and tells the parent UIInventoryForm to switch tabs, and its background
 * image shows only while it is off. The public overload lets the form pick a tab in code by
 * simulating a click on the matching toggle.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Inventory
{
    /// <summary>
    /// 背包分页切换
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class InventoryToggle : MonoBehaviour
    {
        /// <summary>
        /// 背包分页
        /// </summary>
        public InventoryTabs InventoryTab;
        /// <summary>
        /// 切换Bg
        /// </summary>
        public Image ToggleBg;

        private Toggle _toggle;
        /// <summary>
        /// 背包界面
        /// </summary>
        private UIInventoryForm _inventoryForm;

        public void Awake()
        {
            _inventoryForm = GetComponentInParent<UIInventoryForm>();
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnToggleChange);
        }

        private void OnToggleChange(bool isOn)
        {
            // The background image is hidden while this tab is selected.
            ToggleBg.enabled = !isOn;
            if (isOn)
            {
                // 音效
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _inventoryForm.OnTabChange(InventoryTab);
            }
        }

        public void OnToggleChange(InventoryTabs tab)
        {
            if (InventoryTab == tab)
            {
                // A synthetic click goes through the Toggle's own handling, so the form is updated
                // through the same value-changed listener as a real tap.
                _toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
}
