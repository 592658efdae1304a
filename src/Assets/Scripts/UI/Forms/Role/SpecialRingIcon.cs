/*
 * Shows one PlayerSpecialRing. Init picks an active or inactive UI material from MaterialManager
 * and applies it to both the icon and the quality frame, fills in the name and level, and toggles
 * the active effect and the upgrade red dot. A click opens the special ring form for the ring and
 * passes whether this is the player's own icon.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Role
{
    public class SpecialRingIcon : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GameObject _redDot;

        [SerializeField]
        private AsynchronousImage _iconImage;

        [SerializeField]
        private Image _qualityImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _levleText;

        [SerializeField]
        private GameObject _activeEffect;

        private PlayerSpecialRing _ring;

        [SerializeField]
        private bool _isSelfIcon = true;

        public void Init(PlayerSpecialRing playerSpecialRing)
        {
            _ring = playerSpecialRing;

            bool isActive = _ring.IsActive();

            // One shared material for icon and frame keeps an inactive ring visually consistent
            // across both images.
            UnityEngine.Material material = MonoBehaviourSingleton<MaterialManager>.Instance.GetUIMaterial(isActive);
            _iconImage.material = material;
            _qualityImage.material = material;

            _iconImage.SetImage(_ring.ItemIconId, 0);
            _qualityImage.sprite = playerSpecialRing.GetQualitySprite();
            _nameText.text = _ring.ItemName;
            // An inactive ring shows an empty level text.
            _levleText.text = isActive ? _ring.GetLevelText() : string.Empty;

            if (_redDot != null)
            {
                // The dot appears only on the player's own icon and only when the ring can be
                // upgraded; _redDot may be left unassigned.
                _redDot.SetActive(_isSelfIcon && _ring.CanUpgrade());
            }
            _activeEffect.SetActive(isActive);
        }

        public void HideEffect()
        {
            _activeEffect.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
            // On an icon that is not the player's own, an inactive ring opens nothing, but the
            // click sound has already played.
            if (!_isSelfIcon && !_ring.IsActive())
            {
                return;
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISpecialRingForm, _ring, _isSelfIcon);
        }
    }
}
