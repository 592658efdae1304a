/*
 * Gathers flat and multiplier modifiers for a RoleData and applies them to a CombatAttribute.
 * Subclasses call AttackFixed to add flat amounts and AttachAddition to add to multipliers that
 * start at 1. DotBuff then sets each stat to floor((base + flat) * multiplier). Init stores the
 * role and calls Recycle, so nothing from a previous use carries over.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Buffs
{
    public class BaseConfigBuff
    {
        protected RoleData _roleData;

        protected double _attackAddtion;
        protected double _defanceAddtion;
        protected double _hpAddtion;
        protected double _criticalDefenceAddtion;
        protected double _agiAddtion;
        protected double _dexAddtion;
        protected double _attack;
        protected double _defance;
        protected double _hp;
        protected double _criticalDefence;
        protected double _agi;
        protected double _dex;
        protected double _critical;
        /// <summary>
        /// Multipliers are 1-based: 1 leaves a stat unchanged, and adding 0.2 makes 1.2, a 20%
        /// rise.
        /// </summary>
        protected double _criticalAddtion = 1;

        public virtual void Init(RoleData role)
        {
            _roleData = role;
            Recycle();
        }

        public void Recycle()
        {
            // Flat values go to 0 and multipliers to 1, which together leave every stat unchanged
            // in DotBuff.
            _attack = _defance = _hp = _criticalDefence = _agi = _dex = _critical = 0;
            _attackAddtion = _defanceAddtion = _hpAddtion = _criticalDefenceAddtion = _agiAddtion = _dexAddtion = _criticalAddtion = 1;
        }

        

        /// <summary>
        /// Additions stack by summing, not compounding: two calls of 0.1 give 1.2, not 1.21. Types
        /// without a case here are ignored.
        /// </summary>
        protected void AttachAddition(AttributeType type, double value)
        {
            switch (type)
            {
                case AttributeType.Attack:
                    _attackAddtion += value;
                    break;
                case AttributeType.Defence:
                    _defanceAddtion += value;
                    break;
                case AttributeType.Hp:
                    _hpAddtion += value;
                    break;
                case AttributeType.CriticalDefence:
                    _criticalDefenceAddtion += value;
                    break;
                case AttributeType.Agi:
                    _agiAddtion += value;
                    break;
                case AttributeType.Dex:
                    _dexAddtion += value;
                    break;
                case AttributeType.Critical:
                    _criticalAddtion += value;
                    break;
            }
        }

        /// <summary>
        /// Adds a flat amount that is applied before the multiplier; types without a case are
        /// ignored.
        /// </summary>
        protected void AttackFixed(AttributeType type, double value)
        {
            switch (type)
            {
                case AttributeType.Attack:
                    _attack += value;
                    break;
                case AttributeType.Defence:
                    _defance += value;
                    break;
                case AttributeType.Hp:
                    _hp += value;
                    break;
                case AttributeType.CriticalDefence:
                    _criticalDefence += value;
                    break;
                case AttributeType.Agi:
                    _agi += value;
                    break;
                case AttributeType.Dex:
                    _dex += value;
                    break;
                case AttributeType.Critical:
                    _critical += value;
                    break;
            }
        }

        /// <summary>
        /// Visits every OverlordAdditionType from Attack (101) up to, but not including, EndFlag
        /// (108), so each of the seven stats is applied once. A new stat needs an enum member
        /// before EndFlag and a case in DotAttribute.
        /// </summary>
        public void DotBuff(ref CombatAttribute baseAttribute)
        {
            for (OverlordAdditionType i = OverlordAdditionType.Attack; i < OverlordAdditionType.EndFlag; i++)
            {
                DotAttribute(i, ref baseAttribute);
            }
        }
        
        private void DotAttribute(OverlordAdditionType type, ref CombatAttribute baseAttribute)
        {
            switch (type)
            {
                case OverlordAdditionType.Attack:
                    // Example: Atk 100, flat 5, multiplier 1.1 gives floor(115.5) = 115.
                    // Convert.ToInt32 throws OverflowException if the product exceeds int range.
                    baseAttribute.Atk = (int)(Convert.ToInt32(Math.Floor((baseAttribute.Atk + _attack) * _attackAddtion)));
                    break;
                case OverlordAdditionType.Defence:
                    baseAttribute.Def = (int)(Convert.ToInt32(Math.Floor((baseAttribute.Def + _defance) * _defanceAddtion)));
                    break;
                case OverlordAdditionType.Hp:
                    // MaxHp goes through Convert.ToInt64, so it keeps the larger long range.
                    baseAttribute.MaxHp = (long)(Convert.ToInt64(Math.Floor((baseAttribute.MaxHp + _hp) * _hpAddtion)));
                    break;
                case OverlordAdditionType.CriticalDefence:
                    baseAttribute.CrtDefNum = (int)(Convert.ToInt32(Math.Floor((baseAttribute.CrtDefNum + _criticalDefence) * _criticalDefenceAddtion)));
                    break;
                case OverlordAdditionType.Agi:
                    baseAttribute.AgiNum = (int)(Convert.ToInt32(Math.Floor((baseAttribute.AgiNum + _agi) * _agiAddtion)));
                    break;
                case OverlordAdditionType.Dex:
                    baseAttribute.DexNum = (int)(Convert.ToInt32(Math.Floor((baseAttribute.DexNum + _dex) * _dexAddtion)));
                    break;
                case OverlordAdditionType.Critical:
                    baseAttribute.CrtNum = (int)(Convert.ToInt32(Math.Floor((baseAttribute.CrtNum + _critical) * _criticalAddtion)));
                    break;
            }
        }

		/// <summary>
		/// The values must stay consecutive, because DotBuff steps through them with ++ up to
		/// EndFlag.
		/// </summary>
		protected enum OverlordAdditionType
        {
            Attack = 101,
            Defence = 102,
            Hp = 103,
            CriticalDefence = 104,
            Agi = 105,
            Dex = 106,
            Critical = 107,
            EndFlag = 108
        }
    }
}
