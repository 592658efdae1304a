namespace Assets.Scripts.Core.Items
{
    /// <summary>
    /// 装备槽位类型
    /// </summary>
    public enum SlotType
    {
        Weapon = 1,
        Necklace = 2,
        /// <summary>
        /// SlotType has two ring slots while EquipmentType has a single Ring, so slot and equipment
        /// values differ.
        /// </summary>
        Ring1 = 3,  //戒指1
        Ring2 = 4,  //戒指2
        Hat = 5,  //头盔
        Armor = 6,  //胸甲
        Belt = 7,  //腰带
        Shoes = 8   //靴子
    }

    /// <summary>
    /// 装备戒指类型
    /// </summary>
    public enum SpecialRingType
    {
        Ring1 = 1,  //戒指1
        Ring2 = 2,  //戒指2
        Ring3 = 3,  //戒指1
        Ring4 = 4,  //戒指2
    }

    /// <summary>
    /// 装备类型
    /// </summary>
    public enum EquipmentType
    {
        /// <summary>
        /// These numbers differ from SlotType; for example Hat is 2 here and 5 there. Never cast
        /// one enum to the other.
        /// </summary>
        Null = 0,
        Weapon = 1, //武器
        Hat = 2, //头盔
        Armor = 3, //胸甲
        Belt = 4, //腰带
        Shoes = 5, //鞋子
        Necklace = 6, //项链
        Ring = 7, //戒指
    }

    /// <summary>
    /// 道具品质
    /// </summary>
    public enum ItemQuality
    {
        Null = 0,
        Normal = 1,
        Improved = 2,
        Rare = 3,
        Legendary = 4,
        Artifact = 5,
        Red = 6,
        /// <summary>
        /// Length equals the number of members before it (0-6). Keep it last and raise it when
        /// adding a quality.
        /// </summary>
        Length = 7, //物品品质数量
    }

    /// <summary>
    /// 物品类型
    /// </summary>
    public enum ItemType
    {
        Equipment, //普通装备
        Consumable, //消耗类
        Chest, //宝箱
    }
}
