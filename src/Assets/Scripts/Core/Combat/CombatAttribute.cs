/*
 * Holds seven combat stats (max HP plus six integer stats) and gives ways to set, combine, scale
 * and display them. Values arrive as type/value pair arrays, as other instances, as PvP or
 * equipment attributes, or one attribute type at a time. A switch on AttributeType routes each
 * type to its field and ignores types it does not list. The + and - operators draw a new instance
 * from CombatAttributePool, while CombineAttribute, SeparateAttibute and * change an existing
 * instance. The string methods label each field with a name looked up in EquipmentAttrConfig and
 * differ in which values they include and in their markup.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI;
using System.Text;
using System;
using Assets.Scripts.General;


namespace Assets.Scripts.Core.Combat
{
    public class CombatAttribute
    {
        /// <summary>
        /// The fields use the anti-cheat library's obscured types. The code shown converts them
        /// implicitly to and from long and int, for example when copying a field into a plain int
        /// variable.
        /// </summary>
        public ObscuredLong MaxHp;
        public ObscuredInt Atk;
        public ObscuredInt Def;
        public ObscuredInt DexNum;
        public ObscuredInt AgiNum;
        public ObscuredInt CrtNum;
        public ObscuredInt CrtDefNum;

        public CombatAttribute()
        {
            // A new instance starts with every stat at zero.
            ResetValue(0, 0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Hands this instance to CombatAttributePool. The + and - operators take their results
        /// from that same pool.
        /// </summary>
        public void Recycle()
        {
            CombatAttributePool.Instance.RecycleCombateAttribute(this);
        }

        /// <summary>
        /// Clears all stats, then applies (type, value) pairs from the array. For example, [typeA,
        /// 50, typeB, 200] sets typeA's field to 50 and typeB's field to 200 and leaves the rest at
        /// zero. A repeated type overwrites its earlier value rather than adding to it.
        /// </summary>
        public void ResetValue(int[] combatAttribute)
        {
            ResetValue(0, 0, 0, 0, 0, 0, 0);
            // Length/2 drops a trailing unpaired element, and an empty array leaves everything at
            // zero.
            for (int i = 0; i < combatAttribute.Length/2; ++i)
            {
                SetEquipAttribute((AttributeType)combatAttribute[2*i], combatAttribute[2*i+1]);
            }
        }

        /// <summary>
        /// The default parameters let callers set only the leading fields. For example,
        /// ResetValue(500) gives MaxHp 500 and zero for all the others.
        /// </summary>
        public void ResetValue(long maxHp = 0, int atk = 0, int def = 0, int dexNum = 0, int agiNum = 0,int crtNum = 0 ,int crtDefNum = 0)
        {
            MaxHp = maxHp;
            Atk = atk;
            Def = def;
            DexNum = dexNum;
            AgiNum = agiNum;
            CrtNum = crtNum;
            CrtDefNum = crtDefNum;
        }

        /// <summary>
        /// Copies the field values rather than keeping a reference to the source. A null source
        /// clears everything to zero.
        /// </summary>
        public void ResetValue(CombatAttribute combatAttribute)
        {
            if (combatAttribute == null)
            {
                ResetValue(0, 0, 0, 0, 0,0,0);
            }
            else
            {
                ResetValue(combatAttribute.MaxHp, combatAttribute.Atk, combatAttribute.Def,combatAttribute.DexNum,combatAttribute.AgiNum, combatAttribute.CrtNum,combatAttribute.CrtDefNum);
            }
        }

        /// <summary>
        /// Neither operand is changed; the sum goes into a pooled instance.
        /// </summary>
        public static CombatAttribute operator +(CombatAttribute ca1, CombatAttribute ca2)
        {
            CombatAttribute ca3 = CombatAttributePool.Instance.GetCombatAttribute();

            // Both operands present: fields are added pairwise. One operand null: the result
            // copies the other. Both null: ResetValue(null) leaves the result all zero.
            if (ca1 != null && ca2 != null)
            {
                ca3.ResetValue(ca1.MaxHp + ca2.MaxHp, ca1.Atk + ca2.Atk, ca1.Def + ca2.Def, ca1.DexNum + ca2.DexNum, ca1.AgiNum + ca2.AgiNum, ca1.CrtNum + ca2.CrtNum, ca1.CrtDefNum + ca2.CrtDefNum);
            }
            else if (ca1 == null)
            {
                ca3.ResetValue(ca2);
            }
            else
            {
                ca3.ResetValue(ca1);
            }

            return ca3;
        }
        /// <summary>
        /// Subtracts field by field into a new pooled instance and leaves both operands unchanged.
        /// </summary>
        public static CombatAttribute operator -(CombatAttribute ca1, CombatAttribute ca2)
        {
            CombatAttribute ca3 = CombatAttributePool.Instance.GetCombatAttribute();

            if (ca1 != null && ca2 != null)
            {
                ca3.ResetValue(ca1.MaxHp - ca2.MaxHp, ca1.Atk - ca2.Atk, ca1.Def - ca2.Def, ca1.DexNum - ca2.DexNum, ca1.AgiNum - ca2.AgiNum, ca1.CrtNum - ca2.CrtNum, ca1.CrtDefNum - ca2.CrtDefNum);
            }
            else if (ca1 == null)
            {
                ca3.ResetValue(ca2);
            }
            else
            {
                ca3.ResetValue(ca1);
            }

            return ca3;
        }

        /// <summary>
        /// Unlike + and -, this changes ca1 in place and returns that same object, so a * 0.5f also
        /// alters a.
        /// </summary>
        public static CombatAttribute operator *(CombatAttribute ca1, float rate)
        {
            // Converting the float to decimal keeps at most seven significant digits, so 0.7f
            // becomes exactly 0.7. Atk 100 * 0.7f then floors to 70, not to the 69 that the
            // float's binary error would give.
            decimal decimalrate = (decimal)rate;
            // Math.Floor on decimal rounds toward negative infinity: 105 * 0.5 gives 52, and -5 *
            // 0.5 gives -3. Convert throws OverflowException when a product falls outside the
            // target type's range.
            ca1.MaxHp = Convert.ToInt64(Math.Floor((decimal)ca1.MaxHp * decimalrate));
            ca1.Atk = Convert.ToInt32(Math.Floor((decimal)ca1.Atk *decimalrate));
            ca1.Def = Convert.ToInt32(Math.Floor((decimal)ca1.Def * decimalrate));
            ca1.DexNum = Convert.ToInt32(Math.Floor((decimal)ca1.DexNum * decimalrate));
            ca1.AgiNum = Convert.ToInt32(Math.Floor((decimal)ca1.AgiNum * decimalrate));
            ca1.CrtNum = Convert.ToInt32(Math.Floor((decimal)ca1.CrtNum * decimalrate));
            ca1.CrtDefNum = Convert.ToInt32(Math.Floor((decimal)ca1.CrtDefNum * decimalrate));
            return ca1;
        }
        /// <summary>
        /// 重载 Equals方法比较两个CombatAttribute是否相等
        /// </summary>
        /// <param name="ca1"></param>
        /// <returns></returns>

        public bool Equals(CombatAttribute ca1)
        {
            // This overloads Equals for this type only and does not override object.Equals. The ==
            // operator on this type still compares references. A null argument returns false.
            if (ca1 == null)
            {
                return false;
            }

            if (ca1.MaxHp == MaxHp && ca1.Atk == Atk&& ca1.Def == Def && ca1.DexNum == DexNum && 
                ca1.AgiNum == AgiNum && ca1.CrtNum == CrtNum && ca1.CrtDefNum == CrtDefNum)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Adds another instance's stats into this one in place. A null argument leaves this
        /// instance unchanged.
        /// </summary>
        public void CombineAttribute(CombatAttribute combatAttribute)
        {
            if (combatAttribute == null)
            {
                return;
            }
            MaxHp += combatAttribute.MaxHp;
            Atk += combatAttribute.Atk;
            Def += combatAttribute.Def;
            DexNum += combatAttribute.DexNum;
            AgiNum += combatAttribute.AgiNum;
            CrtNum += combatAttribute.CrtNum;
            CrtDefNum += combatAttribute.CrtDefNum;
         }

        /// <summary>
        /// Subtracts another instance's stats from this one in place, the reverse of
        /// CombineAttribute. A null argument changes nothing.
        /// </summary>
        public void SeparateAttibute(CombatAttribute combatAttribute)
        {
            if (combatAttribute == null)
            {
                return;
            }
            MaxHp -= combatAttribute.MaxHp;
            Atk -= combatAttribute.Atk;
            Def -= combatAttribute.Def;
            DexNum -= combatAttribute.DexNum;
            AgiNum -= combatAttribute.AgiNum;
            CrtNum -= combatAttribute.CrtNum;
            CrtDefNum -= combatAttribute.CrtDefNum;
        }

        ///Pvp计算
        public void CombineAttribute(PvPAttribute pvPAttribute)
        {
            if (pvPAttribute == null)
            {
                return;
            }
            // PvPAttribute's Hp goes into MaxHp; the other fields map one to one by name.
            MaxHp += pvPAttribute.Hp;
            Atk += pvPAttribute.Atk;
            Def += pvPAttribute.Def;
            DexNum += pvPAttribute.DexNum;
            AgiNum += pvPAttribute.AgiNum;
            CrtNum += pvPAttribute.CrtNum;
            CrtDefNum += pvPAttribute.CrtDefNum;
        }


        /// <summary>
        /// 装备计算
        /// </summary>
        /// <param name="equipArribute"></param>
        public void AddEquipAttribute(EquipAttribute equipArribute)
        {
            // Adds the equipment attribute's TotalValue to the field chosen by its Type.
            AddEquipAttribute(equipArribute.Type, equipArribute.TotalValue);
        }

        /// <summary>
        /// Overwrites a single field. For every field except MaxHp, the long value is narrowed with
        /// an int cast. A type not listed in the switch leaves the object unchanged.
        /// </summary>
        private void SetEquipAttribute(AttributeType attributeType, long value)
        {
            switch(attributeType)
            {
                case AttributeType.Attack:
                    Atk = (int)value;
                    break;
                case AttributeType.Defence:
                    Def = (int)value;
                    break;
                case AttributeType.Hp:
                    MaxHp = value;
                    break;
                case AttributeType.Dex:
                    DexNum = (int)value;
                    break;
                case AttributeType.Agi:
                    AgiNum = (int)value;
                    break;
                case AttributeType.Critical:
                    CrtNum = (int)value;
                    break;
                case AttributeType.CriticalDefence:
                    CrtDefNum = (int)value;
                    break;
            }
        }

        /// <summary>
        /// Same routing as SetEquipAttribute, but adds to the field instead of replacing it.
        /// </summary>
        public void AddEquipAttribute(AttributeType attributeType, long value)
        {
            switch (attributeType)
            {
                case AttributeType.Attack:
                    Atk +=  (int)value;
                    break;
                case AttributeType.Defence:
                    Def += (int)value;
                    break;
                case AttributeType.Hp:
                    MaxHp += value;
                    break;
                case AttributeType.Dex:
                    DexNum += (int)value;
                    break;
                case AttributeType.Agi:
                    AgiNum += (int)value;
                    break;
                case AttributeType.Critical:
                    CrtNum += (int)value;
                    break;
                case AttributeType.CriticalDefence:
                    CrtDefNum += (int)value;
                    break;
            }
        }

       /// <summary>
       /// Lists only positive fields, in the order HP, Atk, Def, Dex, Agi, Crt, CrtDef. Each line
       /// uses colour tags and a leading plus sign. The result is empty when no field is positive.
       /// All the string methods use the same EquipmentAttrConfig id for each field's label: 3 for
       /// MaxHp, 1 Atk, 2 Def, 6 DexNum, 5 AgiNum, 7 CrtNum, 4 CrtDefNum.
       /// </summary>
       public override string ToString()
        {
            StringBuilder description = new StringBuilder(200);
            if (MaxHp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(3).AttrName, MaxHp);
            }
            // Each obscured field is read once into temp, and that one value serves both the sign
            // test and the output.
            int temp = Atk;
            if (temp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(1).AttrName, temp);
            }

            temp = Def;
            if (temp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(2).AttrName, temp);
            }
            temp = DexNum;
            if (temp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(6).AttrName, temp);
            }
            temp = AgiNum;
            if (temp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(5).AttrName, temp);
            }
            temp = CrtNum;
            if (temp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(7).AttrName, temp);
            }
            temp = CrtDefNum;
            if (temp > 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(4).AttrName, temp);
            }

            return description.ToString();
        }

        /// <summary>
        /// Same field selection and order as ToString. Each line is built from the
        /// GameConst.StringBaseAttributeColor template instead of inline tags.
        /// </summary>
        public string toString()
        {
            StringBuilder description = new StringBuilder(200);
            if (MaxHp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(3).AttrName, MaxHp + 1);
                description.Append(des);
                description.Append("\n");
            }
            int temp = Atk;
            if (temp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(1).AttrName, temp+1);
                description.Append(des);
                description.Append("\n");
            }

             temp = Def;
            if (temp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(2).AttrName, temp + 1);
                description.Append(des);
                description.Append("\n");
            }
            temp = DexNum;
            if (temp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(6).AttrName, temp + 1);
                description.Append(des);
                description.Append("\n");
            } 
            temp = AgiNum;
            if (temp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(5).AttrName, temp + 1);
                description.Append(des);
                description.Append("\n");
            }
            temp = CrtNum;
            if (temp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(7).AttrName, temp + 1);
                description.Append(des);
                description.Append("\n");
            }
            temp = CrtDefNum;
            if (temp > 0)
            {
                var des = string.Format(GameConst.StringBaseAttributeColor, EquipmentAttrConfig.Get(4).AttrName, temp + 1);
                description.Append(des);
                description.Append("\n");
            }
            return description.ToString();
        }

        /// <summary>
        /// Like ToString, but uses &gt;= 0, so zero values are listed too. Only negative fields are
        /// left out.
        /// </summary>
        public string ToStringWith0()
        {
            StringBuilder description = new StringBuilder(200);
            if (MaxHp >= 0)
            {
				description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(3).AttrName, MaxHp);
			}
			int temp = Atk;
            if (temp >= 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(1).AttrName, temp);
            }

            temp = Def;
            if (temp >= 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(2).AttrName, temp);
            }
            temp = DexNum;
            if (temp >= 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(6).AttrName, temp);
            }
            temp = AgiNum;
            if (temp >= 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(5).AttrName, temp);
            }
            temp = CrtNum;
            if (temp >= 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(7).AttrName, temp);
            }
            temp = CrtDefNum;
            if (temp >= 0)
            {
                description.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(4).AttrName, temp);
            }
            return description.ToString();
        }


        /// <summary>
        /// Same selection as ToString, but in plain "name: +value" text with no colour markup.
        /// </summary>
        public string GetNormarlString()
        {
            StringBuilder description = new StringBuilder(100);
            if (MaxHp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(3).AttrName, MaxHp);
                description.Append("\n");
            }
            int temp = Atk;
            if (temp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(1).AttrName, temp);
                description.Append("\n");
            }

            temp = Def;
            if (temp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(2).AttrName, temp);
                description.Append("\n");
            }
            temp = DexNum;
            if (temp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(6).AttrName, temp);
                description.Append("\n");
            }
            temp = AgiNum;
            if (temp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(5).AttrName, temp);
                description.Append("\n");
            }
            temp = CrtNum;
            if (temp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(7).AttrName, temp);
                description.Append("\n");
            }
            temp = CrtDefNum;
            if (temp > 0)
            {
                description.AppendFormat("{0}: +{1}", EquipmentAttrConfig.Get(4).AttrName, temp);
                description.Append("\n");
            }

            return description.ToString();
        }


        /// <summary>
        /// 改变属性tip专用。
        /// 加属性显示绿色加号，减属性显示黄色减号
        /// </summary>
        /// <returns></returns>
        public string GetChangeAttributeString()
        {
            // Lists every non-zero field and picks one of two colour formats by sign. The negative
            // format has no plus sign, so a value such as -30 shows its own minus.
            StringBuilder description = new StringBuilder(100);
            if (MaxHp != 0)
            {
                description.AppendFormat((MaxHp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(3).AttrName, MaxHp);
            }
            int temp = Atk;
            if (temp != 0)
            {
                description.AppendFormat((temp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(1).AttrName, temp);
            }

            temp = Def;
            if (temp != 0)
            {
                description.AppendFormat((temp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(2).AttrName, temp);
            }
            temp = DexNum;
            if (temp != 0)
            {
                description.AppendFormat((temp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(6).AttrName, temp);
            }
            temp = AgiNum;
            if (temp != 0)
            {
                description.AppendFormat((temp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(5).AttrName, temp);
            }
            temp = CrtNum;
            if (temp != 0)
            {
                description.AppendFormat((temp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(7).AttrName, temp);
            }
            temp = CrtDefNum;
            if (temp != 0)
            {
                description.AppendFormat((temp > 0) ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(4).AttrName, temp);
            }

            return description.ToString();
        }

        /// <summary>
        /// MaxHp, Atk and Def are listed whenever positive. The four later stats are added only
        /// while fewer than three lines exist. For example, with HP and Atk positive, at most one
        /// later stat appears.
        /// </summary>
        public string GetArtifactString()
        {
            StringBuilder description = new StringBuilder(100);

            int count = 0;

            if (MaxHp > 0)
            {
                count++;
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(3).AttrName, MaxHp));
                description.Append("\n");
            }
            int temp = Atk;
            if (temp > 0)
            {
                count++;
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(1).AttrName, temp));
                description.Append("\n");
            }

            temp = Def;
            if (temp > 0)
            {
                count++;
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(2).AttrName, temp));
                description.Append("\n");
            }
            temp = DexNum;
            // count increases only when a line is written. The CrtDefNum branch does not increase
            // it because nothing reads count afterwards.
            if (temp > 0 && count < 3)
            {
                count++;
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(6).AttrName, temp));
                description.Append("\n");
            }
            temp = AgiNum;
            if (temp > 0 && count < 3)
            {
                count++;
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(5).AttrName, temp));
                description.Append("\n");
            }
            temp = CrtNum;
            if (temp > 0 && count < 3)
            {
                count++;
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(7).AttrName, temp));
                description.Append("\n");
            }
            temp = CrtDefNum;
            if (temp > 0 && count < 3)
            {
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(4).AttrName, temp));
                description.Append("\n");
            }

            // Drops the final newline. The length check leaves an empty builder untouched.
            if (description.Length > 1)
            {
                description.Remove(description.Length - 1, 1);
            }
            return description.ToString();
        }
        /// <summary>
        /// Counts positive MaxHp, Atk and Def but never prints them. It then prints a later stat
        /// only when count has reached three.
        /// </summary>
        public string GetArtifactString2()
        {
            StringBuilder description = new StringBuilder(100);

            int count = 0;

            if (MaxHp > 0)
            {
                count++;
            }
            int temp = Atk;
            if (temp > 0)
            {
                count++;
            }

             temp = Def;
            if (temp > 0)
            {
                count++;
            }
            temp = DexNum;
            if (temp > 0 && count >= 3)
            {
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(6).AttrName, temp));
                description.Append("\n");
            }
            // count rises after each later slot whether or not that slot printed. With HP and Atk
            // positive (count 2), DexNum is skipped and AgiNum, CrtNum and CrtDefNum print when
            // positive. With count 0, only CrtDefNum can print.
            count++;
            temp = AgiNum;
            if (temp > 0 && count >= 3)
            {
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(5).AttrName, temp));
                description.Append("\n");
            }
            count++;
            temp = CrtNum;
            if (temp > 0 && count >= 3)
            {
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(7).AttrName, temp));
                description.Append("\n");
            }
            count++;
            temp = CrtDefNum;
            if (temp > 0 && count >= 3)
            {
                description.Append(string.Format("{0}: +{1}", EquipmentAttrConfig.Get(4).AttrName, temp));
                description.Append("\n");
            }

            if(description.Length > 1)
            {
                description.Remove(description.Length - 1, 1);
            }

            return description.ToString();
        }

        /// <summary>
        /// Always writes MaxHp, Atk and Def, including zero or negative values, each on its own
        /// coloured line.
        /// </summary>
        public string GetTitleString1()
        {
            var description = new StringBuilder(100);

            description.Append(
                string.Format("<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
                    EquipmentAttrConfig.Get(3).AttrName, MaxHp));
            description.Append(
                string.Format("<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
                    EquipmentAttrConfig.Get(1).AttrName, Atk));
            description.Append(
                string.Format("<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
                    EquipmentAttrConfig.Get(2).AttrName, Def));

            return description.ToString();
        }

        /// <summary>
        /// Always writes DexNum, CrtNum and CrtDefNum. gray swaps only the colour of the value, and
        /// the label colour stays the same.
        /// </summary>
        public string GetTitleString2(bool gray = false)
        {
            var description = new StringBuilder(100);

            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
                    EquipmentAttrConfig.Get(6).AttrName, DexNum));
            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
                    EquipmentAttrConfig.Get(7).AttrName, CrtNum));
            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
                    EquipmentAttrConfig.Get(4).AttrName, CrtDefNum));

            return description.ToString();
        }

        /// <summary>
        /// Always writes MaxHp, Atk, Def and AgiNum, with the same gray switch for the value colour
        /// as GetTitleString2.
        /// </summary>
        public string GetTrumpString1(bool gray = false)
        {
            var description = new StringBuilder(100);

            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
EquipmentAttrConfig.Get(3).AttrName, MaxHp));
            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
    EquipmentAttrConfig.Get(1).AttrName, Atk));
            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
EquipmentAttrConfig.Get(2).AttrName, Def));
            description.Append(
                string.Format(gray ? "<color=#DBC171FF>{0}：</color><color=#8f8f8f>{1}</color> \n" : "<color=#DBC171FF>{0}：</color><color=#00CC00>{1}</color> \n",
EquipmentAttrConfig.Get(5).AttrName, AgiNum));

            return description.ToString();
        }
    }
}
