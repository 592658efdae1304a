/*
 * Shows the tower leaderboard. On show it requests the tower rank list, and RankBack passes the
 * reply, or null on an error code, to Refresh. Refresh fills up to 50 row bars cloned from a
 * template, sizes the grid to fit and fills the player's own bar from the m entry; without a
 * non-empty l list it shows the empty-state object instead. NoRankData records which state
 * applies, so covering and uncovering the form hides and restores the list correctly.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Tower
{
    public class UITowerRankForm : BaseForm
    {
        [Space(10f)]
        [SerializeField]
        private TowerRankBar _rankBar;
        /// <summary>
        /// Pool of row bars whose first element is the template itself. It only grows; surplus bars
        /// are hidden, not destroyed.
        /// </summary>
        private List<TowerRankBar> _rankBars;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [Space(10f)]
        [SerializeField]
        private TowerRankBar _myRankBar;

        [SerializeField]
        private GameObject _noRankGameObject;

        /// <summary>
        /// The player's rank from the last reply, or 0 when there was none. It is passed to the
        /// rank reward form.
        /// </summary>
        private int _myRank;

        private bool NoRankData;

        public override void Init()
        {
            base.Init();
            _rankBars = new List<TowerRankBar>(10);
            _rankBars.Add(_rankBar);

        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow();
            ConnectServer.Instance.GetRankList(CommonRankType.RankTower, CateGory.Tower, RankBack);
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
            if (!NoRankData)
            {
                _scrollRect.gameObject.SetActive(true);
                _myRankBar.gameObject.SetActive(true);
            }
        }

        private void RankBack(int code, JsonData jsonData)
        {
            if (code != 0)
            {
                Debug.LogError(code);
                Refresh(null);
            }
            else
            {
                Refresh(jsonData);
            }
        }

        private void Refresh(JsonData jsonData)
        {
           
            // A failed request, a reply without l, or an empty l all show the empty state.
            if (jsonData == null || !jsonData.Keys.Contains("l") || jsonData["l"].Count < 1)
            {
                _noRankGameObject.SetActive(true);
                _scrollRect.gameObject.SetActive(false);
                _myRankBar.gameObject.SetActive(false);
                _myRank = 0;
                NoRankData = true;
            }
            else
            {
                _noRankGameObject.SetActive(false);
                _myRankBar.gameObject.SetActive(true);
                _scrollRect.gameObject.SetActive(true);
                NoRankData = false;
                JsonData jsonData2 = jsonData["l"];
                // At most 50 rows are shown. The grid height is sized for at least 5 rows, so for
                // example 3 entries still size it for 5 cells plus spacing.
                int num = Mathf.Min(50, jsonData["l"].Count);
                GenerateRankBar(num);
                _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(num, 5) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
                // Scrolls back to the top on each refresh.
                _scrollRect.verticalNormalizedPosition = 1f;
                for (int num2 = 0; num2 < _rankBars.Count; num2++)
                {
                    // Bars beyond the reply's rows, left over from an earlier larger list, are
                    // hidden.
                    if (num2 < jsonData2.Count)
                    {
                        if (!_rankBars[num2].gameObject.activeSelf)
                        {
                            _rankBars[num2].gameObject.SetActive(true);
                        }
                        // Each row is a positional array whose fields are passed to Init in the
                        // order the bar takes them, with the row's index plus one as the displayed
                        // rank.
                        _rankBars[num2].Init(jsonData2[num2][3].ToString(), (int)jsonData2[num2][2], (int)jsonData2[num2][4], long.Parse(jsonData2[num2][0].ToJson()), (int)jsonData2[num2][5], (long)(int)jsonData2[num2][1], num2 + 1,jsonData2[num2][8].ToString());
                        _rankBars[num2].CheckMonthCard(jsonData2[num2][7]);
                    }
                    else
                    {
                        _rankBars[num2].gameObject.SetActive(false);
                    }
                }
                JsonData jsonData3 = jsonData["m"];
                
                // The m array is the player's own entry. The bar takes name, level, VIP and frame
                // from local player data, plus the rank and the values at positions 1 and 3 of m.
                _myRank = (int)jsonData3[0];
                _myRankBar.Init(DataManager.Instance.PlayerData.PlayerName, DataManager.Instance.PlayerData.PlayerLevel, DataManager.Instance.PlayerData.PlayerVip, long.Parse(jsonData3[1].ToString()), DataManager.Instance.PlayerData.PlayerAvatarFrame, 1L, _myRank, jsonData3[3].ToString());
                _myRankBar.CheckMyMonthCard();
            }
        }

        private void GenerateRankBar(int count)
        {
            Transform parent = _rankBar.transform.parent;
            // Starts from the current pool size, so clones are added under the template's parent
            // only when count exceeds what already exists.
            for (int num = _rankBars.Count; num < count; num++)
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
                case "Reward":
                    ShowForm(UIFormId.UIRankRewardForm, CommonRankType.RankTower, _myRank);
                    break;
            }
        }
    }
}
