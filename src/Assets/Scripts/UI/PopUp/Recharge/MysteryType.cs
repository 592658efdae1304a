namespace Assets.Scripts.UI.PopUp.Recharge
{
    /// <summary>
    /// 神秘商店商品种类(MysteryStoreConfig.Type)
    /// </summary>
    public enum MysteryType
    {
        /// <summary>
        /// Numbering starts at 1 to match MysteryStoreConfig.Type; there is no zero member.
        /// </summary>
        Weapon = 1,  //神兵
        Suit = 2,    //神装
        Pet = 3,     //灵宠
        Trump = 4,   //法宝
    }
}
