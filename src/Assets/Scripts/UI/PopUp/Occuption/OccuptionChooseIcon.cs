/*
 * A toggle for one occupation on the character creation form. It is hidden when the player already
 * has that occupation active. When switched on, it tells the parent form about the choice and
 * plays a click. The public overload lets code select this toggle for a given occupation by
 * sending it a synthetic pointer click.
 */
using UnityEngine;
using Assets.Scripts.Audio;
using Assets.Scripts.UI.Forms.Inventory;
using Assets.Scripts.Core.Items;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Manager;

namespace Assets.Scripts.UI.PopUp.Occuption
{
	public class OccuptionChooseIcon : MonoBehaviour
	{
		private Toggle _toggle;

		[SerializeField]
		private Occupation _occupation;
		private UIOccuptionCreateForm _occuptionCreateForm;

		public void Awake()
		{
			// The parent form is looked up once in Awake, so this icon must sit under a
			// UIOccuptionCreateForm.
			_occuptionCreateForm = GetComponentInParent<UIOccuptionCreateForm>();
			_toggle = GetComponent<Toggle>();
			_toggle.onValueChanged.AddListener(OnToggleChange);
		}
		

		public void Init()
		{
			gameObject.SetActive(!MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Contains(_occupation));
		}

		private void OnToggleChange(bool isOn)
		{
			if (isOn)
			{
				_occuptionCreateForm.OnOccupationChange(_occupation);
				MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
			}
		}

		public void OnToggleChange(Occupation occupation)
		{
			if (occupation == _occupation)
			{
				// Sends a synthetic pointer click through the Toggle, so the change follows the
				// same onValueChanged path as a tap by the player.
				_toggle.OnPointerClick(new PointerEventData(EventSystem.current));
			}
		}
	}

}
