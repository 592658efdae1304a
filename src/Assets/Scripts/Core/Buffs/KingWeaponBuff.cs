/*
 * Turns the role's KingWeaponLevel into stat bonuses. Base values come from the config's DataFix
 * JSON and go through AttackFixed. Extra values come from the config's Data array and go through
 * AttachAddition.
 */
using Assets.Scripts.Core.Data;

namespace Assets.Scripts.Core.Buffs
{
    /// <summary>
    /// 屠龙加成
    /// </summary>
    public class KingWeaponBuff : BaseConfigBuff
    {
        public override void Init(RoleData role)
        {
            base.Init(role);
            RefreshKingWeaponBaseAttribute();
            RefreshKingWeaponAddtionAttribute();
        }

        /// <summary>
        /// 刷新屠龙兵刃基础加成
        /// </summary>
        private void RefreshKingWeaponBaseAttribute()
        {
            var config = ExcaliburConfig.Get(_roleData.KingWeaponLevel);
            var dic = LitJson.JsonMapper.ToObject(config.DataFix);
            // DataFix is a JSON array of rows, and the row is picked by occupation minus one. For
            // example, occupation 2 reads row 1.
            var arr = dic[(int)_roleData.RoleOccupation - 1];

            // Each row is a flat list of (type, value) pairs. The length is halved with >> 1, so a
            // trailing odd element is ignored.
            for (int index = 0; index < arr.Count >> 1; ++index)
            {
                int type = (int)arr[index * 2];
                var value = long.Parse(arr[index * 2 + 1].ToString());
                AttackFixed((Combat.AttributeType)type, value);
            }
            
        }

        /// <summary>
        /// 刷新屠龙兵刃额外加成
        /// </summary>
        public void RefreshKingWeaponAddtionAttribute()
        {
            var config = ExcaliburConfig.Get(_roleData.KingWeaponLevel);
            // Data is read the same way, as flat (type, value) pairs, but with no per-occupation
            // row.
            for (int index = 0; index < config.Data.Length >> 1; ++index)
            {
                AttachAddition((Combat.AttributeType)(int)config.Data[index * 2], config.Data[index * 2 + 1]);
            }
        }
    }
}
