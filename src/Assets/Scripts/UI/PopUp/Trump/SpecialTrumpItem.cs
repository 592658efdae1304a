/*
 * Shows one treasure icon whose materials and particle reflect whether the given role has that
 * treasure active, and opens its info form on click. Init must run before OnClick, since it stores
 * the config and role data that the click passes on.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Trump
{
	public class SpecialTrumpItem : MonoBehaviour
	{
        [SerializeField]
        private AsynchronousImage _trumpIcon;
        [SerializeField]
        private UnityEngine.UI.Image _circle;
        [SerializeField]
        private UnityEngine.UI.Image _nameIcon;
        [SerializeField]
        private GameObject _particle;

        private RoleData _roleData;
        private TrumpConfig _config;

		public void Init(int id, RoleData data)
		{
            _roleData = data;
            bool active = data.IsActiveTreasure(id);
            _trumpIcon.SetImage((_config = TrumpConfig.Get(id)).ItemIcon);
            // One material is shared by the icon, circle and name, so all three switch between the
            // active and inactive looks together.
            var mat = MonoBehaviourSingleton<MaterialManager>.Instance.GetUIUnCullMaterial(active);
            _trumpIcon.material = mat;
            _circle.material = mat;
            _nameIcon.material = mat;
            _particle.SetActive(active);
        }

        public void OnClick()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIInfoTrumpForm, _config, _roleData);
        }

        public void Recycle()
        {
            // The particle is turned off for reuse; Init turns it back on only for active
            // treasures.
            _particle.SetActive(false);
        }
    }
}
