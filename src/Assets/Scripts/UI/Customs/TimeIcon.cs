/*
 * Shows a timed chest as a pooled item icon with a countdown that is replaced by _opeGameObject
 * once the chest can be opened. Init takes an icon from PoolHandler only when none is held. It
 * then polls RefreshTimeText once a second, starting immediately, and the polling stops when the
 * chest becomes openable or the object is disabled. Clicking shows the chest on a form.
 * RecycleItemIcon returns the icon to the pool and clears the field, so the next Init fetches a
 * fresh one.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    public class TimeIcon : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]private Transform _iconParent;
        private DisplayRewardItemIcon _itemIcon;
        [SerializeField]private Text _timeText;
        [SerializeField]private Text _nameText;
        [SerializeField]private GameObject _opeGameObject;
        private TimeChestItem _chest;

        public void Init(TimeChestItem item)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            _chest = item;

            if (_itemIcon == null)
            {
                _itemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_iconParent);
            }

            if (_nameText)
            {
                _nameText.text = item.GetItemName();
            }
            _itemIcon.Init(item);

            _itemIcon.RefreshRedDot();
            InvokeRepeating("RefreshTimeText", 0, 1);
        }

        /// <summary>
        /// Once CanOpen is true, _opeGameObject replaces the timer and CancelInvoke ends the
        /// repeating call. Until then the timer shows GetTimeString on each tick. SetActive is
        /// called only when the state differs.
        /// </summary>
        private void RefreshTimeText()
        {
            if (_chest.CanOpen())
            {
                if (!_opeGameObject.activeSelf)
                {
                    _opeGameObject.SetActive(true);
                }
                if (_timeText.gameObject.activeSelf)
                {
                    _timeText.gameObject.SetActive(false);
                }
                CancelInvoke();
            }
            else
            {
                if (_opeGameObject.activeSelf)
                {
                    _opeGameObject.SetActive(false);
                }
                if (!_timeText.gameObject.activeSelf)
                {
                    _timeText.gameObject.SetActive(true);
                }
                _timeText.text = _chest.GetTimeString();
            }
        }

        /// <summary>
        /// Stops the polling so no refresh runs while hidden; the next Init starts it again.
        /// </summary>
        void OnDisable()
        {
            CancelInvoke();
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            _chest.ShowOnForm(ShowType.TimeChest, false);
        }

        public void RecycleItemIcon()
        {
            _itemIcon.HideRedDot();
            MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcon);
            _itemIcon = null;
        }
    }
}
