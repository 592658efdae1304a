/*
 * Shows the next online reward for the player's OnLineRewardData and lets the player claim it once
 * its timer is up. While waiting, a repeating one-second check updates the countdown text and
 * swaps in the claim button when time runs out. Claiming disables touch and asks the server. The
 * returned items are then added, the reward data is advanced and the form closes.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
	public class UIOnlineRewardForm : BaseForm
	{
		[Space(5)]
		public RewardListBar RewardList;

		public GameObject CloseGameObject;
		public GameObject GetRewardGameObject;

		public Text TitleText;
		public GameObject TimeTitle;

	    private OnLineRewardData _onLineRewardData;

		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.HasOnlineReward)
			{
				_onLineRewardData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnLineReward;
				ShowReward();
				InitGetRewardObj();
			}
			else
			{
				// With no online reward pending, the form closes immediately.
				CloseForm();
			}
		}

		public override void OnFormHide()
		{
			base.OnFormHide();
			RewardList.RecycleItems(true);
		}

		private void ShowReward()
		{
			// RewardIndex is zero-based while config ids start at 1, so index 0 shows entry 1.
			// Past the last entry, nothing is listed.
			if (_onLineRewardData.RewardIndex < OnlineRewardConfig.GetDictionary().Count)
			{
				OnlineRewardConfig config = OnlineRewardConfig.Get(_onLineRewardData.RewardIndex + 1);
				RewardList.Init(ItemTransformer.TransformItems(config.Reward));
            }
		}

		public override void OnClick(GameObject obj)
		{
			base.OnClick(obj);
			switch (obj.name)
			{
				case "Close":
				    CloseForm();
                    break;
				case "GetOnlineReward":
					RequestGetOnlineReward();
					break;
			}
		}

		private void RequestGetOnlineReward()
		{
			if (_onLineRewardData.IsTimeUp)
			{
				DisableFormTouch();
				ConnectServer.Instance.GetOnlineReward(GetOnlineRewardBack);
			}
			else
			{
				// Before time is up, only a tip is shown and no request is sent.
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_ONLINETIME, true);
			}
		}

		private void GetOnlineRewardBack(int code, JsonData jsonStr)
		{
		    EnableFormTouch();
			if (code != 0)
			{
				Debug.LogError("OnlineReward Server Error :" + code);
				MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_ONLINETIME, true);
				return;
			}
			MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"], true);
			_onLineRewardData.CheckNextReward();
			CloseForm();
		}

		private void InitGetRewardObj()
		{
			if (_onLineRewardData.IsTimeUp)
			{
				CloseGameObject.SetActive(false);
				GetRewardGameObject.SetActive(true);
				TitleText.text = _onLineRewardData.GetTimeString();
				TimeTitle.SetActive(false);
			}
			else
			{
				CloseGameObject.SetActive(true);
				GetRewardGameObject.SetActive(false);
				TimeTitle.SetActive(true);
				// Cancelled first so repeated calls never stack a second repeating timer.
				CancelInvoke("CheckTimeShow");
				InvokeRepeating("CheckTimeShow", 0, 1f);
			}
		}

	    private void CheckTimeShow()
	    {
            if (_onLineRewardData.IsTimeUp)
            {
                // Rebuilds the layout for the claim state, then stops the timer.
                InitGetRewardObj();
                CancelInvoke("CheckTimeShow");
            }
            else
            {
                TitleText.text = _onLineRewardData.GetTimeString();
            }
	    }
	}
}
