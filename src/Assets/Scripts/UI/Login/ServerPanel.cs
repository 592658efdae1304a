/*
 * Drives the server selection panel: a column of zone items headed by a last-login entry, page
 * buttons inserted under the expanded zone, and a grid of up to 20 server rows. Init syncs the
 * zone items with ServerContext and creates the row pool, so Show must run before the click
 * handlers. _expondZoneIndex, _currentZoneIndex and _currentPageIndex carry the selection between
 * calls. Zone index 0 means last login, and zone index i means ZoneKey[i - 1]. Page 0 holds the
 * last block of a zone's servers, listed in reverse order.
 */
using System.Collections.Generic;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Login
{
    public class ServerPanel : MonoBehaviour
    {
        [Space(10f)]
        [SerializeField]
        private ServerZoneItem _serverZoneItem;

        /// <summary>
        /// Rows per page and size of the row pool; page labels and list offsets are all computed in
        /// steps of this value.
        /// </summary>
        private readonly int ServerMaxCount = 20;

        private List<ServerZoneItem> _serverZones;

        [Space(10f)]
        [SerializeField]
        private Transform _pagePool;

        [Space(10f)]
        [SerializeField]
        private ServerPageItem _serverPageItem;

        private List<ServerPageItem> _serverPages;

        /// <summary>
        /// Page buttons parked under _pagePool, reused before new ones are instantiated.
        /// </summary>
        private List<ServerPageItem> _freeServerPages;

        [SerializeField]
        private ScrollRect _pageScrollRect;

        [SerializeField]
        private GridLayoutGroup _pageGridLayoutGroup;

        [Space(10f)]
        [SerializeField]
        private ServerInfoItem _serverInfoItem;

        private List<ServerInfoItem> _serverInfoItems;

        [SerializeField]
        private ScrollRect _infoScrollRect;

        [SerializeField]
        private GridLayoutGroup _infoGridLayoutGroup;

        /// <summary>
        /// Zone whose page buttons are shown; 0 when none is expanded.
        /// </summary>
        private int _expondZoneIndex;

        private int _currentZoneIndex;

        private int _currentPageIndex;

        private ServerContext _serverContext;

        private void Init()
        {
            _serverContext = UseJsonData.Instance._ServerContext;

            // One extra item for the last-login entry at index 0.
            int serverZoneCount = _serverContext.ZoneNameDictionary.Count + 1;
            if (null == _serverZones)
            {
                _serverZones = new List<ServerZoneItem>(serverZoneCount);
                // The scene's template item becomes slot 0, and further slots are clones placed
                // under the same parent.
                _serverZones.Add(_serverZoneItem);
            }

            Transform parent = _serverZoneItem.transform.parent;
            for (int i = _serverZones.Count; i < serverZoneCount; i++)
            {
                _serverZones.Add(Instantiate<ServerZoneItem>(_serverZoneItem, parent));
            }

            if (_serverZones.Count > serverZoneCount)
            {
                // Destroys surplus zone items from the end when the zone count has shrunk since
                // the last Init.
                for (int i = _serverZones.Count; i > serverZoneCount; i--)
                {
                    ServerZoneItem tmpItem = _serverZones[i - 1];
                    _serverZones.RemoveAt(i - 1);
                    Destroy(tmpItem.gameObject);
                }
            }

            _serverZones[0].Init(0, GameConst.StringLastLogin);
            for (int i = 0; i < _serverContext.ZoneKey.Count; i++)
            {
                _serverZones[i + 1].Init(i + 1, _serverContext.ZoneNameDictionary[_serverContext.ZoneKey[i]]);
            }

            if (null == _serverPages)
            {
                _serverPages = new List<ServerPageItem>();
            }

            if (null == _freeServerPages)
            {
                _freeServerPages = new List<ServerPageItem>();
            }

            if (null == _serverInfoItems)
            {
                _serverInfoItems = new List<ServerInfoItem>(ServerMaxCount);
                _serverInfoItems.Add(_serverInfoItem);
            }

            parent = _serverInfoItem.transform.parent;
            // The row pool is filled up to ServerMaxCount once; after that, rows are only toggled
            // and re-initialized.
            for (int i = _serverInfoItems.Count; i < ServerMaxCount; i++)
            {
                _serverInfoItems.Add(Instantiate<ServerInfoItem>(_serverInfoItem, parent));
            }
        }

        private ServerPageItem GetServerPageItem(Transform parentTransform)
        {
            ServerPageItem serverPageItem;
            if (_freeServerPages.Count > 0)
            {
                serverPageItem = _freeServerPages[_freeServerPages.Count - 1];
                _freeServerPages.RemoveAt(_freeServerPages.Count - 1);
            }
            else
            {
                serverPageItem = Instantiate(_serverPageItem);
            }
            // Passing false keeps the item's local layout values instead of preserving its world
            // position under the new parent.
            serverPageItem.transform.SetParent(parentTransform, false);

            return serverPageItem;
        }

        private void RemoveServerPageItem(ServerPageItem serverPageItem)
        {
            serverPageItem.transform.SetParent(_pagePool, false);
            _freeServerPages.Add(serverPageItem);
        }

        public void Show()
        {
            // Every Show starts collapsed, on the last-login list.
            _expondZoneIndex = _currentZoneIndex = _currentPageIndex = 0;
            Init();
            ClearPage();
            OnZoneChange(0);
            gameObject.SetActive(true);

            // With no login history, the first zone is expanded and its first page shown instead
            // of an empty list; the forced rebuild lays the rows out at once.
            if (_serverContext.LoginHistory.Length == 0)
            {
                OnZoneChange(1);
                OnPageChange(1, 0);
                LayoutRebuilder.ForceRebuildLayoutImmediate(_infoGridLayoutGroup.transform as RectTransform);
            }
            else if (_serverContext.ZoneKey.Count == 1)
            {
                // With a single zone, its page buttons are shown right away while the rows keep
                // showing the last-login servers.
                _expondZoneIndex = _currentZoneIndex = 1;
                RefreshServerPage();
            }
        }

        private void RefreshServerPage()
        {
            if (_serverPages.Count > 0)
            {
                for (int i = 0; i < _serverPages.Count; i++)
                {
                    RemoveServerPageItem(_serverPages[i]);
                }
                _serverPages.Clear();
            }
            // _expondZoneIndex must be at least 1 here, because zone index i maps to ZoneKey[i -
            // 1].
            int serverCount = _serverContext.ZoneServer[_serverContext.ZoneKey[_expondZoneIndex - 1]].Count;
            // Ceiling division: 45 servers give (45 + 19) / 20 = 3 pages.
            int pageCount = (serverCount + ServerMaxCount - 1) / ServerMaxCount;
            Transform parent = _serverZoneItem.transform.parent;
            for (int i = 0; i < pageCount; i++)
            {
                _serverPages.Add(GetServerPageItem(parent));
                // Zone items come first among the parent's children, so this puts the pages, in
                // order, right below the expanded zone item.
                _serverPages[i].transform.SetSiblingIndex(_expondZoneIndex + i + 1);
            }
            if (pageCount > 0)
            {
                // Page 0 is labeled from the start of the last block to the total; for example, 45
                // servers give "41-45服".
                _serverPages[0].Init(_expondZoneIndex, 0
                    , ((serverCount + ServerMaxCount - 1) / ServerMaxCount - 1) * ServerMaxCount + 1 + "-" + serverCount + "服");
            }
            for (int i = 1; i < _serverPages.Count; i++)
            {
                // Later pages count down: with 3 pages, page 1 gets 20 and shows "21-40服", and
                // page 2 gets 0 and shows "1-20服".
                int tmpIndex = (_serverPages.Count - 1 - i) * ServerMaxCount;
                _serverPages[i].Init(_expondZoneIndex, i, tmpIndex + 1 + "-" + (tmpIndex + ServerMaxCount) + "服");
            }
            RefreshPageSpace();
        }

        private void RefreshPageSpace()
        {
            _pageScrollRect.verticalNormalizedPosition = 1f;

            // Scrolling is enabled only when the page grid has more than 10 children; the grid
            // height is then set to child count times row pitch.
            if (_pageGridLayoutGroup.transform.childCount > 10)
            {
                _pageScrollRect.enabled = true;
            }
            else
            {
                _pageScrollRect.enabled = false;
            }

            _pageGridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _pageGridLayoutGroup.transform.childCount * (_pageGridLayoutGroup.cellSize.y + _pageGridLayoutGroup.spacing.y));
            LayoutRebuilder.ForceRebuildLayoutImmediate(_serverZoneItem.transform.parent as RectTransform);
        }

        private void RefreshServerList(int zoneIndex)
        {
            int listCount = 0;
            List<ServerInfo> serverList = _serverContext.ZoneServer[_serverContext.ZoneKey[zoneIndex - 1]];
            int serverListCount = serverList.Count;
            // first page
            if (_currentPageIndex == 0)
            {
                // Page 0 shows the remainder block: 45 servers give 45 - (3 - 1) * 20 = 5 rows,
                // while an exact multiple of 20 gives a full 20.
                listCount = serverListCount == 0 ? 0 : serverListCount - ((serverListCount + ServerMaxCount - 1) / ServerMaxCount - 1) * ServerMaxCount;

                for (int i = 0; i < _serverInfoItems.Count; i++)
                {
                    if (i < listCount)
                    {
                        if (!_serverInfoItems[i].gameObject.activeSelf)
                        {
                            _serverInfoItems[i].gameObject.SetActive(true);
                        }
                        // Rows run backwards from the end of the zone list, so with 45 servers
                        // page 0 shows entries 44 down to 40.
                        _serverInfoItems[i].Init(serverList[serverListCount - 1 - i]);
                    }
                    else
                    {
                        _serverInfoItems[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                listCount = ServerMaxCount;
                // End of this page's block: with 45 servers and page 1 this is (3 - 1) * 20 = 40,
                // so the rows show entries 39 down to 20, and page 2 shows 19 down to 0.
                int tmpIndex = ((serverListCount + ServerMaxCount - 1) / ServerMaxCount - _currentPageIndex) * ServerMaxCount;
                for (int i = 0; i < _serverInfoItems.Count; i++)
                {
                    if (!_serverInfoItems[i].gameObject.activeSelf)
                    {
                        _serverInfoItems[i].gameObject.SetActive(true);
                    }
                    _serverInfoItems[i].Init(serverList[tmpIndex - 1 - i]);
                }
            }
            RefreshListItem(listCount);
        }

        private void RefreshListItem(int listCount)
        {
            _infoScrollRect.verticalNormalizedPosition = 1f;
            // The grid is resized only when more than 8 rows need scrolling; at 8 or fewer,
            // scrolling is disabled and the height is left as it is.
            if (listCount > 8)
            {
                _infoScrollRect.enabled = true;
                _infoGridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, listCount * (_infoGridLayoutGroup.cellSize.y + _infoGridLayoutGroup.spacing.y));
            }
            else
            {
                _infoScrollRect.enabled = false;
            }
        }

        public void OnPageChange(int zoneIndex, int pageIndex)
        {
            _currentPageIndex = pageIndex;
            // Without an expanded zone, the page index is stored but the rows are left as they
            // are.
            if (_expondZoneIndex > 0)
            {
                RefreshServerList(zoneIndex);
            }
        }

        public void OnServerChange()
        {

        }

        public void OnZoneChange(int zoneIndex)
        {
            if (zoneIndex == 0)
            {  // 点击上次登录
                // Selecting last login does not collapse an expanded zone, so its page buttons
                // stay visible.
                _currentZoneIndex = 0;
                // History is capped at the size of the row pool, so only its first 20 entries are
                // shown.
                int listCount = Mathf.Min(ServerMaxCount, _serverContext.LoginHistory.Length);
                for (int i = 0; i < _serverInfoItems.Count; i++)
                {
                    if (i < listCount)
                    {
                        if (!_serverInfoItems[i].gameObject.activeSelf)
                        {
                            _serverInfoItems[i].gameObject.SetActive(true);
                        }
                        _serverInfoItems[i].Init(_serverContext.GetServerInfo(_serverContext.LoginHistory[i]));
                    }
                    else
                    {
                        _serverInfoItems[i].gameObject.SetActive(false);
                    }
                }
                RefreshListItem(listCount);
            }
            else if (zoneIndex == _expondZoneIndex)
            {  // 收起 分区列表
                // Clicking the already expanded zone collapses it and returns its page buttons to
                // the pool; the rows keep their last content.
                _currentZoneIndex = _expondZoneIndex = 0;
                ClearPage();
            }
            else
            {  // 展开 分区列表
                _currentZoneIndex = _expondZoneIndex = zoneIndex;
                RefreshServerPage();
                // Expanding a zone always opens its page 0.
                OnPageChange(_currentZoneIndex, 0);
            }
        }

        private void ClearPage()
        {
            for (int i = 0; i < _serverPages.Count; i++)
            {
                RemoveServerPageItem(_serverPages[i]);
            }
            _serverPages.Clear();
            RefreshPageSpace();
        }

        public void Close()
        {
            // Only switches the rows back to the last-login list; it does not collapse an expanded
            // zone.
            OnZoneChange(0);
        }
    }
}
