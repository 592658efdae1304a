/*
 * Lists the PvP reward tiers from DuelRewardConfig together with the player's current arena rank.
 * Init creates one RankRewardBar per config key, reusing the serialized bar as the first. Each
 * show labels every bar with its rival level range, fills its rewards, sizes the grid to the tier
 * count and scrolls to the top. Hiding recycles every bar.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Arena;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PvP段位奖励
    /// </summary>
    public class UIPvPRewardForm : BaseForm
    {
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private RankRewardBar _rankRewardBar;

        [SerializeField]
        private List<RankRewardBar> _arenaRewardBars;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        private int[] _keys;

        public override void Init()
        {
            base.Init();

            _keys = DuelRewardConfig.GetKeys();
            // The serialized list is replaced here, so the pool always matches the key count at
            // Init time.
            _arenaRewardBars = new List<RankRewardBar>(_keys.Length);
            _arenaRewardBars.Add(_rankRewardBar);
            Transform parent = _rankRewardBar.transform.parent;
            for (var i = 1; i < _keys.Length; i++)
                _arenaRewardBars.Add(Instantiate(_rankRewardBar, parent));
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _rankText.text = GameConst.StringMyRankText + MonoBehaviourSingleton<PkManager>.Instance.ArenaRank;
            for (int i = 0, from = 1; i < _keys.Length; i++)   // a tier: the rivals' levels from the last tier's TopLevel to below its own, and a win's gold, exp and chest
            {
                DuelRewardConfig reward = DuelRewardConfig.Get(_keys[i]);
                // Each range runs from the previous tier's TopLevel to one below its own. For
                // example, TopLevel values 10 then 20 give the labels "1-9" and "10-19".
                _arenaRewardBars[i].Init(string.Format(GameConst.StringPlayerLevelText, from + "-" + (reward.TopLevel - 1)),
                    ItemTransformer.TransformItems(new[] { 4, 9001, reward.Gold, 4, 9003, reward.Exp, 3, reward.ChestID, 1 }));
                // The next tier's range starts at this tier's TopLevel.
                from = reward.TopLevel;
            }

            // Grid height is one row per tier: keys × (cell height + vertical spacing).
            _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _keys.Length * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
            _scrollRect.verticalNormalizedPosition = 1f;
            _scrollRect.gameObject.SetActive(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _scrollRect.gameObject.SetActive(false);
            // Every bar is recycled, including the original serialized one; the next show calls
            // Init on them again.
            for (var i = 0; i < _arenaRewardBars.Count; i++)
                _arenaRewardBars[i].Recycle();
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
