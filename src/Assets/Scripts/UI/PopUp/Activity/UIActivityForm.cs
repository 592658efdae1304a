/*
 * Lists the current activities as a scrolling column of ActivityBar entries. On show and on
 * OnFormDiscover it requests the activity list with touch disabled. The reply updates the cached
 * ActivityData objects in place and trims the list to the reply's length, then Refresh shows the
 * bars or a no-activity placeholder. A one-second repeating timer fetches the list again when the
 * local day of the month changes. On hide, the activity red dot is marked dirty only when no
 * listed activity still has a red dot.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class UIActivityForm : BaseFormWithHelp
    {
        [SerializeField]
        private ActivityBar _activityBar;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;
        private RectTransform _girdRectTransform;

        /// <summary>
        /// The serialized _activityBar is the template and the first element; any further bars are
        /// clones under the same parent.
        /// </summary>
        private List<ActivityBar> _activityBars;

        [SerializeField]
        private GameObject _noActivityGameObject;

        private List<ActivityData> _activityDatas;
        /// <summary>
        /// Day of the month at the last fetch, checked by CheckDay.
        /// </summary>
        private int _day;

        /// <summary>
        /// Set on show so that only the first Refresh afterwards scrolls to the top; refreshes from
        /// a day change or OnFormDiscover keep the scroll position.
        /// </summary>
        private bool _resetScrollRect;

        public override void Init()
        {
            base.Init();
            _activityBars = new List<ActivityBar>();
            _activityBars.Add(_activityBar);
            _activityDatas = new List<ActivityData>();
            _girdRectTransform = _gridLayoutGroup.GetComponent<RectTransform>();
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            DisableFormTouch();
            _day = DateTime.Now.Day;
            ConnectServer.Instance.GetActivityList(OnActivityBack);
            InvokeRepeating("CheckDay", 1, 1);
            _resetScrollRect = true;
        }

        private void CheckDay()
        {
            if (_day != DateTime.Now.Day)
            {
                _day = DateTime.Now.Day;
                DisableFormTouch();
                ConnectServer.Instance.GetActivityList(OnActivityBack);
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Stops the CheckDay timer started in OnFormShow.
            CancelInvoke();
            // If any activity still has a red dot, the method returns before marking the red dot
            // dirty.
            for (int i = 0; i < _activityDatas.Count; i++)
            {
                if (_activityDatas[i].HasRedDot)
                {
                    return;
                }
            }
            RedTipControl.Instance.SetServerRedDotDirty(RedDotType.Acivity, (int)ActicityRedDotType.Personal);
        }

        private void OnActivityBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }

            // Existing ActivityData objects are reused. With 4 cached and 2 in the reply, the
            // first 2 are reset and the last 2 are removed.
            for (int i = 0; i < jsonData.Count; i++)
            {
                if (i < _activityDatas.Count)
                {
                    _activityDatas[i].Reset(jsonData[i]);
                }
                else
                {
                    _activityDatas.Add(new ActivityData(jsonData[i]));
                }
            }
            while (_activityDatas.Count > jsonData.Count)
            {
                _activityDatas.RemoveAt(_activityDatas.Count - 1);
            }
            Refresh();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            DisableFormTouch();
            ConnectServer.Instance.GetActivityList(OnActivityBack);
        }

        private void Refresh()
        {
            if (_activityDatas.Count < 1)
            {
                _noActivityGameObject.SetActive(true);
                _scrollRect.gameObject.SetActive(false);
            }
            else
            {
                _noActivityGameObject.SetActive(false);
                _scrollRect.gameObject.SetActive(true);
                GenerateActivityBar(_activityDatas.Count);
                // The content height counts at least 5 rows. For 3 activities with a cell height
                // of 100 and spacing of 10, it is 5 × 110 = 550.
                _girdRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(5, _activityDatas.Count) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
                for (int i = 0; i < _activityBars.Count; i++)
                {
                    if (i < _activityDatas.Count)
                    {
                        if (!_activityBars[i].gameObject.activeSelf)
                        {
                            _activityBars[i].gameObject.SetActive(true);
                        }
                        _activityBars[i].Init(_activityDatas[i]);
                    }
                    else
                    {
                        _activityBars[i].gameObject.SetActive(false);
                    }
                }
                if (_resetScrollRect)
                {
                    _resetScrollRect = false;
                    _scrollRect.verticalNormalizedPosition = 1;
                }
            }
        }

        /// <summary>
        /// Only adds clones until there are count bars; surplus bars are hidden in Refresh rather
        /// than destroyed.
        /// </summary>
        private void GenerateActivityBar(int count)
        {
            var parent = _activityBar.transform.parent;
            for (int i = _activityBars.Count; i < count; i++)
            {
                _activityBars.Add(Instantiate(_activityBar, parent));
            }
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
