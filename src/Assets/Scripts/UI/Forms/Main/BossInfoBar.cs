/*
 * Shows the current mode name and rival info on the main screen, both read fresh from GameManager
 * each time OnGameModeChange is called.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Main
{
    /// <summary>
    /// 主界面上的对手信息条（非挂机模式时显示当前模式和对手）
    /// </summary>
    public class BossInfoBar : CacheGameObjectMonoBehaviour
    {
        [SerializeField]
        private Text _modeNameText;

        [SerializeField]
        private Text _rivalInfoText;

        /// <summary>
        /// 游戏模式变化时刷新显示
        /// </summary>
        public void OnGameModeChange()
        {
            // Nothing here refreshes on its own, so callers must call this after each mode change.
            _modeNameText.text = MonoBehaviourSingleton<GameManager>.Instance.GetModeName();
            _rivalInfoText.text = MonoBehaviourSingleton<GameManager>.Instance.GetRivalInfo();
        }
    }
}
