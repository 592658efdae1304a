/*
 * Victory popup for defend-home. On show it stops the background music and plays the win sound.
 * When its countdown stops, it tells LevelManager to continue the game, passing true.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
    public class UIDefenceVictoryForm : BaseCountTimeForm
    {
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Win);
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            // Runs after the base countdown stop, so the game resumes only once the base form has
            // finished its own handling.
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
        }
    }
}
