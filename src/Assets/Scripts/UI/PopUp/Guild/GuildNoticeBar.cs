/*
 * Shows one selectable guild notice template, looked up by id in GuildNoticeConfig. The parent
 * form's formIndex decides what a click does. When it is 0 the choice is sent to the server first,
 * and the parent is told only after a success code. Any other value hands the id straight to the
 * parent with no request. Init must run before OnClick, because it sets both the id and the
 * parent.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildNoticeBar : MonoBehaviour
    {
        [SerializeField]
        Text _noticeContent;

        private int _noticeId;
        private UIGuildNoticeForm _parentForm;

        public void Init(int noticeId, UIGuildNoticeForm parent)
        {
            _noticeId = noticeId;
            _parentForm = parent;
            _noticeContent.text = GuildNoticeConfig.Get(noticeId).Desc;
        }

        public void OnClick()
        {
            if (_parentForm.formIndex == 0)
            {
                _parentForm.DisableFormTouch();
                // The id is sent as a string. Touch stays disabled until ChangeNoticeServerBack
                // runs.
                ConnectServer.Instance.GetGuildChangeNotice(_noticeId.ToString(), ChangeNoticeServerBack);
            }
            else
            {
                _parentForm.ChangeNoticeSuccess(_noticeId);
            }
        }

        private void ChangeNoticeServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            switch (code)
            {
                case 0:
                    _parentForm.ChangeNoticeSuccess(_noticeId);
                    break;
                // A failure is only logged; the parent is not notified, so the notice it shows
                // does not change.
                default:
                    Debug.LogError("change guild notice failed,code = " + code);
                    break;
            }
        }
    }
}
