/*
 * Fills one rank row from a JSON entry, or shows a waiting placeholder when data is null. Reward
 * icons are set only when a list is given.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity.SevenDay
{
	public class SevenDayRankItem : MonoBehaviour
	{
		public GameObject Wait;
		public Text Name;
		public Text SubText;
		public GameObject Vip;
		public Text VipNum;
		public RewardListBar ItemParent;
		public GameObject OverDue;

		public void Init(JsonData data,List<BaseItem> items)
		{
			Wait.SetActive(data == null);
			Name.gameObject.SetActive(data != null);
			SubText.gameObject.SetActive(data != null);
			Vip.gameObject.SetActive(data != null);

			// A null list leaves whatever icons the bar already holds.
			if (items != null)
			{
				ItemParent.Init(items);
			}
			if (data != null)
			{
				// The entry is read by position: index 3 is the displayed name and index 4 the VIP
				// level.
				Name.text = data[3].ToString();
				int vip = (int) data[4];
				// A VIP level of zero or below hides the badge and leaves VipNum unchanged.
				Vip.gameObject.SetActive(vip > 0);
				if (vip > 0)
				{
					VipNum.text = vip.ToString();
				}
			}

		}

		public void RecycleItemIcon()
		{
			ItemParent.RecycleItems(true);
		}

	}
}
