/*
 * Shows one stone of an equipment slot by id, with its sprite and description. The stencil
 * material and text colour depend on whether the slot reports the stone active (white text) or
 * inactive (gray text).
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Intensity
{
    public class SlotStoneIcon : MonoBehaviour
    {
        public Image Icon;
        public Text DescribeText;

        public void Init(EquipmentSlot slot,int stoneId)
        {
            var isActive = slot.IsStoneActive(stoneId);
            Icon.sprite = slot.GetStoneSprite(stoneId);
            Icon.material = MonoBehaviourSingleton<MaterialManager>.Instance.GetStencilMaterial(isActive);
            DescribeText.text = slot.GetStoneDescribe(stoneId);
            DescribeText.color = isActive ? Color.white : Color.gray;
        }
    }
}
