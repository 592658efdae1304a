/*
 * One suit choice on the character creation form, filled from a GodSuitConfig row by RefreshSuit.
 * When switched on, it plays a click and reports its suit index to the parent form. RefreshSuit
 * must run before the toggle is used, because the index it stores is what the toggle reports and
 * what OnToggleChange(int) matches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Audio;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.Occuption
{
    public class OccuptionSuitToggle : MonoBehaviour
    {
        private Toggle _toggle;

        private int _suitIndex ;

		[SerializeField]
		private Image _suitImage;

        [SerializeField]
        private Text _suitText;

		private UIOccuptionCreateForm _occuptionCreateForm;

        public void Awake()
		{
			_occuptionCreateForm = GetComponentInParent<UIOccuptionCreateForm>();
			_toggle = GetComponent<Toggle>();
			_toggle.onValueChanged.AddListener(OnToggleChange);
		}

        /// <summary>
        /// suitIndex is the position reported back to the form; suitId selects the config row that
        /// supplies the icon and label.
        /// </summary>
        public void RefreshSuit(int suitIndex, int suitId)
        {
            _suitIndex = suitIndex;
            
            GodSuitConfig config = GodSuitConfig.Get(suitId);
			_suitImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(config.SuitIcon);

            _suitText.text = config.LiteName;
        }

        private void OnToggleChange(bool isOn)
		{
			if (isOn)
            {
				MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _occuptionCreateForm.OnSuitChange(_suitIndex);
			}
		}

		/// <summary>
		/// Selects this toggle by code when the index matches, using a synthetic pointer click so
		/// the form gets the same notification as from a tap.
		/// </summary>
		public void OnToggleChange(int suitIndex)
		{
			if (suitIndex == _suitIndex)
			{
				_toggle.OnPointerClick(new PointerEventData(EventSystem.current));
			}
		}

    }
}
