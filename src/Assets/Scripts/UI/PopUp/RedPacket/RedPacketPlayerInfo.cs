/*
 * Shows a red packet sender's avatar, name, VIP text, level and guild from a RedPacketPlayerData,
 * without changing the object's visibility.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 红包详情中发红包的玩家
    /// </summary>
    public class RedPacketPlayerInfo : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _avatarImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _vipText;

        [SerializeField]
        private Text _levelText;

        [SerializeField]
        private Text _guildNameText;

        public void Init(RedPacketPlayerData data)
        {
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // The sender's avatar id is mapped through the local PlayerData before the head config
            // lookup.
            _avatarImage.SetImage(SetHeadConfig.Get(playerData.GetPlayerAvatarId(data.AvatarId)).Icon);
            _nameText.text = data.Name;
            _vipText.text = GameConst.GetVipText(data.PlayerVip);
            // The level text comes from the local PlayerData formatter, given the sender's level.
            _levelText.text = playerData.GetPlayerLevelText(data.PlayerLevel);
            _guildNameText.text = data.GuildName;
        }
    }
}
