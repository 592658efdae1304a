/*
 * Shows one opponent slot of the PK form from a JSON array, or an empty slot when there is no
 * player, and on click hands the slot's index to the enclosing UIPvPForm's PkPlayer. Init must run
 * before clicks count, since it sets the flag the click handler reads.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PK界面的一个对手：[玩家ID, 等级, 名字, VIP, ..., 是否神秘玩家(8)]，点击查看对手
    /// </summary>
    public class PkRoleBar : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GameObject _playerGameObject;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _levelText;

        [SerializeField]
        private Text _vipText;

        /// <summary>
        /// Slot position given by the form, passed back to PkPlayer rather than a player id.
        /// </summary>
        private int _index;

        private bool _hasPlayer;

        public void Init(int index, JsonData playerJson)
        {
            _index = index;
            _hasPlayer = playerJson != null;
            _playerGameObject.SetActive(_hasPlayer);
            if (!_hasPlayer)
            {
                return;
            }

            _levelText.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText((int)playerJson[1]);
            // A nonzero element 8 hides the player's identity: the name becomes the mystery-player
            // text and VIP is left blank, while the level still shows.
            if ((int)playerJson[8] == 0)
            {
                _nameText.text = playerJson[2].ToString();
                _vipText.text = GameConst.GetVipText((int)playerJson[3]);
            }
            else
            {
                _nameText.text = GameConst.StringMysteryPlayer;
                _vipText.text = string.Empty;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_hasPlayer)
            {
                return;
            }
            var pvpForm = GetComponentInParent<UIPvPForm>();
            if (pvpForm != null)
            {
                pvpForm.PkPlayer(_index);
            }
        }
    }
}
