/*
 * Shows the guild's boxes twenty per page, together with the box log. The log comes from local
 * guild data and is drawn at once. The boxes come from the server and are turned into
 * GuildBoxData, sorted and paged. Only the current page's slice is bound to pooled GuildBox rows.
 * Left and Right step through pages, RemoveBox drops a box and redraws the page, and GuildBoxData
 * orders boxes by remaining time, then config id.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{

    public class UIGuildBoxForm : BaseForm
    {
        [SerializeField]
        private GuildBox _item;

        [SerializeField]
        private Transform _parent;

        [SerializeField]
        private GameObject _leftBtn;
        [SerializeField]
        private GameObject _rightBtn;
        [SerializeField]
        private Text _pageNum;

        [SerializeField]
        private Transform _logParent;

        [SerializeField]
        private GuildBattleDefendLogItem _logItem;

        [SerializeField]
        private GameObject _noBoxes;
        [SerializeField]
        private GameObject _noLogs;

        private int totalPage;
        private int currentPage;
        /// <summary>
        /// Boxes per page.
        /// </summary>
        private const int MaxShowCount = 20;

        List<GuildBox> items = new List<GuildBox>();
        List<GuildBattleDefendLogItem> _logItems = new List<GuildBattleDefendLogItem>();

        /// <summary>
        /// All boxes from the last server reply, kept sorted; _showDatas holds the slice for
        /// currentPage.
        /// </summary>
        List<GuildBoxData> datas = new List<GuildBoxData>();

        List<GuildBoxData> _showDatas = new List<GuildBoxData>();

        private GuildData guildData
        {
            get { return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData; }
        }

        public override void Init()
        {
            base.Init();
            items.Add(_item);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowLogItems();
            DisableFormTouch();
            ConnectServer.Instance.GetGuildBox(guildData.GuildId, GuildBoxServerBack);
        }

        private void ShowLogItems()
        {
            List<GuildBattleLog> logs = guildData.GetGuildBoxLogs();
            // Log rows are pooled: new ones are created only past the pool size, extras are
            // hidden, and the rest are reactivated and bound.
            for (int i = _logItems.Count; i < logs.Count; i++)
            {
                _logItems.Add(Instantiate(_logItem, _logParent));
            }
            for (int i = logs.Count; i < _logItems.Count; i++)
            {
                _logItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < logs.Count; i++)
            {
                _logItems[i].gameObject.SetActive(true);
                _logItems[i].Init(logs[i]);
            }
            _noLogs.SetActive(logs.Count <= 0);
        }

        private void GuildBoxServerBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                datas.Clear();
                for (int i = 0; i < jsonData.Count; i++)
                {
                    datas.Add(new GuildBoxData(jsonData[i]));
                }
                datas.Sort();
                // Always at least one page, even with no boxes; e.g. 45 boxes give ceil(2.25) = 3
                // pages.
                totalPage = Mathf.Max(1,(int)Mathf.Ceil(datas.Count / (float)MaxShowCount));
                currentPage = 0;
                InitCurrentPage();
            }
            else
            {
                ErrorCode.GuildOperateErrorTips(code);
            }

        }

        void GetShowDatas()
        {
            int beginIndex = currentPage * MaxShowCount;
            // endIndex is inclusive: the page's last index, or the last box on a short page. E.g.
            // page 2 of 45 boxes covers 40 to 44, and an empty list gives -1, so nothing is added.
            int endIndex = (datas.Count >= (currentPage + 1) * MaxShowCount) ? (currentPage + 1) * MaxShowCount - 1 : (datas.Count - 1);
            _showDatas.Clear();
            for (int i = beginIndex; i <= endIndex; i++)
            {
                _showDatas.Add(datas[i]);
            }
        }

        private void InitCurrentPage()
        {
            SetBtnVisible();
            GetShowDatas();
            for (int i = items.Count; i < _showDatas.Count; i++)
            {
                items.Add(Instantiate(_item, _parent));
            }
            for (int i = _showDatas.Count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < _showDatas.Count; i++)
            {
                items[i].gameObject.SetActive(true);
                // Each row gets its box's id, config id and times, plus a reference to this form.
                items[i].Init(_showDatas[i].BoxId, _showDatas[i].ConfigId, _showDatas[i].LeftTime, _showDatas[i].OverTime, this, false, ShowType.InventoryUse);
            }
            // The empty marker depends on all boxes, not on the current page.
            _noBoxes.SetActive(datas.Count <= 0);
        }

        /// <summary>
        /// Removes only the first box with that id, then redraws the current page from the updated
        /// list.
        /// </summary>
        public void RemoveBox(int boxId)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].BoxId == boxId)
                {
                    datas.RemoveAt(i);
                    break;
                }
            }
            InitCurrentPage();
        }

        private void SetBtnVisible()
        {
            // Arrows hide on the first and last page, which keeps Left and Right within range; the
            // label is 1-based.
            _leftBtn.SetActive(currentPage > 0);
            _rightBtn.SetActive(currentPage < totalPage - 1);
            _pageNum.text = (currentPage + 1) + "/" + totalPage;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Left":
                    --currentPage;
                    InitCurrentPage();
                    break;
                case "Right":
                    ++currentPage;
                    InitCurrentPage();
                    break;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Recycle();
            }
        }

    }
    public class GuildBoxData : IComparable<GuildBoxData>
    {
        public int BoxId;
        public int ConfigId;
        public int LeftTime;
        public int OverTime;

        public GuildBoxData(JsonData data)
        {
            // Each server row holds box id, config id, left time and over time, in that order.
            BoxId = (int)data[0];
            ConfigId = (int)data[1];
            LeftTime = (int)data[2];
            OverTime = (int)data[3];
        }

        public int CompareTo(GuildBoxData data)
        {
            // Ascending by LeftTime, then by ConfigId; e.g. (30, 2) sorts before (30, 5), which
            // sorts before (60, 1). Equal on both gives 0.
            if (LeftTime > data.LeftTime) return 1;
            else if (LeftTime < data.LeftTime) return -1;
            else if (LeftTime == data.LeftTime)
            {
                if (ConfigId > data.ConfigId) return 1;
                else if (ConfigId < data.ConfigId) return -1;
            }
            return 0;
        }
    }
}
