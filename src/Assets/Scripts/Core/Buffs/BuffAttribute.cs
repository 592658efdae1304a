/*
 * Timed buff that combines its CombatAttribute into the container's BuffAttribute on activation
 * and separates it on removal. RecycleBuff then recycles the attribute and clears the field, so
 * reuse needs a fresh Init with a new attribute.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    /// <summary>
    /// 基础属性Buff
    /// </summary>
    public class BuffAttribute : BaseAttributeBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddAttribute(Attribute);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveAttribute(Attribute);
            Attribute.Recycle();
            Attribute = null;
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleAttributeBuff(this);
        }
    }
}
