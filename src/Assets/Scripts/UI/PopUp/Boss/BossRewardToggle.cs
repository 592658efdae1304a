/*
 * Links one reward tab toggle to the parent UIBossGrowthRewardForm. When the toggle turns on, it
 * swaps its on/off visuals, plays a click sound and asks the form to switch to its RewardTap. The
 * RewardTap overload lets other code select a tab as if it had been clicked.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class BossRewardToggle : MonoBehaviour
    {
        [SerializeField]
        private RewardTap _rewardTap;

        [SerializeField]
        private Image _toggleBg;

        [SerializeField]
        private GameObject _toggleOnGameObject;

        [SerializeField]
        private GameObject _toggleOffGameObject;

        private UIBossGrowthRewardForm _bossGrowthRewardForm;

        private Toggle _toggle;
        public void Awake()
        {
            _bossGrowthRewardForm = GetComponentInParent<UIBossGrowthRewardForm>();
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnToggleChange);
        }

        void OnToggleChange(bool isOn)
        {
            // The background image shows only while the toggle is off. The on and off objects are
            // optional and are skipped when unassigned.
            _toggleBg.enabled = !isOn;
            if (_toggleOnGameObject)
            {
                _toggleOnGameObject.SetActive(isOn);
            }
            if (_toggleOffGameObject)
            {
                _toggleOffGameObject.SetActive(!isOn);
            }
            if (isOn)
            {
                SoundManager.Instance.PlaySound(SoundList.Click);
                _bossGrowthRewardForm.OnTabChange(_rewardTap);
            }
        }

        public void OnToggleChange(RewardTap tab)
        {
            if (_rewardTap == tab)
            {
                // A synthetic click goes through the Toggle's own pointer handler, which changes
                // its value and so reaches OnToggleChange(bool) through onValueChanged.
                _toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
}
