/*
 * Victory popup run by the base countdown. Showing it sets the title, fills the reward bar from a
 * list of items, and plays the win sound in place of the background music. When the countdown
 * stops, play resumes through LevelManager; hiding the form sends the reward items back to their
 * pool.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Level
{
    /// <summary>
    /// 关卡Boss胜利界面：显示击败的Boss与掉落，倒计时结束或点击后继续挂机（进入下一关）
    /// </summary>
    public class UILevelWinForm : BaseCountTimeForm
    {
        [Space(10f)]
        [SerializeField]
        private Text _titleText;

        [SerializeField]
        private RewardListBar _rewardListBar;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _titleText.text = (string)param[0];
            // The second argument must be a List<BaseItem>; any other type makes this cast throw.
            _rewardListBar.Init((List<BaseItem>)param[1]);

            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Win);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Recycling on hide stops items from the previous show piling up in the bar when the
            // form opens again.
            _rewardListBar.RecycleItems();
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(false);
        }
    }
}
