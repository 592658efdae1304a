/*
 * Timed buff that adds its amount to the container's CrtDefAddition and subtracts it again on
 * removal; Recycle returns it to the BuffPool.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    public class BuffCrtDefBaseAddition : BaseAdditionBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddCrtDefAddition(_addition);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveCrtDefAddition(_addition);
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleCrtDefBaseAdditionBuff(this);
        }
    }
}
