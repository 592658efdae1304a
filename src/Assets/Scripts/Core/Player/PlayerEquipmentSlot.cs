/*
 * Holds a role's eight equipment slots and keeps an equipment attribute total summed from every
 * slot that has equipment. The first Init builds the slots from the role's saved equipment, star,
 * intensity and stone levels and groups them by equipment type. Later calls reuse the same slot
 * objects. Any slot's attribute change recomputes the total and raises OnAttributeChange. Recycle
 * returns the total to its pool and recycles the slots, and the next Init then takes a new total
 * from the pool.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Core.Player
{
    public class PlayerEquipmentSlot
    {
        /// <summary>
        /// Role data arrays must hold at least this many entries, since Init reads indices 0 to 7.
        /// </summary>
        private const int EquipSlotNum = 8;
        public CombatAttribute EquipAttribute;
        public List<EquipmentSlot> Slots;
        /// <summary>
        /// Slots grouped by their equipment type, built only on the first Init, so a type can map
        /// to more than one slot.
        /// </summary>
        private Dictionary<EquipmentType, List<EquipmentSlot>> _assistSlot;
        public event Action OnAttributeChange;
        private Occupation _occupation;

        public void Init(BasePlayerData playerData, RoleData roleData)
        {
            _occupation = roleData.RoleOccupation;
            if (Slots == null)
            { 
                Slots = new List<EquipmentSlot>(EquipSlotNum);
                for (int i = 0; i < EquipSlotNum; i++)
                {
                    Equipment tempEquipment = playerData.GetSlotEquiment(roleData.SlotEquipments[i]);
                    // Slot i gets SlotType i + 1, so slots use types 1 to 8 in list order.
                    Slots.Add(new EquipmentSlot(_occupation, (SlotType)(i + 1), tempEquipment, (short)roleData.SlotStarsLevel[i], (short)roleData.SlotIntensitysLevel[i], (short)roleData.SlotStonesLevel[i]));
                    Slots[i].OnAttributeChange += UpdateEquipStatus;
                }
                _assistSlot = new Dictionary<EquipmentType, List<EquipmentSlot>>(EquipSlotNum);
                for (int i = 0; i < Slots.Count; i++)
                {
                    List<EquipmentSlot> list;
                    EquipmentType equipType = Slots[i].GetEquipmentType();
                    if (_assistSlot.ContainsKey(equipType))
                    {
                        list = _assistSlot[equipType];
                    }
                    else
                    {
                        list = new List<EquipmentSlot>(1);
                        _assistSlot.Add(equipType, list);
                    }
                    list.Add(Slots[i]);
                }
            }
            else
            {
                for (int i = 0; i < EquipSlotNum; i++)
                {
                    Equipment tempEquipment = playerData.GetSlotEquiment(roleData.SlotEquipments[i]);
                    // Removing the handler before Reset and adding it again afterwards leaves
                    // exactly one subscription for each slot on repeated Init calls.
                    Slots[i].OnAttributeChange -= UpdateEquipStatus;
                    Slots[i].Reset(_occupation,(SlotType)(i + 1), tempEquipment, (short)roleData.SlotStarsLevel[i], (short)roleData.SlotIntensitysLevel[i], (short)roleData.SlotStonesLevel[i]);
                    Slots[i].OnAttributeChange += UpdateEquipStatus;
                }
            }
            // Runs on every Init and takes a new attribute object from the pool.
            InitEquipStatus();
        }

        private void InitEquipStatus()
        {
            EquipAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            UpdateEquipStatus();
        }

        private void UpdateEquipStatus()
        {
            // Zeroes the total before summing, so each update is a full recount and not an
            // increment.
            EquipAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            for (int i = 0; i < Slots.Count; i++)
            {
                if (Slots[i].HasEquipment())
                {
                    EquipAttribute.CombineAttribute(Slots[i].GetAttribute());
                }
            }
            if (OnAttributeChange != null)
            {
                OnAttributeChange();
            }
        }

        /// <summary>
        /// Returns the first slot of that type, or null. ReplaceEquipment calls ReplaceEquipment on
        /// the result without a null check.
        /// </summary>
        public EquipmentSlot GetEquipmentSlot(SlotType type)
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                if(Slots[i].Type == type)
                {
                    return Slots[i];
                }
            }
            return null;
        }

        public List<EquipmentSlot> GetEquipmentSlots(EquipmentType equipmentType)
        {
            // The indexer throws KeyNotFoundException for a type that no slot had when the groups
            // were built.
            return _assistSlot[equipmentType];
        }

        public void ReplaceEquipment(SlotType slotType, Equipment equipment)
        {
            EquipmentSlot slot = GetEquipmentSlot(slotType);
            slot.ReplaceEquipment(equipment);
        }

        /// <summary>
        /// True when any matching slot is empty or would improve with this item.
        /// </summary>
        public bool IsBetterEquip(Equipment equipment)
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                if(Slots[i].IsRightSlot(equipment))
                {
                    if(!Slots[i].HasEquipment() || Slots[i].IsBetterEquipmentInSlot(equipment))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the replace form for the first slot that has a better item in the inventory and
        /// stops there, so at most one form opens per call.
        /// </summary>
        public void CheckHasBetterEquip()
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                Equipment betterEquipment = Slots[i].GetBestEquipInInventory();
                if (betterEquipment != null)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIReplaceEquipForm, Slots[i], betterEquipment);
                    break;
                }
            }
        }

        public void Recycle()
        {
            // Slots stays filled, so a later Init takes the reuse branch.
            SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(EquipAttribute);
            EquipAttribute = null;
            for (int i = 0; i < EquipSlotNum; i++)
            {
                Slots[i].Recycle();
            }
        }
    }
}
