/*
 * Drives a four-tab pop-up (summary, list, resonance links, conversion shop) for the role chosen
 * in a separate role-select bar form. Every tab toggle feeds OnToggleChange, which shows the
 * matching panel and builds its content only while that tab's init flag is false. Switching roles
 * clears all flags through OnHeadToggleChange, so tabs rebuild against the new RoleData. Row
 * widgets come from pools that start with the scene template, grow by Instantiate, hide surplus
 * rows and are recycled on hide. ShowForm must run before anything that reads _currentData,
 * because it fetches the role bar and subscribes to its change event.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs.RoleBar;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.PopUp.Pet;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    /// <summary>
    /// 神器窗体
    /// </summary>
    public class UITrumpForm : BaseForm
    {
        #region 参数

        /// <summary>
        /// The four tab toggles; OnToggleChange reads all of their isOn values instead of the value
        /// it is passed.
        /// </summary>
        [SerializeField]
        private Toggle summaryToggle;
        [SerializeField]
        private Toggle listToggle;

        [SerializeField]
        private Toggle linkToggle;

        [SerializeField]
        private Toggle shopToggle;

        /// <summary>
        /// Panels shown by the summary, list and link toggles; the shop tab shows the
        /// _decomposeShop object itself.
        /// </summary>
        [SerializeField]
        private GameObject summaryPanel;

        [SerializeField]
        private GameObject listPanel;

        [SerializeField]
        private GameObject linkPanel;

        /// <summary>
        /// Active when the selected role has a new or strengthenable treasure; set in
        /// RefreshRedDot.
        /// </summary>
        [SerializeField]
        private GameObject _trumpRedDot;

        /// <summary>
        /// Row pools: Init puts each serialized template at index 0, later rows are clones added as
        /// counts grow, and rows are hidden rather than removed.
        /// </summary>
        private List<TrumpItem> _trumpItems = new List<TrumpItem>();
        private List<TrumpLinkItem> _trumpLinkItems = new List<TrumpLinkItem>();
        /// <summary>
        /// Rebuilt on each InitList call and sorted so that row i of _trumpItems shows
        /// _trumpSort[i].
        /// </summary>
        private List<TrumpSortData> _trumpSort = new List<TrumpSortData>();

        /// <summary>
        /// Taken from the UIRoleSelectBar form the first time ShowForm runs; it is null until then,
        /// and so is _currentData.
        /// </summary>
        private RoleSelectBar _roleSelectBar;

        private UIRoleSelectBar _uiRoleSelectBar;

        /// <summary>
        /// Per-tab built flags: false means the tab is stale and is rebuilt the next time its
        /// toggle is on.
        /// </summary>
        private bool summaryInit;
        private bool listInit;
        private bool linkInit;
        private bool shopInit;

        //summy
        [SerializeField]
        private Text summaryTittle;

        [SerializeField]
        private Text trumpNum;

        [SerializeField]
        private Text trumpSkillNum;

        [SerializeField]
        private Text trumpLinkNum;

        [SerializeField]
        private Text attributeTittle;

        /// <summary>
        /// InitTrumpTotalAttribute writes elements 0 and 1, so at least two texts must be assigned.
        /// </summary>
        [SerializeField]
        private Text[] attribute;

        [SerializeField]
        private ScrollRect _scroll;

        /// <summary>
        /// Both special cards are filled from fixed entries of AllTreasureKeys in
        /// RefreshSummaryTrumpItems.
        /// </summary>
        [SerializeField]
        private SpecialTrumpItem _invincibleTrump;

        [SerializeField]
        private SpecialTrumpItem _riviveTrump;

        [SerializeField]
        private SummaryTrumpList _trumpList;

        [SerializeField]
        private Transform _trumpListParent;
        /// <summary>
        /// The capacity of 3 only presizes the list; it starts with just the template that Init
        /// adds.
        /// </summary>
        private List<SummaryTrumpList> _trumpLists = new List<SummaryTrumpList>(3);

        //list
        [SerializeField]
        private TrumpItem trumpItem;

        [SerializeField]
        private Transform trumpItemParent;

        //link
        [SerializeField]
        private TrumpLinkItem trumpLinkItem;

        [SerializeField]
        private Transform trumpLinkParent;

        //shop
        [SerializeField]
        private DecomposeShop _decomposeShop;

        [SerializeField]
        private GameObject _decomposeShopReddot;

        #endregion

        #region 初始化

        /// <summary>
        /// Seeds each pool with its template, so index 0 reuses the scene object before any clone
        /// is made.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _trumpItems.Add(trumpItem);
            _trumpLinkItems.Add(trumpLinkItem);
            _trumpLists.Add(_trumpList);
        }

        #endregion

        #region 逻辑方法

        /// <summary>
        /// RoleData of the role picked in the select bar; every Init method dereferences it, so
        /// they may only run after ShowForm has set _roleSelectBar.
        /// </summary>
        private RoleData _currentData
        {
            get
            {
                return _roleSelectBar != null ? _roleSelectBar.CurrentPlayer.RoleData : null;
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[0] is unboxed to int, so a non-int first argument throws; page 0 or no
            // argument takes the default path, which opens on the summary tab.
            if (param != null && param.Length > 0)
            {
                int page = (int)param[0];
                if (page != 0)
                {
                    ShowFormPage(page);
                    return;
                } 
            }
            ShowForm();
        }

        public override void OnFormHide()
        {
            // The unsubscribe below pairs with the += in ShowForm and ShowFormPage; it assumes
            // ShowForm has already fetched _roleSelectBar.
            base.OnFormHide();
            //隐藏时回头像选择器调用者的参数
            _roleSelectBar.OnSelectRoleChange -= OnHeadToggleChange;
            // The icons and sub-items of each pooled row are recycled, while the rows stay in
            // their lists to be reused on the next show.
            for (int i = 0; i < _trumpItems.Count; i++ )
            {
                _trumpItems[i].RecycleIcon();
            }
            for (int i = 0; i < _trumpLinkItems.Count; i++)
            {
                _trumpLinkItems[i].RecycleItems();
            }
            for (int i = 0; i < _trumpLists.Count; i++)
            {
                _trumpLists[i].Recycle();
            }
            // Closes the companion forms that ShowForm opened and brings the main form back.
            CloseForm(UIFormId.UITrumpInfoForm);
            CloseForm(UIFormId.UIRoleSelectBar);
            ShowForm(UIFormId.UIMainForm);
            _invincibleTrump.Recycle();
            _riviveTrump.Recycle();
            _decomposeShop.Recycle();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Hides the HUD and main form again, then rebuilds the current role's visible tab, the
            // list and the red dots through OnHeadToggleChange.
            CloseForm(UIFormId.HudForm);
            CloseForm(UIFormId.UIMainForm);
            _uiRoleSelectBar.OnFormDiscover();
            OnHeadToggleChange(_roleSelectBar.CurrentPlayer.RoleOccupation);
            // shopInit is true here only if the shop tab is the visible one, because
            // OnHeadToggleChange just cleared every flag and rebuilt the active tab alone.
            if (shopInit)
            {
                _decomposeShop.RefreshItemNum();
            }
        }

        /// <summary>
        /// Hides the base CloseForm instead of overriding it, so it runs when called through this
        /// type, as OnClick does; it also closes the info form.
        /// </summary>
        public void CloseForm()
        {
            base.CloseForm();
            CloseForm(UIFormId.UITrumpInfoForm);
        }

        /// <summary>
        /// Canvas and touch switches are mirrored onto the role-select bar form once it has been
        /// fetched, so the two forms lock and unlock together.
        /// </summary>
        public override void DisableFormCanvas()
        {
            base.DisableFormCanvas();
            if (_uiRoleSelectBar != null)
            {
                _uiRoleSelectBar.DisableFormCanvas();
            }
        }

        public void EnableTouch()
        {
            EnableFormTouch();
            if (_uiRoleSelectBar != null)
            {
                _uiRoleSelectBar.EnableFormTouch();
            }
        }

        public void DisableTouch()
        {
            DisableFormTouch();
            if (_uiRoleSelectBar != null)
            {
                _uiRoleSelectBar.DisableFormTouch();
            }
        } 

        public override void EnableFormCanvas()
        {
            base.EnableFormCanvas();
            if (_uiRoleSelectBar != null)
            {
                _uiRoleSelectBar.EnableFormCanvas();
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    {
                        CloseForm();
                        break;
                    }
            }
        }

        /// <summary>
        /// 显示窗体调用
        /// </summary>
        private void ShowForm()
        {
            CloseForm(UIFormId.HudForm);
            CloseForm(UIFormId.UIMainForm);
            // All flags are set to true so the OnToggleChange call below only activates panels: on
            // the first show _roleSelectBar is still null, and an Init method would dereference a
            // null _currentData.
            ResetInitFlags(true);
            RegisterToggleListener();
            // Setting isOn fires onValueChanged when the value actually changes, and that also
            // ends in OnToggleChange.
            summaryToggle.isOn = true;
            OnToggleChange(true);
            //对特殊弹窗的功能
            ShowForm(UIFormId.UITrumpInfoForm);
            //请求选择状态栏
            ShowForm(UIFormId.UIRoleSelectBar);
            // The role bar form is shown first so GetForm can return it; it is fetched once and
            // kept for later shows.
            if (_roleSelectBar == null)
            {
                _uiRoleSelectBar = (UIRoleSelectBar)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRoleSelectBar);
                _roleSelectBar = _uiRoleSelectBar.SelectBar;
            }
            // OnFormHide removes this handler, so each show adds it back once.
            _roleSelectBar.OnSelectRoleChange += OnHeadToggleChange;
            _roleSelectBar.ResetBar();
            // Clears the flags set above and builds the summary tab and the list for the selected
            // role.
            OnHeadToggleChange(_roleSelectBar.CurrentPlayer.RoleOccupation);
        }

        /// <summary>
        /// 指定页面面打开此弹窗的方法
        /// </summary>
        /// <param name="page"></param>
        private void ShowFormPage(int page)
        {
            // The first open goes through ShowForm; on a reopen the bar is already known, so
            // OnFormDiscover rebuilds and the handler dropped in OnFormHide is added again.
            if (_roleSelectBar == null)
            {
                ShowForm();
            }
            else
            {
                OnFormDiscover();
                _roleSelectBar.OnSelectRoleChange += OnHeadToggleChange;
            }
            // Turning a toggle on fires its listener, so OnToggleChange then builds that tab: page
            // 1 is the list, 2 the links, 3 the shop, and any other value, such as 4, the summary.
            switch (page)
            {
                case 1: 
                    listToggle.isOn = true;
                    break;
                case 2: 
                    linkToggle.isOn = true;
                    break;
                case 3: 
                    shopToggle.isOn = true;
                    break;
                default: 
                    summaryToggle.isOn = true;
                    break;
            }
        }

        private void RegisterToggleListener()
        {
            // Clearing first keeps repeated ShowForm calls from adding OnToggleChange to the same
            // toggle twice.
            summaryToggle.onValueChanged.RemoveAllListeners();
            listToggle.onValueChanged.RemoveAllListeners();
            linkToggle.onValueChanged.RemoveAllListeners();
            shopToggle.onValueChanged.RemoveAllListeners();

            summaryToggle.onValueChanged.AddListener(OnToggleChange);
            listToggle.onValueChanged.AddListener(OnToggleChange);
            linkToggle.onValueChanged.AddListener(OnToggleChange);
            shopToggle.onValueChanged.AddListener(OnToggleChange);
        }

        private void RefreshRedDot()
        {
            // Three dots follow the selected role: the treasure dot here, the bar's treasure dot
            // and the shop's exchange dot.
            _trumpRedDot.SetActive(_currentData.HasNewOrCanIntensityTreasure());
            _roleSelectBar.RefreshTreasureDot();
            RefreshDecomposeReddot();
        }

        private void OnHeadToggleChange(Occupation occupation)
        {
            // The occupation argument is unused and the role is read again through _currentData.
            // Flags are cleared so every tab rebuilds when next shown, the visible tab is built
            // now, and InitList runs anyway, so the list and listInit are current even while
            // hidden.
            ResetInitFlags();
            OnToggleChange(true);
            RefreshRedDot();
            InitList();
        }

        private void ResetInitFlags(bool flag = false)
        {
            summaryInit = listInit = linkInit = shopInit = flag;
        }

        /// <summary>
        /// 刷新神器界面
        /// </summary>
        public void RefreshSummuryAndLink()
        {
            // Rebuilds every tab and red dot for the selected role, not only the summary and link
            // tabs.
            OnHeadToggleChange(_roleSelectBar.CurrentPlayer.RoleOccupation);
        }

        #endregion

        #region 按键处理

        /// <summary>
        /// 切换面板
        /// </summary>
        /// <param name="value"></param>
        public void OnToggleChange(bool value)
        {
            //先对界面根对象赋值
            summaryPanel.SetActive(summaryToggle.isOn);
            // Each toggle calls this when it turns on and when it turns off, so the state is read
            // from all four toggles and the value argument is ignored.
            listPanel.SetActive(listToggle.isOn);
            linkPanel.SetActive(linkToggle.isOn);
            _decomposeShop.gameObject.SetActive(shopToggle.isOn);
            //再对各自界面进行赋值
            if (summaryToggle.isOn && !summaryInit)
            {
                // Only a tab that is on and not yet built is initialised, so switching back to a
                // built tab costs nothing.
                InitSummary();
            }
            if (listToggle.isOn && !listInit)
            {
                InitList();
            }
            if (linkToggle.isOn && !linkInit)
            {
                InitLink();
            }
            if (shopToggle.isOn && !shopInit)
            {
                InitShop();
            }
        } 

        #endregion

        #region 设置信息

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitSummary()
        {
            InitTrumpTotalAttribute();
            // The title joins the role's class name with the combat grade computed from the summed
            // treasure attribute.
            summaryTittle.text = string.Format(GameConst.StringSummaryTittle,
                RoleClassConfig.Get((int)_currentData.RoleOccupation).Name,
                GradeManager.GradeCombatArritbute(_currentData.SuperTreasureAttribute));
            attributeTittle.text = string.Format(GameConst.StringAttributeTittle,
                RoleClassConfig.Get((int)_currentData.RoleOccupation).Name);
            // Counts of active treasures, treasure skills and resonances for the selected role.
            trumpNum.text = _currentData.GetActiveTreasureAmount().ToString();
            trumpSkillNum.text = _currentData.GetActiveTreasureSkillAmount().ToString();
            trumpLinkNum.text = _currentData.GetActiveTreasureResonanceAmount().ToString();
            RefreshSummaryTrumpItems();

            summaryInit = true;
            // Scrolls back to the left edge so a rebuilt summary starts at its first item.
            _scroll.horizontalNormalizedPosition = 0;
        }

        /// <summary>
        /// 刷新神器信息
        /// </summary>
        private void RefreshSummaryTrumpItems()
        {
            // Fixed entries 3 and 4 of AllTreasureKeys feed the two special cards, so the array
            // needs at least five items.
            _invincibleTrump.Init(_currentData.AllTreasureKeys[3], _currentData);
            _riviveTrump.Init(_currentData.AllTreasureKeys[4], _currentData);
            //激活的神器激活情况排列
            int activeTrumpNum = _currentData.ActiveResonanceKeys.Count;
            int trumpNum = _currentData.ResonanceKeys.Count;
            // Active resonances fill the first rows and the rest follow. Example: 2 active and 3
            // inactive give totalNum 5; the pool grows from 1 to 5 rows, rows 0-1 take
            // ActiveResonanceKeys[0..1] and rows 2-4 take ResonanceKeys[0..2] with display index
            // 2-4.
            int totalNum = activeTrumpNum + trumpNum;
            for (int i = _trumpLists.Count; i < totalNum; i++)
            {
                _trumpLists.Add(Instantiate(_trumpList,_trumpListParent));
            }
            // Rows past totalNum, left over from a role with more resonances, are hidden and not
            // destroyed.
            for (int i = totalNum; i < _trumpLists.Count; i++)
            {
                _trumpLists[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < activeTrumpNum; i++)
            {
                _trumpLists[i].Init(_currentData.ActiveResonanceKeys[i], _currentData, i, false);
            }
            for (int i = 0; i < trumpNum; i++)
            {
                _trumpLists[i + activeTrumpNum].Init(_currentData.ResonanceKeys[i], _currentData, i + activeTrumpNum, false);
            }
        }

        /// <summary>
        /// 初始化神器总属性
        /// </summary>
        private void InitTrumpTotalAttribute()
        {
            attribute[0].text = _currentData.SuperTreasureAttribute.GetTrumpString1(false);
            attribute[1].text = _currentData.SuperTreasureAttribute.GetTitleString2();
        }

        /// <summary>
        /// 神器界面初始化
        /// </summary>
        private void InitList()
        {
            //排序
            TrumpConfig[] data = TrumpConfig.GetValues();
            // Only configs whose Class equals the current occupation are listed.
            List<TrumpConfig> temp = new List<TrumpConfig>();
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].Class == (int)_currentData.RoleOccupation)
                    temp.Add(data[i]);
            }
            _trumpSort.Clear();
            for (int i = 0; i < temp.Count; i++)
            {
                // SortId starts at the Id and gains a band bonus: +3000 when the treasure is
                // inactive but its item is held, +2000 when it is active and can be strengthened
                // or star-upgraded, +1000 when it is active and neither.
                TrumpSortData t = new TrumpSortData();
                t.Id = t.SortId = temp[i].Id;
                t.TrumpConfig = temp[i];

                bool isActive = _currentData.DisActiveTreasure.Contains(temp[i].Id) &&
                    InventoryManager.Instance.GetConsumableItem(temp[i].Item).CurrentAmount > 0;
                if (isActive)
                {
                    t.SortId += 3000;
                }
                if (_currentData.ActiveTreasureKeys.Contains(temp[i].Id))
                {
                    if(_currentData.CanIntensityTreasure(temp[i].Id) || _currentData.CanUpgradeStarTreasure(temp[i].Id))
                        t.SortId += 2000;
                }
                if (_currentData.ActiveTreasureKeys.Contains(temp[i].Id) &&
                    !_currentData.CanIntensityTreasure(temp[i].Id) &&
                    !_currentData.CanUpgradeStarTreasure(temp[i].Id))
                {
                    t.SortId += 1000;
                }
                _trumpSort.Add(t);
            }

            // The descending sort puts the bands in that order and higher ids first within a band.
            // Example: id 5 activatable is 3005, id 7 upgradable 2007, id 9 active 1009 and id 11
            // locked 11, so they show as 5, 7, 9, 11. The bands stay apart only while ids are
            // below 1000.
            _trumpSort.Sort((x, y) => y.SortId.CompareTo(x.SortId));
            //初始化或生成实例
            for (int i = trumpItemParent.childCount; i < temp.Count; i++)
            {
                // Growth counts from the parent's children, so the parent must hold exactly the
                // pooled rows, template included.
                _trumpItems.Add(Instantiate(trumpItem, trumpItemParent));
            }
            //多余实例不显示
            for (int i = _trumpItems.Count - 1; i >= temp.Count; i--)
            {
                // Walks down from the end and hides rows beyond the filtered count.
                _trumpItems[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < temp.Count; i++)
            {
                var item = _trumpItems[i];
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    if (item.gameObject.activeSelf == false)
                    {
                        item.gameObject.SetActive(true);
                    }
                    // Rows follow the sorted order; the config Id is the key into
                    // ActiveTreasureLevel and ActiveTreasureStar.
                    int index = _trumpSort[i].Id;
                    TrumpConfig config = _trumpSort[i].TrumpConfig;
                    if (_currentData.ActiveTreasureKeys.Contains(config.Id))
                    {
                        // Level and star are narrowed to byte for InitOpen, along with the held
                        // amount of the treasure's item.
                        item.InitOpen(config, _currentData.GetActiveTreasureAttribute(index),
                            (byte)_currentData.ActiveTreasureLevel[index],
                            (byte)_currentData.ActiveTreasureStar[index],
                            InventoryManager.Instance.GetConsumableItem(config.Item).CurrentAmount,
                            _currentData);
                    }
                    else
                    {
                        // Treasures that are not active get the closed layout.
                        item.InitClose(config, _currentData);
                    }
                }
            }
            listInit = true;
        }

        /// <summary>
        /// 神器共鸣界面初始化
        /// </summary>
        private void InitLink()
        {
            // Active resonances take the first rows with the second Init argument false, and
            // inactive ones follow with true. Example: 1 active and 2 inactive give 3 rows, and
            // row 2 shows ResonanceKeys[2 - 1], which is ResonanceKeys[1].
            int targetChildCount = _currentData.ResonanceKeys.Count + _currentData.ActiveResonanceKeys.Count;
            for (int i = _trumpLinkItems.Count; i < targetChildCount; i++)
            {
                _trumpLinkItems.Add(Instantiate(trumpLinkItem, trumpLinkParent));
            }
            // Hiding counts from the parent's children, which assumes they match the pooled rows.
            for (int i = trumpLinkParent.childCount - 1; i >= targetChildCount; i--)
            {
                _trumpLinkItems[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < _currentData.ActiveResonanceKeys.Count; i++)
            {
                TrumpLinkItem item = _trumpLinkItems[i];
                if (item != null)
                {
                    if (item.gameObject.activeSelf == false)
                    {
                        item.gameObject.SetActive(true);
                    }
                    // Link rows are given DataManager.Instance.PlayerData, not the selected role's
                    // RoleData.
                    item.Init(TrumpLinkConfig.Get(_currentData.ActiveResonanceKeys[i]), false, DataManager.Instance.PlayerData);
                }
            }
            for (int i = _currentData.ActiveResonanceKeys.Count; i < targetChildCount; i++)
            {
                TrumpLinkItem item = _trumpLinkItems[i];
                if (item != null)
                {
                    if (item.gameObject.activeSelf == false)
                    {
                        item.gameObject.SetActive(true);
                    }
                    item.Init(TrumpLinkConfig.Get(_currentData.ResonanceKeys[i - _currentData.ActiveResonanceKeys.Count]), true, DataManager.Instance.PlayerData);
                }
            }

            linkInit = true;
        }

        #endregion

        #region 神器转化商店

        private void InitShop()
        {
            // The shop receives the trump type and this form, and stays built across tab switches
            // until the flags are cleared.
            _decomposeShop.OnFormShow(DecomposeType.Trump,this);
            shopInit = true;
        }

        private void RefreshDecomposeReddot()
        {
            // The shop dot follows the inventory's trump exchange state, not the selected role.
            _decomposeShopReddot.SetActive(InventoryManager.Instance.TrumpExchangeReddot());
        } 
        #endregion
    }
}
