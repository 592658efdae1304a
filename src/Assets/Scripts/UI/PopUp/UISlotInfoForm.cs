/*
 * Shows details for the equipment in a slot. It takes an EquipmentIcon in param[0] and an optional
 * bool in param[1] that shows or hides the change button and its text. Level, name, grade,
 * attributes, intensity and star text all come from the slot and its equipped item, and each stone
 * icon is set up with the slot and its own index. "Change" opens UIEquipChangeForm with the same
 * icon. While covered by another form, this form runs its hide logic. When uncovered, it runs
 * OnFormShow again with only the icon, so the shown values reflect any change made in the
 * meantime.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Intensity;
using Assets.Scripts.UI.Forms.Role;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{

    public class UISlotInfoForm : BaseFormWithPureItemIcon
    {
        /// <summary>
        /// 装备等级文字
        /// </summary>
        public Text EquipLevelText;

        /// <summary>
        /// 装备名字
        /// </summary>
        public Text EquipNameText;

        /// <summary>
        /// 装备星级
        /// </summary>
        public Text EquipGradeText;

        /// <summary>
        /// 装备常规属性
        /// </summary>
        public Text MainAttributeText;

        /// <summary>
        /// 装备特殊属性
        /// </summary>
        public Text DeputyAttributeText;

        /// <summary>
        /// 装备强化等级
        /// </summary>
        public Text IntensityLevelText;

        /// <summary>
        /// 装备强化等级属性
        /// </summary>
        public Text IntensityDescribeText;

        /// <summary>
        /// 装备插槽孔等级
        /// </summary>
        public Text SlotStarLevelText;

        /// <summary>
        /// 装备插槽孔属性
        /// </summary>
        public Text StarDescribeText;

        public SlotStoneIcon[] SlotStoneIcons;

        /// <summary>
        /// Kept so that both the "Change" button and OnFormDiscover can reuse the same icon.
        /// </summary>
        private EquipmentIcon _slotIcon;

        /// <summary>
        /// 更换按钮
        /// </summary>
        public GameObject _changeButton;
        public GameObject _changeText;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // The slot must hold equipment. If EquipedEquipment is null, the first call on
            // equipment fails.
            _slotIcon = param[0] as EquipmentIcon;
            var slot = _slotIcon.Slot;
            var equipment = slot.EquipedEquipment;
            this.SetItem(equipment);
            EquipLevelText.text = equipment.GetLevelText();
            EquipNameText.text = equipment.ItemName;
            EquipGradeText.text = GameConst.StringEquipmentGrade + equipment.GetEquipGradeOnForm();
            MainAttributeText.text = equipment.GetMainAttribute();
            DeputyAttributeText.text = equipment.GetDeputyAttribute();
            IntensityLevelText.text = slot.IntensityLevel.ToString();
            IntensityDescribeText.text = slot.GetIntensityDescribe();
            SlotStarLevelText.text = slot.StarLevel.ToString();
            StarDescribeText.text = slot.GetStarDescribe();

            // Stone icon i is given index i, so the array order matches the slot's stone
            // positions.
            for (int i = 0; i < SlotStoneIcons.Length; i++)
            {
                SlotStoneIcons[i].Init(slot, i);
            }
            // Only applied when a second parameter is passed, and that parameter must be a bool.
            // Otherwise the button and text keep their last state.
            if (param.Length > 1)
            {
				_changeButton.SetActive((bool)param[1]);
				_changeText.SetActive((bool)param[1]);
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

                case "Change":
                    ShowForm(UIFormId.UIEquipChangeForm,_slotIcon);					
                    break;
            }
        }

        public override void OnFormDiscover()
        {
            // Passes only the icon, so the change-button branch is skipped and the button keeps
            // its current state.
            OnFormShow(new object[] { _slotIcon });
        }

        public override void OnFormCover()
        {
            OnFormHide();
        }

    }
}
