/*
 * Holds one equipment attribute, a type and total value set by Init, and prints it as the config's
 * attribute name, a colon and the value, followed by a newline.
 */
using System;
using Assets.Scripts.Core.Combat;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Items
{
    //装备的单个属性
    public class EquipAttribute
    {
        //属性类型
        public AttributeType Type;

        //总值
        public ObscuredInt TotalValue;

        /// <summary>
        /// 属性初始化
        /// </summary>
        public EquipAttribute Init(AttributeType type,int totalValue)
        {
            Type = type;
            TotalValue =totalValue;
            return this;
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}\n", GetAttributeName(), TotalValue);
        }

        private string GetAttributeName()
        {
            return EquipmentAttrConfig.Get((int) Type).AttrName;
        }

        private int GetMinValue(float mainValue)
        {
            // Adds a quarter of the value, so 100 gives 125; GetMaxValue adds half instead, giving
            // 150.
            return Mathf.FloorToInt(mainValue + mainValue * 0.25f);
        }

        private int GetMaxValue(float mainValue)
        {
            return Mathf.FloorToInt(mainValue + mainValue * 0.5f);
        }
    }
}
