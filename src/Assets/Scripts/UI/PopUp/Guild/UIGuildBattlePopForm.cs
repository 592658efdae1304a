/*
 * Runs the inspire pop-up, opened from the battle form with that form and the current inspire
 * total. The total is split by GameConst.GetInspireLv into a level and the progress within it.
 * RefreshInfo shows the current and next damage bonus, the progress bar, and the gold and diamond
 * prices and experience gains taken from GameConfig. Either buy button checks the level cap and
 * the player's tokens, then sends the inspire request with token id 9001 or 9002. On success the
 * new total goes to the parent form, which stores it in the guild data, and the display is
 * recomputed.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBattlePopForm : BaseForm
    {
        [SerializeField]
        private Text _currentLv;

        [SerializeField]
        private Text _nextLv;

        [SerializeField]
        private Text _currentPlus;

        [SerializeField]
        private Text _nextPlus;

        [SerializeField]
        private Image _progressImage;

        [SerializeField]
        private Text _progressText;

        [SerializeField]
        private Text _goldPrice;

        [SerializeField]
        private Text _diamondPrice;

        [SerializeField]
        private Text _goldAdd;

        [SerializeField]
        private Text _diamondAdd;

        private int currentLv;

        private int currentProgress;

        /// <summary>
        /// Level cap: at or above it both buttons only show the max level tip, and the bar is drawn
        /// full.
        /// </summary>
        private const int maxLv = 10;

        private UIGuildBattleForm _parentForm;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Expects the parent form at index 0 and the inspire total as an int at index 1; other
            // types make these casts throw.
            _parentForm = (UIGuildBattleForm)param[0];
            SetCurrentLv((int)param[1]);
            RefreshInfo();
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

        private void RefreshInfo()
        {
            GuildBattleInspireConfig _currentConfig = GuildBattleInspireConfig.Get(currentLv);
            // Clamped so that at the cap the next level shown is the cap itself; for example level
            // 10 shows 10 as the next level.
            int _nextLv = Mathf.Clamp(currentLv + 1, 0, maxLv);
            GuildBattleInspireConfig _nextConfig = GuildBattleInspireConfig.Get(_nextLv);

            this._currentLv.text = currentLv.ToString();
            this._nextLv.text = _nextLv.ToString();
            _currentPlus.text = "+" + _currentConfig.DmgAdd + "%";
            _nextPlus.text = "+" + _nextConfig.DmgAdd + "%";
            if (currentLv >= maxLv)
            {
                // At the cap, the previous level's Exp is shown as both sides of the fraction;
                // level 10 displays level 9's Exp over itself.
                int _maxExp = GuildBattleInspireConfig.Get(currentLv - 1).Exp;
                _progressImage.fillAmount = 1;
                _progressText.text = _maxExp + "/" + _maxExp;
            }
            else
            {
                // Float division gives a fraction of the level's Exp; for example 30 progress of
                // 120 fills the bar to 0.25.
                _progressImage.fillAmount = (float)currentProgress / (float)_currentConfig.Exp;
                _progressText.text = currentProgress + "/" + _currentConfig.Exp;
            }

            _goldPrice.text = GameConfig.GuildBattleInspirePriceCoin.ToString();
            _diamondPrice.text = GameConfig.GuildBattleInspirePriceDiamond.ToString();
            _goldAdd.text = GameConfig.GuildBattleInspireExpCoin.ToString();
            _diamondAdd.text = GameConfig.GuildBattleInspireExpDiamond.ToString();
        }

        public void GoldEncourage()
        {
            if (currentLv < maxLv)
            {
                // Gold uses the general token check with id 9001; on a shortfall the tip is
                // followed by the item obtain form for that token.
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9001,
                    (ulong)GameConfig.GuildBattleInspirePriceCoin))
                {
                    Inspire(9001);
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedCoin, true);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                        new object[] { MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9001) });
                }
            }
            else
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMaxLevel, true);
        }

        public void DiamondEncourage()
        {
            if (currentLv < maxLv)
            {
                // Diamonds have their own check, but the request and the obtain form still use
                // token id 9002.
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough(
                    (ulong)GameConfig.GuildBattleInspirePriceDiamond))
                {
                    Inspire(9002);
                }                   
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedDiamond, true);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                        new object[] { MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002) });
                }
            }
            else
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMaxLevel, true);
        }

        private void Inspire(int id)
        {
            DisableFormTouch();
            ConnectServer.Instance.GetGuildBattleInspire(id, InspireServerBack);
        }

        private void InspireServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                return;
            }
            // "z" carries the token balances after the spend, handed to the inventory.
            if (data.Keys.Contains("z"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
            }
            if (data.Keys.Contains("y"))
            {
                int _inspire = (int)data["y"][0];
                // The gain is computed before UpdateInspire stores the new total, so it is new
                // minus old: an old total of 40 and a new one of 55 shows 15. Swapping these two
                // steps would show 0.
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringInspireSuccess +
                    (_inspire - MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData.Inspire), true);
                _parentForm.UpdateInspire(_inspire);
                SetCurrentLv(_inspire);
            }
            // Runs even when "y" is missing, redrawing with the unchanged level.
            RefreshInfo();
        }

        private void SetCurrentLv(int inspire)
        {
            // Element 0 is the level and element 1 the progress within it.
            int[] _inspire = GameConst.GetInspireLv(inspire);
            currentLv = _inspire[0];
            currentProgress = _inspire[1];
        }
    }
}
