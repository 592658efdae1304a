/*
 * Shows a power-saving form after ten minutes without UI activity, and sets screen brightness on
 * Android. Awake fetches the current Android activity and subscribes to UIManager's form-show
 * event, so each form shown counts as player activity and resets the idle clock. The idle check
 * only runs after ChangeToNormalMode starts it. It ends once the power-saving form is shown, so
 * ChangeToNormalMode must be called again to watch for the next idle spell.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 设置手机电池续航时间
    /// </summary>
    public class PowerSavingManager : MonoBehaviourSingleton<PowerSavingManager>
    {
        private AndroidJavaObject _activity;
        private float _actionTime;

        // 监听用户操作
        protected override void Awake()
        {
            base.Awake();
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            MonoBehaviourSingleton<UIManager>.Instance.OnFormShow += OnPlayerAction;
        }

        /// <summary>
        /// 省电协程
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckPlayerAction()
        {
            var inter = new WaitForSeconds(10);
            // Checks every 10 seconds until 600 seconds have passed since the last action. For
            // example, an action at time 100 keeps it waiting until Time.time passes 700, so the
            // form appears between 700 and about 710.
            while (_actionTime + 10 * 60 > Time.time)
            {
                yield return inter;
            }

            ChangeToPowerSavingMode();
        }

        /// <summary>
        /// 用户操作事件
        /// </summary>
        /// <param name="form"></param>
        private void OnPlayerAction(UIFormId form)
        {
            _actionTime = Time.time;
        }

        /// <summary>
        /// 转换到省电模型
        /// </summary>
        public void ChangeToPowerSavingMode()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISavePowerForm);
        }

        /// <summary>
        /// 转换到普通模式
        /// </summary>
        public void ChangeToNormalMode()
        {
            // Resets the idle clock before starting the check, so the full ten minutes count from
            // this call.
            _actionTime = Time.time;
            StartCoroutine(CheckPlayerAction());
        }

        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="brightness"></param>
        public void SetApplicationBrightness(float brightness)
        {

            // Window attributes are changed inside a runnable posted to the Android UI thread. The
            // brightness is written into the window's layout params and only takes effect when
            // setAttributes is called with them.
            _activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject win = null;
                AndroidJavaObject attributes = null;

                win = _activity.Call<AndroidJavaObject>("getWindow");
                attributes = win.Call<AndroidJavaObject>("getAttributes");
                attributes.Set<float>("screenBrightness", brightness);
                win.Call("setAttributes", attributes);
            }));
        }
    }
}
