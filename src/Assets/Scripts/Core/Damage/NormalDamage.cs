/*
 * Pooled damage object with no fields beyond the base class. Recycle clears it and returns it to
 * DamageManager.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Damage
{
    /// <summary>
    /// PvE伤害
    /// </summary>
    public class NormalDamage : BaseDamage
    {
        /// <summary>
        /// 攻击者等级，受击方用来计算等级差加成
        /// </summary>
        public int LevelGap
        {
            // Returns the stored attacker level itself, not a difference between levels.
            get { return Level; }
        }

        public override void Recycle()
        {
            Clear();
            MonoBehaviourSingleton<DamageManager>.Instance.RecycleDamage(this);
        }
    }
}
