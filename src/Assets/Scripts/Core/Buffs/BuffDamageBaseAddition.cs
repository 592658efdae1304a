/*
 * Timed buff that adds its amount to the container's DamageAddition, which starts at 1, and
 * subtracts it on removal; Recycle returns it to the pool.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    public class BuffDamageBaseAddition : BaseAdditionBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddDamageAddition(_addition);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveDamageAddition(_addition);
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleDamageBaseAdditionBuff(this);
        }
    }
}
