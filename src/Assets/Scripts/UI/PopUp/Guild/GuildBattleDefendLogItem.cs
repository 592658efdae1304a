/*
 * Shows one guild-battle defence log entry. It picks a revenge layout or a normal layout from the
 * log type, and its button opens the revenge form.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildBattleDefendLogItem : MonoBehaviour
    {
        /// <summary>
        /// Log type that selects the revenge panel. Any other type uses the normal panel.
        /// </summary>
        private const int RevengeLogType = 33;

        [SerializeField]
        private GameObject _revengePanel;
        [SerializeField]
        private Text _revengeContent;

        [SerializeField]
        private GameObject _normalPanel;
        [SerializeField]
        private Text _normalContent;

        public void Init(GuildBattleLog log)
        {
            // Exactly one panel ends up active, so a reused item that switches type hides its old
            // layout.
            _revengePanel.SetActive(log.Type == RevengeLogType);
            _normalPanel.SetActive(log.Type != RevengeLogType);

            if (log.Type == RevengeLogType)
            {
                _revengeContent.text = log.Content;
            }
            else
            {
                _normalContent.text = log.Content;
            }
        }

        public void RevengeBtnOnClick()
        {
            // The form opens with no parameters, so nothing about this log is passed on.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildBattleRevengeForm);
        }
    }
}
