/*
 * Computes combat-power scores. GetGrade multiplies each attribute by its GradeScore from
 * EquipmentAttrConfig, truncates the product toward zero, and the callers sum the results. One
 * overload scores a CombatAttribute and the other a PvPAttribute, which returns 0 when null.
 * GetSkillGrade adds the role's skill levels weighted by SkillConfig and the evolution power
 * values listed in SkillAdaptUpgradeConfig.
 */
using System;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using LitJson;

namespace Assets.Scripts.Core.Manager
{
    public class GradeManager : SingletonObject<GradeManager>
    {
        /// <summary>
        /// 属性乘以分数后向零取整：正数向下取整，负数向上取整。
        /// </summary>
        private static long GetGrade(long attribute, double gradeScore)
        {
            // For example, 7 * 1.5 = 10.5 floors to 10 and -7 * 1.5 = -10.5 rounds up to -10; an
            // attribute of 0 returns 0 directly.
            if (attribute > 0)
            {
                return Convert.ToInt64(Math.Floor(attribute * gradeScore));
            }
            else if(attribute < 0)
            {
                return Convert.ToInt64(Math.Ceiling(attribute * gradeScore));
            }
            return 0;
        }

        public static long GradeCombatArritbute(CombatAttribute combatAttribute)
        {
            long grade = 0;
            // Config ids 1 to 7 pair with Atk, Def, MaxHp, CrtDefNum, AgiNum, DexNum and CrtNum in
            // that order; every id must exist in EquipmentAttrConfig.
            grade += GetGrade(combatAttribute.Atk, EquipmentAttrConfig.Get(1).GradeScore);
            grade += GetGrade(combatAttribute.Def, EquipmentAttrConfig.Get(2).GradeScore);
            grade += GetGrade(combatAttribute.MaxHp, EquipmentAttrConfig.Get(3).GradeScore);
            grade += GetGrade(combatAttribute.CrtDefNum, EquipmentAttrConfig.Get(4).GradeScore);
            grade += GetGrade(combatAttribute.AgiNum, EquipmentAttrConfig.Get(5).GradeScore);
            grade += GetGrade(combatAttribute.DexNum, EquipmentAttrConfig.Get(6).GradeScore);
            grade += GetGrade(combatAttribute.CrtNum, EquipmentAttrConfig.Get(7).GradeScore);
            return grade;
        }

        public static long GradeCombatArritbute(PvPAttribute pvpAttribute)
        {
            if (pvpAttribute == null)
                return 0;

            long grade = 0;
            // The PvP ids cover the 101 to 107 counterparts of the basic seven plus the extra PvP
            // attributes, each paired with its field in the order written.
            grade += GetGrade(pvpAttribute.Atk, EquipmentAttrConfig.Get(101).GradeScore);
            grade += GetGrade(pvpAttribute.Def, EquipmentAttrConfig.Get(102).GradeScore);
            grade += GetGrade(pvpAttribute.Hp, EquipmentAttrConfig.Get(103).GradeScore);
            grade += GetGrade(pvpAttribute.CrtDefNum, EquipmentAttrConfig.Get(104).GradeScore);
            grade += GetGrade(pvpAttribute.AgiNum, EquipmentAttrConfig.Get(105).GradeScore);
            grade += GetGrade(pvpAttribute.DexNum, EquipmentAttrConfig.Get(106).GradeScore);
            grade += GetGrade(pvpAttribute.CrtNum, EquipmentAttrConfig.Get(107).GradeScore);
            grade += GetGrade(pvpAttribute.Amp, EquipmentAttrConfig.Get(191).GradeScore);
            grade += GetGrade(pvpAttribute.Redu, EquipmentAttrConfig.Get(192).GradeScore);
            grade += GetGrade(pvpAttribute.Off, EquipmentAttrConfig.Get(201).GradeScore);
            grade += GetGrade(pvpAttribute.Diso, EquipmentAttrConfig.Get(202).GradeScore);
            grade += GetGrade(pvpAttribute.OffValue, EquipmentAttrConfig.Get(203).GradeScore);
            grade += GetGrade(pvpAttribute.Hold, EquipmentAttrConfig.Get(211).GradeScore);
            grade += GetGrade(pvpAttribute.Dish, EquipmentAttrConfig.Get(212).GradeScore);
            grade += GetGrade(pvpAttribute.HoldValue, EquipmentAttrConfig.Get(213).GradeScore);
            grade += GetGrade(pvpAttribute.Penetrate, EquipmentAttrConfig.Get(221).GradeScore);
            grade += GetGrade(pvpAttribute.FireWound, EquipmentAttrConfig.Get(222).GradeScore);
            grade += GetGrade(pvpAttribute.Shield, EquipmentAttrConfig.Get(231).GradeScore);
            grade += GetGrade(pvpAttribute.Parry, EquipmentAttrConfig.Get(232).GradeScore);
            return grade;
        }

        public static long GetSkillGrade(RoleData roleData)
        {
            long skillGrade = 0;
            for (int i = 0; i < roleData.SkillsLevel.Length; i++)
            {
                // Levels are summed until the first slot that is not positive; any slots after it
                // are ignored. The skill id is (occupation - 1) * 100 + i + 1, so occupation 2
                // with slot 0 reads id 101.
                if ((short)roleData.SkillsLevel[i] > 0)
                {
                    skillGrade += Convert.ToInt64(
                        Math.Floor((short) roleData.SkillsLevel[i] *
                                   SkillConfig.Get((int) (roleData.RoleOccupation - 1)*100 + i + 1).GradeScore));
                }
                else
                {
                    break;
                }
            }
            //技能进阶的战力计算
            for (int i = 0; i < roleData.SkillsEvolution.Length; i++)
            {
                for (int j = 0; j < roleData.SkillsEvolution[i].Length; j++)
                {
                    // Unlike the loop above, zero entries are skipped rather than ending the loop.
                    if ((byte) roleData.SkillsEvolution[i][j] > 0)
                    {
                        //读取技能进阶表，id = (roleData.RoleOccupation - 1) * 100 + i + 1
                        skillGrade += (int) JsonMapper.ToObject(
                            SkillAdaptUpgradeConfig.Get((int) (roleData.RoleOccupation - 1)*100 + i + 1).Power)[j][
                            (byte) roleData.SkillsEvolution[i][j] - 1];
                    }
                }
            }
            return skillGrade;
        }
    }
}
