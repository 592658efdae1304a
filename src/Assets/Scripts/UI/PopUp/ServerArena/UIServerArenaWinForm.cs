/*
 * Shows the cross-server arena win result. It counts one more kill, stores the new rank from the
 * response and picks a rank message, then replaces the background music with the win sound. When
 * the base countdown stops, all pop-up forms are cleared and the level resumes.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena {
    public class UIServerArenaWinForm : BasePvPEndCountTimeForm {
        [SerializeField] private Text _rankText;
        [SerializeField] private Text _killText;

        public override void OnFormShow(params object[] param) {
            base.OnFormShow(param);
            JsonData JS = param[0] as JsonData;
            MonoBehaviourSingleton<PkManager>.Instance.ServerArenaKillNum++;
            _killText.text = string.Format(GameConst.StringServerArenaWindKill, MonoBehaviourSingleton<PkManager>.Instance.ServerArenaKillNum);
            // JS["y"] holds two ranks: index 1 becomes the stored rank and is compared with index
            // 0. So [8, 5] selects the win-rank text showing 5, while [5, 5] selects the
            // failed-rank text.
            MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank = (int) JS["y"][1];
            _rankText.text = string.Format(MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank < (int) JS["y"][0] ? GameConst.StringServerArenaWindRank : GameConst.StringServerArenaFailedRank, MonoBehaviourSingleton<PkManager>.Instance.CrossServerArenaRank);
            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Win);
        }

        protected override void StopCountTime() {
            base.StopCountTime();
            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(false);
        }
    }
}
