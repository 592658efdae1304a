/*
 * Shows the tower sweep reward: the highest passed level, its treasury drop, and either the
 * remaining sweeps or a diamond cost. Refresh works out which from SweepTimes and config values.
 * The Start button sends a sweep request; OnSweepBack then updates tokens, tower data and
 * inventory, shows the drops and recomputes the cost.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Tower
{
    public class UITowerRewardForm : BaseForm
    {
        [SerializeField]
        private Text _passLevelText;

        [SerializeField]
        private Text _lastTimesText;

        [SerializeField]
        private Text _diamondText;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [SerializeField]
        private RewardListBar _rewardListBar;

        private int _passLevel;

        private int _lastTimes = 0;

        private ulong _needDiamonds = 0;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The passed level is one below the current level. The drop lookup is clamped to at
            // least 1, so at level 1 it still reads config entry 1.
            _passLevel = DataManager.Instance.PlayerTowerData.CurrentLevel - 1;
            _passLevelText.text = string.Format(GameConst.SringTowerPassLevel, _passLevel);
            Refresh();
            _rewardListBar.Init(ItemTransformer.TransformItems(EndlessTowerConfig.Get(Mathf.Max(1, _passLevel)).TreasuryDrop));
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems();
        }

        private void Refresh()
        {
            // Sweeps left is the config value under key 1511 minus SweepTimes. At zero or below,
            // the cost is the 1502 value minus _lastTimes times the 1503 value, which grows with
            // each sweep past the limit: for example, _lastTimes -2 gives the 1502 value plus 2 ×
            // the 1503 value.
            _lastTimes = GameConfigConfig.Get(1511).Value - DataManager.Instance.PlayerTowerData.SweepTimes;
            if (_lastTimes > 0)
            {
                _diamondText.gameObject.SetActive(false);
                _lastTimesText.gameObject.SetActive(true);
                _lastTimesText.text = string.Format(GameConst.StringTowerTimes,_lastTimes,GameConfigConfig.Get(1511).Value);
                // A zero cost lets the Start diamond check pass.
                _needDiamonds = 0;
            }
            else
            {
                _diamondText.gameObject.SetActive(true);
                _lastTimesText.gameObject.SetActive(false);
                _needDiamonds = (ulong)(GameConfigConfig.Get(1502).Value - _lastTimes * GameConfigConfig.Get(1503).Value);
                _diamondText.text = _needDiamonds.ToString();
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
                case "Start":
                    // Uses the cost from the last Refresh; a shortfall opens the obtain form for
                    // token 9002.
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough(_needDiamonds))
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetTowerSweep(OnSweepBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                    }
                    break;
            }
        }

        private void OnSweepBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            // Code 810 closes this form and opens the diamond form, while other non-zero codes are
            // only logged.
            switch (code)
            {
                case 0:
                    if (jsonData.Keys.Contains("z"))
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                    }

                    DataManager.Instance.PlayerTowerData.Reset(jsonData["y"], false);

                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"]);
                    ShowForm(UIFormId.UIVipReturnDropForm, MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(jsonData["d"]));
                    // Running Refresh after the tower data reset updates the remaining count and
                    // the next cost.
                    Refresh();
                    break;
                case 810:
                    CloseForm();
                    ShowForm(UIFormId.DiamondForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }
    }
}
