/*
 * A tab toggle in the consumption ranking form. Turning it on plays a click sound and tells the
 * parent form which RewardTabType to show. The form can select a tab by calling OnToggleChange
 * with that tab.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityRewardToggle : MonoBehaviour
    {
        [SerializeField]
        private RewardTabType _rewardTabType;
        [SerializeField]
        private GameObject _toggleOnGameObject;
        [SerializeField]
        private Image _toggleBg;

        private UIActivityConsumeRankForm _activityConsumeRankForm;
        private Toggle _toggle;
        public void Awake()
        {
            // The form must be a parent of this toggle; it is looked up once here.
            _activityConsumeRankForm = GetComponentInParent<UIActivityConsumeRankForm>();
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnToggleChange);
        }

        private void OnToggleChange(bool isOn)
        {
            _toggleBg.enabled = !isOn;
            _toggleOnGameObject.SetActive(isOn);
            if (isOn)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _activityConsumeRankForm.OnTabChange(_rewardTabType);
            }

           
        }

        public void OnToggleChange(RewardTabType tab)
        {
            if (_rewardTabType == tab)
            {
                // Goes through the Toggle's own click handling, so the value-change listener runs
                // just as it would for a user click.
                _toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
}
