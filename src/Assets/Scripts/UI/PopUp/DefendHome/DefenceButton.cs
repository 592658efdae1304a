/*
 * Shows a countdown button while a home-defence round is running, by polling DefendHomeManager
 * once a second. Refresh hides the button when there is no shown round to join: the round is over,
 * the player is below level 10, the round hasn't started, or it was won. Otherwise it shows the
 * button and updates the remaining-time text. While the round is open and auto-defend is ready, it
 * can also show the activity prompt. That happens only if the main form is discovered, the stored
 * enter time is earlier than the round's OpenTime and GameManager allows a mode change; the prompt
 * is shown right after RefreshDefendAuto is passed that OpenTime.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
        public class DefenceButton : CacheGameObjectMonoBehaviour
    {
        [SerializeField]
        private Text _timeText;

        public void Init()
        {
            // With no progress yet, Init returns before scheduling, so the button is neither
            // hidden nor polled until Init is called again.
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                return;
            }
            gameObject.SetActive(false);
            // CancelInvoke stops any earlier repeat, so calling Init more than once keeps a single
            // one-second poll.
            CancelInvoke();
            InvokeRepeating("Refresh", 0.1f, 1);
        }

        private void Refresh()
        {
            // A progress that becomes null later leaves the button as it is, and polling goes on.
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                return;
            }
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsEnd())
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                if((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < 10)
                {
                    gameObject.SetActive(false);
                    return;
                }

                if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceStart())
                {

                    gameObject.SetActive(false);
                    return;
                }
                if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsWin())
                {
                    gameObject.SetActive(false);
                    return;
                }
                else
                {
                    // The DefenceStart check repeats the one above, so here it only guards the
                    // activation, which happens once per hide.
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceStart() && !gameObject.activeSelf)
                    {
                        gameObject.SetActive(true);
                    }
                    _timeText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().GetLastTimeText();

                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceOpen() && MonoBehaviourSingleton<DataManager>.Instance.IsAutoDefendReady)
                    {
                        BaseForm form = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm);

                        if (form!=null  && form.IsDiscover && MonoBehaviourSingleton<DataManager>.Instance.PlayerData.EnterDefendTime < MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().OpenTime && MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(false))
                        {
                            MonoBehaviourSingleton<DataManager>.Instance.RefreshDefendAuto(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().OpenTime);
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityPrompt);
                        }
                    }
                }
            }
        }
    }
}
