/*
 * Shows one player row in the guild member or application list. InitGuildItemBar fills the row
 * from a positional JSON array, and the isApply flag chooses between apply mode (Agree/Refuse) and
 * check mode (view or kick). Each click that reaches the server first disables touch on the cached
 * UIMemberListForm, and every server callback turns touch back on before it does anything else.
 * Init must run before any click, because it sets _uid and caches uiMemberForm. Agreeing or
 * refusing hides the row once the reply arrives; a successful agree also adds one to the shared
 * guild member count.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildItemBar : MonoBehaviour
    {
        //////////////////////////////////////////////////////
        //          Temp
        /// /////////////////////////////////////////////////
        [HideInInspector]
        public int _uid;

        ////////////////////////////////////////////////////
        //          BtnObj
        ////////////////////////////////////////////////////

        [Space(5)]
        [SerializeField]
        GameObject applyButtonGameObject;

        /// <summary>
        /// Shown in check mode only, that is when isApply is false.
        /// </summary>
        [SerializeField]
        GameObject checkButtonGameObject;

        /// <summary>
        /// Shown to non-leaders, but never on the local player's own row.
        /// </summary>
        [SerializeField]
        GameObject checkMemberButton;

        /// <summary>
        /// Shown only when ShowKickButton gets true, and never on the local player's own row.
        /// </summary>
        [SerializeField]
        GameObject kickMemberButton;

        ////////////////////////////////////////////////////
        //          GameObject
        ////////////////////////////////////////////////////

        [Space(5)]
        [SerializeField]
        UnityEngine.UI.Text _OnLineTimeText;

        ////////////////////////////////////////////////////
        //          Head
        ////////////////////////////////////////////////////

        // VIP
        
       
        private bool showVip = true;
        /// <summary>
        /// Shown only when the VIP level in element 3 is above zero.
        /// </summary>
        [Space(5)]
        [SerializeField]
        GameObject _vipGameObject;

        // Hero头像及边框
        [SerializeField]
        AsynchronousImage _heroIcon;

        [SerializeField]
        AsynchronousImage _heroFrameImage;

        [SerializeField]
        Image _monthCardImage;

        ////////////////////////////////////////////////////
        //          Text
        ////////////////////////////////////////////////////

        // VIP数字
        [Space(5)]
        [SerializeField]
        Text _vipLevelText;

        // 等级
        [SerializeField]
        Text _levelText;

        // 玩家名字
        [SerializeField]
        Text _nameInfoText;
        
        // 联盟战斗力
        [SerializeField]
        Text _combotPowerText;

        /// <summary>
        /// Looked up at the end of InitGuildItemBar. The touch toggles and the refresh calls in the
        /// callbacks depend on it.
        /// </summary>
        private UIMemberListForm uiMemberForm;

        /// <summary>
        /// Read from DataManager on each access, so the row always sees the current shared guild
        /// data.
        /// </summary>
        private GuildData guildData { get { return DataManager.Instance.PlayerData.GuildData; } }

        [HideInInspector]
        public GuildTittle Tittle;

        [HideInInspector]
        public int Contribution;

        /// <summary>
        /// Holds the agree or refuse choice until GetGuildAgreeBack runs, because the server
        /// callback does not carry it.
        /// </summary>
        private bool _agree;

        /// <summary>
        /// Expected element order: 0 uid, 1 level, 2 name, 3 VIP level, 4 the id that both the
        /// avatar and the frame are derived from, 5 combat power, 6 month-card expiry array, 7 Unix
        /// timestamp for last online. The kick button starts hidden; calling ShowKickButton(true)
        /// afterwards swaps the check button for it.
        /// </summary>
        public void InitGuildItemBar(JsonData jsonData, bool isApply)
        {
            this.gameObject.SetActive(true);

            applyButtonGameObject.SetActive(isApply);
            checkButtonGameObject.SetActive(!isApply);
            _OnLineTimeText.gameObject.SetActive(!isApply);
            _uid = (int)jsonData[0];
            _levelText.text = DataManager.Instance.PlayerData.GetPlayerLevelText(int.Parse(jsonData[1].ToString()));
            _nameInfoText.text = jsonData[2].ToString();
            showVip = (int)jsonData[3] > 0;
            _vipLevelText.text = jsonData[3].ToString();
            _vipGameObject.SetActive(showVip);

            _heroIcon.SetImage(SetHeadConfig.Get(DataManager.Instance.PlayerData.GetPlayerAvatarId((int)jsonData[4])).Icon);
            _heroFrameImage.SetImage(SetHeadBoxConfig.Get(DataManager.Instance.PlayerData.GetPlayerFrameId((int)jsonData[4])).Icon);
            _combotPowerText.text = jsonData[5].ToString();
            CheckMonthCard(jsonData[6], _monthCardImage);
            CheckOnLineTime(jsonData[7]);
            ShowKickButton(false);
            uiMemberForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMemberListForm).GetComponent<UIMemberListForm>();
        }

        /// <summary>
        /// 会长显示踢出按钮
        /// </summary>
        public void ShowKickButton(bool isLeader)
        {
            // Comparing _uid with ServerData.gameUseID keeps both buttons off the local player's
            // own row, whatever isLeader is.
            checkMemberButton.SetActive(!isLeader && _uid != ServerData.gameUseID);
            kickMemberButton.SetActive(isLeader && _uid != ServerData.gameUseID);
        }

        private void CheckOnLineTime(JsonData jsonData)
        {
            // Elapsed time is now minus the last-online timestamp. Every unit is truncated to an
            // int, and the largest non-zero unit wins. For example, 90 minutes gives TotalDays 0
            // and TotalHours 1, so the hour string is formatted with 1.
            TimeSpan result = DateTime.Now - GameConst.UnixTimeStampToDateTime(long.Parse(jsonData.ToString()));
            if ((int)result.TotalSeconds > 0)
            {
                if ((int)result.TotalDays > 0)
                {
                    _OnLineTimeText.text = string.Format(GameConst.StringGuildOutLineDay, (int)result.TotalDays);
                }
                else if ((int)result.TotalHours > 0)
                {
                    _OnLineTimeText.text = string.Format(GameConst.StringGuildOutLineHour, (int)result.TotalHours);
                }
                else if ((int)result.TotalMinutes > 0)
                {
                    _OnLineTimeText.text = string.Format(GameConst.StringGuildOutLineMinute, (int)result.TotalMinutes);
                }
                else
                {
                    // Less than one whole minute counts as online.
                    _OnLineTimeText.text = GameConst.StringGuildOnLine;
                }
            }
            else
            {
                // Zero or negative elapsed time (a timestamp in the future) also counts as online.
                _OnLineTimeText.text = GameConst.StringGuildOnLine;
            }
        }

        private void CheckMonthCard(JsonData cardJson, Image monthCard)
        {
            // Ends as one plus the position of the last entry whose value is greater than today's
            // converted time. For [past, future, past] it is 2. If no entry qualifies it stays 0
            // and the badge is hidden.
            int index = 0;
            if (cardJson != null)
            {
                monthCard.gameObject.SetActive(true);
                if (cardJson.Count > 0)
                {
                    // Each entry is parsed from its JSON text as a long and compared against this
                    // int.
                    int today = GameConst.SwitchUTCTime(DateTime.Now);
                    for (int i = 0; i < cardJson.Count; i++)
                    {
                        if (long.Parse(cardJson[i].ToJson()) > today)
                        {
                            index = i + 1;
                        }
                    }

                    if (index <= cardJson.Count && index > 0)
                    {
                        // The sprite is picked by the 1-based index, so a later qualifying entry
                        // takes precedence over an earlier one.
                        monthCard.sprite = SpriteManager.Instance.GetMonthCardSprite(index);
                    }
                    else
                    {
                        monthCard.gameObject.SetActive(false);
                    }
                }
                else
                {
                    monthCard.gameObject.SetActive(false);
                }
            }
            else
            {
                monthCard.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Dispatches on the name of the clicked GameObject. Any other name does nothing.
        /// </summary>
        public void OnClick(GameObject button)
        {
            switch (button.name)
            {
                case "Agree":
                    // Agreeing goes ahead only while the current member count is below the member
                    // cap for the guild's level in GuildUpgradeConfig; otherwise only the "full"
                    // tip is shown.
                    if (guildData.GuildNumber < GuildUpgradeConfig.Get(guildData.GuildLv).member)
                    {
                        CheckAgreeInFo(_uid, true);
                    }
                    else
                    {
                        TipControl.Instance.Tip_One(GameConst.StringGuildNumMax);
                    }
                    break;
                case "Refuse":
                    CheckAgreeInFo(_uid, false);
                    break;
                case "Kick":
                    CheckKickGuild();
                    break;
                case "Check":
                    CheckMemberInFo();
                    break;
            }
        }

        private void CheckMemberInFo()
        {
            uiMemberForm.DisableFormTouch();
            ConnectServer.Instance.GetOtherUsetData(_uid, GetUserDataBack);
        }

        private void GetUserDataBack(int code, JsonData jsonStr)
        {
            // Touch is re-enabled before the code is checked, so the form never stays locked, even
            // on failure.
            uiMemberForm.EnableFormTouch();
            switch (code)
            {
                case 0:
                    // A success code with null data is reported to the player as an info error.
                    if (jsonStr != null)
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIUserCheckForm, jsonStr);
                    }
                    else
                    {
                        TipControl.Instance.Tip_One(GameConst.StringGetPlayerInfoErr);
                    }
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        private void CheckKickGuild()
        {
            uiMemberForm.DisableFormTouch();
            ConnectServer.Instance.GetGuildKick(_uid, GetGuildKickBack);
        }

        private void GetGuildKickBack(int code, JsonData jsonData)
        {
            uiMemberForm.EnableFormTouch();
            switch (code)
            {
                case 0:
                    // After a successful kick only this row is hidden. Local guild data is left
                    // unchanged here.
                    this.gameObject.SetActive(false);
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        private void CheckAgreeInFo(long playerId, bool agree)
        {
            uiMemberForm.DisableFormTouch();
            // Stored before the request so the callback knows which choice was sent.
            _agree = agree;
            ConnectServer.Instance.GetGuildAgree(playerId, agree ? 1 : 0, GetGuildAgreeBack);
        }

        private void GetGuildAgreeBack(int code, JsonData jsonData)
        {
            uiMemberForm.EnableFormTouch();
            // The row is hidden and the red dot is refreshed whatever the result code is. Failures
            // show a guild error tip as well.
            this.gameObject.SetActive(false);
            uiMemberForm.RefreshApplyRedDot();
            switch (code)
            {
                case 0:
                    if (_agree)
                    {
                        // The local member count goes up only for a successful agree, which keeps
                        // the cap check in OnClick in step without a reload.
                        guildData.GuildNumber++;
                        uiMemberForm.ShowGuildMemberInFo();
                    }
                    break;
                default:
                    ErrorCode.GuildOperateErrorTips(code);
                    break;
            }
        }
    }
}
