/*
 * A power-saving overlay that lowers the frame rate to 30 and the resolution scale to 0.5 while
 * shown, and restores both when hidden. Any click closes it.
 */
using Assets.Scripts.UI.Base;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp
{
    public class UISavePowerForm : BaseForm
    {
        /// <summary>
        /// 上次显示界面时的帧率
        /// </summary>
        private int _lastFrameRate;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // Captured before the change so that hiding restores the earlier target frame rate.
            _lastFrameRate = Application.targetFrameRate;
            MonoBehaviourSingleton<QualityManager>.Instance.SetFrameRate(30);
            MonoBehaviourSingleton<QualityManager>.Instance.SetResolution(0.5f);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            MonoBehaviourSingleton<QualityManager>.Instance.SetFrameRate(_lastFrameRate);
            // Resolution goes back to a fixed 1.0, not to a saved value.
            MonoBehaviourSingleton<QualityManager>.Instance.SetResolution(1.0f);
            MonoBehaviourSingleton<PowerSavingManager>.Instance.ChangeToNormalMode();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            CloseForm();
        }
    }
}
