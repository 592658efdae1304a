/*
 * Shows a rift entry's unlock requirement and red dot from the thresholds passed in.
 */
namespace Assets.Scripts.UI.PopUp.Rift
{
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.General;
    using UnityEngine;
    using UnityEngine.UI;

    public class RiftItemBar : MonoBehaviour
    {
        public RiftType riftTye;
        [SerializeField, Space(5f)]
        private Text _openLevelText;
        private bool isLock;
        [HideInInspector]
        public int _opnenLevel;
        [SerializeField]
        private GameObject _redDot;

        /// <summary>
        /// VIP rifts compare openVip with the player's VIP; all others compare openLevel with the
        /// player's level. Locked means the threshold is higher. The requirement text shows only
        /// while locked, and the red dot only when unlocked and isRedDot is 1.
        /// </summary>
        public void InitRiftBar(int openLevel, int openVip, int isRedDot)
        {
            if (this.riftTye == RiftType.VipRift)
            {
                this._opnenLevel = openVip;
                this._openLevelText.text = string.Format(GameConst.StringVipOpenText, openVip);
                this.isLock = openVip > MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip;
            }
            else
            {
                this._opnenLevel = openLevel;
                this._openLevelText.text = string.Format(GameConst.StringLevelOpenText, MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(openLevel));
                this.isLock = openLevel > MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel;
            }
            this._openLevelText.gameObject.SetActive(this.isLock);
            this._redDot.SetActive(!this.isLock && (isRedDot == 1));
        }
    }
}
