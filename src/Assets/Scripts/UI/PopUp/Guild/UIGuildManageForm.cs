/*
 * Lets a guild manager act on one member picked from the member list. OnFormShow takes the
 * member's uid, name and GuildTittle from its parameters and shows the matching title. Appoint,
 * Demote and Transfer send a target GuildTittle through ChangePlace; Kick and Check send their own
 * requests. A successful place change or kick closes this form and tells UIMemberListForm to
 * refresh. Check opens the user view with the returned data.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    /// <summary>
    /// 管理成员（成员列表中管理员点击成员）：任命副会长、降为成员、转让会长、请出公会、查看信息
    /// </summary>
    public class UIGuildManageForm : BaseForm
    {
        [SerializeField] private Text _playerNameText;
        [SerializeField] private Text _placeText;

        private long _uid;
        private GuildTittle _tittle;
        private GuildTittle _place;

        private GuildData guildData
        {
            get { return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData; }
        }

        private UIMemberListForm MemberForm
        {
            // Fetched from UIManager each time it is used, never cached.
            get { return (UIMemberListForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMemberListForm); }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param must hold [uid, name, title]. The uid goes through Convert, so any numeric
            // boxed type works. The title must unbox as a GuildTittle or its int.
            _uid = System.Convert.ToInt64(param[0]);
            _playerNameText.text = (string)param[1];
            _tittle = (GuildTittle)param[2];
            // Only Chairman and ViceChairman get their own titles; every other value, None
            // included, shows the member title.
            _placeText.text = _tittle == GuildTittle.Chairman ? GameConst.StringGuildChairmanTitle
                : _tittle == GuildTittle.ViceChairman ? GameConst.StringGuildViceChairmanTitle : GameConst.StringGuildMemberTitle;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Appoint":
                    ChangePlace(GuildTittle.ViceChairman);
                    break;
                case "Demote":
                    ChangePlace(GuildTittle.Normal);
                    break;
                case "Transfer":
                    ChangePlace(GuildTittle.Chairman);
                    break;
                case "Kick":
                    DisableFormTouch();
                    ConnectServer.Instance.GetGuildKick(_uid, KickServerBack);
                    break;
                case "Check":
                    DisableFormTouch();
                    ConnectServer.Instance.GetOtherUsetData(_uid, UserDataServerBack);
                    break;
            }
        }

        private void ChangePlace(GuildTittle place)
        {
            // Remembered so PlaceServerBack can pass the new title to the member list. The server
            // receives the enum's number.
            _place = place;
            DisableFormTouch();
            ConnectServer.Instance.GetGuildMemberManage(_uid, (int)place, PlaceServerBack);
        }

        private void PlaceServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            CloseForm();
            MemberForm.RefreshGuildPlaceChange(_place);
        }

        private void KickServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            // The kick answer is not read, so the local member count drops by one, and the member
            // list is refreshed without a place.
            guildData.GuildNumber--;
            CloseForm();
            MemberForm.RefreshGuildPlaceChange();
        }

        private void UserDataServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code == 0)
            {
                ShowForm(UIFormId.UIUserCheckForm, data);
            }
            else
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
        }
    }
}
