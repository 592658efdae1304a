/*
 * Shows one of two objects for a single occupation: the active object when the player has that
 * occupation active, and the inactive object otherwise. Init must be called again to reflect later
 * changes.
 */
using UnityEngine;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.Occuption
{
	public class RolePreviewIcon : MonoBehaviour
	{

		[SerializeField]
		private Occupation _occuption;
		/// <summary>
		/// 激活时激活物体
		/// </summary>
		[SerializeField]
		private GameObject _activeGameObject;

		/// <summary>
		/// 未激活时激活物体
		/// </summary>
		[SerializeField]
		private GameObject _disActiveGameObject;

		public void Init()
		{
			bool isActive = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsOccuptionActive(_occuption);
			_activeGameObject.SetActive(isActive);
			_disActiveGameObject.SetActive(!isActive);
		}
	}
}
