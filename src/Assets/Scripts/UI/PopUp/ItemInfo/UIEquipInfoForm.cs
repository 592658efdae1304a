using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Inventory;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Tutorial;

namespace Assets.Scripts.UI.PopUp.ItemInfo
{
    public class UIEquipInfoForm : BaseFormWithPureItemIcon
    {
        public Text SlotText;
        public Text EquipNameText;

        public Text EquipLevelText;
        public GameObject EquipLevelName;
        public Text RequireLevelText;

        public Text GradeText;

        public Text UnlockText;
        public Text MainAttributeText;
        public Text DeputyAttributeText;

        public GameObject[] LockGameObjects;
        public GameObject[] UnlockGameObjects;

        private Equipment _equipment;

        private ShowType _showType;

        private void SetItem(Equipment equipment)
        {
            _equipment = equipment;
            base.SetItem(_equipment);
            SlotText.text = equipment.GetSlotName();
            EquipNameText.text = QualityColor.TransToColor(equipment.ItemName, equipment.Quality);
            EquipLevelText.text = equipment.GetLevelText();
            EquipLevelName.SetActive(false);
            RequireLevelText.text = equipment.RequiredLevel > 0? string.Format(GameConst.StringEquipRequire, equipment.GetRequiredLevelText()) : GameConst.StringNoLvLimit;
            GradeText.text = equipment.GetEquipGradeOnForm().ToString();

            MainAttributeText.text = equipment.GetMainAttribute();
            DeputyAttributeText.text = equipment.GetDeputyAttribute();

            RefeshLock();
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow();
            Equipment equipment = param[0] as Equipment;
            _showType = param[1] as ShowType? ?? ShowType.Display;
            SetItem(equipment);
        }
        #region override

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Lock":
                    DisableFormTouch();
                    ConnectServer.Instance.GetLockEquip(_equipment.DataBaseId, LockCallBack);
                    break;
                case "Unlock":
                    if (_showType == ShowType.InventoryUse)
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetULockEquip(_equipment.DataBaseId, UnlockCallBack);
                    }
                    else
                    {
                        CloseForm();
                        if (_showType == ShowType.Buy)
                        {
                            var ui = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIShopForm);
                            if (ui is UIShopForm)
                            {
                                (ui as UIShopForm).Buy(_equipment);
                            }
                        }
                    }
                    break;
                case "Decompose":

					if (TutorialManager.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment))
					{
						DisableFormTouch();
						ConnectServer.Instance.GetPartEquipOne(_equipment.DataBaseId, DecomposCallBack);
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

        private void DecomposCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
#if UNITY_EDITOR
            DebugJson(jsonData);
#endif
            switch (code)
            {
                case 0:
                    InventoryManager.Instance.AddItemByJson(jsonData["d"]);
                    if (_showType == ShowType.InventoryUse)
                    {
                        InventoryManager.Instance.DecomposeEquipment(_equipment);
                        var ui = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIInventoryForm);
                        if (ui != null)
                        {
                            (ui as UIInventoryForm).RefreshItems();
                        }
                    }
                    CloseForm();
                    MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.InventoryRed, false);
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.StrengthRed);
                    break;
                case 814://on the equips
                    InventoryManager.Instance.RemoveEquip(_equipment);
                    CloseForm();
                    break;
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }
        }
        private void UnlockCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
#if UNITY_EDITOR
            DebugJson(jsonData);
#endif
            switch (code)
            {
                case 0:
                    _equipment.SetLock(false);
                    RefeshLock();
                    break;
                case 814://on the equips
                    InventoryManager.Instance.RemoveEquip(_equipment);
                    CloseForm();
                    break;
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }
        }
        private void LockCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
#if UNITY_EDITOR
            DebugJson(jsonData);
#endif
            switch (code)
            {
                case 0:
                    _equipment.SetLock(true);
                    RefeshLock();
                    break;
                case 814://on the equips
                    InventoryManager.Instance.RemoveEquip(_equipment);
                    CloseForm();
                    break;
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }
        }
        #endregion
        public void RefeshLock()
        {
            bool isBlack = false;
            switch (_showType)
            {
                case ShowType.Display:
                case ShowType.Buy:
                    isBlack = true;
                    break;
                default:
                    break;
            }

            bool locked = _equipment.IsLocked || isBlack;
            for (int i = 0; i < LockGameObjects.Length; i++)
            {
                LockGameObjects[i].SetActive(locked);
            }
            for (int i = 0; i < UnlockGameObjects.Length; i++)
            {
                UnlockGameObjects[i].SetActive(!locked);
            }
            if (locked)
            {
                LockGameObjects[0].SetActive(!isBlack);
                if (isBlack)
                {
                    switch (_showType)
                    {
                        case ShowType.Display:
                            UnlockText.text = GameConst.StringConfirm;
                            break;
                        case ShowType.Buy:
                            UnlockText.text = GameConst.StringBuy;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    UnlockText.text = GameConst.StringUnlock;
                }
            }
        }
    }
}
