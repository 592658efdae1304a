/*
 * Result form shown after losing a cross-server arena fight. It displays the current rank and kill
 * count from PkManager, stops the background music and plays the failure sound.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class UIServerArenaFailedForm : BasePvPEndCountTimeForm
    {
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private Text _killText;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _rankText.text = string.Format(GameConst.StringServerArenaFailedRank, PkManager.Instance.CrossServerArenaRank);
            _killText.text = string.Format(GameConst.StringServerArenaFailedKill, PkManager.Instance.ServerArenaKillNum);
		    MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
		    MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(Audio.SoundList.Failed);
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            // Once the base countdown stops, LevelManager resumes the game.
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
        }
    }
}
