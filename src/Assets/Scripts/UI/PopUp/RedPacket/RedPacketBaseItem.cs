/*
 * One red packet entry. Init shows its greeting and one of three state markers. A click turns off
 * the parent form's touch, then either claims the packet, when it is claimable and not past its
 * end time, or asks for its details; a claim also ends with a details request, whose reply
 * restores touch and opens the info form. Recycle clears the data and form, so late replies check
 * for that.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 红包（系统红包）：显示祝福语和状态，点击领取或查看详情
    /// </summary>
    public class RedPacketBaseItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Text _sendWordText;

        /// <summary>
        /// 可领取
        /// </summary>
        [SerializeField]
        private GameObject _canOpenGameObject;

        /// <summary>
        /// 已领取
        /// </summary>
        [SerializeField]
        private GameObject _openedGameObject;

        /// <summary>
        /// 已领完或过期
        /// </summary>
        [SerializeField]
        private GameObject _overGameObject;

        protected RedPacketData _data;

        private BaseForm _parentForm;

        /// <summary>
        /// The id and form of the last claim, saved because Recycle may clear _data and _parentForm
        /// before the claim's reply comes back.
        /// </summary>
        private long _recieveId;

        private BaseForm _recieveForm;

        public RedPacketType Type
        {
            get { return _data == null ? RedPacketType.System : _data.Type; }
        }

        public virtual void Init(RedPacketData data, BaseForm parentForm)
        {
            _data = data;
            _parentForm = parentForm;
            gameObject.SetActive(true);
            _sendWordText.text = data.SendWord;
            _canOpenGameObject.SetActive(data.State == 0);
            _openedGameObject.SetActive(data.State == 1);
            _overGameObject.SetActive(data.State == 2);
        }

        public void Recycle()
        {
            _data = null;
            _parentForm = null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_data == null)
            {
                return;
            }
            _parentForm.DisableFormTouch();
            // OverTime is in seconds: a packet ending 30 seconds from now gives 30 > 0 and is
            // claimed, while one already past only gets its details.
            if (_data.State == 0 && (GameConst.UnixTimeStampToDateTime(_data.OverTime) - DateTime.Now).TotalSeconds > 0)
            {
                _recieveId = _data.Id;
                _recieveForm = _parentForm;
                ConnectServer.Instance.GetRedPacketRecieve(_data.Id, RecieveBack);
            }
            else
            {
                ConnectServer.Instance.GetRedPacketInfo(_data.Id, InfoBack);
            }
        }

        private void RecieveBack(int code, JsonData jsonData)
        {
            // The saved id is read instead of _data, which may be null by now.
            long id = _recieveId;
            if (code == 0)
            {
                if (jsonData != null && jsonData.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                }
                MonoBehaviourSingleton<RedPacketManager>.Instance.RecievePacket(id);
            }
            else
            {
                ErrorCode.RedPacketErrorTips(code);
                MonoBehaviourSingleton<RedPacketManager>.Instance.RecieveOverPacket(id);
            }
            // If the item was recycled meanwhile, InfoBack will return early, so touch is turned
            // back on here on the saved form.
            if (_parentForm == null && _recieveForm != null)
            {
                _recieveForm.EnableFormTouch();
            }
            // Details are fetched after every claim, whether it succeeded or failed.
            ConnectServer.Instance.GetRedPacketInfo(id, InfoBack);
        }

        private void InfoBack(int code, JsonData jsonData)
        {
            // A recycled item drops the details reply.
            if (_parentForm == null)
            {
                return;
            }
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.RedPacketErrorTips(code);
                return;
            }
            // When the entry sits in a UIRedPacketTypeForm, that form is closed before the info
            // form opens.
            UIRedPacketTypeForm typeForm = _parentForm as UIRedPacketTypeForm;
            if (typeForm != null)
            {
                typeForm.CloseSelf();
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketInfoForm, jsonData);
        }
    }
}
