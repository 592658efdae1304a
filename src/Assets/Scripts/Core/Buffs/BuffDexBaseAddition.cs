/*
 * Timed buff that adds its amount to the container's DexAddition and subtracts the same amount on
 * removal; Recycle returns it to the BuffPool.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    public class BuffDexBaseAddition : BaseAdditionBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddDexAddition(_addition);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveDexAddition(_addition);
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleDexBaseAdditionBuff(this);
        }
    }
}
