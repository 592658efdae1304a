/*
 * Shows the guild list to a player who has no guild, plus a countdown before they may join again.
 * Showing the form requests the full list unless one is cached and the rows are not a search
 * result. The server reply fills a pool of GuildBar rows and, when it carries a quit timestamp,
 * starts a once-per-second countdown through InvokeRepeating. A search replaces the rows with its
 * matches and sets a flag so that the next show reloads the full list. Each request disables form
 * touch, and each callback re-enables it before anything else, even on error.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UINoGuildForm : BaseForm
    {
        [Space(5)] [SerializeField] Transform _guildListParent;
        [SerializeField] GridLayoutGroup _gridLayoutList;
        [SerializeField] ScrollRect _scorllRectList;

        /// <summary>
        /// InitGuildList reads _guildItems[i] for every child index, so this list must hold one row
        /// per child of _guildListParent, in child order; Init seeds it with this template row.
        /// </summary>
        [SerializeField] GuildBar guildItem;
        [SerializeField] GameObject NoGuild;
        [SerializeField] Text _guildCDTime;
        [SerializeField] InputField _guildSearchName;
        /// <summary>
        /// Remaining cooldown in seconds; CheckGuildCdTime writes it directly, and every other
        /// write goes through GuildFrezzTime so the label updates.
        /// </summary>
        int _guildFrezzTime = 0;
        /// <summary>
        /// Unix timestamp from the "t" field of the list reply; zero or less means there is no
        /// cooldown to count.
        /// </summary>
        long _quitGuildTime;

        /// <summary>
        /// Last full list from the server; while it is null, the next show reloads the list.
        /// </summary>
        JsonData guildListJsonData;
        List<GuildBar> _guildItems = new List<GuildBar>();
        /// <summary>
        /// True after a successful search has replaced the rows, so CheckRefreshGuildList fetches
        /// the full list again.
        /// </summary>
        bool _searchData = false;

        public override void Init()
        {
            base.Init();
            _guildItems.Add(guildItem);
            guildListJsonData = null;
        }

        /// <summary>
        /// The setter clamps negatives to zero, stops the countdown and hides the label at zero. It
        /// formats as hours, minutes and seconds from one hour up: 3725 shows 01:02:05, while 125
        /// shows 02:05.
        /// </summary>
        int GuildFrezzTime
        {
            set
            {
                _guildFrezzTime = value;
                if (_guildFrezzTime <= 0)
                {
                    _guildFrezzTime = 0;

                    CancelGuildFrezzTimeCount();
                }

                _guildCDTime.gameObject.SetActive(_guildFrezzTime > 0);

                if (_guildFrezzTime >= 3600)
                {
                    _guildCDTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _guildFrezzTime / 3600,
                        _guildFrezzTime % 3600 / 60, _guildFrezzTime % 60);
                }
                else
                {
                    _guildCDTime.text = string.Format("{0:D2}:{1:D2}", _guildFrezzTime / 60, _guildFrezzTime % 60);
                }
            }
            get { return _guildFrezzTime; }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            CheckRefreshGuildList();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Search":
                    string searchName = _guildSearchName.text;
                    if (string.IsNullOrEmpty(searchName))
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.
                            Tip_One(GameConst.StringInputNotEmpty, true);
                        break;
                    }

                    // Only ASCII letters, digits and characters in the pattern's Unicode range
                    // pass; anything else, including spaces, gives an error tip and sends no
                    // request.
                    if (Regex.IsMatch(searchName, "^[a-zA-Z0-9\u4e00-\u9fa5]+$"))
                    {
                        // Touch stays disabled until SearchGuildServerBack runs.
                        DisableFormTouch();
                        ConnectServer.Instance.GetGuildSearch(ConnectServer.Instance.UrlEncode(searchName),
                            SearchGuildServerBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.
                            Tip_One(GameConst.StringInputErrCharacter, true);
                    }

                    break;
                case "Refresh":
                    RefreshList();
                    break;
                case "Create":
                    ShowForm(UIFormId.UICreateGuild);
                    break;
                case "Close":
                    CloseForm();
                    break;
                default:
                    break;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            CancelGuildFrezzTimeCount();
        }

        void CheckRefreshGuildList()
        {
            // The cached list is reused only while the rows still show it; the cooldown is still
            // recomputed, because time has passed while the form was hidden.
            if (guildListJsonData == null || _searchData)
            {
                RefreshList();
            }
            else
            {
                CheckGuildCdTime();
            }
        }

        void GetGuildListBack(int code, JsonData jsonData)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }

            // Runs on every successful list reply, before the reply's fields are read.
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.QuitGuild();
            if (jsonData.Keys.Contains("d"))
            {
                guildListJsonData = jsonData["d"];
                ShowGuildList(jsonData["d"]);
            }

            // The cooldown is recomputed only when the reply includes "t"; otherwise the previous
            // timestamp stays.
            if (jsonData.Keys.Contains("t"))
            {
                _quitGuildTime = long.Parse(jsonData["t"].ToString());
                CheckGuildCdTime();
            }

            _searchData = false;
        }

        void ShowGuildList(JsonData jsonData)
        {
            // A null or empty list hides the scroll view and shows the NoGuild panel instead.
            if (jsonData == null || (jsonData != null && jsonData.Count == 0))
            {
                CheckGuildListShow(false);
                return;
            }

            CheckGuildListShow(true);
            InitGuildList(jsonData);
        }

        void InitGuildList(JsonData jsonData)
        {
            int dataCount = jsonData.Count;
            // The pool only grows; rows beyond dataCount are hidden below rather than destroyed,
            // so it keeps as many rows as the largest list seen.
            int diffCount = dataCount - _guildListParent.childCount;
            if (diffCount > 0)
            {
                for (int i = 0; i < diffCount; i++)
                {
                    _guildItems.Add(Instantiate(guildItem, _guildListParent));
                }
            }

            for (int i = 0; i < _guildListParent.childCount; i++)
            {
                GuildBar itemTrans = _guildItems[i];
                itemTrans.gameObject.SetActive(i < dataCount);
                if (i < dataCount)
                {
                    itemTrans.Init(jsonData[i]);
                }
            }

            // Content height covers at least six rows: 3 guilds with cell height 100 and spacing
            // 10 give 6 × 110 = 660, while 10 guilds give 1100.
            _gridLayoutList.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                Mathf.Max(6, dataCount) * (_gridLayoutList.cellSize.y + _gridLayoutList.spacing.y));

            _scorllRectList.enabled = true;
            // Setting 1 scrolls to the top, so a new list starts at its first row.
            _scorllRectList.verticalNormalizedPosition = 1;
        }

        void CheckGuildListShow(bool show)
        {
            _guildListParent.gameObject.SetActive(show);
            _scorllRectList.gameObject.SetActive(show);
            NoGuild.SetActive(!show);
        }

        void CheckGuildCdTime()
        {
            if (_quitGuildTime > 0)
            {
                // Remaining seconds = configured freeze length plus the negative seconds elapsed
                // since quitting; 86400 configured and a quit 3600 s ago give 82800, and an end
                // already past clamps to 0.
                var t = GameConfig.GuildFrezzTime +
                        (int) (GameConst.UnixTimeStampToDateTime(_quitGuildTime) - System.DateTime.Now).TotalSeconds;
                _guildFrezzTime = t > 0 ? t : 0;
                // Cancelling first stops two countdowns from running at once and taking two
                // seconds per tick.
                CancelGuildFrezzTimeCount();
                // The backing field was set without the setter, so this first tick at delay 0 is
                // what shows the label; it also takes one second off, so the first value shown is
                // one lower.
                InvokeRepeating("GuildFrezzTimeCount", 0, 1);
            }
            else
            {
                // Goes through the setter, so the label hides and any running countdown stops.
                GuildFrezzTime = 0;
            }
        }

        void GuildFrezzTimeCount()
        {
            GuildFrezzTime -= 1;
        }

        void CancelGuildFrezzTimeCount()
        {
            CancelInvoke("GuildFrezzTimeCount");
        }

        void SearchGuildServerBack(int code, JsonData data)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }

            // An empty result only shows a tip and leaves the current rows; _searchData is still
            // set, so the next show reloads the full list.
            if (data.Count > 0)
            {
                CheckGuildListShow(true);
                InitGuildList(data);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotFindTargetGuild, true);
            }

            _searchData = true;
        }

        void RefreshList()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildList(GetGuildListBack);
        }
    }
}
