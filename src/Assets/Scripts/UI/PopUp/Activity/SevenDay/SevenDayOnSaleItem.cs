/*
 * Shows one discounted pack in the seven-day activity: its buy or bought state, its reward icons
 * and which title image applies. The fields marked HideInInspector hold values the caller reads
 * back later.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.PopUp;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
	public class SevenDayOnSaleItem : MonoBehaviour
	{
		public GameObject Buy;
		public GameObject HasBuy;
		public Text OrginPrice;
		public Text Price;
		public Text VipNeed;
		public GameObject OnlyOne;
		public RewardListBar ItemParent;
		public Transform TittleImage;

		[HideInInspector]
		public int CurrentP;
		[HideInInspector]
		public int BuyPrice;
		[HideInInspector]
		public int State;
		[HideInInspector]
		public int VipLevel;

		public void Init(int state, List<BaseItem> items,int p)
		{
			CheckButtonState(state);
			ItemParent.Init(items);
			CurrentP = p;
			// Only the child whose index equals p stays visible; with p = 2 the third title image
			// shows, and a p outside the child range hides them all.
			for (int i = 0; i < TittleImage.childCount; i++)
			{
				TittleImage.GetChild(i).gameObject.SetActive(i == p);
			}

		}

		public void CheckButtonState(int state)
		{
			// State 0 means buyable and shows the buy button, VIP requirement and limit marker;
			// state 1 shows only the bought marker; any other value hides both buttons.
			Buy.SetActive(state == 0);
			HasBuy.SetActive(state == 1);
			VipNeed.gameObject.SetActive(state == 0);
			OnlyOne.SetActive(state == 0);
			State = state;
		}

		public void RecycleItemIcon()
		{
			ItemParent.RecycleItems(true);
		}
	}

}
