/*
 * Runs three scrolling notice banners: a server notice list, a player notice feed and guild battle
 * logs. Start schedules the first list and player requests. Each server callback builds its banner
 * from a prefab the first time data arrives, then schedules the next request, waiting ten times
 * longer while the game reports sleep. Guild notices start only after CheckGuildNoticeList is
 * called, and then repeat on their own timer. The class listens to the UI manager's show and hide
 * events and turns the list and guild banners' canvases on or off according to which forms are
 * open.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.Notice
{
    public class NoticeControl : MonoBehaviourSingleton<NoticeControl>
    {
        //公告列表刷新时间
        private const int ListTime = 180;
        //玩家更新公告时间
        private const int PlayerTime = 60;
        //工会公告时间
        private const int GuildListTime = 180;

        [Space(5)]
        public GameObject NoticeLisItem;
        public GameObject NoticePlayerItem;
        [Space(5)]
        public GameObject GuildNoticeItem;

        //移动公告的速度
        public float MoveSpeed = 90;
        //Image组件窗体透明度变化的速度
        public float AplhaSpeed = 0.05f;
        /// <summary>
        /// This is set once a list banner has been created, and cleared only when its reference
        /// turns out to be null.
        /// </summary>
        [HideInInspector]
        public bool HaveListItem = false;
        [HideInInspector]
        public bool HavePlayerItem = false;
        //是否可以显示公告
        public bool IsCanShowList = true;

        /// <summary>
        /// _noticeList and _noticePlayer are separate instances of the same form type, one for each
        /// banner.
        /// </summary>
        private UINoticeListForm _noticeList;
        private UINoticeListForm _noticePlayer;

        /// <summary>
        /// Resets the flags, sends the first player request after 2 seconds and the first list
        /// request after 5 seconds, and hooks the form show and hide events so banner visibility
        /// follows the UI.
        /// </summary>
        private void Start()
        {
            IsCanShowList = true;
            HaveListItem=false;
            HavePlayerItem=false;
            Invoke("ShowNoticeList", 5f);
            Invoke("ShowNoticePlayer", 2f);
            InitGuildNotice = false;
            IsCanShowGuildNotice = true;
            HaveGuildNoticeItem = false;
            UIManager.Instance.OnFormShow += CheckNoticeShowUi;
            UIManager.Instance.OnFormHide += CheckNoticeShowUi;
        }

        /// <summary>
        /// These forms allow the list banner: it shows only while GetPopUpShowForm finds at least
        /// one of them.
        /// </summary>
        private readonly UIFormId[] _noticeFormId = {
            UIFormId.UIMainForm,UIFormId.UIMenuForm,UIFormId.UIOfflineRewardForm,
            UIFormId.UIOnlineRewardForm,UIFormId.UIRoleForm,UIFormId.UIIntensityForm,
             UIFormId.UIWingForm,UIFormId.UISkillForm,UIFormId.UIInventoryForm,UIFormId.UIArtifactForm,
            UIFormId.UITaskForm,UIFormId.UISignForm,UIFormId.UIMonthCardForm,UIFormId.UIActivityForm,UIFormId.UIRiftEnterForm,UIFormId.UIRankHeadForm,UIFormId.UIMailForm
        };

        /// <summary>
        /// These forms hide the list banner whenever one of them exists and reports IsDiscover,
        /// overriding _noticeFormId.
        /// </summary>
        private readonly UIFormId[] _hideNormalFormIds =  { UIFormId.UIShopForm
        };

        /// <summary>
        /// Runs on every form show or hide; when the shop check returns early, guild banner
        /// visibility is not updated.
        /// </summary>
        private void CheckNoticeShowUi(UIFormId formId)
        {
            for (int i = 0; i < _hideNormalFormIds.Length; i++)
            {
                var form = UIManager.Instance.GetForm(_hideNormalFormIds[i]);
                if (form!=null&&form.IsDiscover)
                {
                    CheckShowNoticeList(false);
                    return;
                }
            }
            CheckShowNoticeList(CheckShowInPop(formId));
            CheckGuildNoitceShow(formId);
        }

        private readonly UIFormId[] _guildNoticeFormId =
        {
            UIFormId.UIGuildMapForm
        };

        private void CheckGuildNoitceShow(UIFormId formId)
        {
            for (int i = 0; i < _guildNoticeFormId.Length; i++)
            {
                var form = UIManager.Instance.GetForm(_guildNoticeFormId[i]);
                if (form!=null)
                {
                    // The guild banner follows whether the guild map form's canvas is enabled.
                    CheckShowGuildNoticeList(form.FormCanvas.enabled);
                }
            }
           
        }

        private bool CheckShowInPop(UIFormId formId)
        {
            for (int i = 0; i < _noticeFormId.Length; i++)
            {
                if (UIManager.Instance.GetPopUpShowForm(_noticeFormId[i]) != null)
                {
                    return true;
                }
            }
            return false;

        }

        public void InvokShowNoticeList()
        {
            // The delay comes from GameConfig and is ten times longer while GameManager reports
            // sleep, so a configured 60 becomes 600 seconds.
            Invoke("ShowNoticeList", GameManager.Instance.IsSleep ? GameConfig.GetNoticeListTime * 10 : GameConfig.GetNoticeListTime);
        }

        public void InvokShowNoticePlayer()
        {
            Invoke("ShowNoticePlayer", GameManager.Instance.IsSleep ? GameConfig.GetNoticePlayerTime * 10 : GameConfig.GetNoticePlayerTime);
        }

        //显示公告
        private void CheckShowNoticeList(bool show)
        {
            IsCanShowList = show;
            // Only a banner that is scrolling has its canvas switched now; otherwise only the flag
            // is stored.
            if (_noticeList != null && _noticeList.Move)
            {
                _noticeList.TransForCanvas.enabled = IsCanShowList;
            }
        }

        //显示公告
        private void CheckShowGuildNoticeList(bool show)
        {
            IsCanShowGuildNotice = show;
            if (_guildNoticeForm != null && _guildNoticeForm.Move)
            {
                _guildNoticeForm.TransForCanvas.enabled = IsCanShowGuildNotice;
            }
        }

        //显示公告


        private void ShowNoticeList()
        {
            ConnectServer.Instance.GetNoticeList(GetNoticeListBack);
        }

        /// <summary>
        /// On success the list is shown when data is present and the next request is scheduled.
        /// Code 815 is logged and requests stop. Any other code retries after 2 seconds.
        /// </summary>
        private void GetNoticeListBack(int code, JsonData jsonStr)
        {
            switch (code)
            {
                case ErrorCode.ERROR_SUCCESS:
                    if (jsonStr != null)
                    {
                        InitNoticeList(jsonStr);
                    }
                    InvokShowNoticeList();
                    break;
                case 815:
                    Debug.LogError(code);
                    break;
                default:
                    Invoke("ShowNoticeList", 2f);
                    Debug.Log(code);
                    break;
            }
        }

        private void InitNoticeList(JsonData jsonStr)
        {
            // Creates the banner from the prefab under this object with the prefab's scale and
            // name, at local zero, and with sizeDelta zero.
            if (!HaveListItem)
            {
                Transform item = Instantiate(NoticeLisItem, transform).transform;
                item.localScale = NoticeLisItem.transform.localScale;
                item.name = NoticeLisItem.name;
                item.localPosition = GameConst.Vector3Zero;
                RectTransform re = item.GetComponent<RectTransform>();
                re.sizeDelta = Vector2.zero;
                _noticeList = item.GetComponent<UINoticeListForm>();
                _noticeList.ShowNoticeList(jsonStr);
                HaveListItem = true;
            }
            else if (_noticeList != null)
            {
                _noticeList.ShowNoticeList(jsonStr);
            }
            else
            {
                // The flag says a banner exists but the reference is null, so the flag is cleared
                // and the method calls itself again to rebuild the banner.
                HaveListItem = false;
                InitNoticeList(jsonStr);
            }
        }


        /// <summary>
        /// Guards CheckGuildNoticeList so that the guild cycle is started only once.
        /// </summary>
        private bool InitGuildNotice = false;
        [HideInInspector]
        public bool HaveGuildNoticeItem = false;
        public bool IsCanShowGuildNotice = true;
        private UIGuildNoticeForm _guildNoticeForm;
        /// <summary>
        /// 检查是否该输出工会信息
        /// </summary>
        public void CheckGuildNoticeList()
        {
            // Only the first call schedules the guild banner, 3 seconds later; after that
            // InitGuildNoticeList keeps rescheduling itself.
            if (!InitGuildNotice)
            {
                InitGuildNotice = true;
                Invoke("InitGuildNoticeList", 3);
            }
        }

        private void InvokGuildNotice()
        {
            Invoke("InitGuildNoticeList", GameManager.Instance.IsSleep ? GameConfig.GetGuildNiticeTime * 10 : GameConfig.GetGuildNiticeTime);
        }

        private void InitGuildNoticeList()
        {
            if (!HaveGuildNoticeItem)
            {
                Transform item = Instantiate(GuildNoticeItem, transform).transform;
                item.localScale = GuildNoticeItem.transform.localScale;
                item.name = GuildNoticeItem.name;
                item.localPosition = GameConst.Vector3Zero;
                RectTransform re = item.GetComponent<RectTransform>();
                re.sizeDelta = Vector2.zero;
                _guildNoticeForm = item.GetComponent<UIGuildNoticeForm>();
                _guildNoticeForm.ShowGuildNotice();
                HaveGuildNoticeItem = true;
            }
            else if (_guildNoticeForm != null)
            {
                _guildNoticeForm.ShowGuildNotice();
            }
            else
            {
                HaveGuildNoticeItem = false;
                InitGuildNoticeList();
            }
            // Schedules the next run after each run, whether or not any logs were found.
            InvokGuildNotice();
        }


        private void InitNoticePlayer(JsonData jsonStr)
        {
            if (!HavePlayerItem)
            {
                Transform item = Instantiate(NoticePlayerItem, transform).transform;
                item.localScale = NoticePlayerItem.transform.localScale;
                item.name = NoticePlayerItem.name;
                item.localPosition = GameConst.Vector3Zero;
                RectTransform re = item.GetComponent<RectTransform>();
                re.sizeDelta = Vector2.zero;
                _noticePlayer = item.GetComponent<UINoticeListForm>();
                _noticePlayer.ShowNoticePlayer(jsonStr);
                HavePlayerItem = true;
            }
            else if (_noticePlayer != null)
            {
                _noticePlayer.ShowNoticePlayer(jsonStr);
            }
            else
            {
                HavePlayerItem = false;
                InitNoticePlayer(jsonStr);
            }
        }

        private void ShowNoticePlayer()
        {
            ConnectServer.Instance.GetNoticePlayer(GetNoticePlayerBack);
        }

        private void GetNoticePlayerBack(int code, JsonData jsonStr)
        {
            switch (code)
            {
                case ErrorCode.ERROR_SUCCESS:
                    // Player notices need a non-empty array; an empty success just waits for the
                    // next request.
                    if (jsonStr != null && jsonStr.Count > 0)
                    {
                        InitNoticePlayer(jsonStr);
                    }
                    InvokShowNoticePlayer();
                    break;
                // Codes 801 and 815 show an error tip and stop requests; other failures retry
                // after 2 seconds.
                case 801:
                case 815:
                    ErrorCode.ErrorTip(code);
                    break;
                default:
                    Invoke("ShowNoticePlayer", 2f);
                    Debug.Log(code);
                    break;
            }

        }
    }
}
