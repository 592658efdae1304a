/*
 * Drives the inventory screen, where a fixed set of 20 InventoryItem cells shows one page of the
 * selected tab (equipment, consumables or chests) read from InventoryManager. OnFormShow picks the
 * tab and resets to page 1, then routes the choice through the InventoryToggle components, whose
 * callback lands in OnTabChange. OnTabChange recomputes the page count and returns to page 1
 * through ChangePage, which redraws the cells with RefreshItems. While the form is shown,
 * RefeshPage repeats every second to keep counts, pages and tab red dots current; OnFormHide stops
 * it and returns every cell's pooled icon. One-tap decompose sends the equipment to keep to the
 * server and applies the result in its callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Inventory
{
    /// <summary>
    /// 装备背包界面
    /// </summary>
    public class UIInventoryForm : BaseFormWithHelp
    {
        /// <summary>
        /// 分解物品功能按键
        /// </summary>
        [Space(5f)]
        public GameObject[] EquipTabGameObjects;

        [Space(5f)]
        // 保留幻具toggle
        public Toggle KeepToggle;

        /// <summary>
        /// 物品父节点
        /// </summary>
        public Transform InventoryItemParent;

        /// <summary>
        /// 物品icon
        /// </summary>
        public InventoryItem InventoryItemIns;
        /// <summary>
        /// 扩展长度
        /// </summary>
        public Text ExpansionText;
        /// <summary>
        /// 页面文本
        /// </summary>
        public Text PageText;
        /// <summary>
        /// 装备toggle引用
        /// </summary>
        public Toggle EquipmentToggle;
        /// <summary>
        /// 切换页
        /// </summary>
        [Space(5f)]
        public GameObject[] LeftPage;
        /// <summary>
        /// 切换页
        /// </summary>
        public GameObject[] RightPage;

        /// <summary>
        /// 当前页面
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// 当前页签
        /// </summary>
        [HideInInspector]
        public InventoryTabs CurrenInventoryTab;
        /// <summary>
        /// 切换器
        /// </summary>
        [SerializeField]
        private InventoryToggle[] _toggles;
        /// <summary>
        /// 可使用格数
        /// </summary>
        private List<InventoryItem> _inventoryItems;
        /// <summary>
        /// 总页数
        /// </summary>
        private int _pageNum;

        /// <summary>
        /// 分解红点
        /// </summary>
        [SerializeField]
        private GameObject _decomposeRed;
        /// <summary>
        /// 装备红点
        /// </summary>
        [SerializeField]
        private GameObject _equipRed;
        /// <summary>
        /// 道具红点
        /// </summary>
        [SerializeField]
        private GameObject _consumeRed;
        /// <summary>
        /// 宝箱红点
        /// </summary>
        [SerializeField]
        private GameObject _chestRed;
        /// <summary>
        /// 初始化物品
        /// </summary>
        private void InitItems()
        {
            // Cell 0 is the scene's InventoryItemIns and 19 clones are added under
            // InventoryItemParent, giving 20 cells. This count must match the page size of 20 used
            // in RefreshItems and RefreshPageNum.
            _inventoryItems = new List<InventoryItem>(20);
            _inventoryItems.Add(InventoryItemIns);
            for (int i = 1; i < 20; ++i)
            {
                _inventoryItems.Add(Instantiate(InventoryItemIns, InventoryItemParent));
            }
        }

        public override void Init()
        {
            base.Init();
            // Cells are created once in Init, not on every show; showing and hiding only refill
            // and recycle their icons.
            InitItems();
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow();
            if (param != null && param.Length > 0)
            {
                // Callers pass an InventoryTabs value as the first parameter; without one the
                // equipment tab opens.
                CurrenInventoryTab = (InventoryTabs)param[0];
            }
            else
            {
                CurrenInventoryTab = InventoryTabs.Equipment;
            }

            // This must be set before the toggles fire, because OnTabChange computes its offset as
            // 1 - _currentPage.
            _currentPage = 1;

            for (int i = 0; i < _toggles.Length; i++)
            {
                // Only the toggle whose tab matches simulates a click, and that click reaches
                // OnTabChange through its listener.
                _toggles[i].OnToggleChange(CurrenInventoryTab);
            }

            // RefeshPage is invoked by its name string, so renaming that method breaks this. The
            // first refresh comes 0.5 s after showing, then one every second until OnFormHide
            // cancels it.
            InvokeRepeating("RefeshPage", 0.5f, 1f);

            if (!MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment))
            {
                // While the decompose tutorial is unfinished, step 2 of it is loaded with
                // DecomposeAll as its action.
                MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.DecomposEquipment, 2, DecomposeAll);
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            // CancelInvoke with no arguments stops every Invoke on this component, including the
            // repeating RefeshPage.
            CancelInvoke();

            for (int i = 0; i < _inventoryItems.Count; i++)
            {
                // Each cell gives its icon back to the pool; after the next show, Init in
                // RefreshItems fetches a new one.
                _inventoryItems[i].RecycleItemIcon();
            }

            // 隐藏'!'icon
            MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.InventoryRed, false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Tab red dots are rebuilt whenever the form is uncovered, for example after the
            // decompose request or the capacity notice.
            RefreshRedDot();

            MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.InventoryRed, false);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            // Buttons are matched by their GameObject name, so a renamed button falls through to
            // the default case and does nothing.
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    ShowForm(UIFormId.UIMainForm);
                    break;
                case "Left":
                    ChangePage(-1);
                    break;
                case "Right":
                    ChangePage(1);
                    break;
                case "Expansion":

                    // At a capacity of 450 or more, expansion is refused. The menu form and this
                    // form are covered while the notice shows, and the action passed to the notice
                    // uncovers both.
                    if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.InventoryCapacity >= 450)
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();
                        ShowForm(UIFormId.NoticeForm, GameConst.StringInventoryFull, new Action(() =>
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
                            OnFormDiscover();
                        }));
                    }
                    else
                    {
                        ShowForm(UIFormId.ExpansionForm);
                    }
                    break;
                case "Decompose":
                    // Before the decompose tutorial is complete, the button only shows a not-open
                    // tip.
                    if (MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment))
                    {
                        DecomposeAll();
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOTOPEN, true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 一键分解
        /// </summary>
        private void DecomposeAll()
        {
            // The server is called only when InventoryManager reports equipment to decompose under
            // the current keep option. The form stays covered until DecomposeAllCallBack uncovers
            // it.
            if (MonoBehaviourSingleton<InventoryManager>.Instance.HasGarbageEquipment(KeepToggle.isOn))
            {
                OnFormCover();
                ConnectServer.Instance.GetPartEquipS(MonoBehaviourSingleton<InventoryManager>.Instance.GetKeepEquipment(KeepToggle.isOn), DecomposeAllCallBack);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_EQUIP_ISNULL, true);
            }
        }

        /// <summary>
        /// 一键分解回调
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jsonData"></param>
        private void DecomposeAllCallBack(int code, JsonData jsonData)
        {
            // The form is uncovered first for every result code, undoing the OnFormCover in
            // DecomposeAll.
            OnFormDiscover();
            switch (code)
            {
                case 0:
                    // On success, the local equipment is removed under the keep option and the
                    // items in the response's "d" field are added.
                    MonoBehaviourSingleton<InventoryManager>.Instance.DecomposeAllEquipment(KeepToggle.isOn);
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
                    // 1 - _currentPage is the offset back to page 1; for example, from page 3 it
                    // is -2. From page 1 it is 0, which ChangePage still accepts and redraws.
                    ChangePage(1 - _currentPage);
                    _decomposeRed.SetActive(false);

                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.InventoryRed, false);
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.StrengthRed, true);
                    break;
                case 814:
                    // Result 814 shows the same tip as having nothing to decompose.
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_EQUIP_ISNULL, true);
                    break;
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }

            // 引导
            if (!MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment))
            {
                // If this run was the tutorial, the section is marked complete and the strengthen
                // tutorial is loaded; its action closes this form and opens the intensity form.
                MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.DecomposEquipment, 0f);
                MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.Intensity, 1, delegate ()
                {
                    CloseForm();
                    ShowForm(UIFormId.UIIntensityForm);
                });
            }
        }

        /// <summary>
        /// 切换分页
        /// </summary>
        /// <param name="inventoryTab"></param>
        public void OnTabChange(InventoryTabs inventoryTab)
        {
            // The page count must be recomputed for the new tab before ChangePage, because
            // ChangePage checks against _pageNum and prints it.
            CurrenInventoryTab = inventoryTab;
            RefreshPageNum();
            ChangePage(1 - _currentPage);

            // Decompose controls appear only on the equipment tab.
            ActiveEquipObjects(CurrenInventoryTab == InventoryTabs.Equipment);

            // The chest tab asks the server for timed-chest data only when at least one timed
            // chest is held.
            if (inventoryTab == InventoryTabs.Chest && MonoBehaviourSingleton<InventoryManager>.Instance.GetTimeChestItemCount() > 0)
            {
                // 打开宝箱，请求数据，检查时间
                MonoBehaviourSingleton<InventoryManager>.Instance.RequestTimeChestItem();
            }
        }

        /// <summary>
        /// 刷新物品Icon
        /// </summary>
        public void RefreshItems()
        {
            // Page p starts at index (p-1)*20, so page 3 covers indices 40 to 59.
            int startIndex = (_currentPage - 1) * 20;
            int count = 0;
            switch (CurrenInventoryTab)
            {
                case InventoryTabs.Equipment:
                    count = MonoBehaviourSingleton<InventoryManager>.Instance.EquipmentAmount();
                    for (int i = 0; i < _inventoryItems.Count; i++)
                    {
                        int index = startIndex + i;
                        // Equipment cells run up to InventoryGridCount, not the item count. With
                        // 45 slots and 30 items, page 2 shows 20–29 filled and 30–39 empty, and
                        // page 3 shows 40–44 empty and hides the other 15 cells.
                        if (index >= MonoBehaviourSingleton<InventoryManager>.Instance.InventoryGridCount())
                        {
                            // SetActive is called only when the visible state differs.
                            if (_inventoryItems[i].isActiveAndEnabled)
                            {
                                _inventoryItems[i].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (!_inventoryItems[i].isActiveAndEnabled)
                            {
                                _inventoryItems[i].gameObject.SetActive(true);
                            }
                            _inventoryItems[i].Init(index < count ? MonoBehaviourSingleton<InventoryManager>.Instance.GetEquipment(index) : null);
                        }
                    }
                    // Shows used over total, for example 30/45, taking the total from the player's
                    // InventoryCapacity.
                    ExpansionText.text = count + "/" + MonoBehaviourSingleton<DataManager>.Instance.PlayerData.InventoryCapacity;
                    // The decompose red dot follows whether the inventory is full.
                    _decomposeRed.SetActive(MonoBehaviourSingleton<InventoryManager>.Instance.IsInventoryFull());
                    break;
                case InventoryTabs.Consumable:
                    List<int> consumableKeys = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItemKeys();
                    count = consumableKeys.Count;
                    for (int i = 0; i < _inventoryItems.Count; i++)
                    {
                        // Consumable and chest tabs never hide cells, so a partial last page is
                        // padded with empty cells. For example, 25 consumables give page 2 with 5
                        // filled and 15 empty. Cells hidden on the equipment tab are shown again
                        // here.
                        if (!_inventoryItems[i].isActiveAndEnabled)
                        {
                            _inventoryItems[i].gameObject.SetActive(true);
                        }
                        _inventoryItems[i]
                            .Init(startIndex + i < count ? MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(consumableKeys[startIndex + i]) : null);
                    }
                    break;
                case InventoryTabs.Chest:
                    List<int> chestKeys = MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItemKeys();
                    count = chestKeys.Count;
                    for (int i = 0; i < _inventoryItems.Count; i++)
                    {
                        if (!_inventoryItems[i].isActiveAndEnabled)
                        {
                            _inventoryItems[i].gameObject.SetActive(true);
                        }
                        _inventoryItems[i].Init(startIndex + i < count ? MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItem(chestKeys[startIndex + i]) : null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 切换页
        /// </summary>
        /// <param name="offset"></param>
        private void ChangePage(int offset)
        {
            // Refuses only a backward move from page 1 or a forward move from the last page, and
            // offset 0 always passes, which is how RefeshPage redraws in place. Callers pass -1,
            // 1, 0 or 1 - _currentPage.
            if ((offset < 0 && _currentPage <= 1) || (offset > 0 && _currentPage >= _pageNum))
            {
                return;
            }
            _currentPage += offset;
            for (int i = 0; i < LeftPage.Length; ++i)
            {
                // The left arrows hide on the first page and the right arrows hide on the last.
                LeftPage[i].SetActive(_currentPage != 1);
            }
            for (int i = 0; i < RightPage.Length; ++i)
            {
                RightPage[i].SetActive(_currentPage != _pageNum);
            }

            PageText.text = _currentPage + "/" + _pageNum;
            RefreshItems();
        }

        /// <summary>
        /// 活跃（本）装备按钮
        /// </summary>
        /// <param name="isActive"></param>
        private void ActiveEquipObjects(bool isActive)
        {
            for (int i = 0; i < EquipTabGameObjects.Length; ++i)
            {
                // Only objects whose state differs are toggled.
                if (EquipTabGameObjects[i].activeSelf != isActive)
                {
                    EquipTabGameObjects[i].SetActive(isActive);
                }
            }
        }

        /// <summary>
        /// 刷新页数
        /// </summary>
        private void RefreshPageNum()
        {
            switch (CurrenInventoryTab)
            {
                case InventoryTabs.Equipment:
                    // Equipment pages come from the grid slot count and the other tabs from item
                    // counts. For example, 45 slots give CeilToInt(45/20f) = 3 pages, and an empty
                    // tab gives 0.
                    _pageNum = Mathf.CeilToInt((float)MonoBehaviourSingleton<InventoryManager>.Instance.InventoryGridCount() / 20);
                    break;
                case InventoryTabs.Consumable:
                    _pageNum = Mathf.CeilToInt((float)MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItemKeys().Count / 20);
                    break;
                case InventoryTabs.Chest:
                    _pageNum = Mathf.CeilToInt((float)MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItemKeys().Count / 20);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刷新红点
        /// </summary>
        private void RefreshRedDot()
        {
            // A tab's red dot shows when any of its items reports an active red dot, and each scan
            // stops at the first hit.
            bool hasAvailable = false;
            var keys = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItemKeys();
            for(int i = 0;i < keys.Count;i ++)
            {
                if(MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(keys[i]).IsRedDotActive())
                {
                    hasAvailable = true;
                    break;
                }
            }
            _consumeRed.SetActive(hasAvailable);

            hasAvailable = false;
            keys = MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItemKeys();
            for(int i = 0;i < keys.Count;i ++)
            {
                if(MonoBehaviourSingleton<InventoryManager>.Instance.GetChestItem(keys[i]).IsRedDotActive())
                {
                    hasAvailable = true;
                    break;
                }
            }
            _chestRed.SetActive(hasAvailable);
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        public void RefeshPage()
        {
            // Runs every second while the form is shown, so the page count follows item changes
            // and ChangePage(0) redraws the current page without moving.
            RefreshPageNum();
            ChangePage(0);
            RefreshRedDot();
        }
    }
}
