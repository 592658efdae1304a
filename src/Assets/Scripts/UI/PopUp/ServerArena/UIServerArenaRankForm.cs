/*
 * Shows the cross-server arena leaderboard with up to 50 rows from "l" and the player's own row
 * from "m". UIServerArenaForm passes its fetched response as the first parameter, and without one
 * the form fetches the list itself. Row bars are pooled: the template bar is the first entry,
 * clones are added only when more rows are needed and are never removed, and unused rows are
 * hidden. Clicking a row fetches that player's data and opens a user check form.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class UIServerArenaRankForm : BaseForm
    {
        [Space(10), SerializeField]
        private ServerArenaRankBar _rankBar;

        private List<ServerArenaRankBar> _rankBars;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [Space(10), SerializeField]
        private ServerArenaRankBar _myRankBar;

        public override void Init()
        {
            base.Init();

            // The pool starts with the scene template as row 0.
            _rankBars = new List<ServerArenaRankBar>(10);
            _rankBars.Add(_rankBar);
        }

        public override void OnFormShow(params object[] param)
        {
            if (param != null && param.Length > 0)
            {
                Refresh((JsonData)param[0]);
            }
            else
            {
                DisableFormTouch();
                ConnectServer.Instance.GetServerArenaRankList(GetRankBack);
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _scrollRect.gameObject.SetActive(false);
            _myRankBar.gameObject.SetActive(false);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            _scrollRect.gameObject.SetActive(false);
            _myRankBar.gameObject.SetActive(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            _scrollRect.gameObject.SetActive(true);
            _myRankBar.gameObject.SetActive(true);
        }

        private void GetRankBack(int code, JsonData jsonData)
        {
            if (code == 0)
            {
                Refresh(jsonData);
            }
            else
            {
                CloseForm();
                Debug.LogError(code);
            }
        }

        private void Refresh(JsonData jsonData)
        {
            // A missing or empty "l" list closes the form instead of showing it.
            if (jsonData == null || !jsonData.Keys.Contains("l") || jsonData["l"].Count < 1)
            {
                CloseForm();
                return;
            }

            _scrollRect.gameObject.SetActive(true);
            JsonData rankDatas = jsonData["l"];
            JsonData myRankDatas = jsonData["m"];
            // Rows are capped at 50, so the pool never grows beyond that.
            int length = Mathf.Min(50, rankDatas.Count);
            GenerateRankBar(length);
            // Content height covers at least five rows; for example 3 rows with cell 100 and
            // spacing 10 give 5 * 110 = 550.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(5, length) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            // 1 scrolls the list back to the top.
            _scrollRect.verticalNormalizedPosition = 1;

            for (int i = 0; i < _rankBars.Count; i++)
            {
                if (i < rankDatas.Count)
                {
                    if (!_rankBars[i].gameObject.activeSelf)
                        _rankBars[i].gameObject.SetActive(true);

                    _rankBars[i].InitRankBar(rankDatas[i]);
                    CheckUseData(_rankBars[i]);
                }
                else
                {
                    _rankBars[i].gameObject.SetActive(false);
                }
            }

            _myRankBar.InitMyRankBar(myRankDatas);
            _myRankBar.gameObject.SetActive(true);

            // The base show runs only after valid data has filled the rows.
            base.OnFormShow();
        }

        private void CheckUseData(ServerArenaRankBar serverArenaRankBar)
        {
            // The bar's EventTriggerListener is turned off, so only the Button click below handles
            // taps.
            serverArenaRankBar.GetComponent<EventTriggerListener>().enabled = false;

            Button button = serverArenaRankBar.GetComponent<Button>();
            // Pooled rows are reused, so old listeners are removed first to keep one fetch per
            // click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                DisableFormTouch();
                // The bar's _uid and _serverid are read at click time, so the latest InitRankBar
                // data is used.
                ConnectServer.Instance.GetArenaOtherUsetData(serverArenaRankBar._uid, serverArenaRankBar._serverid, GetUserDataBack);
            });
        }

        private void GetUserDataBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code == 0)
            {
                if (jsonStr != null)
                {
                    ShowForm(UIFormId.UIUserCheckForm, jsonStr);
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGetPlayerInfoErr, true);
                }
            }
            else
            {
                Debug.LogError(code);
            }
        }

        private void GenerateRankBar(int count)
        {
            Transform parent = _rankBar.transform.parent;
            // Clones are parented beside the template, and the pool only grows.
            for (int i = _rankBars.Count; i < count; i++)
            {
                _rankBars.Add(Instantiate(_rankBar, parent));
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
                default:
                    break;
            }
        }
    }
}
