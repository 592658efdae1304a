/*
 * Displays the player's server arena records in a fixed pool of ten bars. Init clones the
 * inspector bar nine times under the same parent. OnFormShow only sends the request, and the
 * callback either closes the form on a non-zero code or passes the JSON array to Refresh. Refresh
 * fills bars in order, hides unused ones and sizes the grid, and only then runs the base show
 * logic and reveals the scroll view. OnFormHide hides the scroll view again, so each reopening
 * waits for fresh data.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Arena;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts.Core.Items;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class UIServerArenaRecordForm : BaseForm
    {
        [SerializeField, Space(10)] private ArenaRecordBar _recordBar;
        private List<ArenaRecordBar> _recordBars;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;
        [SerializeField] private GameObject _noRecordGameObject;

        public override void Init()
        {
            base.Init();
            // The scene bar is element zero of the pool, so only nine copies are made; records
            // past the tenth are never displayed.
            _recordBars = new List<ArenaRecordBar>(10) {_recordBar};
            var parent = _recordBar.transform.parent;
            for (int i = 1; i < 10; i++)
            {
                _recordBars.Add(Instantiate(_recordBar, parent));
            }
        }

        public override void OnFormShow(params object[] param)
        {
            // base.OnFormShow is not called here; Refresh calls it once a successful response
            // arrives, and a non-zero code closes the form instead.
            ConnectServer.Instance.GetServerArenaEvent(ReqeustRecordBack);
        }

        private void ReqeustRecordBack(int code, JsonData jsonData)
        {
            if (code != 0)
            {
                CloseForm();
                return;
            }

            Refresh(jsonData);
        }

        private void Refresh(JsonData jsonData)
        {
            if (jsonData != null)
            {
                _noRecordGameObject.SetActive(jsonData.Count == 0);
                // Height covers at least five rows and at most the pool size: with 3 records, cell
                // height 100 and spacing 10, Max(5, Min(3, 10)) * 110 = 550.
                _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(5, Mathf.Min(jsonData.Count, _recordBars.Count)) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
                _scrollRect.verticalNormalizedPosition = 1;
                for (int i = 0; i < _recordBars.Count; i++)
                {
                    if (i < jsonData.Count)
                    {
                        if (!_recordBars[i].gameObject.activeSelf)
                        {
                            _recordBars[i].gameObject.SetActive(true);
                        }
                        _recordBars[i].InitServerArenaRecord(jsonData[i]);
                    }
                    else
                    {
                        _recordBars[i].gameObject.SetActive(false);
                    }
                }
                base.OnFormShow();
                if (!_scrollRect.gameObject.activeSelf)
                {
                    _scrollRect.gameObject.SetActive(true);
                }
            }
            else
            {
                CloseForm();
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
