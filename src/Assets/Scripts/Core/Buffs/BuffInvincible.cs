/*
 * Timed buff that sets the container's IsInvincible flag; on removal the container rescans its
 * remaining buffs, so the flag stays set while another BuffInvincible is active.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Buffs
{
    public class BuffInvincible : BaseBuff
    {
        public override void ActiveBuff(BuffContainer buffContainer)
        {
            buffContainer.AciveInvicible();
        }

        public override void RecycleBuff(BuffContainer buffContainer)
        {
            buffContainer.RefreshInvicible();
        }

        public override void Recycle()
        {
            SingletonObject<BuffPool>.Instance.RecycleInvincibleBuff(this);
        }
    }
}
