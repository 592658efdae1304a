/*
 * Base for buffs that carry one float amount, stored after the duration is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Buffs.Base
{
    public abstract class BaseAdditionBuff : BaseBuff
    {
        protected ObscuredFloat _addition;

        public void Init(float duration, float addition)
        {
            Init(duration);
            _addition = addition;
        }
    }
}
