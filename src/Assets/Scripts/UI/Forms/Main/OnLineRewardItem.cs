/*
 * Shows the online-reward gift on the main screen. Init caches the player's OnLineReward data.
 * RefreshTimeAndObj shows the claimable state once time is up; otherwise it shows the title and
 * countdown and starts CheckTimeShow once a second. CheckTimeShow updates the countdown and, when
 * time runs out, switches to the claimable state and stops itself. Init must run before the
 * countdown starts, because CheckTimeShow reads the cached data.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Main
{
    /// <summary>
    /// 在线奖励item
    /// </summary>
    public class OnLineRewardItem : CacheGameObjectMonoBehaviour
    {
        public Text timeText;
        public GameObject EffectGameObject;
        public GameObject CanReceiveGameObject;
        public GameObject GiftTitleGameObject;
        OnLineRewardData _onLineRewardData;

        public void Init()
        {
            _onLineRewardData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnLineReward;
        }

        public void RefreshTimeAndObj()
        {
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnLineReward.IsTimeUp)
            {
                //open
                UIMainForm mainForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
                // If the main form isn't a UIMainForm, nothing changes.
                if (mainForm == null)
                {
                    return;
                }

                // The glow effect turns on only while the main form is uncovered, but the claim
                // marker shows either way.
                if (mainForm.IsDiscover)
                {
                    EffectGameObject.SetActive(true);
                }
                CanReceiveGameObject.SetActive(true);
                GiftTitleGameObject.SetActive(false);
                timeText.gameObject.SetActive(false);
            }
            else
            {
                EffectGameObject.SetActive(false);
                CanReceiveGameObject.SetActive(false);
                GiftTitleGameObject.SetActive(true);
                timeText.gameObject.SetActive(true);
                // Cancelling first keeps repeated calls from stacking several once-a-second
                // timers.
                CancelInvoke("CheckTimeShow");
                InvokeRepeating("CheckTimeShow", 0, 1f);
            }
        }

        /// <summary>
        /// 检查时间
        /// </summary>
        void CheckTimeShow()
        {
            if (_onLineRewardData.IsTimeUp)
            {
                RefreshTimeAndObj();
                // RefreshTimeAndObj takes the time-up branch here and starts no new timer, and
                // this cancel stops the running one.
                CancelInvoke("CheckTimeShow");
                return;
            }
            EffectGameObject.SetActive(false);
            //time
            timeText.text = _onLineRewardData.GetTimeString();
        }
    }
}
