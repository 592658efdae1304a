/*
 * Extends the base red packet item; after the base fills the shared fields, it also shows the
 * sending player's name and avatar.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 玩家发的红包（世界/公会）：另显示发红包的玩家
    /// </summary>
    public class RedPacketNormalItem : RedPacketBaseItem
    {
        [SerializeField]
        private Text _ownerNameText;

        [SerializeField]
        private AsynchronousImage _avatarImage;

        public override void Init(RedPacketData data, BaseForm parentForm)
        {
            base.Init(data, parentForm);
            _ownerNameText.text = data.OwnerData.Name;
            // The stored avatar id is mapped through PlayerData.GetPlayerAvatarId before the head
            // config lookup.
            _avatarImage.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(data.OwnerData.AvatarId)).Icon);
        }
    }
}
