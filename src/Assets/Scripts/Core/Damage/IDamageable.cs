/*
 * Contract for anything that can be hit in combat. It takes skill, player or normal damage through
 * typed overloads, or a raw amount through TackDamageDirectly. It also receives buffs, knockback
 * and healing, reports its HP and combat attributes, and raises OnHostDeath when it dies.
 */
using System;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Combat;
using UnityEngine;

namespace Assets.Scripts.Core.Damage
{
    /// <summary>
    /// 可以被攻击
    /// </summary>
    public interface IDamageable
    {
        event Action OnHostDeath;
        bool IsAlive();
        void TakeDamage(BaseDamage damage);  //技能伤害
        void TakeDamage(PlayerDamage damage); //玩家伤害
        void TakeDamage(NormalDamage damage); //普通伤害
        void TackDamageDirectly(long damage,bool isCrt = false, bool show = true);
        Transform GeTransform();
        void StopAction();
        void AddBuff(BaseBuff baseBuff);
        void KnockBack(Vector3 pos);
        void CureHp(long cureHp);

        long GetCurrentHp();
        CombatAttribute GetCombateAttribute();
        void Recycle();
    }
}
