/*
 * Fills one day tab of the seven-day activity: a day label, the theme name and icon, each written
 * to both the normal and the selected variant so either state looks consistent. The red dot and
 * the selection highlight can later be updated on their own without a full Init.
 */
using Assets.Scripts.UI.Asynchronous;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.PopUp.Activity.SevenDay;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.PopUp;

namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
	public class DayToggle : MonoBehaviour
	{
		public Text CurrentDayNormal;
		public Text CurrentDaySelect;
		public Text NameNormal;
		public Text NameSelect;
		public GameObject RedDot;
		public GameObject SelectGameObj;
		public Toggle Toggle;
		public AsynchronousImage NormalIcon;
		public AsynchronousImage SelectIcon;

		[HideInInspector]
		public int DayIndex;

		public void Init(int day, SevenDayTargetConfig config,bool today, bool canRecieve)
		{
			// Today's tab shows the fixed today text; other days format their number through
			// StringChineseNumber, so day must be a valid index into that array.
			if (today)
			{
				CurrentDayNormal.text = GameConst.StringToday;
				CurrentDaySelect.text = GameConst.StringToday;
			}
			else
			{
				CurrentDayNormal.text = string.Format(GameConst.StringDayIndex, GameConst.StringChineseNumber[day]);
				CurrentDaySelect.text = string.Format(GameConst.StringDayIndex, GameConst.StringChineseNumber[day]);
			}

			NameNormal.text = config.ThemeName;
			NameSelect.text = config.ThemeName;

			NormalIcon.SetImage(config.Icon, 0);
			SelectIcon.SetImage(config.Icon, 0);

			UpdateRedDot(canRecieve);
			// Stored so handlers can tell which day this toggle stands for.
			DayIndex = day;
		}

		public void UpdateRedDot(bool canRecieve)
		{
			RedDot.SetActive(canRecieve);
		}

		public void UpdateSelectState(bool state)
		{
			SelectGameObj.SetActive(state);
		}



	}
}
