namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 红包种类(RedBagConfig.Id)
    /// </summary>
    public enum RedPacketType
    {
        System = 0,  //系统红包
        Guild = 1,   //行会红包
        Word = 2,    //世界红包
    }
}
