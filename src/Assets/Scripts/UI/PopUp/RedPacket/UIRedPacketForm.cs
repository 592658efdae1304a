/*
 * Shows three tabs of red packet data selected by _pageToggles: index 0 is all packets from
 * RedPacketManager, index 1 is the player's own packets fetched by GetRedPacketList, and index 2
 * is the claim log plus send/receive totals. Both packet lists are paged six entries at a time
 * into pooled item views that are reused by position and rebuilt only when the packet type at that
 * slot changes. Tabs 1 and 2 fetch from the server only when their NeedRefresh flag is set, and
 * show their panel after the data arrives. While the form is shown it subscribes to
 * RefreshPacketDatas, which marks both tabs stale and redraws any tab that is open.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.General;
    using Assets.Scripts.UI.Base;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIRedPacketForm : BaseFormWithHelp
    {
        [SerializeField]
        private GameObject _allPacketLeftBtn;
        [SerializeField]
        private GameObject _allPacketRightBtn;
        [SerializeField]
        private Text _allPacketCurrentPage;
        [SerializeField]
        private Transform _allPacketParent;
        [SerializeField]
        private GameObject _myPacketLeftBtn;
        [SerializeField]
        private GameObject _myPacketRightBtn;
        [SerializeField]
        private Text _myPacketCurrentPage;
        [SerializeField]
        private Transform _myPacketParent;
        [SerializeField]
        private Toggle[] _pageToggles;
        [SerializeField]
        private GameObject[] _pagePanel;
        [SerializeField]
        private RedPacketBaseItem _systemRedPacketItem;
        [SerializeField]
        private RedPacketNormalItem _worldRedPacketItem;
        [SerializeField]
        private RedPacketNormalItem _guildRedPacketItem;
        [SerializeField]
        private GameObject _noRedPacket;
        /// <summary>
        /// Zero-based page indexes for the all-packets and my-packets lists.
        /// </summary>
        private int allCurrentPage;
        private int myCurrentPage;
        private const int packetNumAvgPage = 6;
        /// <summary>
        /// Tab 1 and tab 2 refetch only while these are true. They are set on show and on
        /// RefreshRedPacketState, and cleared after a successful load.
        /// </summary>
        private bool myRedPacketNeedRefresh = true;
        private bool recordtNeedRefresh = true;
        private List<RedPacketBaseItem> allRedPacketItems = new List<RedPacketBaseItem>(9);
        private List<RedPacketBaseItem> myRedPacketItems = new List<RedPacketBaseItem>(9);
        /// <summary>
        /// Scratch list holding the current page's slice, shared by both lists and cleared before
        /// each use.
        /// </summary>
        private List<RedPacketData> tempDatas = new List<RedPacketData>(9);
        private List<RedPacketData> myRedPacketDatas = new List<RedPacketData>();
        [SerializeField]
        private Text _totalSendWorldCount;
        [SerializeField]
        private Text _totalSendWorldMoney;
        [SerializeField]
        private Text _totalSendGuildCount;
        [SerializeField]
        private Text _totalSendGuildMoney;
        [SerializeField]
        private Text _totalRecieveMoney;
        [SerializeField]
        private Text _luckyCount;
        [SerializeField]
        private Transform _recordParent;
        [SerializeField]
        private RedPacketLogItem _logItem;
        [SerializeField]
        private GameObject _noLog;
        private List<RedPacketLogItem> redPacketLogItems = new List<RedPacketLogItem>();

        public override void Init()
        {
            base.Init();
            for (int i = 0; i < this._pageToggles.Length; i++)
            {
                this._pageToggles[i].onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnToggleValueChange));
            }
            // The scene template is the first pooled log row, so the pool never instantiates a
            // copy for index 0.
            this.redPacketLogItems.Add(this._logItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Pages reset to the first page on every show.
            this.allCurrentPage = this.myCurrentPage = 0;
            this.RefreshAllPacketPage();
            // The handler is also called directly, because setting isOn to a value it already has
            // does not raise onValueChanged.
            this._pageToggles[0].isOn = true;
            this.OnToggleValueChange(true);
            this.myRedPacketNeedRefresh = this.recordtNeedRefresh = true;
            MonoBehaviourSingleton<RedPacketManager>.Instance.RefreshPacketDatas += new Action(this.RefreshRedPacket);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < this.allRedPacketItems.Count; i++)
            {
                this.allRedPacketItems[i].Recycle();
            }
            for (int j = 0; j < this.myRedPacketItems.Count; j++)
            {
                this.myRedPacketItems[j].Recycle();
            }
            // Removing a new delegate works because delegates compare equal by target and method,
            // so this undoes the subscription made in OnFormShow.
            MonoBehaviourSingleton<RedPacketManager>.Instance.RefreshPacketDatas -= new Action(this.RefreshRedPacket);
        }

        /// <summary>
        /// Each switch raises this for the toggle turned off and the one turned on, so only the
        /// true call acts. The panel switch for tabs 1 and 2 can wait for a server reply, so the
        /// old panel stays until then.
        /// </summary>
        private void OnToggleValueChange(bool flag)
        {
            if (flag)
            {
                if (this._pageToggles[1].isOn)
                {
                    this.RefreshMyPacketPage();
                }
                else if (this._pageToggles[2].isOn)
                {
                    this.RefreshRecords();
                }
                else
                {
                    this.SetPanelVisible();
                }
            }
        }

        /// <summary>
        /// Shows the panel whose index matches the toggle that is on; the two arrays are paired by
        /// index.
        /// </summary>
        private void SetPanelVisible()
        {
            for (int i = 0; i < this._pageToggles.Length; i++)
            {
                this._pagePanel[i].SetActive(this._pageToggles[i].isOn);
            }
        }

        /// <summary>
        /// Page count is ceil(count / 6); for example, 13 packets give 3 pages. The current page is
        /// only clamped from above, to count − 1 pages, or 0 when there are none. Page 2 of 13
        /// copies indices 12 up to min(18, 13) = 13, so one item.
        /// </summary>
        public void RefreshAllPacketPage()
        {
            int count = MonoBehaviourSingleton<RedPacketManager>.Instance.AllPacketDatas.Count;
            int a = Mathf.CeilToInt((float) (count / 6f));
            this.allCurrentPage = Mathf.Min(this.allCurrentPage, Mathf.Max(a - 1, 0));
            this._noRedPacket.SetActive(a <= 0);
            // With no packets, the first pass only asks the manager to load data. After the
            // manager has loaded once, the buttons are hidden and an empty list is passed so every
            // pooled item is hidden.
            if (a <= 0)
            {
                if (!MonoBehaviourSingleton<RedPacketManager>.Instance.IsRequred)
                {
                    MonoBehaviourSingleton<RedPacketManager>.Instance.RequestPacketDatas();
                }
                else
                {
                    this._allPacketLeftBtn.SetActive(false);
                    this._allPacketRightBtn.SetActive(false);
                    this._allPacketCurrentPage.gameObject.SetActive(false);
                    this.tempDatas.Clear();
                    this.RefrshPacketPage(this.tempDatas, this._allPacketParent, this.allRedPacketItems);
                }
            }
            else
            {
                this.tempDatas.Clear();
                int num3 = ((this.allCurrentPage + 1) * 6) > count ? count : ((this.allCurrentPage + 1) * 6);
                int index = this.allCurrentPage * 6;
                while (index < num3)
                {
                    this.tempDatas.Add(MonoBehaviourSingleton<RedPacketManager>.Instance.AllPacketDatas[index]);
                    index++;
                }
                this.RefrshPacketPage(this.tempDatas, this._allPacketParent, this.allRedPacketItems);
                // The 1 selects the all-packets buttons and page label in SetBtnVisible.
                this.SetBtnVisible(1, a);
            }
        }

        private void RefreshMyPacketPage()
        {
            if (this.myRedPacketNeedRefresh)
            {
                base.DisableFormTouch();
                // Touch stays disabled until MyPacketDatasServerBack runs; the 2 passed here is
                // the list kind asked of the server.
                ConnectServer.Instance.GetRedPacketList(2, new Action<int, JsonData>(this.MyPacketDatasServerBack));
            }
            else
            {
                this.SetPanelVisible();
            }
        }

        private void MyPacketDatasServerBack(int code, JsonData data)
        {
            base.EnableFormTouch();
            if (code == 0)
            {
                // The flag is cleared only on success, so after an error the next visit to the tab
                // fetches again.
                this.myRedPacketNeedRefresh = false;
                // The server data is parsed into myRedPacketDatas, which RefreshMyRedPacket then
                // pages.
                MonoBehaviourSingleton<RedPacketManager>.Instance.AnalysisServerData(data, this.myRedPacketDatas);
                this.RefreshMyRedPacket();
            }
            else
            {
                ErrorCode.RedPacketErrorTips(code);
            }
        }

        /// <summary>
        /// Uses the same six-per-page paging as RefreshAllPacketPage, but over the locally held
        /// myRedPacketDatas. It always ends by showing the panel, which is what makes tab 1 visible
        /// after a fetch.
        /// </summary>
        private void RefreshMyRedPacket()
        {
            int count = this.myRedPacketDatas.Count;
            int a = Mathf.CeilToInt((float) (count / 6f));
            this.myCurrentPage = Mathf.Min(this.myCurrentPage, Mathf.Max(a - 1, 0));
            if (a <= 0)
            {
                this._myPacketLeftBtn.SetActive(false);
                this._myPacketRightBtn.SetActive(false);
                this._myPacketCurrentPage.gameObject.SetActive(false);
            }
            else
            {
                this.tempDatas.Clear();
                int num3 = ((this.myCurrentPage + 1) * 6) > count ? count : ((this.myCurrentPage + 1) * 6);
                int index = this.myCurrentPage * 6;
                while (index < num3)
                {
                    this.tempDatas.Add(this.myRedPacketDatas[index]);
                    index++;
                }
                this.RefrshPacketPage(this.tempDatas, this._myPacketParent, this.myRedPacketItems);
                this.SetBtnVisible(2, a);
            }
            this.SetPanelVisible();
        }

        private void SetBtnVisible(int type, int totalPage)
        {
            if (type == 1)
            {
                this.SetBtnVisible(totalPage, this.allCurrentPage, this._allPacketLeftBtn, this._allPacketRightBtn, this._allPacketCurrentPage);
            }
            else
            {
                this.SetBtnVisible(totalPage, this.myCurrentPage, this._myPacketLeftBtn, this._myPacketRightBtn, this._myPacketCurrentPage);
            }
        }

        /// <summary>
        /// The left button shows after page 0 and the right before the last page. The label is
        /// one-based, for example "2/3" for currentPage 1 of 3.
        /// </summary>
        private void SetBtnVisible(int totalPage, int currentPage, GameObject left, GameObject right, Text pageText)
        {
            left.SetActive(currentPage > 0);
            right.SetActive(currentPage < (totalPage - 1));
            pageText.gameObject.SetActive(true);
            pageText.text = (currentPage + 1) + "/" + totalPage;
        }

        /// <summary>
        /// Slot i is created when the pool is short, or destroyed and recreated when its view type
        /// differs from datas[i].Type, then initialised with this form. Slots past the data count
        /// are hidden and kept for later pages.
        /// </summary>
        private void RefrshPacketPage(List<RedPacketData> datas, Transform parent, List<RedPacketBaseItem> items)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (items.Count <= i)
                {
                    this.InstantiateItem(datas[i].Type, parent, items, i);
                }
                else if (items[i].Type != datas[i].Type)
                {
                    RedPacketBaseItem item = items[i];
                    items.Remove(item);
                    UnityEngine.Object.Destroy(item.gameObject);
                    this.InstantiateItem(datas[i].Type, parent, items, i);
                }
                items[i].Init(datas[i], this);
            }
            for (int j = datas.Count; j < items.Count; j++)
            {
                items[j].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The new view is inserted at index and given the same sibling index, so layout order
        /// matches list order.
        /// </summary>
        private void InstantiateItem(RedPacketType type, Transform parent, List<RedPacketBaseItem> items, int index)
        {
            RedPacketBaseItem item = new RedPacketBaseItem();
            switch (type)
            {
                case RedPacketType.System:
                    items.Insert(index, item = UnityEngine.Object.Instantiate<RedPacketBaseItem>(this._systemRedPacketItem, parent));
                    break;

                case RedPacketType.Word:
                    items.Insert(index, item = UnityEngine.Object.Instantiate<RedPacketNormalItem>(this._worldRedPacketItem, parent));
                    break;

                case RedPacketType.Guild:
                    items.Insert(index, item = UnityEngine.Object.Instantiate<RedPacketNormalItem>(this._guildRedPacketItem, parent));
                    break;
            }
            if (item != null)
            {
                item.transform.SetSiblingIndex(index);
            }
        }

        private void RefreshRecords()
        {
            if (this.recordtNeedRefresh)
            {
                base.DisableFormTouch();
                // Records and history load as a chain: this request, then GetRedPacketHistory from
                // its callback.
                ConnectServer.Instance.GetRedPacketRecord(new Action<int, JsonData>(this.RedPacketRecordServerBack));
            }
            else
            {
                this.SetPanelVisible();
            }
        }

        private void RedPacketRecordServerBack(int code, JsonData data)
        {
            base.EnableFormTouch();
            if (code == 0)
            {
                int i;
                // Grows the row pool to the record count, hides extra rows, then fills the rows in
                // order.
                for (i = this.redPacketLogItems.Count; i < data.Count; i++)
                {
                    this.redPacketLogItems.Add(UnityEngine.Object.Instantiate<RedPacketLogItem>(this._logItem, this._recordParent));
                }
                for (i = data.Count; i < this.redPacketLogItems.Count; i++)
                {
                    this.redPacketLogItems[i].gameObject.SetActive(false);
                }
                for (i = 0; i < data.Count; i++)
                {
                    this.redPacketLogItems[i].Init(data[i]);
                }
                this._noLog.SetActive(data.Count <= 0);
                // Touch is disabled again for the chained history request, because EnableFormTouch
                // ran at the top of this callback.
                base.DisableFormTouch();
                ConnectServer.Instance.GetRedPacketHistory(new Action<int, JsonData>(this.RedPacketHistoryBack));
            }
            else
            {
                ErrorCode.RedPacketErrorTips(code);
            }
        }

        /// <summary>
        /// Reads six positional values: world send count and money, guild send count and money,
        /// total received and lucky count. The records panel shows and the tab is marked loaded
        /// only here, so a failure in either request makes the next visit load both again.
        /// </summary>
        private void RedPacketHistoryBack(int code, JsonData data)
        {
            base.EnableFormTouch();
            if (code == 0)
            {
                this._totalSendWorldCount.text = data[0].ToString();
                this._totalSendWorldMoney.text = data[1].ToString();
                this._totalSendGuildCount.text = data[2].ToString();
                this._totalSendGuildMoney.text = data[3].ToString();
                this._totalRecieveMoney.text = data[4].ToString();
                this._luckyCount.text = data[5].ToString();
                this.SetPanelVisible();
                this.recordtNeedRefresh = false;
            }
            else
            {
                ErrorCode.RedPacketErrorTips(code);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            string name = button.name;
            switch (name)
            {
                case "Close":
                    base.CloseForm();
                    break;

                case "AllLeft":
                    // No bounds check here; the arrow is only active when a move is possible, and
                    // RefreshAllPacketPage clamps the upper end.
                    this.allCurrentPage--;
                    this.RefreshAllPacketPage();
                    break;

                case "AllRight":
                    this.allCurrentPage++;
                    this.RefreshAllPacketPage();
                    break;

                case "MyLeft":
                    this.myCurrentPage--;
                    this.RefreshMyRedPacket();
                    break;

                case "MyRight":
                    this.myCurrentPage++;
                    this.RefreshMyRedPacket();
                    break;

                case "RedPacket":
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketCreateForm, new object[0]);
                    break;
            }
        }

        /// <summary>
        /// Marks both server tabs stale. When one of them is open, it is reloaded at once by
        /// rerunning the toggle handler.
        /// </summary>
        private void RefreshRedPacketState()
        {
            this.myRedPacketNeedRefresh = this.recordtNeedRefresh = true;
            if (this._pageToggles[1].isOn || this._pageToggles[2].isOn)
            {
                this.OnToggleValueChange(true);
            }
        }

        /// <summary>
        /// Handler for RedPacketManager.RefreshPacketDatas: redraws the all-packets page from the
        /// manager data, then handles the server-backed tabs.
        /// </summary>
        public void RefreshRedPacket()
        {
            this.RefreshAllPacketPage();
            this.RefreshRedPacketState();
        }
    }
}
