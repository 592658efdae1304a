/*
 * Drives a popup where the player picks a role and one of its equipment slots, then either makes
 * an item for that slot or upgrades the equipped one, paid for with consumable 34. Showing the
 * form opens the role bar and subscribes to its role changes. Each role change rebuilds the slot
 * views and reselects a slot, which fills one of two panels and the cost text. The make and
 * upgrade buttons send the same server request. Its reply updates the piece count, equips the
 * result, and refreshes the panels and red dots.
 */
using System;

#region using

using System.Linq;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Assets.Scripts.UI.PopUp.MakeEquip
{
    /// <summary>
    /// 制作合成红装
    /// </summary>
    public class UIMakeEquipmentForm : BaseFormWithHelp
    {
        //左侧装备位
        [SerializeField]
        private RedEquipItem[] _items;
        //右侧 红装碎片相关
        [SerializeField]
        private Text _costNum;
        //右侧外部  光效
        [SerializeField]
        private Transform _chooseEffect;

        //强化红装 区域
        [SerializeField]
        private GameObject _upLvPanel;
        
        [SerializeField]
        private RedEquipIcon _upLvIcon1;
        [SerializeField]
        private RedEquipIcon _upLvIcon2;
        [SerializeField]
        private Text _currentScore;
        [SerializeField]
        private Text _nextScore;
        [SerializeField]
        private Text _currentMainAtt;
        [SerializeField]
        private Text _nextMainAtt;
        [SerializeField]
        private Text _currentExAtt;
        [SerializeField]
        private Text _nextExAtt;
        [SerializeField]
        private GameObject _upLvBtn;

        //生成红装 区域
        [SerializeField]
        private GameObject _makePanel;
        //右侧合成红装
        [SerializeField]
        private RedEquipIcon _makeIcon;
        [SerializeField]
        private Text _score;
        [SerializeField]
        private Text _mainAtt;
        [SerializeField]
        private Text _expAtt;
        [SerializeField]
        private GameObject _makeBtn;

        //职业选择 相关
        private UIRoleSelectBar _uiRoleSelectBar;

        //当前角色
        private BasePlayer _currentRole;
        public BasePlayer CurrentRole
        {
            get { return _currentRole; }
        }
        //目标红装
        private Equipment _targetEquipment;

        //碎片是否足够
        private bool _pieceEnough;

        /// <summary>
        /// Slot shown on the right. It is set from the show parameters, then by each selection, and
        /// is sent with the compose request; its int value minus one indexes _items.
        /// </summary>
        private SlotType _currentSlotType;

        public override void Init()
        {
            base.Init();
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // Defaults are the first role's occupation and the weapon slot. When present, param[0]
            // overrides the occupation and param[1] overrides the slot, in that order.
            Occupation occ = DataManager.Instance.PlayerData.RolesData[0].RoleOccupation;
            _currentSlotType = SlotType.Weapon;
            if (param != null)
            {
                if (param.Length > 0)
                {
                    occ = (Occupation)param[0];
                }

                if (param.Length > 1)
                {
                    _currentSlotType = (SlotType)param[1];
                }
            }

            ShowForm(UIFormId.UIRoleSelectBar);
            _uiRoleSelectBar = (UIRoleSelectBar)UIManager.Instance.GetForm(UIFormId.UIRoleSelectBar);
            // Subscribed on every show and removed in OnFormHide, so the handler is attached once
            // while the form is open.
            _uiRoleSelectBar.SelectBar.OnSelectRoleChange += OnRoleChange;
            _uiRoleSelectBar.SelectBar.ResetBar(occ);
            _uiRoleSelectBar.SelectBar.RefreshRedEquipDot();

            // Fills the slot views and panels for the starting role.
            OnRoleChange(occ);
        }

        private void OnRoleChange(Occupation occ)
        {
            _currentRole = PlayerController.Instance.GetPlayer(occ);

            InitRoleEquips();
            // Keeps the same slot type on the new role: a slot type with int value 1 picks
            // _items[0], and value 2 picks _items[1].
            SelectEquip(_items[(int)_currentSlotType - 1]);
        }

        private void InitRoleEquips()
        {
            // Pairs item views with equipment slots by index, so _items needs at least as many
            // entries as the role has slots.
            for (int i = 0; i < _currentRole.MainPlayerStatus.EquipmentSlots.Slots.Count; i++)
            {
                _items[i].Init(_currentRole.MainPlayerStatus.EquipmentSlots.Slots[i], this);
            }
        }

        public void SelectEquip(RedEquipItem item)
        {
            _currentSlotType = item.Slot.Type;
            Equipment current = item.Slot.EquipedEquipment;
            // The target is stored for RedEquipCompose, which reads its level requirement from
            // config.
            Equipment target =_targetEquipment= item.Slot.GetTargetRedEquip();

            // An empty slot, or an item with quality value below 6, shows the make panel. Quality
            // 6 or above shows the upgrade panel, which compares the current item with the target.
            if (current != null)
            {
                //强化
                if ((int) current.Quality >= 6)
                {
                    EquipUpLvInfo(current, target);
                }
                //合成
                else
                {
                    EquipMakeInfo(target);
                }
            }
            else
            {
                 EquipMakeInfo(target);
            }

            // Moves the highlight onto the chosen slot view.
            _chooseEffect.position = item.transform.position;
        }
        /// <summary>
        /// 强化装备面板信息
        /// </summary>
        private void EquipUpLvInfo(Equipment current, Equipment next)
        {
            // Only one panel and its button are visible at a time; EquipMakeInfo sets the opposite
            // states.
            _upLvPanel.SetActive(true);
            _upLvBtn.SetActive(true);
            _makePanel.SetActive(false);
            _makeBtn.SetActive(false);

            _currentScore.text = GradeManager.GradeCombatArritbute(current.EquipCombatAttribute).ToString();
            _nextScore.text = GradeManager.GradeCombatArritbute(next.EquipCombatAttribute).ToString();

            _currentMainAtt.text = current.GetMainAttribute();
            _nextMainAtt.text = next.GetMainAttribute();

            _currentExAtt.text = current.GetDeputyAttribute();
            _nextExAtt.text = next.GetDeputyAttribute();

            _upLvIcon1.Init(current.ItemIconId, current.GetItemName(), current.GetLevelText(), this);
            _upLvIcon2.Init(next.ItemIconId, next.GetItemName(), next.GetLevelText(), this);

            // Upgrade cost is the target's compose price minus the current item's decompose value.
            // For example, compose 100 and decompose 60 give a cost of 40 pieces.
            int cost = EquipmentConfig.Get(next.ItemId).Compose - EquipmentConfig.Get(current.ItemId).Decompose;
            SetCost(cost);
        }
        /// <summary>
        /// 生成装备面板信息
        /// </summary>
        private void EquipMakeInfo(Equipment slot)
        {
            _upLvPanel.SetActive(false);
            _upLvBtn.SetActive(false);
            _makePanel.SetActive(true);
            _makeBtn.SetActive(true);

            _score.text = GradeManager.GradeCombatArritbute(slot.EquipCombatAttribute).ToString();

            _mainAtt.text = slot.GetMainAttribute();
            _expAtt.text = slot.GetDeputyAttribute();

            _makeIcon.Init(slot.ItemIconId, slot.GetItemName(), slot.GetLevelText(), this);

            // Making costs the target's full compose price.
            SetCost(EquipmentConfig.Get(slot.ItemId).Compose);
        }

        /// <summary>
        /// 设置制作、升级所需碎片
        /// </summary>
        private void SetCost(int cost)
        {
            // Reads the held amount of consumable 34 on each call, so the text follows the latest
            // inventory.
            int currentCost = InventoryManager.Instance.GetConsumableItem(34).CurrentAmount;
            // An equal amount counts as enough. This flag gates RedEquipCompose.
            _pieceEnough = currentCost >= cost;
            // Shows held/cost, with the held number red when short. With 30 held and a cost of 40,
            // it shows a red 30 followed by /40; with 40 held and a cost of 40, the 40 is green.
            _costNum.text = string.Format(cost > currentCost ? GameConst.StringRedContent : GameConst.StringGreenContent, currentCost) + "/" + cost;
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            // Unsubscribes before closing the bar, so the next show does not add a second handler.
            _uiRoleSelectBar.SelectBar.OnSelectRoleChange -= OnRoleChange;
            CloseForm(UIFormId.UIRoleSelectBar);

            // Returns the slot views and the three icons filled by Init calls.
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].Recycle();
            }
            _upLvIcon1.Recycle();
            _upLvIcon2.Recycle();
            _makeIcon.Recycle();
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            // The menu form is covered and uncovered along with this one.
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
            // Refreshes the role bar dots so they match the state after the covering form closes.
            _uiRoleSelectBar.SelectBar.RefreshRedEquipDot();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            // Buttons are told apart by GameObject name. Make and level-up share one handler
            // because they send the same server request.
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    ShowForm(UIFormId.UIMenuForm);
                    break;
                case "MakeButton":
                case "LevelUpButton":
                    RedEquipCompose();
                    break;
                case "CostNum_Button":
                    // Opens the obtain form for consumable 34.
                    ShowForm(UIFormId.UIItemObtainForm, ItemTransformer.TransformItem(1, 34, 1));
                    break;
            }
        }

        /// <summary>
        /// 红装合成
        /// </summary>
        private void RedEquipCompose()
        {
            // When pieces are short, shows a tip and opens the obtain form instead of sending the
            // request.
            if (!_pieceEnough)
            {
                TipControl.Instance.Tip_One(GameConst.StringNeedItem, true);
                ShowForm(UIFormId.UIItemObtainForm, ItemTransformer.TransformItem(1, 34, 1));
                return;
            }

            // The level requirement comes from the target stored by SelectEquip.
            int needLvl = EquipmentConfig.Get(_targetEquipment.ItemId).NeedLevel;
            if (DataManager.Instance.PlayerData.PlayerLevel < needLvl)
            {
                TipControl.Instance.Tip_One(GameConst.StringLevelNotEnough, true);
                return;
            }
            // Input stays blocked until RedEquipComposeServerBack re-enables it, so no repeat
            // request can be sent while one is pending.
            DisableFormTouch();
            ConnectServer.Instance.GetRedEquipCompose((int)_currentRole.RoleData.DataBaseId, (int)_currentSlotType,
                RedEquipComposeServerBack);
        }
        private void RedEquipComposeServerBack(int code, JsonData data)
        {
            // Re-enabled first, so touch returns on both success and error codes.
            EnableFormTouch();

            if (code == 0)
            {
                // Replaces the local piece count with the server's value.
                if (data.Keys.Contains("y"))
                {
                    InventoryManager.Instance.GetConsumableItem(34).CurrentAmount = (int) data["y"];
                }
                // The "f" key shows the mail tip and the make effect. Otherwise the effect depends
                // on whether the slot held equipment before the item from "e" is equipped below:
                // an occupied slot shows the level-up effect.
                if (data.Keys.Contains("f"))
                {
                    TipControl.Instance.Tip_One(GameConst.StringEquipReturnByMail, true);
                    ParticleManager.Instance.ShowParticle(LevelUpType.MakeSuccess);
                }
                else if (_currentRole.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot(_currentSlotType).HasEquipment())
                    ParticleManager.Instance.ShowParticle(LevelUpType.LevelUp);
                else
                    ParticleManager.Instance.ShowParticle(LevelUpType.MakeSuccess);
                // The first entry of "e" holds id, quality, view data and table id, in that order.
                // These build an equipment from the pool, which is then equipped into the current
                // slot.
                if (data.Keys.Contains("e"))
                {
                    JsonData de = data["e"];
                    int id = (int)de[0][0];
                    ItemQuality quality = (ItemQuality)(int)de[0][1];
                    JsonData view = de[0][2];
                    int tableId = (int)de[0][3];
                    Equipment equipment = SingletonObject<ItemPool>.Instance.GetEquipment(id, tableId, quality, view);

                    _currentRole.MainPlayerStatus.EquipmentSlots.GetEquipmentSlot(_currentSlotType).EquipDirectly(equipment);

                    TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(equipment.ItemName, equipment.Quality), 1, false);
                }

                // Rebuilds the slot views and panels for the same role, so the next target and
                // cost appear.
                OnRoleChange(_currentRole.RoleOccupation);
                _uiRoleSelectBar.SelectBar.RefreshRedEquipDot();
                // Clears the local make-equip and role red dots.
                RedTipControl.Instance.RefreshLocalRedDot(RedDotType.MakeEquip, false);
                RedTipControl.Instance.RefreshLocalRedDot(RedDotType.RoleRed, false);
            }
            else
            {
                // A non-zero code only shows an error tip, and local state is left as it was.
                ErrorCode.ErrorTip(code);
            }
        }
    }
}
