/*
 * Fills one evolution row of a skill panel. The skill id divided by 100 picks the icon and name
 * from the adapt config, so id 305 uses entry 3. The row shows as locked while evolution is at
 * most index, and unlocked once it is higher.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Skill
{
	public class SkillEvolutionBar : MonoBehaviour
	{
		[SerializeField]
		private AsynchronousImage _image;
		[SerializeField]
		private Text _infoText;
		[SerializeField]
		private Text _evolutionText;
		[SerializeField]
		private Text _lockedText;
		[SerializeField]
		private GameObject _lockedGameObject;
		[SerializeField]
		private GameObject _unLockedGameObject;

		public void Init(int index,int evolution,SkillAdaptConfig adaptConfig,SkillConfig skillConfig,int adaptValue)
		{
			int adaptType = skillConfig.Id/100;
			_image.SetImage(adaptConfig.IconList[adaptType]);
			// AdaptDesc is a format string that receives adaptValue as its first argument.
			_infoText.text = string.Format(adaptConfig.AdaptDesc, adaptValue);
			_evolutionText.text = GameConst.StringAdaptPre + adaptConfig.NameList[adaptType];
			_lockedText.text = GameConst.StringUnlockCondition + skillConfig.AdaptDesc[index];
			_lockedGameObject.SetActive(evolution<=index);
			_unLockedGameObject.SetActive(evolution>index);
		}
	}
}
