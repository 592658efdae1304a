/*
 * Asks the player to confirm leaving the game; confirming saves PlayerPrefs and quits.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// 退出游戏
    /// </summary>
    public class UIExitForm : BaseForm
    {
        /// <summary>
        /// 执行动画的组件
        /// </summary>
        [SerializeField]
        private RectTransform _recTransform;

        public void InitUI()
        {
            // Collapses the animated RectTransform to zero size.
            _recTransform.sizeDelta = Vector2.zero;
        }

        public override void OnClick(GameObject button)
        {
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Confirm":
                    // Prefs are written first so the values survive the quit.
                    PlayerPrefs.Save();
                    Application.Quit();
                    break;
            }
        }
    }
}
