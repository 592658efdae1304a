/*
 * Runs the fund purchase popup. Init builds one FundItem row per tier-1 FundConfig, and each show
 * asks the server for pay info. That reply decides whether the Buy button or the sold-out marker
 * shows, and which rows are marked claimed. Buying either opens the diamond form on two channel
 * types or goes through PayControl, which hands the order reply to GoToPay. Claiming a row calls
 * GetFundReward, whose "y" list re-runs Refresh before red-dot info is fetched again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.RedDotTip;
using UnityEngine;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UIFundForm : BaseForm
    {
        #region members

        [Space(10)] public Transform FundItemList;
        public FundItem FundItem;
        [SerializeField] private GameObject[] _dynamicGameObject;
        public GameObject BuyBtn;
        public GameObject SellOutObj;
        [SerializeField] private Text _priceText;
        [SerializeField] private Text _allDiamondText;

        private List<FundItem> _fundItems = new List<FundItem>();
        /// <summary>
        /// Fund tier used to pick configs by Id / 100. It starts at 1 for Init, then the server's
        /// value replaces it, where 0 means the fund is not bought.
        /// </summary>
        private int _fundLevel = 1;
        /// <summary>
        /// Tier being sold; this class only ever sets it to 1, so the product id is 5001 and the
        /// price and diamond total come from tier-1 configs.
        /// </summary>
        private int _buyFundLevel = 1;
        private FundItem _receiveItem;
        private List<FundConfig> _fundConfigs = new List<FundConfig>();
        /// <summary>
        /// Tier-1 configs sorted by Id, shown when the server sends no claim list.
        /// </summary>
        private List<FundConfig> _normaleFundConfigs = new List<FundConfig>();
        private PayProductConfig _payProductConfig;
        private int _allDiamond;

        #endregion

        #region framwork

        public override void Init()
        {
            base.Init();
            _buyFundLevel = 1;
            _fundConfigs.Clear();
            _normaleFundConfigs.Clear();
            // The scene's template row becomes the first row, so _fundItems ends with one more row
            // than there are configs, and Refresh hides the surplus.
            _fundItems.Add(FundItem);
            foreach (var keyValuePair in FundConfig.GetDictionary())
            {
                // Integer division groups configs by hundreds: Id 103 gives tier 1 and Id 205
                // gives tier 2.
                if (keyValuePair.Value.Id / 100 == _fundLevel)
                {
                    _normaleFundConfigs.Add(keyValuePair.Value);
                    _fundItems.Add(Instantiate(FundItem, FundItemList));
                }
            }

            // Ascending Id order makes row index i match the i-th config, the pairing Refresh
            // relies on.
            _normaleFundConfigs.Sort(delegate (FundConfig left, FundConfig right)
            {
                if (left.Id > right.Id) return 1;
                if (left.Id == right.Id) return 0;
                return -1;
            });
        }

        private void CheckDynamicGameObject(bool show)
        {
            for (var i = 0; i < _dynamicGameObject.Length; i++)
            {
                _dynamicGameObject[i].SetActive(show);
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            RefreshFundInfo();
            // Touch stays off until GetPayInFo answers and calls EnableFormTouch.
            DisableFormTouch();
            CheckDynamicGameObject(true);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            CheckDynamicGameObject(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            CheckDynamicGameObject(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            CheckDynamicGameObject(false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            // GoToNormalPay clears this flag, and while it is false every button, Close included,
            // is ignored.
            if (!PayControl.CANCLICK)
            {
                return;
            }

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Buy":
                    ButtonBuyOnClick();
                    break;
            }
        }

        #endregion

        public void RefreshFundInfo()
        {
            ConnectServer.Instance.GetPayInFo(PayInfoType.Normal, GetPayInFo);
        }

        public void ButtonBuyOnClick()
        {
            switch (ServerData.channelType)
            {
                // These two channels sell through the diamond form, passing the pay type and tier
                // instead of starting a payment here.
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    ShowForm((UIFormId)UIFormIdList.FormDiamondId,  PayType.Fund,_buyFundLevel);
                    break;
                default:
                    GoToNormalPay();
                    break;
            }
        }

        private void GoToNormalPay()
        {
            // Blocks further clicks in this form; nothing in this class sets it back to true.
            PayControl.CANCLICK = false;
            var productId = _buyFundLevel;
            // Needs RefreshUI to have loaded _payProductConfig first. Integer division truncates,
            // so a Price of 9850 gives 98.
            var value = _payProductConfig.Price / 100;
            DisableFormTouch();
            MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(PayType.Fund,
                productId, GetPayBack,
                string.Format(GameConst.StringPayTip, value), value)
                ;
        }

        private void GetPayInFo(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            // Any nonzero code closes the popup and opens the tip form instead.
            if (code != 0)
            {
                CloseForm();
                ShowForm((UIFormId) UIFormIdList.FormTipId);
                Debug.Log("GetPayInFo code " + code);
                return;
            }

            // Field 8 of the reply is the bought tier, and 0 shows Buy while anything else shows
            // the sold-out marker. Field 9 is the per-row claim list and may be null.
            _fundLevel = (int) jsonStr[8];
            if (_fundLevel == 0)
            {
                BuyBtn.SetActive(true);
                SellOutObj.SetActive(false);
            }
            else
            {
                BuyBtn.SetActive(false);
                SellOutObj.SetActive(true);
            }

            Refresh(_fundLevel, jsonStr[9]);
            RefreshUI();
        }

        private void RefreshUI()
        {
            // Product ids are offset by 5000, so tier 1 reads config 5001.
            var id = 5000 + _buyFundLevel;
            _payProductConfig = PayProductConfig.Get(id);
            _priceText.text = string.Format(GameConst.StringRMB, _payProductConfig.Price / 100);

            _allDiamond = 0;
            // Total diamonds are the sum of Num over the configs of the tier being sold, e.g. rows
            // of 100, 200 and 300 show 600.
            foreach (var fundConfig in FundConfig.GetDictionary())
            {
                if (fundConfig.Value.Id / 100 == _buyFundLevel)
                {
                    _allDiamond += fundConfig.Value.Num;
                }
            }

            _allDiamondText.text = string.Format("{0}{1}", _allDiamond, GameConst.StringDiamond);
        }

        private void GetPayBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.PayErrorTips(code);
                return;
            }

            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.BuyDiamonds);
            // The order id from field 0 is stored on PayControl before the whole reply goes to
            // GoToPay.
            PayControl.PayOrderID = jsonStr[0].ToString();
            var payName = GameConst.StringFund;
            MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr, payName);
        }

        private void Refresh(int fundLevel, JsonData jsonStr)
        {
            // With no claim list every row shows unclaimed; the third argument is true only when
            // the server reports a bought tier.
            if (jsonStr == null)
            {
                if (fundLevel == 0)
                {
                    for (var i = 0; i < _fundItems.Count; i++)
                    {
                        if (i < _normaleFundConfigs.Count)
                        {
                            _fundItems[i].InitFundItem(i, _normaleFundConfigs[i], false, false);
                            _fundItems[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            _fundItems[i].gameObject.SetActive(false);
                        }

                    }
                }
                else
                {
                    for (var i = 0; i < _fundItems.Count; i++)
                    {
                        if (i < _normaleFundConfigs.Count)
                        {
                            _fundItems[i].InitFundItem(i, _normaleFundConfigs[i], true, false);
                            _fundItems[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            _fundItems[i].gameObject.SetActive(false);
                        }

                    }
                }
                return;
            }

            // Rebuilds the config list for the current tier on each call, sorted as in Init so
            // that config i pairs with claim entry i. It needs at least as many configs as there
            // are claim entries.
            _fundConfigs.Clear();

            foreach (var keyValuePair in FundConfig.GetDictionary())
            {
                if (keyValuePair.Value.Id / 100 == _fundLevel)
                {
                    _fundConfigs.Add(keyValuePair.Value);
                }
            }

            _fundConfigs.Sort(delegate (FundConfig left, FundConfig right)
            {
                if (left.Id > right.Id) return 1;
                if (left.Id == right.Id) return 0;
                return -1;
            });

            // Grows the row pool when the server lists more entries than rows exist; rows are
            // never destroyed, only hidden.
            if (_fundItems.Count < jsonStr.Count)
            {
                for (var i = _fundItems.Count; i < jsonStr.Count; i++)
                {
                    _fundItems.Add(Instantiate(FundItem, FundItemList));
                }
            }

            for (var i = 0; i < _fundItems.Count; i++)
            {
                if (i < jsonStr.Count)
                {
                    // An entry of 1 marks the row claimed.
                    _fundItems[i].InitFundItem(i, _fundConfigs[i], true, (int) jsonStr[i] == 1);
                    _fundItems[i].gameObject.SetActive(true);
                }
                else
                {
                    _fundItems[i].gameObject.SetActive(false);
                }
            }

            //查看满级了没//隐藏公告栏基金红点
            bool yes = true;
            // Any 0 entry means a reward is still open. An empty list leaves the flag true, so the
            // main form's fund button indicator is also turned off then.
            for (int i = 0; i < jsonStr.Count; i++)
            {
                if ((int)jsonStr[i] == 0)
                {
                    yes = false;
                }
            }
            if (yes == true)
            {
                UIMainForm form = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
                if (form != null)
                {
                    form.UpdateFundBtn(false);
                }
            }
        }

        public void ButtonReceiveOnClick(FundItem item)
        {
            // Kept so ReceiveBack can show how many diamonds this row gave.
            _receiveItem = item;
            ConnectServer.Instance.GetFundReward(item.Index, ReceiveBack);
        }

        private void ReceiveBack(int code, JsonData jsonStr)
        {
            if (code != 0)
            {
                Debug.Log("receive fundReward code " + code);
                return;
            }

            // Only a reply holding a "y" list updates the rows, shows the gain tip and refreshes
            // red dots; other successful replies change nothing.
            if (jsonStr.Keys.Contains("y"))
            {
                Refresh(_fundLevel, jsonStr["y"]);
                if (_receiveItem != null)
                {
                    // The tip names item token 9002 in its grade colour, with the amount taken
                    // from the claimed row's config.
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(
                        ItemTokenConfig.Get(9002).ItemName.TransToColor(
                            (ItemQuality) ItemTokenConfig.Get(9002).Grade),
                        _receiveItem.Config.Num);
                }

                // Asks only for red badge 29 and passes the answer to RedTipControl.
                var list = new List<int>(1) { 29 };
                ConnectServer.Instance.GetRadBadgeInFo(list, GetRedInfoBack);
            }
        }

        private void GetRedInfoBack(int code, JsonData data)
        {
            if (code != 0)
            {
                return;
            }
            MonoBehaviourSingleton<RedTipControl>.Instance.AnalysisRedDotData(data);
        }
    }
}
