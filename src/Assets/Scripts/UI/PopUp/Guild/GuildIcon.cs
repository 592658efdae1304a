/*
 * Shows one guild emblem: InitIcon stores its id and position and loads its sprite from
 * GuildIconConfig. The owner wires clickButton and reads index.
 */
using Assets.Scripts.Core.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
	public class GuildIcon : MonoBehaviour 
	{
		[SerializeField]
		private Image iconImage;

		public Button clickButton;
		public int iconId;
		[HideInInspector]
		public int index;

		private GuildIconConfig guildIconConfig;

		public void InitIcon(int _id,int _index)
		{
			iconId = _id;
			index = _index;
			guildIconConfig = GuildIconConfig.Get(iconId);
			iconImage.sprite = SpriteManager.Instance.GetSprite(guildIconConfig.Icon);
		}
	}
}
