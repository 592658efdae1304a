/*
 * Shows a shared confirmation dialog whose layout and callbacks depend on how many arguments
 * OnFormShow gets: two or three give a single confirm button, five give confirm and cancel with
 * custom labels. Confirm and cancel callbacks have CloseForm appended, so the dialog closes after
 * the caller's action. A button whose callback is set clears all three callbacks afterwards, so
 * none of them fires on a later showing.
 */
using System;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Forms;

namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// 通用确认框窗体
    /// </summary>
    public class UIConfirmForm : BaseForm
    {
        public Text DescribeText;
        public Text SingleConfirmText;
        public Text ConfirmText;
        public Text CancelText;
        public GameObject[] SingleConfirmGameObjects;
        public GameObject[] CheckBoxGameObjects;

        /// <summary>
        /// Set in OnFormShow and reset by ClearAction after a button with a callback is pressed.
        /// </summary>
        private event Action ConfirmAction;
        private event Action CancelAction;
        private event Action CloseAction;

        /// <summary>
        /// 传入参数
        /// </summary>
        /// <param name="param"></param>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            //初始设置，判断UI
            bool btnCount = false;
            //两个参数为提示文字和确认回调，只有一个确认键
            if (param.Length == 2)
            {
                DescribeText.text = param[0] as string;
                SingleConfirmText.text = GameConst.StringConfirm;
                // as yields null for an argument that is not an Action, and adding CloseForm to
                // null leaves a delegate that only closes the form.
                ConfirmAction = param[1] as Action;
                ConfirmAction += CloseForm;
            }
            //五个参数为文字、确认/取消按钮文字与两个对应回调
            else if (param.Length == 5)
            {
                btnCount = true;
                DescribeText.text = param[0] as string;
                ConfirmText.text = param[1] as string;
                CancelText.text = (string)param[2];
                ConfirmAction = param[3] as Action;
                CancelAction = param[4] as Action;
                ConfirmAction += CloseForm;
                CancelAction += CloseForm;
            }
            else if (param.Length == 3)
            {
                DescribeText.text = param[0] as string;
                SingleConfirmText.text = GameConst.StringConfirm;
                ConfirmAction = param[1] as Action;
                ConfirmAction += CloseForm;
                // Close button callback for the three-argument form; the two-argument form sets no
                // close callback.
                CloseAction += param[2] as Action;
            }

            // Any other argument count leaves the texts as they were and shows the single-button
            // layout, because btnCount stays false.
            for (int i = 0; i < SingleConfirmGameObjects.Length; i++)
            {
                SingleConfirmGameObjects[i].SetActive(!btnCount);
            }
            for (int i = 0; i < CheckBoxGameObjects.Length; i++)
            {
                CheckBoxGameObjects[i].SetActive(btnCount);
            }
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="button"></param>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    {
                        // The form closes before CloseAction runs, and the callbacks are cleared
                        // only when a close callback exists.
                        CloseForm();
                        if (CloseAction != null)
                        {
                            CloseAction();
                            ClearAction();
                        }
                        break;
                    }
                case "Confirm":
                    {
                        // CloseForm was added after the caller's callback, so it runs once the
                        // caller's code has finished.
                        if (ConfirmAction != null)
                        {
                            ConfirmAction();
                            ClearAction();
                        }
                        break;
                    }
                case "Cancel":
                    {
                        if (CancelAction != null)
                        {
                            CancelAction();
                            ClearAction();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears all three so a later showing starts without stale callbacks.
        /// </summary>
        private void ClearAction()
        {
            CloseAction = null;
            ConfirmAction = null;
            CancelAction = null;
        }
    }
}
