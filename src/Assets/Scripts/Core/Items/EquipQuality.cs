namespace Assets.Scripts.Core.Items
{
    /// <summary>
    /// 装备品质按颜色的叫法（白、绿、蓝、紫、橙、红 依次对应 ItemQuality 的 Normal..Red）
    /// </summary>
    public static class EquipQuality
    {
        /// <summary>
        /// 橙色：EquipmentIcon 对同一品质特效的判断写作 ItemQuality.Artifact，EquipQualityEffect 也从 Artifact 起算
        /// </summary>
        public const ItemQuality Orange = ItemQuality.Artifact;
    }
}
