/*
 * Shows a single activity's board. Showing it takes `ActivityData` from the first parameter, loads
 * the board config by its `ConfigId`, fills the name, rule, detail and time texts, and shows a
 * go-to button only when the config names a jump target.
 */
using UnityEngine;
using Assets.Scripts.UI.Base;
using UnityEngine.UI;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using LitJson;
using System;
using Assets.Scripts.UI.PopUp.Activity.SevenDay;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class UIActivityBoardForm : BaseFormWithHelp
    {
        [SerializeField]
        private ActivityBar _activityBar;
        private ActivityData _activityData;
        private Actv11BoardConfig _config;

        [SerializeField]
        private Text _activityName;
        [SerializeField]
        private Text _activityRule;
        [SerializeField]
        private Text _detailText;
        [SerializeField]
        private Text _activityTime;
        public Button GotoBtn;

        private int _jumpUiId;


        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The first show parameter is expected to be the `ActivityData` of the activity to
            // display.
            _activityData = param[0] as ActivityData;
            _activityBar.Init(_activityData);
            _config = Actv11BoardConfig.Get(_activityData.ConfigId);
            _activityName.text = _config.Name;
            _activityRule.text = _config.Desc;
            // Literal backslash-n sequences stored in the config text become real line breaks.
            _detailText.text = _config.DetailText.Replace("\\n", "\n");
            // A lasting description of "0" means the activity's own time string is shown instead.
            if (_config.LastingDesc.Equals("0"))
            {
                _activityTime.text = _activityData.ActivityTimeString;
            }
            else
            {
                _activityTime.text = _config.LastingDesc;
            }
            // A zero `JumpTo` means no target, so the button is hidden.
            if (_config.JumpTo != 0)
            {
                _jumpUiId = _config.JumpTo;
                GotoBtn.gameObject.SetActive(true);
            }
            else
            {
                GotoBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the page stored from the config when the form was shown.
        /// </summary>
        public void JumpTo()
        {
            SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_jumpUiId);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;

                default:
                    break;
            }
        }
    }
}
