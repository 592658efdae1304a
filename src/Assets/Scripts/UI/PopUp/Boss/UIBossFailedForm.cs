/*
 * Popup shown after a failed boss fight that keeps the BossProgress passed as its first show
 * parameter. When the base countdown stops, it resumes the level and starts the boss manager's
 * auto-enter check for that progress.
 */
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class UIBossFailedForm : BaseCountTimeForm
    {
        private BossProgress _bossProgress;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _bossProgress = (BossProgress) param[0];
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
            MonoBehaviourSingleton<ActivityBossManager>.Instance.StartCheckAutoEnter(_bossProgress);
        }
    }
}
