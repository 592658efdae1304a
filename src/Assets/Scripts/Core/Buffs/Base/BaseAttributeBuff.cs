/*
 * Base for buffs that carry a CombatAttribute, kept after setting the duration so subclasses can
 * combine it into a container.
 */
using Assets.Scripts.Core.Combat;

namespace Assets.Scripts.Core.Buffs.Base
{
    /// <summary>
    /// 基础属性Buff
    /// </summary>
    public abstract class BaseAttributeBuff : BaseBuff
    {
        protected CombatAttribute Attribute;

        public void Init(float duration, CombatAttribute attribute)
        {
            Init(duration);
            this.Attribute = attribute;
        }
    }
}
