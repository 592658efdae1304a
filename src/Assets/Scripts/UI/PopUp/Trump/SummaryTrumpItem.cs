/*
 * Draws one treasure slot as locked, empty with a plus, or showing its icon, depending on the
 * player's level and whether the role has the treasure active. Clicking a locked slot shows a tip
 * with the unlock level; any other click opens the treasure info form with the stored config and
 * role.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Tips;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Trump
{
	public class SummaryTrumpItem : MonoBehaviour
	{
        [SerializeField]
        private GameObject _lockGameObject;
        [SerializeField]
        private AsynchronousImage _trumpImage;
        [SerializeField]
        private GameObject _plusGameObject;
        [SerializeField]
        private UnityEngine.UI.Image _circleImage;

        private TrumpConfig config;
        private RoleData roleData;
        private bool isLock;

		/// <summary>
		/// With check set, the lock marks every inactive slot and the plus is hidden; otherwise the
		/// lock follows the player level, and the plus shows on unlocked but inactive slots. isLock
		/// always compares the player's own level from DataManager, and OnClick uses it too.
		/// </summary>
		public void InitTrump(int id, RoleData data, bool check = false)
		{
            config = TrumpConfig.Get(id);
            roleData = data;
            isLock = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < config.Level;
            var active = roleData.IsActiveTreasure(id);
            if (check)
            {
                _lockGameObject.SetActive(!active);
                _plusGameObject.SetActive(false);
            }
            else
            {
                _lockGameObject.SetActive(isLock);
                _plusGameObject.SetActive(!isLock && !active);
            }
            _trumpImage.gameObject.SetActive(active);

            if (active)
            {
                _trumpImage.SetImage(config.ItemIcon);
            }

            // The circle gets the highlighted stencil material only when the slot is both unlocked
            // and active.
            _circleImage.material = MonoBehaviourSingleton<MaterialManager>.Instance.GetStencilMaterial(!isLock && active);
        }

        public void OnClick()
        {
            if (isLock)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringTipUnlock, MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelTextWithoutUnit(config.Level)));
            }
            else
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIInfoTrumpForm, config, roleData);
            }
        }
	}
}
