/*
 * Turns a player's guild skill levels into percentage bonuses and applies them to a combat
 * attribute set. Init stores the player and role data and calls RefresAttribute, which resets
 * every bonus to 10000 and adds each skill's share through AddAddtion; DotAttribute then scales
 * the attributes, but only while the player is in a guild. Bonuses are kept in units of 1/10000,
 * so 10000 means no change. Recycle drops both data references and resets the bonuses, so Init
 * must run again before the next refresh or apply.
 */
using System;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Player;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Guild
{
    public class PlayerGuildSkillContainer
    {

        private BasePlayerData _playerData;

        private RoleData _roleData;
        
        /// <summary>
        /// Each bonus is an ObscuredInt, which keeps the value encoded in memory; 10000 is the
        /// neutral value.
        /// </summary>
        private ObscuredInt _attackAddtion;

        private ObscuredInt _defenceAddtion;

        private ObscuredInt _hpAddtion;

        private ObscuredInt _criticalDefenceAddtion;

        private ObscuredInt _agiAddtion;

        private ObscuredInt _dexAddtion;

        private ObscuredInt _criticalAddtion;

        /// <summary>
        /// 需要的参数,角色ID,职业,加载
        /// </summary>
        public void Init(BasePlayerData playerData, RoleData roleData)
        {
            _playerData = playerData;
            _roleData = roleData;
            RefresAttribute();
        }

        public void RefresAttribute()
        {
            // The keys are copied to an array and walked by index, and the totals are reset before
            // adding, so calling this again rebuilds the bonuses instead of stacking onto the old
            // ones.
            GuildSkillType[] keys = new GuildSkillType[_playerData.GuildSkillData.Keys.Count];
            _playerData.GuildSkillData.Keys.CopyTo(keys,0);
            ResetAddtion();
            for (int i = 0; i < keys.Length; i++)
            {
                AddAddtion(keys[i],(int)_playerData.GuildSkillData[keys[i]]);
            }
        }

        private int GetAddition(GuildSkillConfig skillConfig, int level)
        {
            // Bonus in 1/10000 units: (ParaA + level * ParaB) * 10000, truncated to an int. For
            // example, ParaA 0.5, ParaB 0.25 and level 2 give 1.0 * 10000 = 10000, which added to
            // the base 10000 makes a total of 20000.
            return (int)((skillConfig.ParaA +  level * skillConfig.ParaB)* 10000f);
            
        }

        private void ResetAddtion()
        {
            // 10000 stands for 100 percent, the multiplier that leaves an attribute unchanged.
            _attackAddtion = _defenceAddtion =_hpAddtion  = _criticalDefenceAddtion = _agiAddtion = _dexAddtion = _criticalAddtion = 10000;
        }

        /// <summary>
        /// 通过加成，得到最终属性
        /// </summary>
        /// <param name="baseAttribute">基础属性</param>
        /// <returns></returns>
        public void DotAttribute(ref CombatAttribute baseAttribute)
        {
            // Outside a guild nothing changes, whatever the stored bonuses are.
            if (_playerData.IsInGuild)
            {
                long addtion = _attackAddtion;
                // Only totals above 10000 are applied, so a total at or below neutral leaves the
                // attribute as it is; a total of 20000 doubles it, turning Atk 1000 into
                // floor(1000 * 2.0) = 2000.
                if (addtion > 10000L)
                {
                    baseAttribute.Atk = Convert.ToInt32(Math.Floor(baseAttribute.Atk*(addtion*0.0001)));
                }

                addtion = _defenceAddtion;
                if (addtion > 10000L)
                {
                    baseAttribute.Def = Convert.ToInt32(Math.Floor(baseAttribute.Def * (addtion * 0.0001)));
                }
                addtion = _hpAddtion;
                if (addtion > 10000L)
                {
                    // MaxHp is converted to a long, while the other attributes become ints.
                    baseAttribute.MaxHp = Convert.ToInt64(Math.Floor(baseAttribute.MaxHp * (addtion * 0.0001)));
                }
                addtion = _criticalDefenceAddtion;
                if (addtion > 10000L)
                {
                    baseAttribute.CrtDefNum = Convert.ToInt32(Math.Floor(baseAttribute.CrtDefNum * (addtion * 0.0001)));
                }
                addtion = _agiAddtion;
                if (addtion > 10000L)
                {
                    baseAttribute.AgiNum = Convert.ToInt32(Math.Floor(baseAttribute.AgiNum * (addtion * 0.0001)));
                }
                addtion = _dexAddtion;
                if (addtion > 10000L)
                {
                    baseAttribute.DexNum = Convert.ToInt32(Math.Floor(baseAttribute.DexNum * (addtion * 0.0001)));
                }
                addtion = _criticalAddtion;
                if (addtion > 10000L)
                {
                    baseAttribute.CrtNum = Convert.ToInt32(Math.Floor(baseAttribute.CrtNum * (addtion * 0.0001)));
                }

            }
        }

        private void AddAddtion(GuildSkillType type,int level)
        {
            // The config is looked up before the type is matched, so the lookup happens for every
            // key, including ones that fall to the default case.
            GuildSkillConfig config = GuildSkillConfig.Get((int)type);
            // Four skills raise their bonus for every role; the rest add only when the role's
            // occupation matches the class named in the case. Several cases feed the same total,
            // so a warrior gains from AddWarriarAttack but not from AddWizardAttack.
            switch (type)
            {
                case GuildSkillType.AddAllPlayerCriticalDefence:
                    _criticalDefenceAddtion += GetAddition(config, level);
                    break;
                case GuildSkillType.AddAllPlayerAgi:
                    _agiAddtion += GetAddition(config, level);
                    break;
                case GuildSkillType.AddAllPlayerDex:
                    _dexAddtion += GetAddition(config, level);
                    break;
                case GuildSkillType.AddAllPlayerCritical:
                    _criticalAddtion += GetAddition(config, level);
                    break;
                case GuildSkillType.AddWarriarHp:
                    if (_roleData.RoleOccupation == Occupation.Warrior)
                    {
                        _hpAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddWizardHp:
                    if (_roleData.RoleOccupation == Occupation.Wizard)
                    {
                        _hpAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddHunterHp:
                    if (_roleData.RoleOccupation == Occupation.WitchHunter)
                    {
                        _hpAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddWarriarDefence:
                    if (_roleData.RoleOccupation == Occupation.Warrior)
                    {
                        _defenceAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddWizardDefence:
                    if (_roleData.RoleOccupation == Occupation.Wizard)
                    {
                        _defenceAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddHunterDefence:
                    if (_roleData.RoleOccupation == Occupation.WitchHunter)
                    {
                        _defenceAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddWarriarAttack:
                    if (_roleData.RoleOccupation == Occupation.Warrior)
                    {
                        _attackAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddWizardAttack:
                    if (_roleData.RoleOccupation == Occupation.Wizard)
                    {
                        _attackAddtion += GetAddition(config, level);
                    }
                    break;
                case GuildSkillType.AddHunterAttack:
                    if (_roleData.RoleOccupation == Occupation.WitchHunter)
                    {
                        _attackAddtion += GetAddition(config, level);
                    }
                    break;
                // An unhandled skill type only logs an error and adds nothing.
                default :
                    Debug.LogError("new skill！");
                    break;
            }
        }

        public void Recycle()
        {
            // Both references are cleared here, so RefresAttribute or DotAttribute called before a
            // new Init would hit a null.
            _playerData = null;
            _roleData = null;
            ResetAddtion();
        }
    }
}
