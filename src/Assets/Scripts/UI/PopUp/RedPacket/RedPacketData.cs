namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 一个红包：由 RedPacketManager 从服务器的红包列表读出
    /// </summary>
    public class RedPacketData : System.IComparable<RedPacketData>
    {
        public long Id;
        public RedPacketType Type;
        public string SendWord;
        /// <summary>
        /// 0可领取 1已领取 2已领完或已过期
        /// </summary>
        public int State;
        /// <summary>
        /// 过期时间戳(秒)
        /// </summary>
        public long OverTime;
        /// <summary>
        /// 发红包的玩家(系统红包的 Uid 为0)
        /// </summary>
        public RedPacketPlayerData OwnerData = new RedPacketPlayerData();

        /// <summary>
        /// 排序：可领取的在前，其次已领取，最后已领完或已过期；同状态新的在前
        /// </summary>
        public int CompareTo(RedPacketData other)
        {
            return State != other.State ? State.CompareTo(other.State) : other.OverTime.CompareTo(OverTime);
        }
    }
}
