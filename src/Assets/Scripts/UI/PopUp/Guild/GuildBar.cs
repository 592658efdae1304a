/*
 * One row in a guild list for players who have no guild. Init fills the row from a positional JSON
 * array and finds the UINoGuildForm through UIManager. Clicking "Apply" sends a join request
 * unless the guild is full or this row has already applied. While the request is pending, the
 * parent form's touch is disabled, and the callback turns it back on before handling the result. A
 * successful apply is remembered only in this row, and the next Init clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildBar : MonoBehaviour
    {
        [Space(10)]
        [SerializeField]
        private Text _guildNameText;

        [SerializeField]
        private Text _guildManifastoText;

        [SerializeField]
        private Text _guildNumText;

        [SerializeField]
        private Image _guildIcon;

        /// <summary>
        /// Guild id read from index 0 of the JSON and sent with the apply request.
        /// </summary>
        [HideInInspector]
        public int _guildId;

        [SerializeField]
        private Text ButtonText;

        [SerializeField]
        private Text _guildLevelText;

        [SerializeField]
        private Text _chairmanNameText;

        private int _iconId;
        private int _guildLevel;
        private int _guildNumber;
        /// <summary>
        /// The capacity comes from the level's upgrade config, not from the server data.
        /// </summary>
        private int _guildNumberMax;

        private UINoGuildForm _parentForm;
        /// <summary>
        /// Set only by a successful apply callback and cleared by each Init, so a reused row starts
        /// unapplied.
        /// </summary>
        private bool isApplyYet;

        /// <summary>
        /// Expected array layout: 0 id, 1 icon id, 2 name, 3 level, 4 member count, 5 manifesto, 6
        /// chairman name. Indices 0, 1, 3 and 4 must hold ints for the casts to succeed.
        /// </summary>
        public void Init(JsonData barJsonData)
        {
            gameObject.SetActive(true);
            _guildId = (int)barJsonData[0];
            _iconId = (int)barJsonData[1];
            _guildIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(GuildIconConfig.Get(_iconId).Icon);
            _guildNameText.text = (string)barJsonData[2];
            _guildLevel = (int)barJsonData[3];
            _guildNumber = (int)barJsonData[4];
            _guildNumberMax = GuildUpgradeConfig.Get(_guildLevel).member;
            // For example, level 3 with a member limit of 30 and 12 members shows "12/30".
            _guildNumText.text = string.Format("{0}/{1}",_guildNumber,_guildNumberMax);
            // The manifesto text is filled in, but its object stays hidden.
            _guildManifastoText.gameObject.SetActive(false);
            _guildManifastoText.text = (string)barJsonData[5];
            _guildLevelText.text = _guildLevel.ToString();
            _chairmanNameText.text = barJsonData[6].ToString();
            ButtonText.text = GameConst.StringGuildApply;
            isApplyYet = false;
            // The parent form must already exist in UIManager. The "as" cast gives null if the
            // form is some other type.
            _parentForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UINoGuildForm) as UINoGuildForm;
        }

        public void OnClick(GameObject button)
        {
            switch (button.name)
            {
                case "Apply":
                    // The full check uses the counts from the last Init, so a full guild never
                    // sends a request.
                    if (_guildNumber < _guildNumberMax)
                    {
                        if (!isApplyYet)
                        {
                            _parentForm.DisableFormTouch();
                            ConnectServer.Instance.GetGuildApply(_guildId, GetGuildApplyback);
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringHaveAppliedGuild, true);
                        }
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildFullTip, true);
                    }
                    break;
            }
        }

        void GetGuildApplyback(int code, JsonData jsonData)
        {
            // Touch is turned back on first, so it is restored on both the error path and the
            // success path.
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
            }
            else
            {
                isApplyYet = true;
                RefreshButtonStatus();
            }
        }

        void RefreshButtonStatus()
        {
            ButtonText.text = GameConst.StringGuildApplyYet;
        }
    }
}
