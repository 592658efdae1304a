/*
 * Lets the player buy a fixed gold amount for the BuyGold_Diamond price in token 9002, a limited
 * number of times. InitForm works out the allowed purchases from a base count plus a VIP bonus and
 * fills the texts. RefreshBuyCount derives how many purchases are left from the count stored in
 * PlayerData. Confirm checks the remaining count and the token balance before calling the server.
 * ServerBack stores the server's new purchase count and tokens, then refreshes the count.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Shop
{
    public class UIBuyGoldForm : BaseForm
    {
        /// <summary>
        /// Remaining purchases, never below zero; Confirm refuses when this is zero.
        /// </summary>
        private int _leftCount;

        public Text DiamondCostText;

        public Text GoldGetText;
        public Text BuyCountText;
        /// <summary>
        /// The base count from GameConfig plus the VIP level's BuyGold bonus.
        /// </summary>
        private int _totalBuyCount;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            InitForm();
        }

        private void InitForm()
        {
            ObscuredInt vipLvl = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip;
            _totalBuyCount = GameConfig.BuyGold_TotalCount;
            // VIP level 0 gets only the base count; for example, a base of 5 and a bonus of 3
            // gives 8.
            if (vipLvl > 0)
            {
                _totalBuyCount += VipConfig.Get(vipLvl).BuyGold;
            }
            DiamondCostText.text = string.Format(InfoConfig.Get(355).Text, GameConfig.BuyGold_Diamond);
            GoldGetText.text = string.Format(InfoConfig.Get(356).Text, GameConfig.BuyGold_Gold);
            RefreshBuyCount();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;

                case "Confirm":

                    if (_leftCount <= 0)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_BUYCOUNTNOTENOUGH, true);
                        return;
                    }
                    // Token 9002 must cover BuyGold_Diamond; otherwise the obtain form for that
                    // token opens.
                    if (!MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, (ulong)GameConfig.BuyGold_Diamond))
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                        return;
                    }
                    // Touch stays off until ServerBack re-enables it, whatever the result.
                    DisableFormTouch();
                    ConnectServer.Instance.BuyGold(ServerBack);
                    break;
            }
        }
        private void ServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != ErrorCode.ERROR_SUCCESS)
            {
                Debug.LogError("Buy Gold Error,code = " + code);
                return;
            }
            // y[0] is the server's purchase count and replaces the local one.
            if (data.Keys.Contains("y"))
            {
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.BuyGoldCount = (int)data["y"][0];
            }
            if (data.Keys.Contains("z"))
            {
                // The gain tip appears only when tokens came back in z.
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
                MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringCoin, GameConfig.BuyGold_Gold, false);
            }
            RefreshBuyCount();
        }

        private void RefreshBuyCount()
        {
            // Example: 8 allowed and 6 bought leaves 2; a stored count above the total is clamped
            // to 0. The text shows bought over total, such as 6 and 8, through the format in
            // InfoConfig entry 357.
            _leftCount = _totalBuyCount - MonoBehaviourSingleton<DataManager>.Instance.PlayerData.BuyGoldCount;
            _leftCount = _leftCount < 0 ? 0 : _leftCount;
            BuyCountText.text = string.Format(InfoConfig.Get(357).Text,
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.BuyGoldCount, _totalBuyCount);
        }
    }
}
