/*
 * Shows one server as a list row with its name and a status sprite, and hands that row's server to
 * the login form when clicked.
 */
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Login
{
    public class ServerInfoItem : MonoBehaviour
    {
        [SerializeField]
        private Image _serverBarImage;

        [SerializeField]
        private Image _serverStatusImage;

        [SerializeField]
        private Text _serverNameText;

        [SerializeField]
        private GameObject _newServerGameObject;

        private int _serverIndex;

        private ServerInfo _serverInfo;

        public void Init(ServerInfo serverInfo)
        {
            _serverInfo = serverInfo;
            _serverNameText.text = serverInfo.GetServerDiscribe();
            int spriteId = serverInfo.GetSpriteId();
            if (_newServerGameObject)
            {
                // The new-server marker is shown only for sprite ID 0, which ServerInfo gives for
                // a status-0 server whose title is 0, or for a redirect whose target gives 0.
                _newServerGameObject.SetActive(0 == spriteId);
            }
            _serverStatusImage.sprite = UILoginForm.Instance.GetStatusSprite(spriteId);
        }

        public void OnClick()
        {
            UILoginForm.Instance.ChangeCurrentServer(_serverInfo);
        }
    }
}
