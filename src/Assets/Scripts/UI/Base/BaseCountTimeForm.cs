/*
 * Closes a form automatically after a countdown of DefaultTime seconds, updating a text once per
 * second. Any button click ends it early through the same StopCountTime path.
 */
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// 倒计时窗体：显示后开始倒计时，倒计时结束或点击按钮时执行StopCountTime
    /// </summary>
    public class BaseCountTimeForm : BaseForm
    {
        /// <summary>
        /// 倒计时显示
        /// </summary>
        [SerializeField]
        private Text _countTimeText;

        /// <summary>
        /// 每次显示时的倒计时秒数
        /// </summary>
        protected int DefaultTime = 10;

        /// <summary>
        /// 剩余秒数
        /// </summary>
        protected int _countTime;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _countTime = DefaultTime;
            RefreshCountTimeText();
            // Cancelling first keeps a re-show from stacking a second repeating call, which would
            // tick twice per second. Invoke uses the method name as a string, so renaming
            // CountTime silently stops the timer.
            CancelInvoke("CountTime");
            InvokeRepeating("CountTime", 1f, 1f);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            CancelInvoke("CountTime");
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            StopCountTime();
        }

        private void CountTime()
        {
            _countTime--;
            // Example with DefaultTime 10: the text starts at 10, ticks one to nine show 9 down to
            // 1, and the tenth tick reaches 0, shows 0 and closes the form.
            if (_countTime <= 0)
            {
                _countTime = 0;
                RefreshCountTimeText();
                StopCountTime();
            }
            else
            {
                RefreshCountTimeText();
            }
        }

        private void RefreshCountTimeText()
        {
            _countTimeText.text = _countTime + GameConst.StringTimeSecond;
        }

        /// <summary>
        /// 结束倒计时并关闭窗体
        /// </summary>
        protected virtual void StopCountTime()
        {
            CancelInvoke("CountTime");
            CloseForm();
        }
    }
}
