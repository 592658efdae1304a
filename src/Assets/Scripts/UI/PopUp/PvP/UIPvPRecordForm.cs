/*
 * Shows the player's PvP match records in a scrolling list. Init builds a fixed pool of `_initNum`
 * record bars, and each show asks the server for the records. The callback closes the form on a
 * nonzero code or passes the data to Refresh. Refresh fills one bar per record up to the pool
 * size, hides the rest, sizes the grid and scrolls to the top.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PvP记录
    /// </summary>
    public class UIPvPRecordForm : BaseForm
    {
        [Space(10f)]
        [SerializeField]
        private PvPRecordBar _recordBar;

        private List<PvPRecordBar> _recordBars;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [SerializeField]
        private GameObject _noRecordGameObject;

        private int _initNum = 10;

        public override void Init()
        {
            base.Init();

            // The serialized bar becomes slot 0, and clones made under the same parent fill the
            // pool to `_initNum`. Records beyond the pool size are never displayed.
            _recordBars = new List<PvPRecordBar>(_initNum);
            _recordBars.Add(_recordBar);
            Transform parent = _recordBar.transform.parent;
            for (var i = 1; i < _initNum; i++)
                _recordBars.Add(Instantiate(_recordBar, parent));
        }

        public override void OnFormShow(params object[] param)
        {
            // Base show handling is not run here; Refresh calls it once non-null data arrives.
            ConnectServer.Instance.GetPKRecord(ReqeustRecordBack);
        }

        private void ReqeustRecordBack(int code, JsonData jsonData)
        {
            if (code != 0)
                CloseForm();
            else
                Refresh(jsonData);
        }

        private void Refresh(JsonData jsonData)
        {
            if (jsonData != null)
            {
                _scrollRect.gameObject.SetActive(true);
                // An empty array keeps the list active but also shows the no-record marker.
                _noRecordGameObject.SetActive(jsonData.Count == 0);

                // Content height is rows × (cell height + vertical spacing), with rows clamped
                // between 7 and the pool size. For example, 3 records give 7 rows and 25 records
                // give 10.
                _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(7, Mathf.Min(jsonData.Count, _recordBars.Count)) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));

                for (var i = 0; i < _recordBars.Count; i++)
                {
                    if (i < jsonData.Count)
                    {
                        if (!_recordBars[i].gameObject.activeSelf)
                            _recordBars[i].gameObject.SetActive(true);
                        // A bar may already be active from an earlier show, so it is activated
                        // only when needed and then refilled with its record.
                        _recordBars[i].Init(jsonData[i]);
                    }
                    else
                        _recordBars[i].gameObject.SetActive(false);
                }

                base.OnFormShow();

                if (!_scrollRect.gameObject.activeSelf)
                    _scrollRect.gameObject.SetActive(true);
                // A normalized vertical position of 1 is the top of the ScrollRect.
                _scrollRect.verticalNormalizedPosition = 1f;
            }
            else
            {
                // Null data with a zero code shows only the no-record marker, and base show
                // handling is not called.
                _noRecordGameObject.SetActive(true);
                _scrollRect.gameObject.SetActive(false);
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _scrollRect.gameObject.SetActive(false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }
    }
}
