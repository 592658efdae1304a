/*
 * Ties a Toggle to one IntensityTab of the parent UIIntensityForm. When switched on, it hides
 * ToggleBg, shows ToggleOnGameObject, plays a click and tells the form the tab changed. The
 * IntensityTabs overload selects the tab from code by feeding a synthetic pointer click to the
 * Toggle, so the same listener runs as for a real click.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Forms.Intensity
{
    public class IntensityToggle : MonoBehaviour
    {
        public IntensityTabs IntensityTab;
        public GameObject ToggleOnGameObject;
        public Image ToggleBg;
        private UIIntensityForm _inventoryForm;
        private Toggle _toggle;

        public void Awake()
        {
            _inventoryForm = GetComponentInParent<UIIntensityForm>();
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnToggleChange);
        }

        private void OnToggleChange(bool isOn)
        {
            ToggleBg.enabled = !isOn;
            ToggleOnGameObject.SetActive(isOn);
            if(isOn)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
               _inventoryForm.OnTabChange(IntensityTab);
            }
        }

        public void OnToggleChange(IntensityTabs tab)
        {
            if (IntensityTab == tab)
            {
                _toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
}
