/*
 * Gives overlord roles a set of attribute rates read from RoyalContendParamConfig. Other roles get
 * nothing.
 */
using Assets.Scripts.Core.Data;

namespace Assets.Scripts.Core.Buffs
{
    /// <summary>
    /// 霸主加成
    /// </summary>
    public class OverlordAttributeBuff : BaseConfigBuff
    {
        public override void Init(RoleData role)
        {
            base.Init(role);
            RefreshOverlorAddition();
        }

        /// <summary>
        /// 刷新霸主加成
        /// </summary>
        private void RefreshOverlorAddition()
        {
            if (_roleData.GetBasePlayerData().IsOverlord)
            {
                for (var type = OverlordAdditionType.Attack; (int)type < 108; ++type)
                {
                    var rate = int.Parse(RoyalContendParamConfig.Get((int)type).Value);
                    // The attribute type is the enum's offset from Attack plus one, so Attack maps
                    // to type 1. The stored integer is divided by 100, so 15 becomes 0.15.
                    AttachAddition((Combat.AttributeType)(type - OverlordAdditionType.Attack + 1), rate*0.01);
                }
            }
        }
    }
}
