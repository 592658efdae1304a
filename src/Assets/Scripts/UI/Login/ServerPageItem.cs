/*
 * A page button in the server panel: it remembers its zone and page index, and when clicked it
 * plays the click sound and asks the login form to switch to that page.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Login
{
    public class ServerPageItem : MonoBehaviour
    {
        [SerializeField]
        private Text _serverPageText;

        private int _zoneIndex;

        private int _pageIndex;

        public void Init(int zoneIndex, int pageIndex, string pageName)
        {
            _zoneIndex = zoneIndex;
            _pageIndex = pageIndex;
            _serverPageText.text = pageName;
        }

        public void OnClick()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
            UILoginForm.Instance.ChangeServerPage(_zoneIndex, _pageIndex);
        }
    }
}
