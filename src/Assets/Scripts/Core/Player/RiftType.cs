public enum RiftType
{
    /// <summary>
    /// Only VipRift has an explicit value; the rest count up from 1, which leaves None at 7.
    /// </summary>
    VipRift = 1, //金币副本
    EquipRift, //装备副本
    GodRift, //仙羽副本
    FeatherRift, //羽仙副本
    ItemRift, //物品副本
    Tower, //无尽深渊
    None,
}
