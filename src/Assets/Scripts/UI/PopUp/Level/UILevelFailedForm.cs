/*
 * Failure popup run by the base countdown. Showing it sets the title, stores whether a first-pay
 * offer should follow, and replaces the background music with the failure sound. When the
 * countdown stops, play resumes through LevelManager, and the first-pay form opens if the flag was
 * set.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Level
{
    /// <summary>
    /// 关卡/副本/爬塔Boss挑战失败界面：倒计时结束或点击后回到挂机关卡；
    /// 第二个参数为true时（未充值的低等级玩家）回到关卡后推荐首充
    /// </summary>
    public class UILevelFailedForm : BaseCountTimeForm
    {
        [Space(10f)]
        [SerializeField]
        private Text _titleText;

        private bool _showFirstPay;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _titleText.text = (string)param[0];
            // The second argument is optional. When it is missing the flag stays false and no
            // first-pay form follows.
            _showFirstPay = param.Length > 1 && (bool)param[1];

            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Failed);
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
            if (_showFirstPay)
            {
                ShowForm(UIFormId.UILoseFirstPayForm);
            }
        }
    }
}
