/*
 * Shows a countdown prompt and, on confirm, tries to enter the defend-home mode. OnFormShow fills
 * the text only when the main form exists and is uncovered; otherwise it ends the countdown at
 * once.
 */
namespace Assets.Scripts.UI.PopUp.Activity
{
    using UI.Base;
    using UnityEngine;
    using UnityEngine.UI;

    using Core.Manager;
    using General;

    /// <summary>
    /// 活动提示.
    /// </summary>
    public class UIActivityPrompt : BaseCountTimeForm
    {
        [Space(10), SerializeField]
        private Text _tipInfoText; 

        /// <param name="param">参数.</param>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            var mainForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm);
            if (null != mainForm && mainForm.IsDiscover)
            {
                ShowForm();
            }
            else
            {
                // Calling base.StopCountTime bypasses the override below, so no mode change is
                // attempted.
                base.StopCountTime();
            }
        }

        private void ShowForm()
        {
            _tipInfoText.text = GameConst.StringActivityPrompt;
        }

        public override void OnClick(GameObject button)
        {
            switch (button.name)
            {
                case "Close":
                    // Close also uses the base version, so it only ends the countdown.
                    base.StopCountTime();
                    break;
                case "Confirm":
                    StopCountTime();
                    break;
            }
        }

        /// <summary>
        /// Confirm and any call through the base class land here; if GameManager allows a mode
        /// change, touch stays off until EnterDefendHome calls back EnableFormTouch.
        /// </summary>
        protected override void StopCountTime()
        {
            base.StopCountTime();
            if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
            {
                DisableFormTouch();
                DefendHomeManager.Instance.EnterDefendHome(EnableFormTouch, ConnectServer.BossEnterType.Normal);
            }
        }
    }
}
