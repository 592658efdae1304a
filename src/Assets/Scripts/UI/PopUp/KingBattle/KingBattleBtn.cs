/*
 * Shows the King Battle time remaining on a button. The text updates once per second while time
 * remains, and it hides itself and stops when the time reaches zero.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.RedDotTip;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingBattleBtn : MonoBehaviour
    {
        [SerializeField]
        private Text _timeText;

        public void Show(bool visible)
        {
            _timeText.gameObject.SetActive(visible);
            // Cancelling first stops a second repeating call from being stacked when Show(true) is
            // called more than once.
            CancelInvoke("Refresh");
            if (visible)
            {
                // The first refresh runs at once, then one runs every second.
                InvokeRepeating("Refresh", 0, 1);
            }
        }

        private void Refresh()
        {
            if (MonoBehaviourSingleton<RedTipControl>.Instance.KingBattleLeftTime > 0)
            {
                _timeText.text = MonoBehaviourSingleton<RedTipControl>.Instance.GetKingBattleLeftTimeStr;
            }
            else
            {
                CancelInvoke("Refresh");
                _timeText.gameObject.SetActive(false);
            }
        }
    }
}
