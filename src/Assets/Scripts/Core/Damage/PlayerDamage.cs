/*
 * Adds the attacker's PvPAttribute to a pooled damage object. Recycle clears the base fields and
 * this reference before returning the object to DamageManager.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Damage
{
    /// <summary>
    /// PvP伤害，带攻击者的PvP属性
    /// </summary>
    public class PlayerDamage : BaseDamage
    {
        public PvPAttribute PvPAttribute;

        /// <summary>
        /// 攻击力：基础攻击 + PvP攻击
        /// </summary>
        public int GetAttack()
        {
            // Either part may be null and then counts as 0. Example: ComAtt.Atk 500 plus PvP Atk
            // 120 gives 620.
            int atk = ComAtt == null ? 0 : (int)ComAtt.Atk;
            if (PvPAttribute != null)
            {
                atk += PvPAttribute.Atk;
            }
            return atk;
        }

        public override void Recycle()
        {
            Clear();
            PvPAttribute = null;
            MonoBehaviourSingleton<DamageManager>.Instance.RecycleDamage(this);
        }
    }
}
