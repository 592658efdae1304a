/*
 * Popup that lets the player choose how many inventory expansion steps to buy, shows their summed
 * cost, and sends the purchase to the server. Each step adds 5 slots. _currentAddition holds the
 * step count, which Plus and Minus change and Refresh redraws. Confirm checks the cost and the 450
 * capacity cap before calling the server. ExpendCallBack then stores the new capacity and
 * expansion count from the reply, closes the form and re-exposes the menu.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Inventory;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
	public class UIExpansionForm : BaseForm
	{
		public Text CapacityText;
		public Text DiamondsNumText;
		public Text CapacityConfineText;
        public Text AdditionText;
		/// <summary>
		/// Number of 5-slot steps chosen. Minus keeps it at 1 or more, and it is reset to 1 on show
		/// and after a successful purchase.
		/// </summary>
		private int _currentAddition = 0;
		public override void Init()
		{
			base.Init ();
			// Shows the current capacity against the fixed cap of 450. It is set only here in
			// Init, not in Refresh.
			CapacityConfineText.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.InventoryCapacity + "/" + 450;
		}

		public override void OnFormShow(params object[] objects)
		{
			base.OnFormShow();
            _currentAddition = 1;
			Refresh();
			// Marks the menu form as covered. Close and a successful purchase call OnFormDiscover
			// on it again.
			MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();
		}
		public override void OnFormDiscover()
		{
			base.OnFormDiscover();
			Refresh();
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Confirm":
					// The checks run in order. An unaffordable cost opens the obtain form for
					// token 9002. A total over 450 shows the full tip. Only otherwise is the
					// request sent, with touch disabled until ExpendCallBack re-enables it.
					if(!MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002,(ulong)GetExpondDiamond()))
						MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
					else if(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.InventoryCapacity+_currentAddition*5>450)
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringInventoryFull, false);
					else
					{
						DisableFormTouch();
						ConnectServer.Instance.GetBagExpend(_currentAddition,ExpendCallBack);
					}
					break;
				case "Close":
					CloseForm();
					MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
					MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIInventoryForm).OnFormDiscover();
					break;
				case "Plus":
					// Allows another step only while capacity plus the current steps stays below
					// 450. For example, capacity 440 with 1 step (445) may go to 2 steps, but at 2
					// steps (450) Plus shows the full tip instead.
					if(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.InventoryCapacity+_currentAddition*5<450)
					{
						_currentAddition++;
						Refresh();
					}
					else
						MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringInventoryFull, false);
					break;
				case "Minus":
					if(_currentAddition>1)
					{
						_currentAddition--;
						Refresh();
					}
					break;
			}
		}

		private void ExpendCallBack(int code,JsonData jsonData)
		{
            EnableFormTouch();
			// Touch is re-enabled first so the form stays usable after a failed request, which
			// only logs the code.
			if (code != 0)
			{
				Debug.LogError("Error:" + code);
				return;
			}
			MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
			// Field "y" carries the new capacity at index 0 and the new expansion count at index
			// 1. Field "z" refreshes the token balances.
			MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetInventoryCapacity((int)jsonData["y"][0]);
			MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetInventoryExpondTimes((int)jsonData["y"][1]);
			_currentAddition = 1;
			Refresh();
            UIInventoryForm UIForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIInventoryForm) as UIInventoryForm;
			if(UIForm != null)
			{
				UIForm.RefeshPage();
			}
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_EXPENDBAG, false);
			CloseForm();
			MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
		}
		private void Refresh()
		{
			AdditionText.text = _currentAddition.ToString();
			int exponedDiamond = GetExpondDiamond();
			// When the cost is not affordable, the amount is shown through the StringLimitText
			// format instead of as a plain number.
			DiamondsNumText.text =   MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002,(ulong)exponedDiamond)?exponedDiamond.ToString():
				string.Format(GameConst.StringLimitText,exponedDiamond);
			CapacityText.text = "+" + _currentAddition * 5 + GameConst.StringGrid;
		}

		private int GetExpondDiamond()
		{
			int diamond = 0;
			PlayerServerData PlayerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
			// Each step is priced by its own config entry, counted after the expansions already
			// done. For example, 3 prior expansions and 2 steps sum the prices of entries 4 and 5.
			for(int i = 1;i <= _currentAddition;i++)
				diamond += (int)ExtendedBackpackConfig.Get((int)PlayerData.InventoryExpondTimes + i).Price;
			return diamond;
		}
	}
}
