/*
 * A zone button in the server panel: Init stores its index and name and picks its sprite, and a
 * click plays the click sound and passes the index to the login form.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Login
{
    public class ServerZoneItem : MonoBehaviour
    {
        [SerializeField]
        private Text _zoneName;

        [SerializeField]
        private Image _zoneImage;

        [SerializeField]
        private Sprite[] _stateSprites;

        private int _zoneIndex;

        public void Init(int index, string zoneName)
        {
            _zoneIndex = index;
            _zoneName.text = zoneName;
            // Index 0 is the last-login entry, so it gets the first sprite; every real zone gets
            // the second.
            _zoneImage.sprite = (0 == index) ? _stateSprites[0] : _stateSprites[1];
        }

        public void OnClick()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
            UILoginForm.Instance.ChangeServerZone(_zoneIndex);
        }
    }
}
