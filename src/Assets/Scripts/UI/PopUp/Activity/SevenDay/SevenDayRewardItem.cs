/*
 * Shows one reward target row with its rewards and a button chosen by state, keeping position and
 * status for later reads.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
	public class SevenDayRewardItem : MonoBehaviour
	{
		public Text TargetTitle;
		public Text Target;
		public RewardListBar Parent;
		public GameObject Goto;
		public GameObject Get;
		public GameObject HasRecieved;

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
			// State 0 shows go, 2 claim and 1 received; unlike the rebate row there is no expired
			// state, so other values hide every button.
			Goto.SetActive(state == 0);
			Get.SetActive(state == 2);
			HasRecieved.SetActive(state == 1);
			State = state;
		}

		public void RecycleItemIcon()
		{
			Parent.RecycleItems(true);
		}
	}
}
