/*
 * Counts down to the server arena's opening from the server day and the configured open day, then
 * sets OpenArena. CheckServerArenaTime picks one of three states: more than a day away shows a day
 * count, polled each minute until midnight. Opening day or later marks the arena open. The last
 * day before it shows an hours-and-minutes countdown to midnight.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
	public class ServerArenaControl : MonoBehaviourSingleton<ServerArenaControl>
	{
		/// <summary>
		/// 时间
		/// </summary>
		[SerializeField]
		private Text OpenTimeText;
		/// <summary>
		/// 秒数
		/// </summary>
		private int second;
		private int secondDay;
		private int openDay;
		private DateTime countdownEnd;
		[HideInInspector]
		public bool OpenArena;

		public void CheckServerArenaTime()
		{
			OpenTimeText.gameObject.SetActive(true);
			openDay = SysOpenLvConfig.Get(9).OpenDay;
			countdownEnd = DateTime.Today.AddDays(1);
			// Example: with openDay 7, server days up to 5 show days left, day 6 gets the hour
			// countdown, and day 7 or later is open.
			if (MonoBehaviourSingleton<DataManager>.Instance.ServerDay < openDay - 1)
			{
				// Cancelling first keeps repeated calls from stacking duplicate repeating invokes.
				CancelInvoke("UpdateOpenDay");
				InvokeRepeating("UpdateOpenDay", 0.0f, 60.0f);
				OpenTimeText.text = string.Format(GameConst.StringServerArenaDayTime, openDay- MonoBehaviourSingleton<DataManager>.Instance.ServerDay);
			}
			else if (MonoBehaviourSingleton<DataManager>.Instance.ServerDay >= openDay)
			{
				OpenArena = true;
				OpenTimeText.gameObject.SetActive(false);
			}
			else
			{
				CancelInvoke("UpdateOpenTime");
				InvokeRepeating("UpdateOpenTime", 0.0f, 1.0f);
			}
		}

		private void UpdateOpenDay()
		{
			// Only acts once local midnight has passed. It rechecks the server day and stops
			// polling; moving on to the hour countdown needs another call to CheckServerArenaTime.
			secondDay = (int)(countdownEnd - DateTime.Now).TotalSeconds;
			if (secondDay <= 0)
			{
				MonoBehaviourSingleton<DataManager>.Instance.CheckServerDay();
				CancelInvoke("UpdateOpenDay");
				OpenTimeText.text = string.Format(GameConst.StringServerArenaDayTime, 10- MonoBehaviourSingleton<DataManager>.Instance.ServerDay);
			}
		}

		private void UpdateOpenTime()
		{
			second = (int)(countdownEnd - DateTime.Now).TotalSeconds;
			// Example: 5400 seconds left shows 1 hour 30 minutes.
			OpenTimeText.text = string.Format(GameConst.StringServerArenaHourTime, second / 3600, (second % 3600) / 60);
			if (second <= 0)
			{
				OpenTimeText.gameObject.SetActive(false);
				CancelInvoke("UpdateOpenTime");
				OpenArena = true;
			}
		}
	}
}
