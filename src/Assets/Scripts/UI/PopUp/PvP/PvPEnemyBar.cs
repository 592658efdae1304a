/*
 * Fills one revenge-list row from plain values and, on click, passes the stored player id to
 * PkPlayer on the nearest UIPvPEnemyForm found up through the parents; if no such form is found,
 * the click does nothing.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// 复仇列表的一条，点击向仇人发起挑战
    /// </summary>
    public class PvPEnemyBar : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private AsynchronousImage _avatarImage;

        [SerializeField]
        private AsynchronousImage _frameImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _levelText;

        [SerializeField]
        private Text _vipText;

        [SerializeField]
        private Text _combatPowerText;

        /// <summary>
        /// Kept only for the click; it is the one value Init stores instead of showing.
        /// </summary>
        private long _playerId;

        public void Init(string playerName, int level, int vip, long combatPower, int avatar, long playerId)
        {
            _playerId = playerId;
            // Avatar and frame go through the shared static helper on BaseRankBar, the same one
            // PvPRecordBar uses.
            BaseRankBar.SetPlayerAvatar(_avatarImage, _frameImage, avatar);
            _nameText.text = playerName;
            _levelText.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(level);
            _vipText.text = GameConst.GetVipText(vip);
            _combatPowerText.text = combatPower.ToString();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var enemyForm = GetComponentInParent<UIPvPEnemyForm>();
            if (enemyForm != null)
            {
                enemyForm.PkPlayer(_playerId);
            }
        }
    }
}
