/*
 * Runs a seven-day themed event form. Showing it resets the function tabs and asks the server for
 * per-day red dots. That reply builds the seven day toggles and loads the server's current day.
 * Loading a day clamps it to 1..7, reads that day's config, blocks touch and requests the day's
 * data. The reply fills the rank, reward, on-sale and rebate lists and the banner. Claiming or
 * buying sends an action request whose reply updates only the clicked item, the inventory and the
 * red dots. `_selectedDay`, `_config` and `_myCurrent` are shared by all these steps.
 */
using Assets.Scripts.UI.Base;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
    public class UISevenDayTarget : BaseFormWithHelp
    {
        /// <summary>
        /// Player's own value for the theme, read from `data[0]` in `InitRank` and used by
        /// `InitReward` and `InitBanner`, so `InitRank` has to run before them.
        /// </summary>
        private int _myCurrent;
        private SevenDayTargetConfig _config;
        /* Seven Theme Days Buttons */
        public DayToggle[] DayToggles;

        /* Top Banner*/
        public AsynchronousImage Banner;
        public Text ActivityTime;
        public Text ActivityRule;
        public Text AddScore;
        public Text MyCurrentText;

        /* Second Function Buttons */
        public GameObject[] RedPointFunc;
        [SerializeField]
        private AsynchronousImage[] _normalIcons, _selectIcons;

        /// <summary>
        /// Stays -1 until the first `ConnectToServer`; if `OnFormDiscover` passes -1, the clamp
        /// there turns it into day 1.
        /// </summary>
        private int _selectedDay = -1;

        /* Rank Function */
        public GameObject RankPanel;
        public SevenDayRankItem[] RankItems;
        public Toggle RankToggle;

        /// <summary>
        /// Records which kind of action is pending so `RefreshActionItem` knows which clicked item
        /// the reply belongs to; only one pending action is tracked at a time.
        /// </summary>
        private SevenDayActionType _currentActonType;
        /* Rewards Function */
        public GameObject RewardPanel;
        public SevenDayRewardItem RewardItem;
        public Toggle RewardToggle;
        public Transform RewardParent;
        /// <summary>
        /// Item whose claim button was last pressed, updated when the action reply arrives.
        /// </summary>
        private SevenDayRewardItem _rewardItem;
        /// <summary>
        /// Starts with the scene template (see `Init`) and only grows through `InitList`; surplus
        /// items are hidden and kept for reuse when another day is loaded.
        /// </summary>
        private List<SevenDayRewardItem> _sevenDayRewardItems;

        /* On sale Function */
        public GameObject OnSalePanel;
        public SevenDayOnSaleItem OnSaleItem;
        public Toggle OnSaleToggle;
        public Transform OnSaleParent;
        private SevenDayOnSaleItem _onsaleItem;
        private List<SevenDayOnSaleItem> _sevenDayOnSaleItems;

        /* Rebate Function */
        public GameObject RebatePanel;
        public SevenDayRebateItem RebateItem;
        public Toggle RebateToggle;
        public Transform RebateParent;
        private SevenDayRebateItem _rebateItem;
        private List<SevenDayRebateItem> _sevenDayRebateItems;

        /// <summary>
        /// Maps an event day to a calendar date by offsetting today by its distance from the server
        /// day, e.g. server day 3 and day 5 gives today plus two days.
        /// </summary>
        DateTime GetDay(int day)
        {
            return DateTime.Now.AddDays(day - DataManager.Instance.ServerDay);
        }

        /// <summary>
        /// True when the selected day lies after the server's current day; the reward, sale and
        /// rebate lists then force their not-yet-open states (3, 2 and 4).
        /// </summary>
        bool IsNotOpenDay()
        {
            return DataManager.Instance.ServerDay < _selectedDay;
        }

        /// <summary>
        /// Seeds each pool with its template, so index 0 of every list reuses the scene object
        /// rather than a clone.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _sevenDayRewardItems = new List<SevenDayRewardItem>();
            _sevenDayRewardItems.Add(RewardItem);
            _sevenDayOnSaleItems = new List<SevenDayOnSaleItem>();
            _sevenDayOnSaleItems.Add(OnSaleItem);
            _sevenDayRebateItems = new List<SevenDayRebateItem>();
            _sevenDayRebateItems.Add(RebateItem);
        }

        /// <summary>
        /// Tabs reset to rank first; the red dot request then chains into `InitTheme`, which loads
        /// the server day.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ResetFunctionToggles();
            RequestRedDotInfo();
        }

        /// <summary>
        /// Recycles icons of every rank row and every pooled item, including hidden ones from
        /// longer lists on earlier days.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < RankItems.Length; i++)
            {
                RankItems[i].RecycleItemIcon();
            }
            for (int i = 0; i < _sevenDayRewardItems.Count; i++)
            {
                _sevenDayRewardItems[i].RecycleItemIcon();
            }
            for (int i = 0; i < _sevenDayOnSaleItems.Count; i++)
            {
                _sevenDayOnSaleItems[i].RecycleItemIcon();
            }
            for (int i = 0; i < _sevenDayRebateItems.Count; i++)
            {
                _sevenDayRebateItems[i].RecycleItemIcon();
            }
        }

        /// <summary>
        /// Reloads whichever day is selected, so returning to the form refreshes its data.
        /// </summary>
        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            ConnectToServer(_selectedDay);
        }

        /// <summary>
        /// Needs exactly seven config entries keyed 1..7; otherwise it logs and stops, leaving the
        /// toggles uninitialised and no day loaded. A `json` entry of 1 at index i-1 gives day i a
        /// red dot; a null `json` gives none.
        /// </summary>
        private void InitTheme(JsonData json)
        {
            var config = SevenDayTargetConfig.GetDictionary();
            if (config.Count != 7)
            {
                Debug.LogError("seven day is not 7 day!!!");
                return;
            }
            for (int i = 1; i < 8; i++)
            {
                DayToggles[i - 1].Init(i, config[i], i == DataManager.Instance.ServerDay, json != null && (int)json[i - 1] == 1);
            }
            ConnectToServer(DataManager.Instance.ServerDay);
        }

        private void InitBanner()
        {
            Banner.SetImage(_config.Banner, 30000);
            // Banner date is the calendar date of the selected event day, derived via `GetDay`.
            ActivityTime.text = string.Format(GameConst.StringSevenDayTime, GetDay(_selectedDay).Month, GetDay(_selectedDay).Day);
            ActivityRule.text = string.Format(GameConst.StringSevenDayRule, _config.CompeteName);
            AddScore.text = "+" + _config.ThemePower;
            string mycurrentvalue = _myCurrent.ToString();
            // Level themes show level text, arena themes show the not-in-rank string for 0 or
            // below, and every other theme shows the raw number.
            if (_config.ThemeName.Equals(GameConst.StringChineseLevel))
            {
                mycurrentvalue = DataManager.Instance.PlayerData.GetPlayerLevelText(_myCurrent);
            }
            else if (_config.ThemeName.Equals(GameConst.StringChineseArena))
            {
                mycurrentvalue = _myCurrent <= 0 ? GameConst.StringNoInRank : _myCurrent.ToString();
            }
            MyCurrentText.text = String.Format(GameConst.StringSevendayMyCurrent, _config.CompeteName) + mycurrentvalue;
        }

        /// <summary>
        /// Each day toggle redraws its selected look from its own current `isOn` value.
        /// </summary>
        private void ResetDayToggles()
        {
            for (int i = 0; i < DayToggles.Length; i++)
            {
                DayToggles[i].UpdateSelectState(DayToggles[i].Toggle.isOn);
            }
        }

        /// <summary>
        /// Forces the rank tab on, hides the rows, and calls `OnFunctionChange` so the panels match
        /// the toggles.
        /// </summary>
        private void ResetFunctionToggles()
        {
            RankToggle.isOn = true;
            ResetItemsVisible(false);
            OnFunctionChange(null);
        }

        /// <summary>
        /// Covers only the rank rows and the three templates; clones are shown or hidden by the
        /// `Init` list methods.
        /// </summary>
        private void ResetItemsVisible(bool visible)
        {
            for (int i = 0; i < RankItems.Length; i++)
            {
                RankItems[i].gameObject.SetActive(visible);
            }
            RewardItem.gameObject.SetActive(visible);
            RebateItem.gameObject.SetActive(visible);
            OnSaleItem.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Clamp example: 0 becomes 1 and 9 becomes 7. `_selectedDay` and `_config` are set before
        /// the request so `ServerBack` reads the matching config. Touch stays disabled until
        /// `ServerBack`. If turning the toggle on calls `OnDayChange`, its day check stops a repeat
        /// request because `_selectedDay` is already set.
        /// </summary>
        private void ConnectToServer(int day)
        {
            day = Mathf.Clamp(day, 1, 7);
            _selectedDay = day;
            _config = SevenDayTargetConfig.Get(_selectedDay);
            ConnectServer.Instance.GetActivitySevenDay(_selectedDay, ServerBack);
            DisableFormTouch();
            DayToggles[_selectedDay - 1].Toggle.isOn = true;
            ResetDayToggles();
        }

        /// <summary>
        /// Touch stays disabled until `ActionBack` runs.
        /// </summary>
        private void ConnectToServerAction(int day, SevenDayActionType a, int p)
        {
            _currentActonType = a;
            DisableFormTouch();
            ConnectServer.Instance.GetActivitySevenDayAction(day, (int)a, p, ActionBack);
        }

        /// <summary>
        /// Touch is re-enabled even on error. `y` holds per-slot states indexed by the item's
        /// `CurrentP`. The optional `d` adds granted items and the optional `z` refreshes token
        /// balances.
        /// </summary>
        private void ActionBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            RefreshActionItem(data["y"]);
            if (data.Keys.Contains("d"))
            {
                InventoryManager.Instance.AddItemByJson(data["d"], true);
            }
            if (data.Keys.Contains("z"))
            {
                InventoryManager.Instance.RefreshServerToken(data["z"]);
            }
            UpdateSevenDayRedPoint();
        }

        /// <summary>
        /// Reads the new state at the clicked item's `CurrentP` slot and hands it to that item to
        /// update its button.
        /// </summary>
        private void RefreshActionItem(JsonData data)
        {
            switch (_currentActonType)
            {
                case SevenDayActionType.Purchase:
                    _onsaleItem.CheckButtonState((int)data[_onsaleItem.CurrentP]);
                    break;
                case SevenDayActionType.Rebate:
                    _rebateItem.CheckButton((int)data[_rebateItem.CurrentP]);
                    break;
                case SevenDayActionType.Reward:
                    _rewardItem.CheckButton((int)data[_rewardItem.CurrentP]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Layout used below: [0] own value, [1] rank rows, [2] reward states, [3] sale states, [4]
        /// rebate states, [5] spent amount. Rows are hidden by the tab reset and then shown again
        /// before each list sets its own visibility. `InitRank` goes first because it sets
        /// `_myCurrent`.
        /// </summary>
        private void ServerBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            ResetFunctionToggles();
            ResetItemsVisible(true);
            InitRank(data);
            InitReward(data);
            InitOnSale(data);
            InitRebate(data);
            InitBanner();
            UpdateSevenDayRedPoint();
        }

        /// <summary>
        /// Dispatches by button object name. `GoTo` closes this form before opening the target
        /// page; `Pay` keeps it open underneath.
        /// </summary>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Pay":
                    SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_config.GotoPay);
                    break;
                case "GoTo":
                    CloseForm();
                    SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_config.GotoIncrease);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks the VIP level first and opens the pay form if it is too low. It then checks
        /// whether the token balance covers `BuyPrice`, opening the obtain form for that token if
        /// not. Only after both checks does it send the purchase.
        /// </summary>
        public void SaleBuyOnClick(SevenDayOnSaleItem item)
        {
            _onsaleItem = item;
            if (DataManager.Instance.PlayerData.PlayerVip < _onsaleItem.VipLevel)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                return;
            }
            if (!InventoryManager.Instance.IsTokenEnough(9002, (UInt64)_onsaleItem.BuyPrice))
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem(9002));
                return;
            }
            ConnectToServerAction(_selectedDay, SevenDayActionType.Purchase, _onsaleItem.CurrentP);
        }

        /// <summary>
        /// Sends a reward claim for the clicked item's slot on the selected day.
        /// </summary>
        public void RewardsRecieveOnClick(SevenDayRewardItem item)
        {
            _rewardItem = item;
            ConnectToServerAction(_selectedDay, SevenDayActionType.Reward, _rewardItem.CurrentP);
        }

        /// <summary>
        /// Sends a rebate claim for the clicked item's slot on the selected day.
        /// </summary>
        public void RebateRecieveOnClick(SevenDayRebateItem item)
        {
            _rebateItem = item;
            ConnectToServerAction(_selectedDay, SevenDayActionType.Rebate, _rebateItem.CurrentP);
        }

        /// <summary>
        /// `day` is 1-based. Events for the already loaded day are ignored, and so are toggles
        /// turning off, so only the toggle switching on triggers a load.
        /// </summary>
        public void OnDayChange(int day)
        {
            if (day != _selectedDay && DayToggles[day - 1].Toggle.isOn)
            {
                ConnectToServer(day);
            }
        }

        /// <summary>
        /// The argument is unused; each panel simply follows its own toggle.
        /// </summary>
        public void OnFunctionChange(GameObject func)
        {
            RankPanel.SetActive(RankToggle.isOn);
            RewardPanel.SetActive(RewardToggle.isOn);
            OnSalePanel.SetActive(OnSaleToggle.isOn);
            RebatePanel.SetActive(RebateToggle.isOn);
        }

        #region Rank\Sales\Reward\Rate Init
        /// <summary>
        /// Grows a pool up to `count` by cloning its template under `parent`, and never shrinks it.
        /// Types 1, 2 and 3 are reward, sale and rebate; any other type does nothing. Example: a
        /// pool of 1 with `count` 4 gets three clones.
        /// </summary>
        private void InitList(Transform parent, int count, int type)
        {
            switch (type)
            {
                case 1:
                    for (int i = _sevenDayRewardItems.Count; i < count; i++)
                    {
                        _sevenDayRewardItems.Add(Instantiate(RewardItem, parent));
                    }
                    break;
                case 2:
                    for (int i = _sevenDayOnSaleItems.Count; i < count; i++)
                    {
                        _sevenDayOnSaleItems.Add(Instantiate(OnSaleItem, parent));
                    }
                    break;
                case 3:
                    for (int i = _sevenDayRebateItems.Count; i < count; i++)
                    {
                        _sevenDayRebateItems.Add(Instantiate(RebateItem, parent));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each rank row takes its prize list from row i of `CompeteReward`, each entry being three
        /// numbers passed to `TransformItem`. Rows without matching server rank data are
        /// initialised empty. Past days show the overdue marker.
        /// </summary>
        public void InitRank(JsonData data)
        {
            // A null own value counts as 0.
            _myCurrent = data[0] == null ? 0 : (int)data[0];
            JsonData rankdata = data[1];
            JsonData jsondata = JsonMapper.ToObject(_config.CompeteReward);
            for (int i = 0; i < RankItems.Length; i++)
            {
                SevenDayRankItem item = RankItems[i];
                List<BaseItem> items = new List<BaseItem>(jsondata[i].Count);
                for (int j = 0; j < jsondata[i].Count; j++)
                {
                    items.Add(ItemTransformer.TransformItem((int)jsondata[i][j][0], (int)jsondata[i][j][1], (int)jsondata[i][j][2]));
                }
                if (rankdata != null && rankdata.Count > i)
                {
                    item.Init(rankdata[i], items);
                    if (_config.ThemeName.Equals(GameConst.StringChineseLevel))
                    {
                        item.SubText.text = String.Format(GameConst.StringSevendayCompareName, _config.CompeteName) + DataManager.Instance.PlayerData.GetPlayerLevelText((int)rankdata[i][1]);
                    }
                    else if (_config.ThemeName.Equals(GameConst.StringChineseArena))
                    {
                        // Parsed from its string form into a long; 0 or below shows the
                        // not-in-rank string.
                        long a = long.Parse(rankdata[i][1].ToString());
                        item.SubText.text = String.Format(GameConst.StringSevendayCompareName,
                            _config.CompeteName) + (a <= 0 ? GameConst.StringNoInRank : a.ToString());
                    }
                    else
                    {
                        item.SubText.text = String.Format(GameConst.StringSevendayCompareName, _config.CompeteName) + long.Parse(rankdata[i][1].ToString());
                    }
                }
                else
                {
                    item.Init(null, items);
                }
                item.OverDue.SetActive(_selectedDay < DataManager.Instance.ServerDay);
            }
        }

        /// <summary>
        /// A slot's state is 3 on a not-yet-open day, otherwise the server value at i, or 0 if
        /// there is none. For config id 1 a 0 becomes 2 when 0 &lt; `_myCurrent` &lt;= level, e.g.
        /// level 10 with current 5. Otherwise a 0 becomes 2 when current &gt;= level.
        /// </summary>
        public void InitReward(JsonData data)
        {
            JsonData jsonData = data[2];
            int rewardCount = _config.StandardLevel.Length;
            InitList(RewardParent, rewardCount, 1);
            for (int i = 0; i < _sevenDayRewardItems.Count; i++)
            {
                SevenDayRewardItem item = _sevenDayRewardItems[i];
                item.gameObject.SetActive(i < rewardCount);
                if (i >= rewardCount) continue;
                int state = 0;
                if (IsNotOpenDay())
                {
                    state = 3;
                }
                else if (jsonData != null && jsonData.Count > i)
                {
                    state = (int)jsonData[i];
                }
                if (state == 0)
                {
                    if (_config.Id == 1)
                    {
                        if (_myCurrent > 0 && _myCurrent <= _config.StandardLevel[i])
                        {
                            state = 2;
                        }
                    }
                    else if (_myCurrent >= _config.StandardLevel[i])
                    {
                        state = 2;
                    }
                }
                // Parses the whole `StandardReward` JSON again for every slot and takes row i.
                JsonData jsondata = JsonMapper.ToObject(_config.StandardReward)[i];
                List<BaseItem> items = new List<BaseItem>(jsondata.Count);
                for (int j = 0; j < jsondata.Count; j++)
                {
                    items.Add(ItemTransformer.TransformItem((int)jsondata[j][0], (int)jsondata[j][1], (int)jsondata[j][2]));
                }
                item.Init(state, items, i);
                item.TargetTitle.text = string.Format(GameConst.StringActivityTargetTittle, i + 1);
                if (_config.ThemeName.Equals(GameConst.StringChineseLevel))
                {
                    item.Target.text = string.Format(_config.StandardDesc,
                        DataManager.Instance.PlayerData.GetPlayerLevelTextWithoutUnit(_config.StandardLevel[i]),
                        DataManager.Instance.PlayerData.GetPlayerLevelTextWithoutUnit(_myCurrent));
                }
                else
                {
                    item.Target.text = string.Format(_config.StandardDesc, _config.StandardLevel[i], _myCurrent);
                }
                // Handlers are reassigned on every load, replacing any earlier delegate rather
                // than stacking.
                EventTriggerListener.Get(item.Goto).OnClick = OnClick;
                EventTriggerListener.Get(item.Get).OnClick = OnClick;
            }
        }

        /// <summary>
        /// Slot count comes from `OnSaleContent`. State is 2 on a not-yet-open day, otherwise the
        /// server value, or 0 if absent. Only state 0 fills prices, VIP requirement and the buy
        /// handler.
        /// </summary>
        public void InitOnSale(JsonData data)
        {
            JsonData jsonData = data[3];
            JsonData onSaleContent = JsonMapper.ToObject(_config.OnSaleContent);
            JsonData onSelaCost = JsonMapper.ToObject(_config.OnSaleConsume);
            int onSaleCount = onSaleContent.Count;
            InitList(OnSaleParent, onSaleCount, 2);
            int[] originPrice = _config.OnSaleOriginalPrice;
            for (int i = 0; i < _sevenDayOnSaleItems.Count; i++)
            {
                SevenDayOnSaleItem item = _sevenDayOnSaleItems[i];
                if (item != null)
                {
                    item.gameObject.SetActive(i < onSaleCount);
                    if (i >= onSaleCount) continue;
                    int state = 0;
                    if (IsNotOpenDay())
                    {
                        state = 2;
                    }
                    else if (jsonData != null && jsonData.Count > i)
                    {
                        state = (int)jsonData[i];
                    }
                    JsonData jsondata = onSaleContent[i];
                    List<BaseItem> items = new List<BaseItem>(jsondata.Count);
                    for (int j = 0; j < jsondata.Count; j++)
                    {
                        items.Add(ItemTransformer.TransformItem((int)jsondata[j][0], (int)jsondata[j][1], (int)jsondata[j][2]));
                    }
                    item.Init(state, items, i);
                    if (state == 0)
                    {
                        item.OrginPrice.text = String.Format(GameConst.StringSevenDayOriginPrice, originPrice[i]);
                        // Actual price is element 2 of cost row i; `SaleBuyOnClick` checks it
                        // against the balance.
                        item.BuyPrice = (int)onSelaCost[i][2];
                        item.Price.text = String.Format(GameConst.StringSevenDayPrice, item.BuyPrice);
                        // A positive VIP requirement replaces the only-one label with the VIP
                        // label.
                        if (_config.OnSaleVip[i] > 0)
                        {
                            item.VipNeed.gameObject.SetActive(true);
                            item.OnlyOne.SetActive(false);
                            item.VipNeed.text = String.Format(GameConst.StringSevenDayVipLimit, _config.OnSaleVip[i]);

                        }
                        else
                        {
                            item.VipNeed.gameObject.SetActive(false);
                            item.OnlyOne.SetActive(true);
                        }
                        item.VipLevel = _config.OnSaleVip[i];
                        EventTriggerListener.Get(item.Buy).OnClick = OnClick;
                    }
                }
            }
        }

        /// <summary>
        /// `cost` (`data[5]`) is compared with each `RebateLevel`. State is 4 on a not-yet-open
        /// day, otherwise the server value, or 0 if absent. A 0 becomes 2 when `cost` &gt;= level,
        /// or 3 when below level on a past day. Example: level 100 and cost 120 gives 2; cost 50 on
        /// a past day gives 3; cost 50 today stays 0.
        /// </summary>
        public void InitRebate(JsonData data)
        {
            JsonData rebateContent = JsonMapper.ToObject(_config.RebateContent);
            JsonData jsonData = data[4];
            int cost = (int)data[5];
            int rebateCount = rebateContent.Count;
            InitList(RebateParent, rebateCount, 3);
            for (int i = 0; i < _sevenDayRebateItems.Count; i++)
            {
                SevenDayRebateItem item = _sevenDayRebateItems[i];
                if (item != null)
                {
                    item.gameObject.SetActive(i < rebateCount);
                    if (i >= rebateCount) continue;
                    List<BaseItem> items = new List<BaseItem>(rebateContent[i].Count);
                    for (int j = 0; j < rebateContent[i].Count; j++)
                    {
                        items.Add(ItemTransformer.TransformItem((int)rebateContent[i][j][0], (int)rebateContent[i][j][1], (int)rebateContent[i][j][2]));
                    }
                    int state = 0;
                    if (IsNotOpenDay())
                    {
                        state = 4;
                    }
                    else if (jsonData != null && jsonData.Count > i)
                    {
                        state = (int)jsonData[i];
                    }
                    if (state == 0 && cost >= _config.RebateLevel[i])
                    {
                        state = 2;
                    }
                    else if (state == 0 && cost < _config.RebateLevel[i] && _selectedDay < DataManager.Instance.ServerDay)
                    {
                        state = 3;
                    }
                    item.Init(state, items, i);
                    item.Tittle.text = String.Format(GameConst.StringActivityRechargeTittle, _config.RebateLevel[i], cost);
                    EventTriggerListener.Get(item.Goto).OnClick = OnClick;
                    EventTriggerListener.Get(item.Get).OnClick = OnClick;
                }
            }
        }

        #endregion

        #region Red Dot Info

        /// <summary>
        /// Its reply leads to `InitTheme`, which loads the first day.
        /// </summary>
        private void RequestRedDotInfo()
        {
            ConnectServer.Instance.GetSevenDayRedDotInFo(SevenDayRedDotInfoBack);
        }

        /// <summary>
        /// On error `InitTheme` never runs, so no day toggles are set up and no day is loaded.
        /// </summary>
        private void SevenDayRedDotInfoBack(int code, JsonData jsonData)
        {
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            InitTheme(jsonData);
        }

        /// <summary>
        /// The three flags match `RedPointFunc` 0..2 as reward, on-sale (always off) and rebate;
        /// state 2 means claimable. It clears the server's seven-day red dot only when none of the
        /// seven day toggles still shows one, and never sets it.
        /// </summary>
        private void UpdateSevenDayRedPoint()
        {
            bool[] redPoints = new bool[3];
            for (int i = 0; i < _sevenDayRewardItems.Count; i++)
            {
                if (_sevenDayRewardItems[i].State == 2)
                {
                    redPoints[0] = true;
                    break;
                }
            }
            redPoints[1] = false;
            for (int i = 0; i < _sevenDayRebateItems.Count; i++)
            {
                if (_sevenDayRebateItems[i].State == 2)
                {
                    redPoints[2] = true;
                    break;
                }
            }
            for (int i = 0; i < redPoints.Length; i++)
            {
                RedPointFunc[i].SetActive(redPoints[i]);
            }
            bool dotResult = redPoints[0] || redPoints[1] || redPoints[2];
            // Only the loaded day's dot is recomputed; the other days keep what `InitTheme` set.
            DayToggles[_selectedDay - 1].UpdateRedDot(dotResult);
            bool serverResult = false;
            for (int i = 0; i < 7; i++)
            {
                serverResult |= DayToggles[i].RedDot.activeSelf;
            }
            if (serverResult == false)
            {
                RedTipControl.Instance.SetServerRedDotDirty(RedDotType.SenvenDay, 0);
            }
        }
        #endregion

    }
}
