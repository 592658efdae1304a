/*
 * A plain field holder for a red packet's sender, with no behaviour of its own.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 发红包的玩家信息
    /// </summary>
    public class RedPacketPlayerData
    {
        public long Uid;
        public string Name;
        /// <summary>
        /// 头像框*10000+头像
        /// </summary>
        public int AvatarId;
        public int PlayerLevel;
        public int PlayerVip;
        public string GuildName;
    }
}
