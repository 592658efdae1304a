/*
 * Drives the equipment upgrade screen for the selected role, with three tabs (intensity, star and
 * stone) over the role's eight equipment slots. Showing the form opens the role select bar, builds
 * slot icons from the current role's slots, selects the first slot and subscribes to role, token
 * and combat power events, which hiding the form removes again. Selecting a slot or tab routes
 * through RefreshChooseInfo to a per-tab refresh that loads the consumable item and the stone and
 * coin costs into shared fields. The single and all-slot upgrade actions check those costs,
 * disable touch on this form and the role bar, and send a server request. The callbacks re-enable
 * touch, write the returned amounts and levels back into the inventory and slots, and redraw the
 * details and red dots.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Intensity
{
    public class UIIntensityForm : BaseFormWithHelp
    {
        /// <summary>
        /// Taken from the role select bar's form on the first show and reused afterwards; every
        /// slot, role and combat power lookup in this form goes through its CurrentPlayer.
        /// </summary>
        [Space(10)]
        private Customs.RoleBar.RoleSelectBar _roleSelectBar;
        /// <summary>
        /// Cached on each show; used to disable and re-enable touch on the role bar together with
        /// this form around server requests.
        /// </summary>
        private UIRoleSelectBar _uiRoleSelectBar;
        public IntensityToggle[] Toggles;
        public Text CombatePower;
        public IntensityChooseIcon ChooseIcon;
        public Image ConsumableImage1;
        public Text ConsumableText1;
        public Text ConsuableText2;
        public Text CoinText;
        public Text DiamondText;
        /// <summary>
        /// Eight icons built in Init; index i always shows Slots[i] of the current role, see
        /// RefreshIcons.
        /// </summary>
        private SlotIcon[] _slotIcons;
        public SlotIcon SlotIconIns;
        public Transform ChooseTransform;
        /// <summary>
        /// The icon last passed to SetChooseSlot; the refresh methods read its red dot, so it must
        /// be set before any of them runs.
        /// </summary>
        private SlotIcon _currentSlotIcon;
        [Header("强化")]
        public Text CurrentIntensityText;
        public Text NextIntensityText;
        public GameObject IntensityDot;
        public GameObject IntensityButtonDot;
        public GameObject IntensityAllButtonDot;
        [Header("升星")]
        public Text CurrentStarText;
        public Text NextStarText;
        public GameObject StarGameObject;
        public GameObject StarDot;
        public GameObject StarButtonDot;
        public GameObject StarAllButtonDot;
        /// <summary>
        /// Hidden when the chosen slot's star level is at max and shown again otherwise, in
        /// RefreshStar.
        /// </summary>
        [SerializeField]
        private GameObject[] _maxLevelHideGameObjects;
        [Header("宝石")]
        public SlotStoneIcon StoneIconIns;
        public Text StoneButtonText;
        private SlotStoneIcon[] _stoneIcons;
        public Text StoneDescriptionText;
        public GameObject StoneGameObject;
        public GameObject StoneDot;
        public GameObject StoneButtonDot;
        public GameObject StoneAllButtonDot;
        [Header("消耗品")]
        public GameObject[] ConsumableGameObjects;
        /// <summary>
        /// The tab the details, slot icons and upgrade requests follow; set from the show parameter
        /// or by OnTabChange.
        /// </summary>
        IntensityTabs _currentTab;
        /// <summary>
        /// Holds one bitmask per tab, rebuilt by RefreshTabIntensity; only whether a value is above
        /// zero is used, to light the red dots.
        /// </summary>
        Dictionary<IntensityTabs, int> _intensityDictionary;
        /// <summary>
        /// The item the chosen slot needs for the current tab, set by RefreshIntensity, RefreshStar
        /// or RefreshStone; the callbacks overwrite its amount with the server's value.
        /// </summary>
        private ConsumableItem _consumableItem;
        /// <summary>
        /// Cost of the next upgrade of the chosen slot in the current tab, set together with
        /// _consumableItem and _needCoinNum.
        /// </summary>
        private int _needConsumableNum;
        private int _needCoinNum;

        public override void Init()
        {
            base.Init();
            // Slot 0 is the template placed in the scene and the other seven are clones under the
            // same parent, so the layout decides where they appear.
            _slotIcons = new SlotIcon[8];
            _slotIcons[0] = SlotIconIns;
            for (int i = 1; i < 8; i++)
            {
                _slotIcons[i] = GameObject.Instantiate(SlotIconIns, SlotIconIns.transform.parent);
            }
            // Four stone icons, filled by RefreshStone with the chosen slot and the icon's index.
            _stoneIcons = new SlotStoneIcon[4];
            _stoneIcons[0] = StoneIconIns;
            for (int i = 1; i < 4; i++)
            {
                _stoneIcons[i] = GameObject.Instantiate(StoneIconIns, StoneIconIns.transform.parent);
            }
            // These panels start hidden here; this form does not turn them on again.
            StarGameObject.SetActive(false);
            StoneGameObject.SetActive(false);
            // Seeds one zero entry per tab (casts of 0, 1 and 2), so RefresRedDot can index any
            // tab before the first rebuild.
            _intensityDictionary = new Dictionary<IntensityTabs, int>(3);
            for (int num = 0; num < 3; num++)
            {
                _intensityDictionary.Add((IntensityTabs)num, 0);
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The menu is closed while this form is open; the Close button and the tutorial's last
            // step show it again.
            CloseForm(UIFormId.UIMenuForm);
            if (param != null && param.Length > 0)
            {
                // The first show parameter, when given, must be an IntensityTabs value; otherwise
                // the intensity tab opens.
                _currentTab = (IntensityTabs)param[0];
            }
            else
            {
                _currentTab = IntensityTabs.Intensity;
            }
            ShowForm(UIFormId.UIRoleSelectBar);
            _uiRoleSelectBar = (UIRoleSelectBar)UIManager.Instance.GetForm(UIFormId.UIRoleSelectBar);
            // Only set once; later shows reuse the same bar and only call ResetBar on it.
            if (_roleSelectBar == null)
            {
                _roleSelectBar = _uiRoleSelectBar.SelectBar;
            }

            _roleSelectBar.ResetBar();
            // Icons must be bound to the role's slots before SetStartSlot, because SetChooseSlot
            // reads the equipment slot from the icon.
            RefreshIcons();
            // Selecting slot 0 runs RefreshChooseInfo, which sets _consumableItem and the needed
            // counts that the tutorial check below relies on.
            SetStartSlot();
            UpdateCoins();
            UpdateDiamonds();
            UpdateCombatPower();
            // These three handlers are removed in OnFormHide; adding one here without removing it
            // there would stack a new handler on each show.
            _roleSelectBar.OnSelectRoleChange += OnRoleChange;
            InventoryManager.Instance.OnTokenChange += OnTokenChange;
            PlayerController.Instance.OnCombatPowerChanged += UpdateCombatPower;
            for (int i = 0; i < Toggles.Length; i++)
            {
                Toggles[i].OnToggleChange(_currentTab);
            }
            // Selects slot 0 a second time 0.1 seconds later, so the chooser's position and
            // details are re-set from slot 0 then.
            Invoke("SetStartSlot", 0.1f);
            if (_currentTab == IntensityTabs.Intensity)
            {
                // With the tutorial pending, step 2 is loaded with IntensityAll as its action only
                // when the player already has the item and coins for the chosen slot; otherwise
                // the section is cleared and marked complete so it cannot stall.
                if (TutorialManager.Instance.HasTutorial(TutorialSection.Intensity))
                {
                    if (_consumableItem.CurrentAmount >= _needConsumableNum && InventoryManager.Instance.IsTokenEnough(9001, (ulong)_needCoinNum))
                    {
                        TutorialManager.Instance.LoadTutorial(TutorialSection.Intensity, 2, IntensityAll);
                    }
                    else
                    {
                        ClearIntensityTutorial();
                    }
                }
                else
                {
                    TutorialManager.Instance.Clear();
                }
            }
            RefresRedDot();
        }

        /// <summary>
        /// Rebuilds the per-tab masks, then lights the tab dot and the all-upgrade button dot of
        /// each tab whose mask is non-zero.
        /// </summary>
        void RefresRedDot()
        {
            _roleSelectBar.RefreshIntensityDot();
            RefreshTabIntensity();
            IntensityDot.SetActive(_intensityDictionary[IntensityTabs.Intensity] > 0);
            StarDot.SetActive(_intensityDictionary[IntensityTabs.Star] > 0);
            StoneDot.SetActive(_intensityDictionary[IntensityTabs.Stone] > 0);

            IntensityAllButtonDot.SetActive(_intensityDictionary[IntensityTabs.Intensity] > 0);
            StarAllButtonDot.SetActive(_intensityDictionary[IntensityTabs.Star] > 0);
            StoneAllButtonDot.SetActive(_intensityDictionary[IntensityTabs.Stone] > 0);
        }

        /// <summary>
        /// For each tab, bit j of the mask is set when Slots[j] can be upgraded in that tab, e.g.
        /// slots 0 and 2 upgradable gives 1 + 4 = 5.
        /// </summary>
        void RefreshTabIntensity()
        {
            List<EquipmentSlot> slots = _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.Slots;
            for (int i = 0; i < 3; i++)
            {
                IntensityTabs index = (IntensityTabs)i;
                _intensityDictionary[index] = 0;
                int value = 0;
                switch (index)
                {
                    case IntensityTabs.Intensity:
                        for (int j = 0; j < slots.Count; j++)
                        {
                            value += slots[j].CanIntensity() ? 1 << j : 0;
                        }
                        break;
                    case IntensityTabs.Star:
                        // Star and stone masks stay 0 until the player level reaches the open
                        // level from SysOpenLvConfig entries 1 and 2.
                        if (SysOpenLvConfig.Get(1).OpenLv <= DataManager.Instance.PlayerData.PlayerLevel)
                        {
                            for (int j = 0; j < slots.Count; j++)
                            {
                                value += slots[j].CanIntensityStar() ? 1 << j : 0;
                            }
                        }
                        break;
                    case IntensityTabs.Stone:
                        if (SysOpenLvConfig.Get(2).OpenLv <= DataManager.Instance.PlayerData.PlayerLevel)
                        {
                            for (int j = 0; j < slots.Count; j++)
                            {
                                value += slots[j].CanIntensityStone() ? 1 << j : 0;
                            }
                        }
                        break;
                }
                _intensityDictionary[index] = value;
            }
        }

        /// <summary>
        /// 界面显示时候执行
        /// </summary>
        public override void OnFormDiscover()
        {
            // Runs again when the form is uncovered, so costs, stock and dots reflect changes made
            // while it was hidden.
            base.OnFormDiscover();
            RefreshChooseInfo();
            RefresRedDot();
        }

        /// <summary>
        /// The chooser keeps the same icon position but RefreshIcons has bound it to the new role's
        /// slot, so SetChooseSlot reloads that slot's details.
        /// </summary>
        void OnRoleChange(Occupation occupation)
        {
            RefreshIcons();
            SetChooseSlot(_currentSlotIcon);
            UpdateCombatPower();
            RefresRedDot();
        }

        void RefreshIcons()
        {
            for (int i = 0; i < 8; i++)
            {
                // Assumes the role has at least eight slots in Slots.
                _slotIcons[i].Init(_roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.Slots[i], _currentTab);
            }
        }

        /// <summary>
        /// Only token 9001, shown in CoinText, and token 9002, shown in DiamondText, update the
        /// view; other ids are ignored.
        /// </summary>
        void OnTokenChange(int tokenId)
        {
            switch (tokenId)
            {
                case 9001:
                    UpdateCoins();
                    break;
                case 9002:
                    UpdateDiamonds();
                    break;
            }
        }

        void SetStartSlot()
        {
            SetChooseSlot(_slotIcons[0]);
        }

        public override void OnFormHide()
        {
            // Removes exactly the subscriptions added in OnFormShow and closes the role bar that
            // OnFormShow opened.
            base.OnFormHide();
            InventoryManager.Instance.OnTokenChange -= OnTokenChange;
            PlayerController.Instance.OnCombatPowerChanged -= UpdateCombatPower;
            _roleSelectBar.OnSelectRoleChange -= OnRoleChange;
            CloseForm(UIFormId.UIRoleSelectBar);
            for (int i = 0; i < 8; i++)
            {
                _slotIcons[i].HideParticle();
            }
        }

        void UpdateCombatPower()
        {
            CombatePower.text = _roleSelectBar.CurrentPlayer.MainPlayerStatus.CombatPower.ToString();
        }

        void UpdateDiamonds()
        {
            DiamondText.text = InventoryManager.Instance.GetTokenAmount(9002).ToString();
        }

        void UpdateCoins()
        {
            CoinText.text = NumberFormater.FormatNumber(InventoryManager.Instance.GetTokenAmount(9001));
        }

        /// <summary>
        /// The upgrade buttons only act once the intensity tutorial section is complete; during the
        /// tutorial, IntensityAll is started by the tutorial step that OnFormShow loads.
        /// </summary>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    ShowForm(UIFormId.UIMenuForm);
                    break;
                case "Intensity":
                    if(TutorialManager.Instance.IsTutorialComplete(TutorialSection.Intensity))
                    {
                        Intensity();
                    }
                    else
                    {
                        TipControl.Instance.Tip_One(ErrorCode.TIP_NOTOPEN);
                    }
                    break;
                case "IntensityAll":
                    if (TutorialManager.Instance.IsTutorialComplete(TutorialSection.Intensity))
                    {
                        IntensityAll();
                    }
                    else
                    {
                        TipControl.Instance.Tip_One(ErrorCode.TIP_NOTOPEN);
                    }
                    break;
            }
        }

        /// <summary>
        /// Result of the all-slot stone upgrade: x holds one amount per stone item counted from
        /// GameConfig.AttackStoneId, y one stone level per slot in SlotType order from 1, and z the
        /// token data.
        /// </summary>
        void IntensityAllStoneBack(int code, JsonData jsonData)
        {
            // Touch is restored before the code check so a failed request still leaves both forms
            // usable.
            _uiRoleSelectBar.EnableFormTouch();
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                Debug.LogError("Error:" + code);
                return;
            }
            for (int i = 0; i < jsonData["x"].Count; i++)
            {
                InventoryManager.Instance.GetConsumableItem(GameConfig.AttackStoneId + i).CurrentAmount = (int)jsonData["x"][i];
            }
            for (int i = 0; i < 8; i++)
            {
                _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot((SlotType)(i + 1)).SetStoneLevel((int)jsonData["y"][i]);
            }
            InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            ParticleManager.Instance.ShowParticle(LevelUpType.StoneUp);
            RefreshChooseInfo();
            RefresRedDot();
        }

        /// <summary>
        /// Checks in order: the slot has equipment, the current tab is not at max, the item stock
        /// covers the need, then the coins; only when all pass is a request sent.
        /// </summary>
        void Intensity()
        {
            if (ChooseIcon.Slot.HasEquipment())
            {
                switch (_currentTab)
                {
                    case IntensityTabs.Intensity:

                        if (ChooseIcon.Slot.IsIntensityMax())
                        {
                            TipControl.Instance.Tip_One(ErrorCode.TIP_MAXLEVEL);
                            return;
                        }
                        break;
                    case IntensityTabs.Star:

                        if (ChooseIcon.Slot.IsStarMax())
                        {
                            TipControl.Instance.Tip_One(ErrorCode.TIP_MAXLEVEL);
                            return;
                        }
                        break;
                    case IntensityTabs.Stone:
                        if (ChooseIcon.Slot.IsStoneMax())
                        {
                            TipControl.Instance.Tip_One(ErrorCode.TIP_MAXLEVEL);
                            return;
                        }
                        break;
                }
                if (_consumableItem.CurrentAmount < _needConsumableNum)
                {
                    // Opens the item obtain form with the shortfall, e.g. 3 owned and 5 needed
                    // passes 2.
                    ShowForm(UIFormId.UIItemObtainForm, _consumableItem, _needConsumableNum - _consumableItem.CurrentAmount);
                }
                else if (InventoryManager.Instance.IsTokenEnough(9001, (ulong)_needCoinNum))
                {
                    // Touch on both forms stays off until the matching callback runs.
                    DisableFormTouch();
                    _uiRoleSelectBar.DisableFormTouch();
                    switch (_currentTab)
                    {
                        case IntensityTabs.Intensity:
                            ConnectServer.Instance.GetRoleLevelUp((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, (int)ChooseIcon.Slot.Type, IntensityCallBack);
                            break;
                        case IntensityTabs.Star:
                            ConnectServer.Instance.GetRoleStarUp((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, (int)ChooseIcon.Slot.Type, IntensityStarCallBack);
                            break;
                        case IntensityTabs.Stone:
                            ConnectServer.Instance.GetRoleGemUp((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, (int)ChooseIcon.Slot.Type, IntensityStoneCallBack);
                            break;
                    }
                }
                else
                {
                    // Enough items but too few coins opens the obtain form for token 9001 instead.
                    ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem(9001));
                }
            }
            else
            {
                TipControl.Instance.Tip_One(ErrorCode.TIP_NOEQUIP);
            }
        }

        /// <summary>
        /// x is the new amount of the chosen stone item; y is indexed by slot type minus one, so
        /// only the chosen slot's stone level is updated here.
        /// </summary>
        void IntensityStoneCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            _uiRoleSelectBar.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                Debug.LogError("Error:" + code);
                return;
            }
            _consumableItem.CurrentAmount = (int)jsonData["x"];
            InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            ChooseIcon.Slot.SetStoneLevel((int)jsonData["y"][(int)ChooseIcon.Slot.Type - 1]);
            RefreshStone();
            RefresRedDot();
            ParticleManager.Instance.ShowParticle(LevelUpType.StoneUp);
            RedTipControl.Instance.RefreshLocalRedDot(RedDotType.StrengthRed, false);
        }

        void IntensityStarCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            _uiRoleSelectBar.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            // Unlike the stone callback, the star result carries all eight slot levels in y and
            // each slot is updated from it.
            _consumableItem.CurrentAmount = (int)jsonData["x"];
            InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            for (int i = 0; i < 8; i++)
            {
                _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot((SlotType)(i + 1)).SetStarLevel((int)jsonData["y"][i]);
            }
            RefreshStar();
            RefresRedDot();
            ParticleManager.Instance.ShowParticle(LevelUpType.StarUp);
            RedTipControl.Instance.RefreshLocalRedDot(RedDotType.StrengthRed, false);
        }

        /// <summary>
        /// Used by both the single and the all-slot intensity requests; on success y holds the
        /// eight slot levels in SlotType order from 1.
        /// </summary>
        void IntensityCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            _uiRoleSelectBar.EnableFormTouch();
            switch (code)
            {
                case 0:
                    _consumableItem.CurrentAmount = (int)jsonData["x"];
                    InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
                    for (int i = 0; i < 8; i++)
                    {
                        _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot((SlotType)(i + 1)).SetIntensityLevel((int)jsonData["y"][i]);
                    }
                    RefreshIntensity();
                    RefresRedDot();
                    ParticleManager.Instance.ShowParticle(LevelUpType.IntensityUp);
                    RedTipControl.Instance.RefreshLocalRedDot(RedDotType.StrengthRed, false);
                    break;
                // These two codes show a confirm form with the intensity limit text instead of an
                // error tip; the menu form is covered meanwhile, and the confirm action uncovers
                // it and refreshes this form.
                case 807:
                case 820:
                    UIManager.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();
                    ShowForm(UIFormId.UIConfirmForm, GameConst.StringIntensityLimit, (Action)(() => {
                        UIManager.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
                        OnFormDiscover();
                    }));
                    break;
                default:
                    ErrorCode.ErrorTip(code);
                    break;
            }
            // This runs after any result code, so a pending tutorial moves to step 3 even when the
            // request failed; that step completes the section, closes this form and opens the
            // menu.
            if (TutorialManager.Instance.HasTutorial(TutorialSection.Intensity))
            {
                TutorialManager.Instance.LoadTutorial(TutorialSection.Intensity, 3, () => {
                    TutorialManager.Instance.CompleteSection(TutorialSection.Intensity);
                    CloseForm();
                    ShowForm(UIFormId.UIMenuForm);
                });
            }
        }

        /// <summary>
        /// Builds a list of equipped slots that are not at max for the current tab, then scans it
        /// to decide between sending the all-slot request and pointing the player at the missing
        /// item or coins.
        /// </summary>
        void IntensityAll()
        {
            List<EquipmentSlot> slots = _roleSelectBar.CurrentPlayer.MainPlayerStatus.EquipmentSlots.Slots;
            List<EquipmentSlot> slotList = new List<EquipmentSlot>(slots.Count);
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].HasEquipment())
                {
                    slotList.Add(slots[i]);
                }
            }
            // No equipped slot at all also clears the pending tutorial so it does not wait on an
            // upgrade that cannot happen.
            if (slotList.Count == 0)
            {
                TipControl.Instance.Tip_One(ErrorCode.TIP_NOEQUIP);
                ClearIntensityTutorial();
                return;
            }
            // Walking backwards keeps RemoveAt from shifting the slots still to be checked.
            for (int i = slotList.Count - 1; i > -1; i--)
            {
                switch (_currentTab)
                {
                    case IntensityTabs.Intensity:
                        if (slotList[i].IsIntensityMax())
                        {
                            slotList.RemoveAt(i);
                        }
                        break;
                    case IntensityTabs.Star:
                        if (slotList[i].IsStarMax())
                        {
                            slotList.RemoveAt(i);
                        }
                        break;
                    case IntensityTabs.Stone:
                        if (slotList[i].IsStoneMax())
                        {
                            slotList.RemoveAt(i);
                        }
                        break;
                }
            }
            if (slotList.Count == 0)
            {
                // When every equipped slot is at max, a tab-specific reincarnation hint is shown
                // while the player's reincarnation level is below the count of RebornConfig keys;
                // otherwise the max level tip.
                if (DataManager.Instance.PlayerData.ReincarnationLevel < RebornConfig.GetKeys().Length)
                {
                    switch (_currentTab)
                    {
                        case IntensityTabs.Intensity:
                            TipControl.Instance.Tip_One(GameConst.StringReincarnationIntensity);
                            break;
                        case IntensityTabs.Star:
                            TipControl.Instance.Tip_One(GameConst.StringReincarnationStar);
                            break;
                        case IntensityTabs.Stone:
                            TipControl.Instance.Tip_One(GameConst.StringReincarnationStone);
                            break;
                    }
                }
                else
                {
                    TipControl.Instance.Tip_One(ErrorCode.TIP_MAXLEVEL);
                }
                return;
            }
            bool isEnoughReward = false;
            bool isJinbi = false;
            int index = -1;
            int lessNum = 0;
            // For the intensity and star tabs the stock compared is _consumableItem, the item set
            // by the last refresh of the chosen slot; only the stone tab picks an item per slot.
            ConsumableItem selectedConsumableItem = _consumableItem;
            int needStone = 0;
            int needCoin = 0;
            for (int i = 0; i < slotList.Count; i++)
            {
                switch (_currentTab)
                {
                    case IntensityTabs.Intensity:
                        needStone = ForgeStrengthenConfig.Get((int)slotList[i].IntensityLevel).UpgradeNeedStone;
                        needCoin = ForgeStrengthenConfig.Get((int)slotList[i].IntensityLevel).UpgradeNeedMoney;
                        break;
                    case IntensityTabs.Star:
                        needStone = ForgeStarConfig.Get((int)slotList[i].StarLevel).StarNeedStone;
                        needCoin = ForgeStarConfig.Get((int)slotList[i].StarLevel).StarNeedMoney;
                        break;
                    case IntensityTabs.Stone:
                        // An active stone id below 4 uses that entry of the slot type's GemID list
                        // and the normal gem costs; otherwise the peak gem item and the peak level
                        // costs.
                        selectedConsumableItem = InventoryManager.Instance.GetConsumableItem(slotList[i].GetActiveStoneId() < 4 ? 
                            ForgeConfig.Get((int)slotList[i].Type).GemID[slotList[i].GetActiveStoneId()] : 
                            ForgeConfig.Get((int)slotList[i].Type).GemPeakID);
                        needStone = slotList[i].GetActiveStoneId() < 4 ?
                            ForgeGemConfig.Get((int)slotList[i].StoneLevel).UpgradeNeedGem :
                            ForgeGemPeakConfig.Get((int)slotList[i].StonePeakLevel).UpgradeNeedGem;
                        needCoin = slotList[i].GetActiveStoneId() < 4 ?
                            ForgeGemConfig.Get((int)slotList[i].StoneLevel).UpgradeNeedMoney :
                            ForgeGemPeakConfig.Get((int)slotList[i].StonePeakLevel).UpgradeNeedMoney;
                        break;
                }
                // A positive value is the item shortfall for this slot; the smallest one is kept,
                // e.g. shortfalls 5 then 3 keep the second slot with lessNum 3.
                int num = needStone - selectedConsumableItem.CurrentAmount;
                if (num > 0)
                {
                    if (index == -1 || lessNum > num)
                    {
                        lessNum = num;
                        index = i;
                    }
                    
                }
                else
                {
                    // The first slot with both enough items and enough coins ends the scan and
                    // allows the request; the server chooses what is upgraded.
                    if (InventoryManager.Instance.IsTokenEnough(9001, (ulong)needCoin))
                    {
                        isEnoughReward = true;
                        break;
                    }
                    else
                    {
                        // Records that some slot had enough items but not enough coins.
                        isJinbi = true;
                    }
                }

            }

            if (isEnoughReward)
            {
                _uiRoleSelectBar.DisableFormTouch();
                DisableFormTouch();
                switch (_currentTab)
                {
                    case IntensityTabs.Intensity:
                        ConnectServer.Instance.GetRoleLevelUp_All((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, IntensityCallBack);
                        break;
                    case IntensityTabs.Star:
                        ConnectServer.Instance.GetRoleStarUpAll((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, IntensityStarCallBack);
                        break;
                    case IntensityTabs.Stone:
                        ConnectServer.Instance.GetRoleGemUpAll((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, IntensityAllStoneBack);
                        break;
                }
            }
            else
            {
                // An item shortfall takes precedence over a coin shortfall, so the coin obtain
                // form only opens when no slot lacked items.
                if (index != -1)
                {
                    if (_currentTab == IntensityTabs.Stone)
                    {
                        // In the stone tab the item is looked up again for the slot with the
                        // smallest shortfall, since selectedConsumableItem holds the last slot
                        // scanned.
                        selectedConsumableItem = InventoryManager.Instance.GetConsumableItem(slotList[index].GetActiveStoneId() < 4 ?
                            ForgeConfig.Get((int)slotList[index].Type).GemID[slotList[index].GetActiveStoneId()] :
                            ForgeConfig.Get((int)slotList[index].Type).GemPeakID);
                    }
                    ShowForm(UIFormId.UIItemObtainForm, selectedConsumableItem, lessNum);
                }
                else if(isJinbi)
                {
                    ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem(9001));
                }
                // A failed all-slot attempt in the intensity tab ends the pending tutorial rather
                // than leaving it on a step that cannot finish.
                if (_currentTab == IntensityTabs.Intensity)
                {
                    ClearIntensityTutorial();
                }
            }
        }

        /// <summary>
        /// Clears and completes the intensity section only if it is still pending; calling it again
        /// has no effect.
        /// </summary>
        void ClearIntensityTutorial()
        {
            if (TutorialManager.Instance.HasTutorial(TutorialSection.Intensity))
            {
                TutorialManager.Instance.Clear();
                TutorialManager.Instance.CompleteSection(TutorialSection.Intensity);
            }
        }

        /// <summary>
        /// Changes only the details and slot icon states; the red dots keep the masks from the last
        /// RefresRedDot.
        /// </summary>
        public void OnTabChange(IntensityTabs intensityTab)
        {
            _currentTab = intensityTab;
            RefreshChooseInfo();
        }

        void RefreshChooseInfo()
        {
            // The stone tab leaves the consumable widgets to RefreshStone, which hides them when
            // the chosen stone is at max.
            switch (_currentTab)
            {
                case IntensityTabs.Intensity:
                    ActiveConsumable(true);
                    RefreshIntensity();
                    break;
                case IntensityTabs.Star:
                    ActiveConsumable(true);
                    RefreshStar();
                    break;
                case IntensityTabs.Stone:
                    RefreshStone();
                    break;
            }
        }

        void RefreshSlot()
        {
            for (int i = 0; i < 8; i++)
            {
                _slotIcons[i].Refresh(_currentTab);
            }
        }

        /// <summary>
        /// Moves the chooser onto the icon, shows its equipment slot in ChooseIcon and reloads the
        /// current tab's details for it.
        /// </summary>
        public void SetChooseSlot(SlotIcon slotIcon)
        {
            _currentSlotIcon = slotIcon;
            ChooseIcon.Refresh(slotIcon.GetEquipmentSlot());
            ResetChooseIconPos(slotIcon.transform.position);
            RefreshChooseInfo();
        }

        /// <summary>
        /// Shows the described stone in white when it is active and gray when not, and marks only
        /// the stone item with the same id as chosen.
        /// </summary>
        public void SetChooseStone(SlotStoneItem stoneItem)
        {
            bool active = ChooseIcon.Slot.IsStoneActive(stoneItem.StoneId);
            StoneDescriptionText.text = ChooseIcon.Slot.GetStoneDescribe(stoneItem.StoneId);
            StoneDescriptionText.color = active ? Color.white : Color.gray;
            for (int i = 0; i < ChooseIcon.StoneItems.Length; i++)
            {
                ChooseIcon.StoneItems[i].SetStoneChoose(ChooseIcon.StoneItems[i].StoneId == stoneItem.StoneId);
            }
        }

        void ResetChooseIconPos(Vector3 pos)
        {
            ChooseTransform.position = pos;
        }

        /// <summary>
        /// Loads the slot type's strengthen item and the costs for the current intensity level,
        /// then redraws the cost widgets and slot icons before copying the chosen icon's red dot to
        /// the button.
        /// </summary>
        void RefreshIntensity()
        {
            ChooseIcon.ShowStoneBg(false);
            CurrentIntensityText.text = GameConst.StringCurrent + ChooseIcon.Slot.GetIntensityDescribe();
            NextIntensityText.text = GameConst.StringNextLevel + ChooseIcon.Slot.GetNextIntensityDescribe();
            _consumableItem = InventoryManager.Instance.GetConsumableItem(ForgeConfig.Get((int)ChooseIcon.Slot.Type).StrengthenID);
            _needConsumableNum = ForgeStrengthenConfig.Get((int)ChooseIcon.Slot.IntensityLevel).UpgradeNeedStone;
            _needCoinNum = ForgeStrengthenConfig.Get((int)ChooseIcon.Slot.IntensityLevel).UpgradeNeedMoney;
            RefreshConsumable();
            // RefreshSlot must run before the red dot copy so the chosen icon's dot reflects the
            // current tab.
            RefreshSlot();
            IntensityButtonDot.SetActive(_currentSlotIcon.RedDotGameObject.activeSelf);
        }

        void RefreshStar()
        {
            ChooseIcon.ShowStoneBg(false);
            CurrentStarText.text = ChooseIcon.Slot.GetStarDescribe();
            _consumableItem = InventoryManager.Instance.GetConsumableItem(ForgeConfig.Get((int)ChooseIcon.Slot.Type).StarID);
            // At max star the next-level widgets are hidden and the needed counts are set to fixed
            // large values instead of reading ForgeStarConfig.
            if (ChooseIcon.Slot.IsStarMax())
            {
                NextStarText.text = ErrorCode.TIP_MAXLEVEL;
                for (int i = 0; i < _maxLevelHideGameObjects.Length; i++)
                {
                    _maxLevelHideGameObjects[i].SetActive(false);
                }
                _needConsumableNum = 9999;
                _needCoinNum = 99999999;
            }
            else
            {
                for (int i = 0; i < _maxLevelHideGameObjects.Length; i++)
                {
                    _maxLevelHideGameObjects[i].SetActive(true);
                }
                NextStarText.text = ChooseIcon.Slot.GetNextStarDescribe();
                _needConsumableNum = ForgeStarConfig.Get((int)ChooseIcon.Slot.StarLevel).StarNeedStone;
                _needCoinNum = ForgeStarConfig.Get((int)ChooseIcon.Slot.StarLevel).StarNeedMoney;
            }
            RefreshConsumable();
            RefreshSlot();
            StarButtonDot.SetActive(_currentSlotIcon.RedDotGameObject.activeSelf);
        }

        void RefreshStone()
        {
            ChooseIcon.ShowStoneBg(true);
            // At max the consumable widgets are hidden and _consumableItem and the needed counts
            // keep their previous values, which RefreshConsumable still writes into the hidden
            // texts.
            if (ChooseIcon.Slot.IsStoneMax())
            {
                ActiveConsumable(false);
                StoneButtonText.text = GameConst.StringMaxLevel;
            }
            else
            {
                ActiveConsumable(true);
                StoneButtonText.text = GameConst.StringUpgrade;
                _consumableItem = InventoryManager.Instance.GetConsumableItem(ChooseIcon.Slot.GetActiveStoneId() < 4 ?
                    ForgeConfig.Get((int)ChooseIcon.Slot.Type).GemID[ChooseIcon.Slot.GetActiveStoneId()] : 
                    ForgeConfig.Get((int)ChooseIcon.Slot.Type).GemPeakID);
                // Costs come from the normal gem table while the stone level is below the slot's
                // stone max level, and from the peak table after that.
                if (ChooseIcon.Slot.StoneLevel < ChooseIcon.Slot.StoneMaxLevel)
                {
                    _needConsumableNum = ForgeGemConfig.Get((int)ChooseIcon.Slot.StoneLevel).UpgradeNeedGem;
                    _needCoinNum = ForgeGemConfig.Get((int)ChooseIcon.Slot.StoneLevel).UpgradeNeedMoney;
                }
                else
                {
                    _needConsumableNum = ForgeGemPeakConfig.Get((int)ChooseIcon.Slot.StonePeakLevel).UpgradeNeedGem;
                    _needCoinNum = ForgeGemPeakConfig.Get((int)ChooseIcon.Slot.StonePeakLevel).UpgradeNeedMoney;
                }
            }
            RefreshConsumable();
            for (int i = 0; i < _stoneIcons.Length; i++)
            {
                _stoneIcons[i].Init(ChooseIcon.Slot, i);
            }
            RefreshSlot();
            StoneButtonDot.SetActive(_currentSlotIcon.RedDotGameObject.activeSelf);
        }

        /// <summary>
        /// Shows the item as owned over needed, e.g. 3/5, with the owned count put through
        /// StringLimitText when short; the coin text shows only the need, formatted the same way
        /// when coins are short.
        /// </summary>
        void RefreshConsumable()
        {
            ConsumableImage1.sprite = SpriteManager.Instance.GetSprite(_consumableItem.ItemIconId);
            ConsumableText1.text = (_consumableItem.CurrentAmount < _needConsumableNum ? 
                string.Format(GameConst.StringLimitText, _consumableItem.CurrentAmount) : 
                _consumableItem.CurrentAmount.ToString()) + "/" + _needConsumableNum;
            ConsuableText2.text = InventoryManager.Instance.IsTokenEnough(9001, (ulong)_needCoinNum) ? 
                _needCoinNum.ToString() : 
                string.Format(GameConst.StringLimitText, _needCoinNum);
        }

        /// <summary>
        /// Calls SetActive only on objects whose state differs from the one asked for.
        /// </summary>
        void ActiveConsumable(bool isActive)
        {
            for (int i = 0; i < ConsumableGameObjects.Length; i++)
            {
                if (ConsumableGameObjects[i].activeSelf != isActive)
                {
                    ConsumableGameObjects[i].SetActive(isActive);
                }
            }
        }
    }
}
