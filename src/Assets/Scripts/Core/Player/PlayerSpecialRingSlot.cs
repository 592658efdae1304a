/*
 * Holds the four special rings of a role and keeps one PvPAttribute equal to the sum of their
 * attributes. Init builds the rings from the role data the first time and only relevels them on
 * later calls. Any ring's attribute change recomputes the total and raises OnAttributeChange.
 */
using System;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.General;
using Assets.Scripts.Core.Items;
using System.Collections.Generic;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Data;

namespace Assets.Scripts.Core.Player {
    public class PlayerSpecialRingSlot {
        public PvPAttribute PvPAttribute;
        public List<PlayerSpecialRing> Rings;
        public event Action OnAttributeChange;
        public void Init(RoleData roleData) {
            if(Rings == null) {
                Rings = new List<PlayerSpecialRing>(4);
                for(int i = 0; i < 4; i++) {
                    // List index i holds ring type i + 1, with its level read from the same index
                    // of SpecialRingsLevel. Index 0 gives type 1, and index 3 gives type 4.
                    Rings.Add(SingletonObject<ItemPool>.Instance.GetPlayerSpecialRing((SpecialRingType)(i + 1), roleData.SpecialRingsLevel[i]));
                    Rings[i].OnAttributeChange += UpdateAttribute;
                }
            }
            else {
                for(int i = 0; i < 4; i++) {
                    // Unsubscribing around SetLevel stops each relevel from triggering its own
                    // recompute, leaves exactly one handler per ring, and lets InitAttribute
                    // rebuild the total once at the end.
                    Rings[i].OnAttributeChange -= UpdateAttribute;
                    Rings[i].SetLevel((Byte)roleData.SpecialRingsLevel[i]);
                    Rings[i].OnAttributeChange += UpdateAttribute;
                }
            }
            InitAttribute();
        }

        private void InitAttribute() {
            if(PvPAttribute == null) {
                PvPAttribute = new PvPAttribute();
            }
            UpdateAttribute();
        }

        private void UpdateAttribute() {
            // The total is cleared before the rings are added again, so repeated updates never
            // count a ring twice.
            PvPAttribute.ResetValue();
            for(int i = 0; i < Rings.Count; i++) {
                PvPAttribute.CombineAttribute(Rings[i].GetAttribute());
            }
            if(OnAttributeChange != null) {
                OnAttributeChange();
            }
        }

        /// <summary>
        /// Scans the list and returns the first ring of the given type, or null if no ring has it.
        /// </summary>
        public PlayerSpecialRing GetPlayerSpecialRing(SpecialRingType type) {
            for(int i = 0; i < Rings.Count; i++) {
                if(Rings[i].RingType == type) {
                    return Rings[i];
                }
            }
            return null;
        }

        public void Recycle() {
            // Only the totals are cleared; the rings and their handlers stay, ready for the next
            // Init.
            PvPAttribute.ResetValue();
        }
    }
}
