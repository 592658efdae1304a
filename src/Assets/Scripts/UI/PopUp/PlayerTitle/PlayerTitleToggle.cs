/*
 * Tab toggle of the title form. Switching on shows the on visuals, plays a click and tells the
 * parent UIPlayerTitleForm which tab is active; switching off only swaps the visuals. The parent
 * form is found and the listener added in Awake.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    /// <summary>
    /// 称号界面的页签开关
    /// </summary>
    public class PlayerTitleToggle : MonoBehaviour
    {
        [SerializeField]
        private TitleTap _titleTap;

        [SerializeField]
        private GameObject _toggleOnGameObject;

        [SerializeField]
        private GameObject _toggleOffGameObject;

        private UIPlayerTitleForm _playerTitleForm;

        private Toggle _toggle;

        private void Awake()
        {
            _playerTitleForm = GetComponentInParent<UIPlayerTitleForm>();
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnToggleChange);
        }

        private void OnToggleChange(bool isOn)
        {
            _toggleOnGameObject.SetActive(isOn);
            _toggleOffGameObject.SetActive(!isOn);
            // A toggle turned off by another tab in its group does not notify the form, so each
            // tab change triggers one OnTabChange.
            if (isOn)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _playerTitleForm.OnTabChange(_titleTap);
            }
        }

        /// <summary>
        /// 切换到指定页签（是本页签时点击选中）
        /// </summary>
        public void OnToggleChange(TitleTap tap)
        {
            // Setting isOn raises onValueChanged, so the form is told through the bool handler. A
            // toggle that is already on is left alone and fires no event.
            if (_titleTap == tap && !_toggle.isOn)
            {
                _toggle.isOn = true;
            }
        }
    }
}
