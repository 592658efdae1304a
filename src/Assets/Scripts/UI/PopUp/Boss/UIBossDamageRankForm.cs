/*
 * Shows the boss damage leaderboard from a JSON array passed as the first show argument; each
 * entry holds name, damage and player id at indexes 0, 1 and 2. OnFormShow finds the local
 * player's row by id for the header. It grows a pool of DamageRankBar rows cloned from the
 * serialized template, fills up to 20 of them and hides the rest. A null or empty list switches to
 * the no-data view instead.
 */
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class UIBossDamageRankForm : BaseForm
    {
        [SerializeField]
        private Text _myRankText;

        [SerializeField]
        private Text _myDamageText;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [SerializeField]
        private DamageRankBar _damageRankBar;

        [SerializeField]
        private GameObject _noDataGameObject;

        private List<DamageRankBar> _damageRankBars;

        public override void Init()
        {
            base.Init();
            // The template row itself is the pool's first element, so the pool is never empty and
            // clones are created under the same parent.
            _damageRankBars = new List<DamageRankBar>(10);
            _damageRankBars.Add(_damageRankBar);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            JsonData ranklist = (JsonData)param[0];
            if (ranklist == null || ranklist.Count < 1)
            {
                _scrollRect.gameObject.SetActive(false);
                _noDataGameObject.SetActive(true);
                _myRankText.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                _myDamageText.text = GameConst.StringMyDamageText + 0;
                return;
            }
            // Stays -1 when the local id is not in the list, which shows the empty rank and a
            // damage of 0.
            int myRank = -1;
            for (int i = 0; i < ranklist.Count; i++)
            {
                if ((int)ranklist[i][2] == ServerData.gameUseID)
                {
                    myRank = i;
                    break;
                }
            }

            if (myRank > -1)
            {
                // The index is zero-based, so the first entry shows as rank 1.
                _myRankText.text = GameConst.StringMyRankText + (myRank + 1);
                _myDamageText.text = GameConst.StringMyDamageText + NumberFormater.FormatNumber(long.Parse(ranklist[myRank][1].ToString()));
            }
            else
            {
                _myRankText.text = GameConst.StringMyRankText + GameConst.StringEmpty;
                _myDamageText.text = GameConst.StringMyDamageText + 0;
            }

            _noDataGameObject.SetActive(false);
            _scrollRect.gameObject.SetActive(true);

            GenerateRankBar(Mathf.Min(ranklist.Count, 20));

            // Content height is at least 11 rows. For example, 5 entries still size for 11 rows of
            // cell height plus spacing.
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(11, ranklist.Count) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));

            // Rows past the entry count stay pooled but inactive, ready for a longer list on a
            // later show.
            for (int i = 0; i < _damageRankBars.Count; i++)
            {
                if (i < ranklist.Count)
                {
                    if (!_damageRankBars[i].gameObject.activeSelf)
                        _damageRankBars[i].gameObject.SetActive(true);
                    _damageRankBars[i].Init(i + 1, ranklist[i][0].ToString(), NumberFormater.FormatNumber(ulong.Parse(ranklist[i][1].ToJson())));
                }
                else
                {
                    _damageRankBars[i].gameObject.SetActive(false);
                }
            }
            _scrollRect.verticalNormalizedPosition = 1;
        }

        private void GenerateRankBar(int count)
        {
            Transform barTransform = _damageRankBar.transform.parent;
            // Only adds clones for indexes not yet pooled, so a count at or below the pool size
            // creates nothing.
            for (int i = _damageRankBars.Count; i < count; i++)
            {
                _damageRankBars.Add(Instantiate(_damageRankBar, barTransform));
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
