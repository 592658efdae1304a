/*
 * Defeat popup for home defence, with three variants chosen by param[0]: 1 means killed by a
 * monster, 2 means killed by a player, and any other value shows the timeout text. For the monster
 * variant, param[1] names the killer and the progress's Process value picks the monster-kind
 * label. Showing the form stops the background music and plays the failure sound. When the base
 * countdown stops, the game resumes and DefendHomeManager starts checking for auto-entry again.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Main;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
    /// <summary>
    /// 防御失败界面
    /// </summary>
    public class UIDefenceDefeatForm : BaseCountTimeForm
    {
        /// <summary>
        /// Public, so it keeps its value between shows; an empty parameter array reuses the
        /// previous defeat type.
        /// </summary>
        public int DefeatType = 0;
        public GameObject KillByMonster;
        public Text TimeOut;
        public Text MonsterInfo;


        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // A null parameter array returns before any panel or sound changes.
            if (param == null)
            {
                return;
            }

            if(param.Length > 0)
            {
                // param[0] must be a boxed int, or this unboxing cast throws.
                DefeatType = (int)param[0];
            }

            if (DefeatType == 1)
            {
                KillByMonster.gameObject.SetActive(true);
                string process = string.Empty;
                // With no progress, MonsterInfo keeps its earlier text even though the monster
                // panel is shown.
                if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() != null)
                {
                    // A Process value outside the three cases leaves the label empty in the
                    // formatted text.
                    switch ((DefenceMonsterType)MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.Process)
                    {
                        case DefenceMonsterType.Normal:
                            process = "普通";
                            break;
                        case DefenceMonsterType.Elite:
                            process = "精英";
                            break;
                        case DefenceMonsterType.Boss:
                            process = "BOSS";
                            break;
                    }
                    MonsterInfo.text = string.Format(GameConst.StringDefeatByMonster, (string)param[1], process);
                }

                TimeOut.gameObject.SetActive(false);
            }
            else if(DefeatType == 2)
            {
                KillByMonster.gameObject.SetActive(true);
                // In the player variant, param[1] is the other player's name.
                MonsterInfo.text = string.Format(GameConst.StringDefeatByPlayer, (string)param[1]);
                TimeOut.gameObject.SetActive(false);
            }
            else
            {
                TimeOut.gameObject.SetActive(true);
                KillByMonster.gameObject.SetActive(false);
            }
            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Failed);
        }

        /// <summary>
        /// After the base countdown stops, the game continues and auto-entry checking restarts, in
        /// that order.
        /// </summary>
        protected override void StopCountTime()
        {
            base.StopCountTime();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.StartCheckAutoEnter();
        }
    }
}
