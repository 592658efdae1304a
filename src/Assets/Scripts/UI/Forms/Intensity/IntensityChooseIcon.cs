/*
 * Shows one equipment slot's name, slot sprite and stone items. Refresh passes the slot and each
 * item's index to the stone items, then marks as chosen the last one whose stone is active, or the
 * first if none is; StoneItems must therefore be non-empty. ShowStoneBg swaps between the stone
 * panel and the intensity/star panel, and when showing stones it re-runs Refresh with the Slot
 * from the last call.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Intensity
{
    public class IntensityChooseIcon : MonoBehaviour
    {
        public Text SlotName;
        public Image SlotImage;
        public EquipmentSlot Slot;
        public Transform StoneTrans;
        public Transform IntensityOrStarTrans;
        public SlotStoneItem[] StoneItems;

        public void Refresh(EquipmentSlot slot)
        {
            Slot = slot;
            SlotName.text = slot.GetSlotName();
            SlotImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSlotSprite(slot.Type);
            for (int i = 0; i < StoneItems.Length; i++)
            {
                StoneItems[i].Refresh(slot, i);
            }

            SlotStoneItem chooseStone = StoneItems[0];
            for (int i = 0; i < StoneItems.Length; i++)
            {
                if (StoneItems[i].StoneActive())
                {
                    chooseStone = StoneItems[i];
                }
            }
            chooseStone.SetNormalChoose();
        }

        public void ShowStoneBg(bool show)
        {
            StoneTrans.gameObject.SetActive(show);
            IntensityOrStarTrans.gameObject.SetActive(!show);
            if (show)
            {
                Refresh(Slot);
            }
        }
    }
}
