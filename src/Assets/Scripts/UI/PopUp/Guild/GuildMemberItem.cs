/*
 * Shows one row of the guild member list from a positional JSON array. It fills in the avatar, the
 * VIP and month-card badges, the title and the contribution, then registers the player's uid, name
 * and title with the parent UIMemberListForm. A click opens the management form for admins, or
 * else asks the server for the player's profile and shows it. Building a vice-chairman row also
 * adds one to the shared admin count in GuildData.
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
    public class GuildMemberItem : MonoBehaviour
    {
        //////////////////////////////////////////////////////
        //          Temp
        ////////////////////////////////////////////////////
        [HideInInspector]
        public int _uid;

        ////////////////////////////////////////////////////
        //          Button
        ////////////////////////////////////////////////////

        [Space(5)]
        [SerializeField]
        GameObject _moreButtonGameObject;

        ////////////////////////////////////////////////////
        //          GameObject
        ////////////////////////////////////////////////////

        [Space(5)]
        [SerializeField]
        Text _OnLineTimeText;

        ////////////////////////////////////////////////////
        //          Head
        ////////////////////////////////////////////////////

        // VIP
      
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

        // 贡献
        [SerializeField]
        Text _contributionText;

        // 职位
        [SerializeField]
        Text _placeText;

        /// <summary>
        /// Every label gets the same text, which depends on whether the local player is an admin.
        /// </summary>
        [SerializeField]
        Text[] _actionText;

        /// <summary>
        /// Kept so the management form and the parent form can receive the name without reading the
        /// JSON again.
        /// </summary>
        private string _playerName;
        private GuildTittle _tittle;

        private GuildData guildData { get { return DataManager.Instance.PlayerData.GuildData; } }
        private UIMemberListForm _parentForm;

        /// <summary>
        /// Expected element order: 0 uid, 1 level, 2 name, 3 VIP, 4 avatar/frame source, 5 combat
        /// power, 6 month-card array, 7 online text, 9 contribution, 10 title as an int cast to
        /// GuildTittle. The parent form is cached on the first call only.
        /// </summary>
        public void InitGuildMember(JsonData jsonData)
        {
            this.gameObject.SetActive(true);
            if (_parentForm == null)
            {
                _parentForm = (UIMemberListForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMemberListForm);
            }

            _uid = (int)jsonData[0];
            _levelText.text = DataManager.Instance.PlayerData.GetPlayerLevelText(int.Parse(jsonData[1].ToString()));
            _nameInfoText.text = _playerName = jsonData[2].ToString();
            _vipGameObject.SetActive((int)jsonData[3] > 0);
            _vipLevelText.text = jsonData[3].ToString();
            _heroIcon.SetImage(SetHeadConfig.Get(DataManager.Instance.PlayerData.GetPlayerAvatarId((int)jsonData[4])).Icon);
            _heroFrameImage.SetImage(SetHeadBoxConfig.Get(DataManager.Instance.PlayerData.GetPlayerFrameId((int)jsonData[4])).Icon);
            _combotPowerText.text = jsonData[5].ToString();
            CheckMonthCard(jsonData[6], _monthCardImage);
            CheckOnLineTime(jsonData[7]);
            _contributionText.text = jsonData[9].ToString();
            _tittle = (GuildTittle) ((int) jsonData[10]);
            // Must run before UpdateGuildTittle so that the admin count is already updated.
            CheckTittile();
            CheckActionText();
            _parentForm.UpdateGuildTittle(_uid, _playerName, _tittle);
        }

        private void CheckTittile()
        {
            switch (_tittle)
            {
                case GuildTittle.Chairman:
                    _placeText.text = GameConst.StringGuildChairmanTitle;
                    break;
                case GuildTittle.ViceChairman:
                    _placeText.text = GameConst.StringGuildViceChairmanTitle;
                    // Each initialisation of a vice-chairman row adds one to the shared
                    // GuildAddminNum.
                    guildData.GuildAddminNum++;
                    break;
                case GuildTittle.Normal:
                    _placeText.text = GameConst.StringGuildMemberTitle;
                    break;
                default:
                    _placeText.text = GameConst.StringGuildMemberTitle;
                    break;
            }
        }

        private void CheckActionText()
        {
            for (int i = 0; i < _actionText.Length; i++)
            {
                // Admins see "更多" (more), and the click opens the management form. Everyone else
                // sees "查看" (view), and the click shows the profile.
                _actionText[i].text = guildData.IsAddmin ? "更多" : "查看";
            }
        }

        private void CheckMonthCard(JsonData cardJson, Image monthCard)
        {
            int index = 0;
            // A null array hides the badge. An empty array skips the loop and leaves index at 0,
            // which also hides it. The badge uses the 1-based position of the last entry later
            // than today, so [past, future] gives 2.
            if (cardJson != null)
            {
                monthCard.gameObject.SetActive(true);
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

        private void CheckOnLineTime(JsonData jsonData)
        {
            // Shows element 7 as raw text, with no time conversion.
            _OnLineTimeText.text = jsonData.ToString();
        }

        public void OnClick(GameObject go)
        {
            switch (go.name)
            {
                // Only a button named "Agree" reacts. Here it opens the menu rather than approving
                // anything.
                case "Agree":
                    ShowMuneForm();
                    break;
            }
        }

        public void ShowMuneForm()
        {
            if (guildData.IsAddmin)
            {
                // Admins get the management form with the uid, name and title captured at init,
                // and no server call is made.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildManageForm, _uid, _playerName, _tittle);
            }
            else
            {
                _parentForm.DisableFormTouch();
                ConnectServer.Instance.GetOtherUsetData(_uid, GetUserDataBack);
            }
        }

        private void GetUserDataBack(int code, JsonData data)
        {
            // Touch is restored before the result is checked. Non-zero codes are dropped without a
            // message.
            _parentForm.EnableFormTouch();
            switch (code)
            {
                case 0:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIUserCheckForm, data);
                    break;
                default:

                    break;
            }
        }
    }
}
