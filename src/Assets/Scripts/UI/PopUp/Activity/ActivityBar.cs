/*
 * A clickable banner for one activity. Init fills it from an ActivityData, and a pointer click
 * anywhere on it opens that activity's own form through UIManager, passing the same ActivityData
 * along. Init must run before any click, because OnClick reads _activityData.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityBar : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private AsynchronousImage _asynchronousImage;
        [SerializeField] private Text _timeText;
        [SerializeField] private GameObject _redDotGameObject;

        /// <summary>
        /// Set by Init and passed unchanged to whichever form OnClick opens; it stays null until
        /// Init runs.
        /// </summary>
        private ActivityData _activityData;

        public void OnClick()
        {
            // Maps each ActivityType to its form id. A type with no case here opens nothing, so
            // the click is ignored.
            switch (_activityData.Type)
            {
                case ActivityType.Lottery:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityLotteryForm, _activityData);
                    break;
                case ActivityType.Comsume:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityConsumeRankForm, _activityData);
                    break;
                case ActivityType.Sale:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivitySaleForm, _activityData);
                    break;
                case ActivityType.FlopCard:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityFlopCardForm, _activityData);
                    break;
                case ActivityType.Recharge:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityRechargeForm, _activityData);
                    break;
                case ActivityType.Login:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityLoginForm, _activityData);
                    break;
                case ActivityType.DailyRecharge:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityDayDayPayForm, _activityData);
                    break;
                case ActivityType.ItemExchange:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityItemBuyForm, _activityData);
                    break;
                case ActivityType.ItemCollect:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityItemCollectForm, _activityData);
                    break;
                case ActivityType.Shop:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityShopForm, _activityData);
                    break;
                case ActivityType.ActvBoard:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIActivityBoardForm, _activityData);
                    break;
            }
        }

        public void Init(ActivityData activityData)
        {
            _activityData = activityData;
            // SpriteId was already resolved from the activity's config table when the ActivityData
            // was built; this only loads the image asynchronously.
            _asynchronousImage.SetImage(_activityData.SpriteId, 30000);
            _timeText.text = _activityData.ActivityTimeString;
            // The red-dot object is optional in the prefab; when it isn't assigned, the flag is
            // simply not shown.
            if (_redDotGameObject)
            {
                _redDotGameObject.SetActive(_activityData.HasRedDot);
            }
        }

        /// <summary>
        /// IPointerClickHandler entry point that routes through OnClick, so the same behaviour can
        /// also be wired to a button event.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }
    }
}
