/*
 * Drives the boss entry button. After Init it polls the given BossProgress once a second. The
 * button stays visible only while the current boss is close to starting and has a nonzero
 * OpenTime, and it shows the remaining-time text. The start effect turns on once the boss is open.
 */
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class BossButton : CacheGameObjectMonoBehaviour
    {
        [SerializeField]
        private Text _timeText;

        [SerializeField]
        private GameObject _bossStandEffect;

        [SerializeField]
        private GameObject _bossStartEffect;

        private BossProgress bossProgress;

        public void Init(BossProgress progress)
        {
            bossProgress = progress;
            _bossStartEffect.SetActive(false);
            gameObject.SetActive(false);

            // Cancelling first stops repeated Init calls from stacking several Refresh schedules.
            // The first tick comes after 0.1 seconds, then one every second.
            CancelInvoke("Refresh");
            InvokeRepeating("Refresh", .1f, 1f);
        }

        private void Refresh()
        {
            if (bossProgress == null || bossProgress.IsBossEnd())
            {
                _timeText.text = string.Empty;
                _bossStartEffect.SetActive(false);
                gameObject.SetActive(false);
            }
            else
            {
                // An OpenTime of 0 hides the button even when CloseToStart reports true.
                if (!bossProgress.CurrentBossData.CloseToStart() || bossProgress.CurrentBossData.OpenTime == 0)
                {
                    gameObject.SetActive(false);
                    return;
                }
                if (bossProgress.CurrentBossData.CloseToStart()&& !gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
                _timeText.text = bossProgress.CurrentBossData.GetBossLastTimeText();
                if (bossProgress.IsOpen())
                {
                    // The activeSelf checks skip redundant SetActive calls on each one-second
                    // tick.
                    if (bossProgress.CurrentBossData.OpenTime > 0 && !_bossStartEffect.activeSelf)
                    {
                        _bossStartEffect.SetActive(true);
                    }
                }
                else
                {
                    if (_bossStartEffect.activeSelf)
                    {
                        _bossStartEffect.SetActive(false);
                    }
                }
            }
        }
    }
}
