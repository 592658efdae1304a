/*
 * Carries the inputs of one hit. Reset fills them, and Clear wipes them before a subclass's
 * Recycle hands the object back to DamageManager. Because instances are reused, every hit must go
 * through Reset, or values from the previous hit remain. Level is protected, and subclasses decide
 * how to expose it.
 */
using Assets.Scripts.Core.Combat;

namespace Assets.Scripts.Core.Damage
{
    /// <summary>
    /// 一次伤害的数据：攻击者状态、属性、倍率等，从DamageManager的池中取用
    /// </summary>
    public abstract class BaseDamage
    {
        /// <summary>
        /// 伤害序号，用于战斗日志
        /// </summary>
        public int Index;
        /// <summary>
        /// 攻击者状态
        /// </summary>
        public BaseStatus MainStatus;
        /// <summary>
        /// 攻击者属性
        /// </summary>
        public CombatAttribute ComAtt;
        /// <summary>
        /// 技能名（普通攻击为空）
        /// </summary>
        public string SkillName;
        /// <summary>
        /// 本次伤害倍率
        /// </summary>
        public float DamageRate;
        /// <summary>
        /// 按目标最大血量百分比附加的伤害
        /// </summary>
        public float HpRate;
        /// <summary>
        /// 眩晕时间
        /// </summary>
        public float DizzyTime;
        /// <summary>
        /// 是否群体伤害
        /// </summary>
        public bool IsMultiplyDamage;
        /// <summary>
        /// 吸血比例
        /// </summary>
        public float LeechRate;
        /// <summary>
        /// 攻击者等级
        /// </summary>
        protected int Level;

        public bool IsLeech
        {
            // Only a positive rate counts as leech. Zero and negative rates are treated as none.
            get { return LeechRate > 0; }
        }

        /// <summary>
        /// The optional parameters default to zero or false, so a plain hit needs only the first
        /// five arguments.
        /// </summary>
        public void Reset(BaseStatus mainStatus, CombatAttribute comAtt, int level, string skillName, float damageRate,
            float hpRate = 0, float dizzyTime = 0, bool isMulti = false, float leechRate = 0)
        {
            MainStatus = mainStatus;
            ComAtt = comAtt;
            Level = level;
            SkillName = skillName;
            DamageRate = damageRate;
            HpRate = hpRate;
            DizzyTime = dizzyTime;
            IsMultiplyDamage = isMulti;
            LeechRate = leechRate;
        }

        protected void Clear()
        {
            MainStatus = null;
            ComAtt = null;
            SkillName = null;
            Level = 0;
            // DamageRate returns to 1, the neutral multiplier, while the other rates return to 0.
            // The references are set to null so a pooled object holds nothing from its last
            // attacker.
            DamageRate = 1;
            HpRate = DizzyTime = LeechRate = 0;
            IsMultiplyDamage = false;
        }

        /// <summary>
        /// 放回伤害池
        /// </summary>
        public abstract void Recycle();
    }
}
