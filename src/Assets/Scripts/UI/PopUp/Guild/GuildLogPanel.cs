/*
 * Shows the guild event log as a pool of Text rows cloned from one template. Init adds the
 * template to the pool, and RefreshGuildLogo then asks the server for events and passes the reply
 * to ShowGuildLogo. ShowGuildLogo hides every pooled row, grows the pool to the number of events,
 * and formats each event's config message with its time fields and its parameters. Some parameters
 * are event-specific ids, which are turned into display names from other config tables before
 * formatting.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildLogPanel : MonoBehaviour
    {
        [Space(5)]
        [SerializeField]
        Text GuildLogo;

        [SerializeField]
        Transform GuildLogoParent;
        private UIGuildForm _parentForm;
        /// <summary>
        /// Looks up the UIGuildForm lazily on first use and caches it. Touch toggling and closing
        /// go through it.
        /// </summary>
        private UIGuildForm ParentForm
        {
            get
            {
                if (_parentForm == null)
                {
                    _parentForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIGuildForm) as UIGuildForm;
                }
                return _parentForm;
            }
        }

        /// <summary>
        /// The pool of row Texts. Index i shows event i, so it must hold at least as many entries
        /// as the reply has events.
        /// </summary>
        private List<Text> _guildLogos = new List<Text>();
        /// <summary>
        /// Holds only the config of the event most recently formatted.
        /// </summary>
        private GuildMsgConfig guildMsgConfig;

        /// <summary>
        /// Must be called once before the first refresh; otherwise the pool is empty and the
        /// template never gets reused.
        /// </summary>
        public void Init()
        {
            _guildLogos.Add(GuildLogo);
        }

        /// <summary>
        /// 刷新联盟日志
        /// </summary>
        public void RefreshGuildLogo()
        {
            ParentForm.DisableFormTouch();
            // The first argument, 0, is passed to the server unchanged.
            ConnectServer.Instance.GetGuildEvent(0, GetGuildLogoBack);
        }

        private void GetGuildLogoBack(int code, JsonData jsonData)
        {
            ParentForm.EnableFormTouch();
            switch (code)
            {
                case 0:
                    ShowGuildLogo(jsonData);
                    break;
                // Code 946 is handled on its own: it shows the not-in-guild tip and closes the
                // whole guild form.
                case 946:
                    TipControl.Instance.Tip_One(GameConst.StringNoMemberInGuild);
                    ParentForm.CloseSelf();
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        private void ShowGuildLogo(JsonData jsonData)
        {
            for (int i = 0; i < _guildLogos.Count; i++)
            {
                _guildLogos[i].gameObject.SetActive(false);
            }

            if (jsonData != null && jsonData.Count > 0)
            {
                int childCount = GuildLogoParent.childCount;
                // New clones equal events minus the current children of the parent. For example, 5
                // events and 2 children create 3 clones. This relies on the pool and the parent's
                // children staying the same size; when there are fewer events the difference is
                // negative and nothing is created.
                int num = jsonData.Count - childCount;
                for (int i = 0; i < num; i++)
                {
                    _guildLogos.Add(Instantiate(GuildLogo, GuildLogoParent));
                }

                for (int i = 0; i < jsonData.Count; i++)
                {
                    var t = _guildLogos[i];
                    t.gameObject.SetActive(true);
                    // Each event is [message id, parameter array, Unix timestamp].
                    int id = (int)jsonData[i][0];
                    guildMsgConfig = GuildMsgConfig.Get(id);
                    var time = long.Parse(jsonData[i][2].ToString());
                    var dateTime = GameConst.UnixTimeStampToDateTime(time);
                    // The first four slots hold month, day, hour and minute, so the message format
                    // uses {0}–{3} for the time and {4} onwards for the parameters. Two parameters
                    // give a length of 6.
                    string[] argv = new string[jsonData[i][1].Count + 4];

                    //时间
                    argv[0] = dateTime.Month.ToString();
                    argv[1] = dateTime.Day.ToString();
                    argv[2] = dateTime.Hour.ToString();
                    argv[3] = dateTime.Minute.ToString();

                    //文本参数
                    for (int j = 4; j < argv.Length; j++)
                    {
                        //副本id处理
                        if (j - 4 == 0 && (id == 12 || id == 13))
                        {
                            // For events 12 and 13, the first parameter is a GuildDungeonConfig
                            // id, which is shown as the name of that dungeon's boss monster.
                            argv[j] = MonsterConfig.Get(GuildDungeonConfig.Get((int)jsonData[i][1][j - 4]).BossId).MonsterName;
                            continue;
                        }
                        if (j - 4 == 1)
                        {
                            // For events 9, 10, 11 and 26, the second parameter is an id that is
                            // replaced with the name from the matching config table. Other events
                            // show it as raw text.
                            switch (id)
                            {
                                case 9:
                                    argv[j] = GuildTributeConfig.Get((int)jsonData[i][1][j - 4]).Name;
                                    break;
                                case 10:
                                    argv[j] = GuildSkillConfig.Get((int)jsonData[i][1][j - 4]).Name;
                                    break;
                                case 11:
                                    argv[j] = GuildDungeonConfig.Get((int)jsonData[i][1][j - 4]).Name;
                                    break;
                                case 26:
                                    argv[j] = ItemTokenConfig.Get((int)jsonData[i][1][j - 4]).ItemName;
                                    break;
                                default:
                                    argv[j] = jsonData[i][1][j - 4].ToString();
                                    break;
                            }
                        }
                        else
                        {
                            argv[j] = jsonData[i][1][j - 4].ToString();
                        }
                    }

                    t.text = string.Format(guildMsgConfig.Msg, argv);
                }
            }

            // The panel is activated even when there are no events, in which case every row stays
            // hidden.
            this.gameObject.SetActive(true);
        }
    }
}
