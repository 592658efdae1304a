/*
 * Timed buff that raises the container's CrtAddition by its amount while active and lowers it by
 * the same amount on removal; Recycle returns it to the BuffPool.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    /// <summary>
    /// 暴击加成（与属性暴击独立）
    /// </summary>
    public class BuffCrtBaseAddition : BaseAdditionBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AddCrtAddtion(_addition);
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RemoveCrtAddtion(_addition);
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleCrtBaseAdditionBuff(this);
        }
    }
}
