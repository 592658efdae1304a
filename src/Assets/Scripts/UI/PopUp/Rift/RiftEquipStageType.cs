namespace Assets.Scripts.UI.PopUp.Rift
{
    /// <summary>
    /// 装备副本关卡的种类(按关卡序号轮换)
    /// </summary>
    public enum RiftEquipStageType
    {
        Weapon = 1,  //掉神兵
        Suit = 2,    //掉神装
        Boss = 3,    //首领关
    }
}
