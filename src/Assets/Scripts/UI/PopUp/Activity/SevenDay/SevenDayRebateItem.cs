/*
 * Shows one rebate task with its rewards and a single action button chosen by state. CurrentP and
 * State keep the row's position and status for the caller.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
	public class SevenDayRebateItem : MonoBehaviour
	{
		public Text Tittle;
		public GameObject Get;
		public GameObject HasGet;
		public GameObject Goto;
		public GameObject OverDue;
		public RewardListBar Parent;
		[HideInInspector]
		public int CurrentP;
		[HideInInspector]
		public int State;

		public void Init(int state, List<BaseItem> items, int p)
		{
			CheckButton(state);
			Parent.Init(items);
			CurrentP = p;
		}

		public void CheckButton(int state)
		{
			// States map to buttons as 0 go, 1 already received, 2 claim, 3 expired; any other
			// value hides all four.
			Goto.SetActive(state == 0);
			HasGet.SetActive(state == 1);
			Get.SetActive(state == 2);
			OverDue.SetActive(state == 3);
			State = state;
		}

		public void RecycleItemIcon()
		{
			Parent.RecycleItems(true);
		}
	}
}
