/*
 * A selectable blessing line: Init stores its id and owning form and shows its config text, and a
 * pointer click reports the id back to that form.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 发红包时可选的一条祝福语，点击选用
    /// </summary>
    public class RedPacketMessageItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Text _messageText;

        private int _messageId;

        private UIRedPacketMessageForm _parentForm;

        public void Init(int messageId, UIRedPacketMessageForm parentForm)
        {
            _messageId = messageId;
            _parentForm = parentForm;
            gameObject.SetActive(true);
            _messageText.text = RedBagMsgConfig.Get(messageId).Name;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Init must run first, since the owning form is only set there.
            _parentForm.ChangeSendWords(_messageId);
        }
    }
}
