/*
 * Drives one slot in a role selection bar. Init sets the slot's look by comparing its index with
 * the number of roles the player owns. Owned roles show their head icon, the next slot shows an
 * unlock prompt or lock text, and later slots show a not-open or blank state. Only slots holding a
 * role can be toggled. Turning one on plays a click and reports the role to the parent
 * RoleSelectBar, which Awake must find before Init runs.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs.RoleBar
{
    public class RoleIcon : MonoBehaviour
    {
        private Occupation _roleType;

        public Image RoleImage;
        private RoleSelectBar _roleSelectBar;

        private Toggle _toggle;
        [SerializeField]
        private Image _toggleBg;
        [SerializeField]
        private GameObject _lockedGameObject;
        [SerializeField]
        private GameObject _canUnlockGameObject;
        [SerializeField]
        private GameObject _notOpenGameObject;

        private void Awake()
        {
            _roleSelectBar = GetComponentInParent<RoleSelectBar>();
        }

        public void Init(int index)
        {
            // The Toggle and its listener are set up only on the first Init, so repeated Init
            // calls do not stack listeners.
            if (_toggle == null)
            {
                _toggle = GetComponent<Toggle>();
                _toggle.onValueChanged.AddListener(OnToggleChange);
            }

            _roleType = Occupation.None;
            // Indices below the role count read their occupation from ActiveOccuption at the same
            // index, so that list needs at least as many entries as RolesData.
            if (index < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData.Count)
            {
                _roleType = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[index];

                _lockedGameObject.SetActive(false);
                if (_canUnlockGameObject)
                {
                    _canUnlockGameObject.SetActive(false);
                }
                _notOpenGameObject.SetActive(false);

                RoleImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(RoleClassConfig.Get((int) _roleType).HeadIcon);
            }
            else if (index == MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData.Count)
            {
                // This is the slot right after the last owned role. Within the configured unlock
                // count it shows either the can-unlock marker with its red dot or the lock text
                // for this index. At exactly the unlock count it shows not-open.
                if (index < GameConfig.UnlockedOccuptionCount)
                {
                    if (_canUnlockGameObject)
                    {
                        if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CanAciveNewOccuption())
                        {
                            _lockedGameObject.SetActive(false);
                            _canUnlockGameObject.SetActive(true);
                            // RoleSelectBar.RedDotGameObjects needs an entry for this index.
                            _roleSelectBar.RedDotGameObjects[index].SetActive(true);
                        }
                        else
                        {
                            _lockedGameObject.SetActive(true);
                            _canUnlockGameObject.SetActive(false);
                            _lockedGameObject.GetComponentInChildren<Text>().text = GameConst.RoleUnlockLevelStrings(index);
                        }
                    }
                    else
                    {
                        _lockedGameObject.SetActive(false);
                        _notOpenGameObject.SetActive(true);
                    }

                    // The not-open marker ends hidden for every slot inside the unlock count.
                    _notOpenGameObject.SetActive(false);
                }
                else if (index == GameConfig.UnlockedOccuptionCount)
                {
                    _lockedGameObject.SetActive(false);
                    SetCanUnLock(false);
                    _notOpenGameObject.SetActive(true);
                }
            }
            else
            {
                // Slots further on hide every marker, and their role stays None.
                _lockedGameObject.SetActive(false);
                SetCanUnLock(false);
                _notOpenGameObject.SetActive(false);
            }

            // Only slots holding a real role can be selected.
            _toggle.interactable = !(_roleType == Occupation.None);
        }

        private void SetCanUnLock(bool visible)
        {
            if (_canUnlockGameObject)
            {
                _canUnlockGameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Selects the slot by sending the toggle a synthetic pointer click from the current
        /// EventSystem. The same click handling and listeners run as for a real tap.
        /// </summary>
        public void SetAsStartRole()
        {
            _toggle.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        private void OnToggleChange(bool isOn)
        {
            // The background image shows only while the toggle is off, and the parent is told
            // about the role only when it turns on.
            _toggleBg.enabled = !isOn;

            if (isOn)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
                _roleSelectBar.OnRoleChange(_roleType);
            }
        }
    }
}
