/*
 * Adds a help panel that buttons named "Help" and "CloseHelp" open and close. The panel is hidden
 * whenever the form hides, so it does not reappear on the next show.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// 带帮助说明面板的窗体：“Help”按钮打开说明，“CloseHelp”按钮关闭
    /// </summary>
    public class BaseFormWithHelp : BaseForm
    {
        /// <summary>
        /// 帮助说明面板
        /// </summary>
        [SerializeField]
        private GameObject _helpPanel;

        public override void OnFormHide()
        {
            base.OnFormHide();
            _helpPanel.SetActive(false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Buttons are matched by GameObject name, so renaming them in the scene breaks this
            // switch. Other names fall through with only the base click sound.
            switch (button.name)
            {
                case "Help":
                    _helpPanel.SetActive(true);
                    break;
                case "CloseHelp":
                    _helpPanel.SetActive(false);
                    break;
            }
        }
    }
}
