/*
 * Shows the guild member list popup and the player actions tied to it: viewing join applications,
 * leaving the guild and, for the leader, dismissing it. OnFormShow takes the guild id from
 * param[0], asks the server for the member list and syncs the application red dot from the shared
 * GuildData. Each server call disables touch, and its callback re-enables it; on a non-zero code
 * the callback shows an error tip and closes the form. GuildData, read through the guildData
 * property, is shared player state, so title, leader name, admin count and application flags
 * changed here are seen outside this form.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Event;
using System;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIMemberListForm : BaseForm
    {
        [Space(5f)]
        [SerializeField]
        private Transform _guildApplyParent;
        [SerializeField]
        private GuildItemBar guildItemBar;
        [SerializeField]
        private GameObject _noApplyGameObject;
        [SerializeField]
        private GameObject _applyCancelBtn;
        [SerializeField]
        private GameObject _applyComfirmBtn;
        [SerializeField]
        private GameObject _applyRedDot;

        [Space(5f)]
        [SerializeField]
        private Transform _guildMemberParent;
        [SerializeField]
        private GuildMemberItem _memberItem;

        [SerializeField]
        private GameObject _guildMemberPanel;
        [SerializeField]
        private GameObject _guildApplPanel;
        [SerializeField]
        private GameObject _showApplyButton;
        [SerializeField]
        private Text _exitButtonText;
        [SerializeField]
        private Text _memberNumText;
        private int _guildId;

        /// <summary>
        /// Member and application row pools. Each starts with its serialized template row, added in
        /// Init.
        /// </summary>
        private List<GuildMemberItem> _memberItems = new List<GuildMemberItem>();
        private List<GuildItemBar> _guildBarItems = new List<GuildItemBar>();
       
        private GuildData guildData{ get { return DataManager.Instance.PlayerData.GuildData; } }

        /// <summary>
        /// Write-only. It changes HasApply and the dot only when the player is an admin and the
        /// value differs from the dot's current state. For non-admins, any assignment is ignored.
        /// </summary>
        public bool ApplyRedDot
        {
            set
            {
                if (guildData.IsAddmin && _applyRedDot.activeSelf != value)
                {
                    guildData.HasApply = value;
                    _applyRedDot.SetActive(value);
                }
            }
        }


        /// <summary>
        /// Keeps GuildData in step with a title change. The player's own title is stored only if
        /// the uid is theirs, and whoever becomes Chairman is recorded as leader by name.
        /// </summary>
        public void UpdateGuildTittle(long uid, string playerName, GuildTittle tittle)
        {
            if (uid == ServerData.gameUseID)
            {
                guildData.GuildTittle = tittle;
            }
            if (tittle == GuildTittle.Chairman)
            {
                guildData.GuildLeader = playerName;
            }
        }


        public override void Init()
        {
            base.Init();
            _memberItems.Add(_memberItem);
            _guildBarItems.Add(guildItemBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _guildId = (int)param[0];
            ShowGuildMemberInFo();
            // Set after the request is sent, from the cached flag rather than from the server
            // reply.
            ApplyRedDot = guildData.HasApply;
        }

        public void ShowGuildMemberInFo()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildMember(_guildId, GuildListType.GuildMember, GetGuildMemberBack);
        }

        private void GetGuildMemberBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
                return;
            }
            ShowGuildMemberList(jsonData);
        }

        void RefreshNum()
        {
            // Shows the current member count over the capacity for the guild's level, for example
            // "18/30".
            _memberNumText.text = guildData.GuildNumber + "/" + GuildUpgradeConfig.Get(guildData.GuildLv).member;
        }

        /// <summary>
        /// 显示公会成员
        /// </summary>
        /// <param name="jsonData"></param>
        void ShowGuildMemberList(JsonData jsonData)
        {
            if (null != jsonData && jsonData.Count > 0)
            {
                // The admin count is reset to 0 each time the list is rebuilt from server data.
                guildData.GuildAddminNum = 0;
                _guildMemberParent.gameObject.SetActive(true);
                var itemCount = _guildMemberParent.childCount;
                var dataCount = jsonData.Count;
                // Creates only the missing rows, hides the rows beyond the data, then activates
                // and fills the first dataCount rows in data order.
                for (int i = itemCount; i < dataCount; i++)
                {
                    _memberItems.Add(Instantiate(_memberItem, _guildMemberParent));
                }
                for (int i = dataCount; i < _memberItems.Count; i++)
                {
                    _memberItems[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < dataCount; i++)
                {
                    var member = _memberItems[i];
                    member.gameObject.SetActive(true);
                    member.InitGuildMember(jsonData[i]);
                }
            }
            else
            {
                // An empty or null reply hides the whole member container, but button permissions
                // and the count are still refreshed below.
                _guildMemberParent.gameObject.SetActive(false);
            }
            CheckButtonPower();
            RefreshNum();
        }
        /// <summary>
        /// 显示公会申请
        /// </summary>
        void ShowGuildApplyInFo()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildMember(_guildId, GuildListType.GuildApply, GetGuildApplyBack);
        }

        private void GetGuildApplyBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
                return;
            }
            ShowGuildApplyList(jsonData);
        }

        void ShowGuildApplyList(JsonData jsonData)
        {
            // The application panel opens even when there are no applications, and shows the
            // no-apply object in that case.
            _guildApplPanel.SetActive(true);
            if (null != jsonData && jsonData.Count > 0)
            {
                _noApplyGameObject.SetActive(false);
                _guildApplyParent.gameObject.SetActive(true);
                var barCount = _guildApplyParent.childCount;
                var dataCount = jsonData.Count;
                // Can be zero or negative when enough bars already exist, in which case no clones
                // are made.
                var barLack = dataCount - barCount;
                for (int i = 0; i < barLack; i++)
                {
                    _guildBarItems.Add(Instantiate(guildItemBar, _guildApplyParent));
                }
                // Iterates the children, not the data. Bars past dataCount are hidden, while
                // earlier bars are filled with application data.
                for (int i = 0; i < _guildApplyParent.childCount; i++)
                {
                    var bar = _guildBarItems[i];
                    if (i < dataCount)
                    {
                        bar.InitGuildItemBar(jsonData[i], true);
                    }
                    else
                    {
                        bar.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                _noApplyGameObject.SetActive(true);
                _guildApplyParent.gameObject.SetActive(false);
            }
            // Assigning OnClick replaces the handler set on the previous open, so the handlers do
            // not pile up. Both buttons only close the panel.
            EventTriggerListener.Get(_applyCancelBtn).OnClick = (go) =>
            {
                _guildApplPanel.SetActive(false);
            };
            EventTriggerListener.Get(_applyComfirmBtn).OnClick = (go) =>
            {
                _guildApplPanel.SetActive(false);
            };
        }

        /// <summary>
        /// 刷新公会职位调整
        /// </summary>
        public void RefreshGuildPlaceChange(GuildTittle place = GuildTittle.None)
        {
            // Re-requests the member list, then adjusts local GuildData right away, without
            // waiting for the reply.
            ShowGuildMemberInFo();
            if (place == GuildTittle.Chairman)
            {
                // When the place is Chairman, the local player's own title drops to Normal, and
                // the buttons are re-checked so leader-only options change.
                guildData.GuildTittle = GuildTittle.Normal;
                CheckButtonPower();
            }
            else if (place == GuildTittle.Normal)
            {
                // Demotion to Normal decrements the admin count, and promotion to ViceChairman
                // increments it.
                guildData.GuildAddminNum--;
            }
            else if (place == GuildTittle.ViceChairman)
            {
                guildData.GuildAddminNum++;
            }
        }

        /// <summary>
        /// 按钮权限控制
        /// </summary>
        void CheckButtonPower()
        {
            // Only admins see the application button. The exit button reads as dismiss for the
            // leader and as leave for everyone else.
            _showApplyButton.SetActive(guildData.IsAddmin);
            _exitButtonText.text = guildData.IsLeader ? GameConst.StringGuildDemiss : GameConst.StringExitGuild;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Guild_Requst":
                    ShowGuildApplyInFo();
                    break;
                case "Exit":
                    CheckGuildExit();
                    break;
            }
        }

        void CheckGuildExit()
        {
            // A leader cannot act while other members remain, so only a tip is shown. A leader
            // alone, or a non-leader, gets a confirmation popup.
            if (guildData.IsLeader && guildData.GuildNumber > 1)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDismissTip, true);
            }
            else
            {
                UIManager.Instance.ShowForm(UIFormId.UITipsPopForm, 
                    guildData.IsLeader ? GameConst.StringTipGuildDemissConfirm : GameConst.StringTipGuildExitConfirm, 
                    GameConst.StringConfirm,
                    GameConst.StringCancel,
                    new Action(() =>
                {
                    // IsLeader is checked again when Confirm is pressed, choosing between
                    // dismissing the guild and leaving it.
                    if (guildData.IsLeader)
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetGuildDismiss(GetGuildDismissBack);
                    }
                    else
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetGuildExit(GetGuildExitBack);
                    }
                }),
                    null);
            }
        }

        private void GetGuildDismissBack(int code, JsonData jsonData)
        {
            //解散公会
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            // On success the local player's guild data is cleared, and both this form and the main
            // guild form close before the success tip appears.
            DataManager.Instance.PlayerData.QuitGuild();
            CloseForm();
            CloseForm(UIFormId.UIGuildForm);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDemissGuildSuccess, true);
        }
        private void GetGuildExitBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            DataManager.Instance.PlayerData.QuitGuild();
            //退出公会
            CloseForm();
            CloseForm(UIFormId.UIGuildForm);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringExitGuildSuccess, true);
        }

        /// <summary>
        /// Recomputes the red dot from the application rows that are currently active.
        /// </summary>
        public void RefreshApplyRedDot()
        {
            ApplyRedDot = HasApply();
        }

        private bool HasApply()
        {
            // Returns true on the first active child under the application parent, and false if
            // none is active or there are no children.
            for (int i = 0; i < _guildApplyParent.childCount; i++)
            {
                if (_guildApplyParent.GetChild(i).gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
