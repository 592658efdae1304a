/*
 * Holds one fighter's PvP stat block in ObscuredInt and ObscuredLong fields, keeps a separate live
 * shield pool, and turns the stats into rich-text lines for display. Stats are filled in several
 * ways: by zeroing and then applying (type, value) pairs, by copying or summing another block, or
 * through the minus operator, which gives a new block of per-field differences. In combat the
 * Shield stat seeds the pool through ResetShield. AddShield grows the pool and raises
 * OnShieldIncreased, and ReduShield or ShieldDamage drain it. The text methods take labels from
 * EquipmentAttrConfig and all list the stats in one fixed order, with Amp and Redu last.
 */
using System;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Combat
{
    /// <summary>
    /// Instances change in place: the reset, combine and add calls all rewrite this object's
    /// fields, and only the minus operator returns a new block.
    /// </summary>
    public class PvPAttribute
    {
        /// <summary>
        /// Every stat is public and is read back through implicit conversion to int or long. The
        /// text methods copy each stat into a plain local before comparing it.
        /// </summary>
        public ObscuredInt Atk;

        public ObscuredInt Def;

        public ObscuredInt DexNum;

        public ObscuredInt AgiNum;

        public ObscuredInt CrtNum;

        public ObscuredInt CrtDefNum;

        public ObscuredInt Amp;

        public ObscuredInt Redu;

        public ObscuredInt Off;

        public ObscuredInt Diso;

        public ObscuredInt OffValue;

        public ObscuredInt Hold;

        public ObscuredInt Dish;

        public ObscuredInt HoldValue;

        public ObscuredInt Penetrate;

        public ObscuredInt FireWound;

        /// <summary>
        /// This is the Shield stat, not the live pool. ResetShield scales it by
        /// PvPSetting.ShieldConst into _shield, while the copy, combine and add methods change only
        /// this stat.
        /// </summary>
        public ObscuredInt Shield;

        public ObscuredInt Parry;

        /// <summary>
        /// Hp is the one long stat. Int pair values and AddAttribute deltas widen into it, and
        /// CombineAttribute(CombatAttribute) adds MaxHp here.
        /// </summary>
        public ObscuredLong Hp;

        /// <summary>
        /// The live shield pool, kept apart from the stats. Only ResetValue(), ResetShield,
        /// AddShield, ReduShield and ShieldDamage write it, so copying, combining and subtracting
        /// blocks never carry it across.
        /// </summary>
        private ObscuredLong _shield;

        /// <summary>
        /// Raised by AddShield alone, with the amount added rather than the new total. ResetShield
        /// and the two drain methods never raise it.
        /// </summary>
        public event Action<long> OnShieldIncreased;

        /// <summary>
        /// A block built this way starts with every stat and the shield pool at zero.
        /// </summary>
        public PvPAttribute()
        {
            ResetValue();
        }

        /// <summary>
        /// Builds a block from a flat pair array laid out as ResetValue(int[]) expects. A null
        /// array throws when its Length is read.
        /// </summary>
        public PvPAttribute(int[] arr)
        {
            ResetValue(arr);
        }

        /// <summary>
        /// Returns the live pool, not the Shield stat.
        /// </summary>
        public long GetShield()
        {
            return _shield;
        }

        /// <summary>
        /// Adds to the pool with no clamp, so a negative amount lowers it, possibly below zero, and
        /// still raises the event with that negative amount.
        /// </summary>
        public void AddShield(long shield)
        {
            _shield += shield;
            // When no handler is subscribed the delegate is null, and this check skips the call
            // that would otherwise throw.
            if (OnShieldIncreased != null)
            {
                OnShieldIncreased(shield);
            }
        }

        /// <summary>
        /// Drains the pool by damage, stops at zero and does not report the excess. For example,
        /// pool 40 with damage 70 leaves 0, while damage 25 leaves 15.
        /// </summary>
        public void ReduShield(long damage)
        {
            // Reads the pool once into a plain long, so the comparison and the subtraction both
            // work on the same value.
            var shield = (long)_shield;
            if (damage > shield)
            {
                // Damage greater than the pool empties it. Damage exactly equal to the pool goes
                // through the else branch and also ends at 0.
                _shield = 0;
            }
            else
            {
                _shield = shield - damage;
            }
        }

        /// <summary>
        /// Runs incoming damage through the pool and returns the part that gets past it. With pool
        /// 100 and damage 150, the pool becomes 0 and 50 is returned. With pool 100 and damage 30,
        /// the pool becomes 70 and 1 is returned; damage equal to the pool also returns 1. With a
        /// zero or negative pool the damage passes through unchanged.
        /// </summary>
        public long ShieldDamage(long damage)
        {
            var shield = (long)_shield;
            // A pool of zero or less skips absorption entirely and is left untouched.
            if (shield > 0)
            {
                if (damage > shield)
                {
                    // Damage above the pool is reduced by the whole pool before the pool is
                    // emptied.
                    damage -= shield;
                    _shield = 0;
                }
                else
                {
                    _shield = shield - damage;
                    // A fully absorbed hit still reports 1 rather than 0 to the caller.
                    damage = 1;
                }
            }

            return damage;
        }

        /// <summary>
        /// Overwrites the pool, rather than adding to it, with the current Shield stat times
        /// PvPSetting.ShieldConst. Any pool left over is lost, and a change to Shield only reaches
        /// the pool once this runs again.
        /// </summary>
        public void ResetShield()
        {
            _shield = PvPSetting.ShieldConst*(int) Shield;
        }

        /// <summary>
        /// Expects a flat array of (PvPAttributeType as int, value) pairs. Everything, including
        /// the pool, is zeroed first, then each pair is assigned. For example, {(int)Attack, 50,
        /// (int)Defence, 30} gives Atk 50 and Def 30 with all else 0. A repeated type keeps its
        /// last value, and a type the switch does not list is ignored.
        /// </summary>
        public void ResetValue(int[] combatAttribute)
        {
            // Zeroing first makes stats absent from the array end at 0 instead of keeping their
            // old values.
            ResetValue();
            // Length/2 is integer division, so an array of length 5 makes two passes and its last
            // element is never read.
            for (var i = 0; i < combatAttribute.Length/2; i++)
            {
                // The even index holds the type, cast to PvPAttributeType, and the odd index after
                // it holds that type's value.
                SetEquipAttribute((PvPAttributeType) combatAttribute[2*i], combatAttribute[2*i + 1]);
            }
        }

        /// <summary>
        /// Zeroes all 19 stats and the shield pool. A call written as ResetValue() binds here
        /// rather than to the all-optional overload, because C# prefers the candidate that needs no
        /// default arguments. This matters because only this overload clears the pool.
        /// </summary>
        public void ResetValue()
        {
            Atk =
                Def =
                    DexNum =
                        AgiNum =
                            CrtNum =
                                CrtDefNum =
                                    Amp = Redu = Off = Diso = OffValue = Hold = Dish = HoldValue = Penetrate =
                                        FireWound = Shield = Parry = 0;
            // Hp and the pool are longs, so they are cleared with a long literal apart from the
            // int chain above.
            Hp = _shield = 0L;
        }

        /// <summary>
        /// Sets every stat from its argument, with omitted arguments becoming 0, but leaves the
        /// shield pool as it was. The minus operator uses this overload to write the differences
        /// into a fresh block.
        /// </summary>
        public void ResetValue(long hp = 0, int atk = 0, int def = 0, int dexNum = 0, int agiNum = 0,
            int crtNum = 0, int crtDefNum = 0, int amp = 0, int redu = 0, int off = 0, int diso = 0, 
            int offValue = 0, int hold = 0, int dish = 0, int holdValue = 0, int penetrate = 0, int fireWound = 0,
            int shield = 0, int parry = 0)
        {
            Hp = hp;
            Atk = atk;
            Def =
                def;
            DexNum = dexNum;
            AgiNum = agiNum;
            CrtNum = crtNum;
            CrtDefNum = crtDefNum;
            Amp = amp;
            Redu = redu;
            Off = off;
            Diso = diso;
            OffValue = offValue;
            Hold = hold;
            Dish = dish;
            HoldValue = holdValue;
            Penetrate = penetrate;
            FireWound = fireWound;
            Shield = shield;
            Parry = parry;
        }

        /// <summary>
        /// Copies all 19 stats from another block, while the pool and the event handlers stay this
        /// object's own. A null argument throws on the first field read.
        /// </summary>
        public void ResetValue(PvPAttribute attribute)
        {
            Hp = attribute.Hp;
            Atk = attribute.Atk;
            Def = attribute.Def;
            DexNum = attribute.DexNum;
            AgiNum = attribute.AgiNum;
            CrtNum = attribute.CrtNum;
            CrtDefNum = attribute.CrtDefNum;
            Amp = attribute.Amp;
            Redu = attribute.Redu;
            Off = attribute.Off;
            Diso = attribute.Diso;
            OffValue = attribute.OffValue;
            Hold = attribute.Hold;
            Dish = attribute.Dish;
            HoldValue = attribute.HoldValue;
            Penetrate = attribute.Penetrate;
            FireWound = attribute.FireWound;
            Shield = attribute.Shield;
            Parry = attribute.Parry;
        }

        /// <summary>
        /// Adds a CombatAttribute onto this block, but only for Hp (taken from MaxHp) and the six
        /// basic stats Atk through CrtDefNum. Every other stat is left unchanged, and a null
        /// argument does nothing.
        /// </summary>
        public void CombineAttribute(CombatAttribute attribute)
        {
            if (attribute == null) return;
            Hp += attribute.MaxHp;
            Atk += attribute.Atk;
            Def += attribute.Def;
            DexNum += attribute.DexNum;
            AgiNum += attribute.AgiNum;
            CrtNum += attribute.CrtNum;
            CrtDefNum += attribute.CrtDefNum;
        }

        /// <summary>
        /// Adds all 19 stats field by field; for example, Atk 10 combined with Atk 5 gives 15. The
        /// pool is not summed, and a null argument does nothing.
        /// </summary>
        public void CombineAttribute(PvPAttribute attribute)
        {
            if (attribute == null) return;
            Hp += attribute.Hp;
            Atk += attribute.Atk;
            Def += attribute.Def;
            DexNum += attribute.DexNum;
            AgiNum += attribute.AgiNum;
            CrtNum += attribute.CrtNum;
            CrtDefNum += attribute.CrtDefNum;
            Amp += attribute.Amp;
            Redu += attribute.Redu;
            Off += attribute.Off;
            Diso += attribute.Diso;
            OffValue += attribute.OffValue;
            Hold += attribute.Hold;
            Dish += attribute.Dish;
            HoldValue += attribute.HoldValue;
            Penetrate += attribute.Penetrate;
            FireWound += attribute.FireWound;
            Shield += attribute.Shield;
            Parry += attribute.Parry;
        }

        /// <summary>
        /// Assigns rather than adds, and is called only from ResetValue(int[]), which is why a
        /// later pair of the same type wins. A type that is not listed falls through the switch
        /// with no change and no error.
        /// </summary>
        private void SetEquipAttribute(PvPAttributeType attributeType, int value)
        {
            switch (attributeType)
            {
                case PvPAttributeType.Attack:
                    Atk = value;
                    break;
                case PvPAttributeType.Defence:
                    Def = value;
                    break;
                case PvPAttributeType.Hp:
                    Hp = value;
                    break;
                case PvPAttributeType.CriticalDefence:
                    CrtDefNum = value;
                    break;
                case PvPAttributeType.Agi:
                    AgiNum = value;
                    break;
                case PvPAttributeType.Dex:
                    DexNum = value;
                    break;
                case PvPAttributeType.Critical:
                    CrtNum = value;
                    break;
                case PvPAttributeType.AmplifyDamage:
                    Amp = value;
                    break;
                case PvPAttributeType.DamageReduction:
                    Redu = value;
                    break;
                case PvPAttributeType.OffsetDamage:
                    Off = value;
                    break;
                case PvPAttributeType.DisOffsetDamage:
                    Diso = value;
                    break;
                case PvPAttributeType.OffsetValue:
                    OffValue = value;
                    break;
                case PvPAttributeType.Hold:
                    Hold = value;
                    break;
                case PvPAttributeType.DisHold:
                    Dish = value;
                    break;
                case PvPAttributeType.HoldValue:
                    HoldValue = value;
                    break;
                case PvPAttributeType.Penetrate:
                    Penetrate = value;
                    break;
                case PvPAttributeType.FireWound:
                    FireWound = value;
                    break;
                case PvPAttributeType.Shield:
                    Shield = value;
                    break;
                case PvPAttributeType.Parry:
                    Parry = value;
                    break;
            }
        }

        /// <summary>
        /// Uses the same type-to-field mapping as SetEquipAttribute but adds, so calls accumulate
        /// and a negative value lowers the stat. For example, Attack 10 then Attack -3 leaves Atk 7
        /// above where it started. Adding to Shield changes only the stat, and the pool takes it up
        /// at the next ResetShield.
        /// </summary>
        public void AddAttribute(PvPAttributeType attributeType, int value)
        {
            switch (attributeType)
            {
                case PvPAttributeType.Attack:
                    Atk += value;
                    break;
                case PvPAttributeType.Defence:
                    Def += value;
                    break;
                case PvPAttributeType.Hp:
                    Hp += value;
                    break;
                case PvPAttributeType.CriticalDefence:
                    CrtDefNum += value;
                    break;
                case PvPAttributeType.Agi:
                    AgiNum += value;
                    break;
                case PvPAttributeType.Dex:
                    DexNum += value;
                    break;
                case PvPAttributeType.Critical:
                    CrtNum += value;
                    break;
                case PvPAttributeType.AmplifyDamage:
                    Amp += value;
                    break;
                case PvPAttributeType.DamageReduction:
                    Redu += value;
                    break;
                case PvPAttributeType.OffsetDamage:
                    Off += value;
                    break;
                case PvPAttributeType.DisOffsetDamage:
                    Diso += value;
                    break;
                case PvPAttributeType.OffsetValue:
                    OffValue += value;
                    break;
                case PvPAttributeType.Hold:
                    Hold += value;
                    break;
                case PvPAttributeType.DisHold:
                    Dish += value;
                    break;
                case PvPAttributeType.HoldValue:
                    HoldValue += value;
                    break;
                case PvPAttributeType.Penetrate:
                    Penetrate += value;
                    break;
                case PvPAttributeType.FireWound:
                    FireWound += value;
                    break;
                case PvPAttributeType.Shield:
                    Shield += value;
                    break;
                case PvPAttributeType.Parry:
                    Parry += value;
                    break;
            }
        }

        /// <summary>
        /// Builds a new block of p1 minus p2 field by field, keeping negative results; for example,
        /// Atk 50 minus 30 gives 20. If only one operand is null, the result copies the other. The
        /// result's pool is always zero. At least one operand must be non-null, because with both
        /// null the copy branch reads fields from null.
        /// </summary>
        public static PvPAttribute operator -(PvPAttribute p1, PvPAttribute p2)
        {
            var res = new PvPAttribute();
            if (p1 != null && p2 != null)
            {
                // This overload overwrites every stat of res, so of the zeroed starting state only
                // the pool remains.
                res.ResetValue(p1.Hp - p2.Hp, p1.Atk - p2.Atk, p1.Def - p2.Def, p1.DexNum - p2.DexNum,
                    p1.AgiNum - p2.AgiNum, p1.CrtNum - p2.CrtNum, p1.CrtDefNum - p2.CrtDefNum, p1.Amp - p2.Amp,
                    p1.Redu - p2.Redu, p1.Off - p2.Off, p1.Diso - p2.Diso, p1.OffValue - p2.OffValue, p1.Hold - p2.Hold,
                    p1.Dish - p2.Dish, p1.HoldValue - p2.HoldValue, p1.Penetrate - p2.Penetrate, p1.FireWound - p2.FireWound,
                    p1.Shield - p2.Shield, p1.Parry - p2.Parry);
            }
            else if (p1 == null)
            {
                // p2 is copied as it is, not negated, so null minus p2 gives p2.
                res.ResetValue(p2);
            }
            else
            {
                res.ResetValue(p1);
            }

            return res;
        }

        /// <summary>
        /// Lists every stat above zero, one per line. Each line uses the
        /// GameConst.StringPVPAttributeColor format with a label from EquipmentAttrConfig and the
        /// stored value plus one, so Atk 49 is shown as 50. Zero and negative stats are left out,
        /// so an all-zero block returns an empty string. The order is Hp, the six basic stats, Off
        /// through FireWound, Shield, Parry, then Amp and Redu.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder(200);
            // Hp is tested as a long directly, while the int stats below pass through the shared
            // local num.
            if (Hp > 0)
            {
                // Each config id here is tied to one stat. The same stat uses the same id in every
                // text method, so changing one means changing them all to keep the labels in step.
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(103).AttrName, Hp + 1);
                sb.Append("\n");
            }
            int num = Atk;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(101).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Def;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(102).AttrName, num + 1);
                sb.Append("\n");
            }
            num = DexNum;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(106).AttrName, num + 1);
                sb.Append("\n");
            }
            num = AgiNum;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(105).AttrName, num + 1);
                sb.Append("\n");
            }
            num = CrtNum;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(107).AttrName, num + 1);
                sb.Append("\n");
            }
            num = CrtDefNum;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(104).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Off;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(201).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Diso;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(202).AttrName, num + 1);
                sb.Append("\n");
            }
            num = OffValue;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(203).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Hold;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(211).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Dish;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(212).AttrName, num + 1);
                sb.Append("\n");
            }
            num = HoldValue;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(213).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Penetrate;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(221).AttrName, num + 1);
                sb.Append("\n");
            }
            num = FireWound;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(222).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Shield;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(231).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Parry;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(232).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Amp;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(191).AttrName, num + 1);
                sb.Append("\n");
            }
            num = Redu;
            if (num > 0)
            {
                sb.AppendFormat(GameConst.StringPVPAttributeColor, EquipmentAttrConfig.Get(192).AttrName, num + 1);
                sb.Append("\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Follows ToString in its stats, order, ids, positive-only filter and plus-one value, but
        /// uses an inline rich-text format in place of the GameConst one. Each line ends with two
        /// spaces and a newline inside the format.
        /// </summary>
        public string ToCurrentLvString()
        {
            var sb = new StringBuilder(200);
            if (Hp > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(103).AttrName, Hp + 1);
            }
            int num = Atk;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(101).AttrName, num + 1);
            }
            num = Def;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(102).AttrName, num + 1);
            }
            num = DexNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(106).AttrName, num + 1);
            }
            num = AgiNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(105).AttrName, num + 1);
            }
            num = CrtNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(107).AttrName, num + 1);
            }
            num = CrtDefNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(104).AttrName, num + 1);
            }
            num = Off;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(201).AttrName, num + 1);
            }
            num = Diso;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(202).AttrName, num + 1);
            }
            num = OffValue;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(203).AttrName, num + 1);
            }
            num = Hold;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(211).AttrName, num + 1);
            }
            num = Dish;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(212).AttrName, num + 1);
            }
            num = HoldValue;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(213).AttrName, num + 1);
            }
            num = Penetrate;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(221).AttrName, num + 1);
            }
            num = FireWound;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(222).AttrName, num + 1);
            }
            num = Shield;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(231).AttrName, num + 1);
            }
            num = Parry;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(232).AttrName, num + 1);
            }
            num = Amp;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(191).AttrName, num + 1);
            }
            num = Redu;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", EquipmentAttrConfig.Get(192).AttrName, num + 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Matches ToCurrentLvString line for line, except for the colour tag around the value, so
        /// the two outputs share a layout and differ only in how the value is tinted.
        /// </summary>
        public string ToNextLevelString()
        {
            var sb = new StringBuilder(200);
            if (Hp > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(103).AttrName, Hp + 1);
            }
            int num = Atk;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(101).AttrName, num + 1);
            }
            num = Def;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(102).AttrName, num + 1);
            }
            num = DexNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(106).AttrName, num + 1);
            }
            num = AgiNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(105).AttrName, num + 1);
            }
            num = CrtNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(107).AttrName, num + 1);
            }
            num = CrtDefNum;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(104).AttrName, num + 1);
            }
            num = Off;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(201).AttrName, num + 1);
            }
            num = Diso;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(202).AttrName, num + 1);
            }
            num = OffValue;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(203).AttrName, num + 1);
            }
            num = Hold;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(211).AttrName, num + 1);
            }
            num = Dish;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(212).AttrName, num + 1);
            }
            num = HoldValue;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(213).AttrName, num + 1);
            }
            num = Penetrate;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(221).AttrName, num + 1);
            }
            num = FireWound;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(222).AttrName, num + 1);
            }
            num = Shield;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(231).AttrName, num + 1);
            }
            num = Parry;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(232).AttrName, num + 1);
            }
            num = Amp;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(191).AttrName, num + 1);
            }
            num = Redu;
            if (num > 0)
            {
                sb.AppendFormat("<color=#D28B0BFF>{0}：</color><color=#00EA47FF>+{1}</color>  \n", EquipmentAttrConfig.Get(192).AttrName, num + 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Shows a signed change: every nonzero stat is listed, negatives included, with its raw
        /// value and no plus one. Positive values use the first format, which writes an explicit
        /// plus sign, while negative ones use the second, where the number carries its own minus.
        /// For example, Atk 5 shows as +5 and Def -3 as -3.
        /// </summary>
        public string GetChangeAttributeString()
        {
            StringBuilder sb = new StringBuilder(100);
            long num = Hp;
            if (num != 0)
            {
                // The newline sits inside the closing colour tag, so each line break belongs to
                // that line's coloured span.
                sb.AppendFormat( num > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(103).AttrName, num);
            }
            var num1 = Atk;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(101).AttrName, num1);
            }
            num1 = Def;
            // This block reads Def from the field directly instead of through num1, which yields
            // the same value.
            if (Def != 0)
            {
                sb.AppendFormat(Def > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(102).AttrName, Def);
            }
            num1 = DexNum;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(106).AttrName, num1);
            }
            num1 = AgiNum;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(105).AttrName, num1);
            }
            num1 = CrtNum;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(107).AttrName, num1);
            }
            num1 = CrtDefNum;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(104).AttrName, num1);
            }
            num1 = Off;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(201).AttrName, num1);
            }
            num1 = Diso;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(202).AttrName, num1);
            }
            num1 = OffValue;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(203).AttrName, num1);
            }
            num1 = Hold;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(211).AttrName, num1);
            }
            num1 = Dish;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(212).AttrName, num1);
            }
            num1 = HoldValue;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(213).AttrName, num1);
            }

            num1 = Penetrate;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(221).AttrName, num1);
            }

            num1 = FireWound;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(222).AttrName, num1);
            }

            num1 = Shield;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(231).AttrName, num1);
            }

            num1 = Parry;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(232).AttrName, num1);
            }

            num1 = Amp;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(191).AttrName, num1);
            }

            num1 = Redu;
            if (num1 != 0)
            {
                sb.AppendFormat(num1 > 0 ? "<color=#00FF00FF>{0} +{1}  \n</color>" : "<color=#E6FF00FF>{0} {1}  \n</color>", EquipmentAttrConfig.Get(192).AttrName, num1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins the labels of all positive stats, in the same order as ToString, with no separator
        /// and no values. A block with both Atk and Def set therefore yields the two names run
        /// together.
        /// </summary>
        public string GetPvpAttributeName()
        {
            var sb = new StringBuilder(200);
            if (Hp > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(103).AttrName);
            }
            int num = Atk;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(101).AttrName);
            }
            num = Def;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(102).AttrName);
            }
            num = DexNum;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(106).AttrName);
            }
            num = AgiNum;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(105).AttrName);
            }
            num = CrtNum;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(107).AttrName);
            }
            num = CrtDefNum;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(104).AttrName);
            }
            num = Off;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(201).AttrName);
            }
            num = Diso;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(202).AttrName);
            }
            num = OffValue;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(203).AttrName);
            }
            num = Hold;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(211).AttrName);
            }
            num = Dish;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(212).AttrName);
            }
            num = HoldValue;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(213).AttrName);
            }
            num = Penetrate;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(221).AttrName);
            }
            num = FireWound;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(222).AttrName);
            }
            num = Shield;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(231).AttrName);
            }
            num = Parry;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(232).AttrName);
            }
            num = Amp;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(191).AttrName);
            }
            num = Redu;
            if (num > 0)
            {
                sb.Append(EquipmentAttrConfig.Get(192).AttrName);
            }
            return sb.ToString();
        }
    }
}
