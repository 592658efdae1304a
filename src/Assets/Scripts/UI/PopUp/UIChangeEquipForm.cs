/*
 * Lets the player pick equipment for one slot from a paged list of four bars per page. OnFormShow
 * filters the inventory for the slot's occupation and type down to items that CanEquip, and when
 * the slot is filled its current item takes the first bar of page 1 and pushes the list back by
 * one. ChangeEquip sends the choice to the server with touch locked, and the callback equips
 * locally, closes the forms and refreshes red dots, or reports the error code.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Base;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Role;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// 更换装备
    /// </summary>
    public class UIChangeEquipForm : BaseForm
    {
        /// <summary>
        /// 当前页数（第几页）
        /// </summary>
        [Space(5)]
        public Text PageText;

        /// <summary>
        /// 左翻页
        /// </summary>
        public GameObject LeftPage;

        /// <summary>
        /// 右翻页
        /// </summary>
        public GameObject RightPage;

        /// <summary>
        /// Total pages, computed in OnFormShow; it can be 0 when nothing fits an empty slot.
        /// </summary>
        private int _pageNum;

        private int _currentPage;

        public EquipmentBar EquipmentBar;

        public Transform BarParenTransform;

        /// <summary>
        /// Always four bars: the template plus three clones made in Init.
        /// </summary>
        private List<EquipmentBar> _equipmentBars;

        private EquipmentSlot _equipmentSlot;

        private EquipmentIcon _slotIcon;

        private List<Equipment> _equimList;

        private Equipment _tempEquipment;

        /// <summary>
        /// One page shows four bars, so the template is cloned three times under BarParenTransform.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _equipmentBars = new List<EquipmentBar>();
            _equipmentBars.Add(EquipmentBar);
            for (int i = 1; i < 4; i++)
            {
                _equipmentBars.Add(Instantiate(EquipmentBar,BarParenTransform));
            }
            _equimList = new List<Equipment>();

        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (param == null || param.Length == 0)
            {
                return;
            }
            // Only an EquipmentIcon argument updates the slot; anything else keeps the slot from
            // the previous show.
            _slotIcon = param[0] as EquipmentIcon;
            if (_slotIcon != null)
            {
                _equipmentSlot = _slotIcon.Slot;
            }
            _currentPage = 1;
            _equimList.Clear();
            List<Equipment> equipList = InventoryManager.Instance.GetEquipments(_equipmentSlot.SlotOccupation, _equipmentSlot.GetEquipmentType());
            for (int i = 0; i < equipList.Count; i++)
            {
                if (equipList[i].CanEquip())
                {
                    _equimList.Add(equipList[i]);
                }
            }
            int count = _equimList.Count;
            // Ceiling division with the equipped item counting as one entry. Example: 7 items give
            // (7+4)/4 = 2 pages with an equipped slot (8 entries) and (7+3)/4 = 2 without; 0 items
            // in an empty slot give 0 pages.
            _pageNum = (count + (_equipmentSlot.HasEquipment() ? 4 : 3)) / 4;
            if (_pageNum > 1)
            {
                ActivePageGameObjects(true);
                // An offset of 0 passes the bound check and only draws the arrows and page text
                // for page 1.
                ChangePage(0);
            }
            else
            {
                ActivePageGameObjects(false);
            }
            RefreshItems();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _equipmentBars.Count; i++)
            {
                _equipmentBars[i].RecycleItemIcon();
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
                case "Left":
                    ChangePage(-1);
                    break;
                case "Right":
                    ChangePage(1);
                    break;
                case "Confirm":
                    CloseForm();
                    break;
            }
        }

        private void ChangePage(int offset)
        {
            // Ignores moves past the first or last page, so the arrows cannot push the page out of
            // range.
            if ((offset < 0 && _currentPage <= 1) ||
                (offset > 0 && _currentPage >= _pageNum))
            {
                return;
            }
            _currentPage += offset;
            LeftPage.SetActive(_currentPage != 1);
            RightPage.SetActive(_currentPage != _pageNum);
            PageText.text = _currentPage + "/" + _pageNum;
            RefreshItems();  
        }

        public void RefreshItems()
        {
            // Start of this page in _equimList, shifted back by one when the equipped item uses a
            // bar. Example with an equipped slot: page 1 shows the equipped item and items 0-2,
            // page 2 starts at 4-1 = 3 and shows items 3-6.
            int index = (_currentPage - 1)*4;
            int mydam = _equimList.Count;
            int equipIndex = 0;
            int barIndex = 0;
            if (_equipmentSlot.HasEquipment())
            {
                index--;
                if (_currentPage == 1)
                {
                    barIndex = 1;
                    _equipmentBars[0].Init(_equipmentSlot.EquipedEquipment, true);
                }
            }
            for (; barIndex < 4; barIndex++)
            {
                equipIndex = index + barIndex;
                if (equipIndex >= mydam)
                {
                    // Bars past the end of the list are hidden on the last page.
                    if (_equipmentBars[barIndex].isActiveAndEnabled)
                    {
                        _equipmentBars[barIndex].gameObject.SetActive(false);
                    }
                    continue;
                }
                if (_equipmentBars[barIndex].isActiveAndEnabled == false)
                {
                    _equipmentBars[barIndex].gameObject.SetActive(true);
                }
                // The third argument is true when the slot is empty or the slot reports this item
                // as better.
                _equipmentBars[barIndex].Init(_equimList[equipIndex], false,
                    !_equipmentSlot.HasEquipment() || _equipmentSlot.IsBetterEquipmentInSlot(_equimList[equipIndex]));
            }
        }

        private void ActivePageGameObjects(bool isActive)
        {
            if (LeftPage.activeSelf != isActive)
            {
                LeftPage.SetActive(isActive);
            }
            if (RightPage.activeSelf != isActive)
            {
                RightPage.SetActive(isActive);
            }
            if (PageText.gameObject.activeSelf != isActive)
            {
                PageText.gameObject.SetActive(isActive);
            }
        }

        public void ChangeEquip(Equipment equipment)
        {
            // Kept for the callback, which equips it only when the server accepts.
            _tempEquipment = equipment;
            // Touch stays locked until ChangeEquipCallBack runs, so a second change cannot be sent
            // while one is pending.
            DisableFormTouch();
            ConnectServer.Instance.GetRoleEquip((int)PlayerController.Instance.GetPlayer(_equipmentSlot.SlotOccupation).RoleData.DataBaseId, equipment.DataBaseId, (int)_equipmentSlot.Type, ChangeEquipCallBack);
        }

        private void ChangeEquipCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    // On success the slot is updated locally before the forms close, and the role
                    // and shop red dots are recomputed.
                    _equipmentSlot.Equip(_tempEquipment);
                    CloseForm();
                     if (UIManager.Instance.GetShowForm(UIFormId.UISlotInfoForm) != null)
                     {
                         CloseForm(UIFormId.UISlotInfoForm);
                     }
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.RoleRed,false);
                    if (DataManager.Instance.PlayerShopData.HasBetterEquipment)
                    {
                        DataManager.Instance.PlayerShopData.RefreshEquipDot();
                    }
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.ShopRed,false);
                    break;
                // Codes 814, 800 and 843 all go back to login with the network error text, and 816
                // with the invalid-session tip.
                case 814:
                case 800:
                case 843:
                    ErrorCode.ErrorRefreshLogin(GameConst.StringNetConnectErr);
                    break;
                case 816:
                    ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_SESSION_INVALID);
                    break;
                // Other codes are only logged; the form stays open with touch unlocked.
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }
        }
    }
}
