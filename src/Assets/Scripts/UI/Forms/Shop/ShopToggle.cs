/*
 * Links one tab toggle to the parent UIShopForm. When the Unity Toggle turns on, the tab swaps its
 * on and off visuals, plays a click and tells the form to switch to ShopTab. The public overload
 * lets the form select a tab by faking a click.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Shop
{
	public class ShopToggle : MonoBehaviour
	{
		public ShopTabs ShopTab;

		public Image ToggleBg;
		public GameObject ToggleOnGameObject;
		public GameObject ToggleOffGameObject;

		private UIShopForm _inventoryForm;
		private Toggle _toggle;

		public void Awake()
		{
			_inventoryForm = GetComponentInParent<UIShopForm>();
			_toggle = GetComponent<Toggle>();
			_toggle.onValueChanged.AddListener(OnToggleChange);

		}

		private void OnToggleChange(bool isOn)
		{
			ToggleBg.enabled = !isOn;
			ToggleOnGameObject.SetActive(isOn);
			ToggleOffGameObject.SetActive(!isOn);

			if (isOn)
			{
				MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
				_inventoryForm.OnTabChange(ShopTab);
			}
		}

		public void OnToggleChange(ShopTabs tab)
		{
			if (ShopTab == tab)
			{
				// Only the toggle whose ShopTab matches reacts; the fake click goes through the
				// Toggle so its own value-change handling runs.
				_toggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			}
		}
	}
}
