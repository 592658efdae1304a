/*
 * Timed buff that adds its amount to the container's AgiAddition when active and subtracts the
 * same amount on removal; Recycle hands it back to the BuffPool.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    /// <summary>
    /// 敏捷提升
    /// </summary>
    public class BuffAgiBaseAddition : BaseAdditionBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddAgiAddition(_addition);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveAgiAddition(_addition);
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleAgiBaseAdditionBuff(this);
        }
    }
}
