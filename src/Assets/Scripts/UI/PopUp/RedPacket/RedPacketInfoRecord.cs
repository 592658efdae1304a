/*
 * Fills one receiver row in the red packet details: avatar, name, VIP text, amount received, and
 * whether this receiver drew the best luck.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 红包详情中的一条领取记录
    /// </summary>
    public class RedPacketInfoRecord : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _avatarImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _vipText;

        [SerializeField]
        private Text _moneyText;

        /// <summary>
        /// 手气最佳
        /// </summary>
        [SerializeField]
        private GameObject _luckyGameObject;

        public void Init(int avatarId, string playerName, int vip, int money, bool isLucky)
        {
            // Init also makes the row visible.
            gameObject.SetActive(true);
            // The raw avatar id goes through PlayerData.GetPlayerAvatarId before the head config
            // lookup.
            _avatarImage.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(avatarId)).Icon);
            _nameText.text = playerName;
            _vipText.text = GameConst.GetVipText(vip);
            _moneyText.text = money.ToString();
            _luckyGameObject.SetActive(isLucky);
        }
    }
}
