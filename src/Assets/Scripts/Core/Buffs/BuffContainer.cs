/*
 * Holds a unit's active buffs and the running totals they contribute. AddBuff stores a buff and
 * calls its ActiveBuff, which adds into the totals here. Update, which uses Time.deltaTime and so
 * is meant to run each frame, counts every buff down. When a buff ends, Update removes it and
 * calls its RecycleBuff to subtract its share. Each total raises its own change event so listeners
 * can recompute. ClearBuff fires each buff's end event and resets the totals directly.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;

//状态容器
namespace Assets.Scripts.Core.Buffs
{
    public class BuffContainer
    {
        /// <summary>
        /// Raised whenever BuffAttribute gains or loses a buff's attribute.
        /// </summary>
        public event Action OnAttributeBuffChange;
        /// <summary>
        /// 伤害加成
        /// </summary>
        public ObscuredFloat DamageBonus;
        /// <summary>
        /// 闪避加成
        /// </summary>
        public ObscuredFloat DexAddition;
        /// <summary>
        /// 敏捷加成
        /// </summary>
        public ObscuredFloat AgiAddition;
        /// <summary>
        /// 暴击加成
        /// </summary>
        public ObscuredFloat CrtAddition;
        /// <summary>
        /// 暴击防御加成
        /// </summary>
        public ObscuredFloat CrtDefAddition;
        /// <summary>
        /// 无敌
        /// </summary>
        public ObscuredBool IsInvincible;
        /// <summary>
        /// 伤害加成
        /// </summary>
        public ObscuredFloat DamageAddition;
        /// <summary>
        /// 伤害减免
        /// </summary>
        public ObscuredFloat ReductionAddition;
        /// <summary>
        /// Buff属性加成
        /// </summary>
        public CombatAttribute BuffAttribute;

        /// <summary>
        /// Active buffs, with an initial capacity of 8.
        /// </summary>
        private List<BaseBuff> _buffList;

        public BuffContainer()
        {
            // The container owns a pooled CombatAttribute that sums the attributes of all active
            // attribute buffs.
            BuffAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            _buffList = new List<BaseBuff>(8);

            // DamageAddition and ReductionAddition are multipliers starting at 1, the same values
            // ClearBuff restores.
            DamageAddition = ReductionAddition = 1;
        }

        private void AttritbuteChange()
        {
            if (OnAttributeBuffChange != null)
            {
                OnAttributeBuffChange();
            }
        }

        public event Action OnDamageBonusBuffChange;
        private void DamageBonusAdditionChanged()
        {
            if (OnDamageBonusBuffChange != null)
            {
                OnDamageBonusBuffChange();
            }
        }

        public event Action OnDexAdditionBuffChange;
        private void DexAdditionChanged()
        {
            if (OnDexAdditionBuffChange != null)
            {
                OnDexAdditionBuffChange();
            }
        }

        public event Action OnAgiAdditionBuffChange;
        private void AgiAdditionChanged()
        {
            if (OnAgiAdditionBuffChange != null)
            {
                OnAgiAdditionBuffChange();
            }
        }

        public event Action OnCrtAdditionBuffChange;
        private void CrtAdditionChanged()
        {
            if (OnCrtAdditionBuffChange != null)
            {
                OnCrtAdditionBuffChange();
            }
        }

        public event Action OnCrtDefAdditionBuffChange;
        private void CrtDefAdditionChanged()
        {
            if (OnCrtDefAdditionBuffChange != null)
            {
                OnCrtDefAdditionBuffChange();
            }
        }

        public event Action OnDamageAdditionBuffChange;
        private void DamageAdditionChanged()
        {
            if (OnDamageAdditionBuffChange != null)
            {
                OnDamageAdditionBuffChange();
            }
        }

        public event Action OnReductionAdditionBuffChange;
        private void ReductionAdditionChanged()
        {
            if (OnReductionAdditionBuffChange != null)
            {
                OnReductionAdditionBuffChange();
            }
        }

        public void Update()
        {
            UpdateBuff();
        }

        private void UpdateBuff()
        {
            if (_buffList.Count > 0)
            {
                var time = Time.deltaTime;
                // Iterates backwards because RemoveBuff takes entries out of the list; going
                // forwards would skip the entry after each removal. Every buff receives the same
                // frame delta.
                for (int i = _buffList.Count - 1; i > -1; i--)
                {
                    if (_buffList[i].IsBuffEnd(time))
                    {
                        // The buff's OnBuffEnd has already fired inside IsBuffEnd; RemoveBuff now
                        // undoes its effect on the totals.
                        RemoveBuff(_buffList[i]);
                    }
                }
            }
        }

        public void AddBuff(BaseBuff baseBuff)
        {
            if (baseBuff != null)
            {
                // A null buff is logged and ignored; anything else is listed and then applied at
                // once.
                _buffList.Add(baseBuff);
                baseBuff.ActiveBuff(this);
            }
            else
            {
                Debug.LogError("Null Buff!!!");
            }
        }

        private void RemoveBuff(BaseBuff baseBuff)
        {
            // The buff leaves the list before RecycleBuff, so BuffInvincible's rescan no longer
            // counts it and can clear IsInvincible when no other one remains.
            _buffList.Remove(baseBuff);
            baseBuff.RecycleBuff(this);
        }

        public void ClearBuff()
        {
            // Fires each buff's OnBuffEnd but skips RecycleBuff, so no change events are raised;
            // the totals are reset directly below.
            for (int i = 0; i < _buffList.Count; i++)
            {
                _buffList[i].EndBuff();
            }
            _buffList.Clear();

            // Resets BuffAttribute in place instead of separating each buff's attribute.
            BuffAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            DamageAddition = ReductionAddition = 1;
            DamageBonus = DexAddition = AgiAddition = CrtAddition = CrtDefAddition = 0;
            IsInvincible = false;
        }

        public bool HasBuff()
        {
            return _buffList.Count > 0;
        }

        /// <summary>
        /// Null is ignored; otherwise the attribute is merged into BuffAttribute and listeners are
        /// told.
        /// </summary>
        public void AddAttribute(CombatAttribute attribute)
        {
            if (attribute == null)
            {
                return;
            }
            BuffAttribute.CombineAttribute(attribute);
            AttritbuteChange();
        }

        public void RemoveAttribute(CombatAttribute attribute)
        {
            if (attribute == null)
            {
                return;
            }
            BuffAttribute.SeparateAttibute(attribute);
            AttritbuteChange();
        }

        public void AciveInvicible()
        {
            IsInvincible = true;
        }

        /// <summary>
        /// Recomputes the flag from the list: true if any listed buff is a BuffInvincible, else
        /// false. With two such buffs active, removing one leaves the flag true.
        /// </summary>
        public void RefreshInvicible()
        {
            for (int i = 0; i < _buffList.Count; i++)
            {
                if (_buffList[i] is BuffInvincible)
                {
                    IsInvincible = true;
                    return;
                }
            }
            IsInvincible = false;
        }

        /// <summary>
        /// Each Add/Remove pair adds or subtracts an amount and raises that total's event. A buff
        /// must pass the same value to both: CrtAddition 0.1 plus 0.25 gives 0.35, and removing
        /// 0.25 returns it to 0.1.
        /// </summary>
        public void AddCrtAddtion(float crtAddition)
        {
            CrtAddition = CrtAddition + crtAddition;
            CrtAdditionChanged();
        }

        public void RemoveCrtAddtion(float crtAddition)
        {
            CrtAddition = CrtAddition - crtAddition;
            CrtAdditionChanged();
        }

        public void AddCrtDefAddition(float crtDefAddition)
        {
            CrtDefAddition = CrtDefAddition + crtDefAddition;
            CrtDefAdditionChanged();
        }

        public void RemoveCrtDefAddition(float crtDefAddition)
        {
            CrtDefAddition = CrtDefAddition - crtDefAddition;
            CrtDefAdditionChanged();
        }

        public void AddDamageBonusAddition(float damageBonusAddition)
        {
            DamageBonus = DamageBonus + damageBonusAddition;
            DamageBonusAdditionChanged();
        }

        public void RemoveDamageBonusAddition(float damageBonusAddition)
        {
            DamageBonus = DamageBonus - damageBonusAddition;
            DamageBonusAdditionChanged();
        }

        public void AddDexAddition(float dexAddition)
        {
            DexAddition = DexAddition + dexAddition;
            DexAdditionChanged();
        }

        public void RemoveDexAddition(float dexAddition)
        {
            DexAddition = DexAddition - dexAddition;
            DexAdditionChanged();
        }

        public void AddAgiAddition(float agiAddition)
        {
            AgiAddition = AgiAddition + agiAddition;
            AgiAdditionChanged();
        }

        public void RemoveAgiAddition(float agiAddition)
        {
            AgiAddition = AgiAddition - agiAddition;
            AgiAdditionChanged();
        }

        /// <summary>
        /// DamageAddition starts at 1, so adding 0.2 gives 1.2 and removing it brings it back to 1.
        /// </summary>
        public void AddDamageAddition(float damageAddition)
        {
            DamageAddition = DamageAddition + damageAddition;
            DamageAdditionChanged();
        }

        public void RemoveDamageAddition(float damageAddition)
        {
            DamageAddition = DamageAddition - damageAddition;
            DamageAdditionChanged();
        }

        /// <summary>
        /// ReductionAddition also starts at 1 and moves by the same amount in both directions.
        /// </summary>
        public void AddReductionAddition(float reductionAddition)
        {
            ReductionAddition = ReductionAddition + reductionAddition;
            ReductionAdditionChanged();
        }

        public void RemoveReductionAddition(float reductionAddition)
        {
            ReductionAddition = ReductionAddition - reductionAddition;
            ReductionAdditionChanged();
        }

    }
}
